/*
 * Drives the weapon selection screen: a main circle and five weapon circles fade in with the
 * buttons, ornaments and lock icons, and the equipped weapon's circle glows. InitOnce builds the
 * circle list and registers the weapon circles' parents with PathScroll; InitializeScene resets
 * every visual each time the scene opens. Weapon_Click equips an unlocked weapon, moves the glow
 * and swaps the description sprite. Back_Click fades everything out and hands the switch to
 * EquipScene to MainCircle.
 */
using UnityEngine;
using System.Collections.Generic;

using Holoville.HOTween;

public class WeaponSceneController : SceneController 
{
	// ------------------------------------------
	// 
	// Consts
	// 
	// ------------------------------------------
	
	private const float TRANSITION_TIME = 0.75f;
	
	// ------------------------------------------
	// 
	// Components
	// 
	// ------------------------------------------
	public RGButton[] Buttons;
	public SpriteRenderer[] Ornaments;
	public UnitySpriteController[] Locks;
	
	public MagicCircleUI MainCircle;
	public MagicCircleUI KujangCircle;
	public MagicCircleUI AngklungCircle;
	public MagicCircleUI BombCircle;
	public MagicCircleUI ClawCircle;
	public MagicCircleUI VortexBowCircle;
	
	public SpriteRenderer Background;
	public SpriteRenderer EquipBackground;
	public UnitySpriteController WeaponText;
	public XPathScroll PathScroll;
	/// <summary>
	/// Order matters: index 0 is MainCircle and the weapon circles follow, which InitializeScene
	/// relies on when it offsets the equipped weapon by one.
	/// </summary>
	private List<MagicCircleUI> MagicCircles;
	
	// ------------------------------------------
	// 
	// Variables
	// 
	// ------------------------------------------
	
	private List<MagicCircleUI> m_weaponCircles;
	
	// ------------------------------------------
	// 
	// Overrides
	// 
	// ------------------------------------------
	
	protected override void InitOnce()
	{
		base.InitOnce();
		
		MagicCircles = new List<MagicCircleUI>();
		MagicCircles.Add(MainCircle);
		MagicCircles.Add(KujangCircle);
		MagicCircles.Add(AngklungCircle);
		MagicCircles.Add(BombCircle);
		MagicCircles.Add(ClawCircle);
		MagicCircles.Add(VortexBowCircle);
		PathScroll.Childs.Add(KujangCircle.SpriteController.CachedTransform.parent.gameObject);
		PathScroll.Childs.Add(AngklungCircle.SpriteController.CachedTransform.parent.gameObject);
		PathScroll.Childs.Add(BombCircle.SpriteController.CachedTransform.parent.gameObject);
		PathScroll.Childs.Add(ClawCircle.SpriteController.CachedTransform.parent.gameObject);
		PathScroll.Childs.Add(VortexBowCircle.SpriteController.CachedTransform.parent.gameObject);
		PathScroll.InitializePath();
	}
	
	public override void InitializeScene()
	{
		base.InitializeScene();
		
		Background.color = new Color(1f, 1f, 1f, 1f);
		EquipBackground.color = new Color(1f, 1f, 1f, 0f);
		EquipBackground.gameObject.SetActive(false);
		for(int i = 0; i < MagicCircles.Count; i++)
		{
			// Every circle starts invisible at scale 200; the main circle is then enlarged to 400.
			MagicCircles[i].SpriteController.Alpha = 0.0f;
			MagicCircles[i].SpriteController.Scale = new Vector2(200f, 200f);
		}
		
		MainCircle.SpriteController.Scale = new Vector2(400f, 400f);
		
		for(int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = false;
			Buttons[i].SpriteController.Alpha = 0.0f;
		}
		
		for(int i = 0; i < Ornaments.Length; i++)
		{
			Ornaments[i].color = new Color(1f, 1f, 1f, 0f);
		}
		
		// fade
		for(int i = 0; i < Buttons.Length; i++)
		{
			SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME,
			EaseType.EaseInQuint);
		}
		
		for(int i  = 0; i < Ornaments.Length; i++)
		{
			SceneUtils.FadeSpriteRenderer(Ornaments[i], 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
		}
		
		// A copy, so SetTransitionCircle can drop the main circle from the fade list without
		// changing MagicCircles.
		List<MagicCircleUI> IntializeCircles = new List<MagicCircleUI>();
		for(int i = 0; i < MagicCircles.Count; i++) IntializeCircles.Add(MagicCircles[i]);
		
		// if the scene is coming from equip scene (weapon set chosen)
		if(SceneManager.LastScene == "EquipScene")
		{
			// Coming back from EquipScene, the main circle is shown at full alpha at once instead
			// of fading in.
			SetTransitionCircle(IntializeCircles, MainCircle);
		}
		
		for(int i = 0; i < IntializeCircles.Count; i++)
		{
			SceneUtils.FadeSpriteRenderer(IntializeCircles[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
		}
		
		for(int i = 0; i < MagicCircles.Count; i++)
		{
			// Every circle starts its effect, but only the main circle keeps its glow until the
			// equipped one is set below.
			MagicCircles[i].StartFX();
			if(MagicCircles[i] != MainCircle)
				MagicCircles[i].IsGlow = false;
		}
		
		// The description sprite is loaded from Equip/Weapon using the weapon's enum name plus
		// "Desc".
		string weaponDescription = SaveDataManager.GeneralData.CurrentEquippedWeapon.ToString() + "Desc";
		
		// +1 is for the shift from none to laser
		int currentIndex = ((int)SaveDataManager.GeneralData.CurrentEquippedWeapon) + 1;
		// An equipped weapon whose enum value is 2 selects MagicCircles[3], BombCircle, so the
		// InitOnce order must match the enum order.
		m_currentSelectedCircle = MagicCircles[currentIndex];
		MagicCircles[currentIndex].IsGlow = true;
		WeaponText.CachedSprite.sprite = Resources.Load<Sprite>("Equip/Weapon/"+weaponDescription);
		
		// since none is always unlocked, start from the first weapon which is Laser
		for(int i = 2; i < Buttons.Length; i++)
		{			
			// Each array is offset differently: Buttons[i] is checked against WeaponStatus[i-1]
			// and uses Locks[i-2], so Buttons[3] reads WeaponStatus[2] and Locks[1]. DEMO_MODE
			// unlocks every button.
			if(SaveDataManager.GeneralData.WeaponStatus[i-1] || SaveDataManager.DEMO_MODE)
			{
				Buttons[i].SpriteController.CachedSprite.material.SetFloat("_Grey",0.0f);
				
				// disable the lock sign
				Locks[i-2].CachedGameObject.SetActive(false);
				
			}
			else
			{				
				// Locked buttons get the material's _Grey value of 1 and their lock icon fades in
				// from zero.
				Buttons[i].SpriteController.CachedSprite.material.SetFloat("_Grey",1.0f);
				
				// enable the lock sign
				Locks[i-2].CachedGameObject.SetActive(true);
				Locks[i-2].Alpha = 0.0f;
				SceneUtils.FadeSpriteRenderer(Locks[i-2].CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
			}
		}
		
		Sequence seq = new Sequence();
		seq.AppendInterval(TRANSITION_TIME);
		// All buttons, locked ones included, become clickable after the fade; outside DEMO_MODE a
		// locked one shows its Lock text without being equipped.
		seq.AppendCallback(delegate {
			for(int i = 0; i < Buttons.Length; i++)
			{
				Buttons[i].enabled = true;
			}
		});
		seq.Play();
		
	}
	
	private void SetTransitionCircle(List<MagicCircleUI> IntializeCircles, MagicCircleUI Circle)
	{
		IntializeCircles.Remove(Circle);
		Circle.SpriteController.Alpha = 1.0f;
		Circle.SetRotation();
	}
	
	
	/// <summary>
	/// The glowing circle; set in InitializeScene and compared in Weapon_Click to skip a
	/// reselection.
	/// </summary>
	private MagicCircleUI m_currentSelectedCircle;
	
	public void Weapon_Click(GameObject sender)
	{
		
		// play sfx
		RGSoundManager.PlaySFXOneShot("ButtonEquip");
		
		// get the selected weapon from button name
		string buttonName = sender.name.Split('-')[0];
		
		// The button name's text before the first '-' picks the circle and the weapon; "Bomb-…"
		// selects BombCircle and checks WeaponStatus[2].
		MagicCircleUI selectedCircle = null;
		// Starts true in DEMO_MODE, and each branch ORs in its weapon's status and equips only if
		// the result is true. A locked pick still moves the glow but leaves the equipped weapon
		// unchanged.
		bool unlocked = SaveDataManager.DEMO_MODE;
		
		
		if(buttonName == "Laser")
		{
			selectedCircle = KujangCircle;
			unlocked = unlocked || SaveDataManager.GeneralData.WeaponStatus[0];
			if(unlocked)
			{
				SaveDataManager.GeneralData.CurrentEquippedWeapon= WeaponType.Laser;
			}
		}
		else if(buttonName == "ArcLaser")
		{
			selectedCircle = AngklungCircle;
			unlocked = unlocked || SaveDataManager.GeneralData.WeaponStatus[1];
			if(unlocked)
			{
				SaveDataManager.GeneralData.CurrentEquippedWeapon= WeaponType.ArcLaser;
			}
		}
		else if(buttonName == "Bomb")
		{
			selectedCircle = BombCircle;
			unlocked = unlocked || SaveDataManager.GeneralData.WeaponStatus[2];
			if(unlocked)
			{
				SaveDataManager.GeneralData.CurrentEquippedWeapon= WeaponType.Bomb;
			}
		}
		else if(buttonName == "Melee")
		{
			selectedCircle = ClawCircle;
			unlocked = unlocked || SaveDataManager.GeneralData.WeaponStatus[3];
			if(unlocked)
			{
				SaveDataManager.GeneralData.CurrentEquippedWeapon= WeaponType.Melee;
			}
		}
		else if(buttonName == "Vortex")
		{
			selectedCircle = VortexBowCircle;
			unlocked = unlocked || SaveDataManager.GeneralData.WeaponStatus[4];
			if(unlocked)
			{
				SaveDataManager.GeneralData.CurrentEquippedWeapon= WeaponType.Vortex;
			}
		}
		
		// Reselecting the glowing circle returns before any animation or button disabling.
		if(m_currentSelectedCircle == selectedCircle) return;
		
		m_currentSelectedCircle.IsGlow = false;
		selectedCircle.IsGlow = true;
		m_currentSelectedCircle = selectedCircle;
		
		// disable all buttons while transition is running
		for(int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = false;
		}
		
		// animate circle
		UnitySpriteController ct = selectedCircle.SpriteController.CachedTransform.parent.GetComponent<UnitySpriteController>();
		Sequence seq = new Sequence();
		// The circle's parent scales to 1.15 and back to 1.0 over 0.5 s, in parallel with the text
		// sequence below, which has the same length.
		seq.Append(HOTween.To(ct, 0.25f, new TweenParms().Prop("Scale", new Vector2(115f, 115f)*0.01f).Ease(EaseType.Linear)));
		seq.Append(HOTween.To(ct, 0.25f, new TweenParms().Prop("Scale", new Vector2(100f, 100f)*0.01f).Ease(EaseType.Linear)));
		seq.Play();
		
		seq = new Sequence();
		seq.Append(HOTween.To(WeaponText, 0.25f, new TweenParms().Prop("Alpha", 0.0f).Ease(EaseType.Linear)));
		// buttonName is captured by this closure and suffixed here: "Bomb" becomes "BombDesc" if
		// unlocked and "BombLock" otherwise.
		seq.AppendCallback(delegate {
			// change the description
			if(unlocked)
			{
				buttonName += "Desc";
			}
			else
			{
				buttonName += "Lock";
			}
			WeaponText.CachedSprite.sprite = Resources.Load<Sprite>("Equip/Weapon/"+buttonName);
		});
		seq.Append(HOTween.To(WeaponText, 0.25f, new TweenParms().Prop("Alpha", 1.0f).Ease(EaseType.Linear)));
		// Buttons come back only after the new text has faded in, 0.5 s after the click.
		seq.AppendCallback(delegate {
			// re enable all buttons after transition is over
			for(int i = 0; i < Buttons.Length; i++)
			{
				Buttons[i].enabled = true;
			}
		});
		seq.Play();
	}
	
	public void Back_Click()
	{
		// play sfx
		RGSoundManager.PlaySFXOneShot("ButtonCancel");
		
		// fade
		EquipBackground.gameObject.SetActive(true);
		// Crossfades from this screen's background to the equip background, which was activated
		// just before so it can be seen.
		SceneUtils.FadeSpriteRenderer(Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer(EquipBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);
		
		// fade
		for(int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = false;
			SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME,
			EaseType.EaseOutQuint);
		}
		
		for(int i  = 0; i < Ornaments.Length; i++)
		{
			SceneUtils.FadeSpriteRenderer(Ornaments[i], 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		}
		
		for(int i = 0; i < Locks.Length; i++)
		{
			if(Locks[i].CachedGameObject.activeInHierarchy)
			{
				SceneUtils.FadeSpriteRenderer(Locks[i].CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
			}
		}
		
		for(int i = 0; i < MagicCircles.Count; i++)
		{
			if(MagicCircles[i] == MainCircle) continue;
			
			// Only the weapon circles fade, through TotalAlpha; the main circle is left to the
			// scene change call below.
			HOTween.To(MagicCircles[i], TRANSITION_TIME, 
				new TweenParms()
				.Prop("TotalAlpha", 0.0f)
				.Ease(EaseType.EaseOutQuint));
		}
		
		MainCircle.StopFX();
		// MainCircle is given the scene name, TRANSITION_TIME and a 200 × 200 scale; loading the
		// scene is left to that call.
		MainCircle.AnimateScaleAndLoadScene("EquipScene", TRANSITION_TIME, new Vector2(200.0f, 200.0f));
	}
	
	private void Update()
	{
		// Buttons[0] is disabled during every transition, including after Back_Click, so Escape is
		// ignored mid-fade and cannot trigger Back_Click twice.
		if(Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled) Back_Click();
	}
}
