/*
 * Runs the options screen. On entry it sets the BGM and SFX toggle icons from the sound manager's
 * mute flags and fades the buttons, ornaments and magic circles in. The circle that matches the
 * scene the player came from is shown at once, so the handoff looks continuous. Buttons stay
 * disabled until a tween finishes, and every click handler disables them again. Toggles flip a
 * mute flag and copy it into save data, which is written on leaving the scene. Navigation clicks
 * fade everything out except the circle leading onward, which scales up and loads the next scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class OptionSceneController : SceneController
{
	/// <summary>
	/// One duration in seconds shared by the fades, the delay before buttons are re-enabled, and
	/// the exit scaling.
	/// </summary>
	const float TRANSITION_TIME = 0.75f;
	public RGButton[] Buttons;
	public SpriteRenderer[] Ornaments;
	public MagicCircleUI MainCircle;
	public MagicCircleUI CreditCircle;
	public MagicCircleUI ResetCircle;
	public MagicCircleUI SensitivityCircle;
	public UnitySpriteController BGMOnOff;
	public UnitySpriteController SFXOnOff;
	public SpriteRenderer Background;
	public SpriteRenderer StartBackground;
	public SpriteRenderer StartCircleBackground;
	public SpriteRenderer CreditBackground;
	public SpriteRenderer ResetBackground;
	public SpriteRenderer SensitivityBackground;
	public Sprite OnSprite;
	public Sprite OffSprite;

	/// <summary>
	/// Filled once in InitOnce and never changed afterwards. Methods copy it before removing
	/// entries, so the master list keeps all four circles.
	/// </summary>
	List<MagicCircleUI> MagicCircles;	

	/// <summary>
	/// InitializeScene loops over MagicCircles, so this must run before it.
	/// </summary>
	protected override void InitOnce ()
	{
		base.InitOnce ();

		MagicCircles = new List<MagicCircleUI> ();
		MagicCircles.Add (MainCircle);
		MagicCircles.Add (CreditCircle);
		MagicCircles.Add (ResetCircle);
		MagicCircles.Add (SensitivityCircle);
	}

	public override void InitializeScene ()
	{
		base.InitializeScene ();

		// An icon shows OffSprite when its channel is muted and OnSprite otherwise.
		if (RGSoundManager.GlobalMuteBGM)
		{
			BGMOnOff.CachedSprite.sprite = OffSprite;
		}
		else
		{
			BGMOnOff.CachedSprite.sprite = OnSprite;
		}
		
		if (RGSoundManager.GlobalMuteSFX)
		{
			SFXOnOff.CachedSprite.sprite = OffSprite;
		}
		else
		{
			SFXOnOff.CachedSprite.sprite = OnSprite;
		}

		// Overlay backgrounds start fully transparent so the exit handlers can fade them in from
		// zero while Background fades out.
		Background.color = new Color (1f, 1f, 1f, 1f);
		StartBackground.color = new Color (1f, 1f, 1f, 0f);
		StartCircleBackground.color = new Color (1f, 1f, 1f, 0f);
		CreditBackground.color = new Color (1f, 1f, 1f, 0f);
		ResetBackground.color = new Color (1f, 1f, 1f, 0f);
		SensitivityBackground.color = new Color (1f, 1f, 1f, 0f);

		StartBackground.gameObject.SetActive (false);
		StartCircleBackground.gameObject.SetActive (false);
		CreditBackground.gameObject.SetActive (false);
		SensitivityBackground.gameObject.SetActive (false);

		// Every circle starts invisible at scale 180. MainCircle is then enlarged to 500.
		for (int i = 0; i < MagicCircles.Count; i++)
		{
			MagicCircles[i].SpriteController.Alpha = 0f;
			MagicCircles[i].SpriteController.Scale = new Vector2 (180f, 180f);
		}
		MainCircle.SpriteController.Scale = new Vector2 (500f, 500f);

		// Buttons start disabled and transparent. The sequence at the end of this method
		// re-enables them.
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = false;
			Buttons [i].SpriteController.Alpha = 0f;
		}
		
		for (int i = 0; i < Ornaments.Length; i++)
		{
			Ornaments [i].color = new Color (1f, 1f, 1f, 0f);
		}

		for (int i = 0; i < Buttons.Length; i++)
		{
			SceneUtils.FadeSpriteRenderer (Buttons [i].SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
		}
		
		for (int i = 0; i < Ornaments.Length; i++)
		{
			SceneUtils.FadeSpriteRenderer (Ornaments [i], 1f, TRANSITION_TIME, EaseType.EaseInQuint);
		}

		// A working copy, so that removing the circle the player arrived from leaves MagicCircles
		// intact.
		List<MagicCircleUI> IntializeCircles = new List<MagicCircleUI> ();
		for (int i = 0; i < MagicCircles.Count; i++)
		{
			IntializeCircles.Add (MagicCircles[i]);
		}

		// For example, arriving from CreditScene removes CreditCircle from the copy, sets its
		// alpha to 1 and rotates it. The other three fade from 0 to 1 over 0.75 s. If LastScene
		// matches no case, all four fade in.
		if (SceneManager.LastScene == "MainMenuScene")
		{
			SetTransitionCircle (IntializeCircles, MainCircle);
		}
		else if (SceneManager.LastScene == "CreditScene")
		{
			SetTransitionCircle (IntializeCircles, CreditCircle);
		}
		else if (SceneManager.LastScene == "ResetScene")
		{
			SetTransitionCircle (IntializeCircles, ResetCircle);
		}
		else if (SceneManager.LastScene == "SensitivityScene")
		{
			SetTransitionCircle (IntializeCircles, SensitivityCircle);
		}

		for (int i = 0; i < IntializeCircles.Count; i++)
		{
			SceneUtils.FadeSpriteRenderer (IntializeCircles [i].SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);	
		}

		// Effects start on every circle, including the one already made visible.
		for (int i = 0; i < MagicCircles.Count; i++)
		{
			MagicCircles[i].StartFX ();
		}

		// Buttons are enabled after 0.75 s. Update checks Buttons[0].enabled, so Escape is ignored
		// while the scene fades in.
		Sequence s = new Sequence ();
		s.AppendInterval (TRANSITION_TIME);
		s.AppendCallback (() => {
			for (int i = 0; i < Buttons.Length; i++)
			{
				Buttons [i].enabled = true;
			}
		});
		s.Play ();
	}

	/// <summary>
	/// Removing the circle makes the fade-in loop skip it, and full alpha makes it visible straight
	/// away.
	/// </summary>
	void SetTransitionCircle (List<MagicCircleUI> IntializeCircles, MagicCircleUI Circle)
	{
		IntializeCircles.Remove (Circle);

		Circle.SpriteController.Alpha = 1f;
		Circle.SetRotation ();
	}

	/// <summary>
	/// Buttons stay disabled until ChangeOnOffSprite's sequence re-enables them about 0.6 s later,
	/// which blocks repeated clicks mid-tween.
	/// </summary>
	public void BGM_Click ()
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons [i].enabled = false;
		}

		RGSoundManager.GlobalMuteBGM = !RGSoundManager.GlobalMuteBGM;
		// The flag is toggled first, so isOn is the negation of the new mute value.
		ChangeOnOffSprite (BGMOnOff, !RGSoundManager.GlobalMuteBGM);
		// Only updates data in memory. OnLeaveScene writes it to storage.
		SaveDataManager.GeneralData.MuteBGM = RGSoundManager.GlobalMuteBGM;
	}

	public void SFX_Click ()
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons [i].enabled = false;
		}
		
		RGSoundManager.GlobalMuteSFX = !RGSoundManager.GlobalMuteSFX;
		ChangeOnOffSprite (SFXOnOff, !RGSoundManager.GlobalMuteSFX);
		SaveDataManager.GeneralData.MuteSFX = RGSoundManager.GlobalMuteSFX;
	}

	/// <summary>
	/// The icon fades to alpha 0 over 0.3 s, its sprite is swapped while invisible, and it fades
	/// back over 0.3 s. All buttons are then re-enabled. The tweens target the property named
	/// "Alpha" by string, so renaming that property breaks them silently.
	/// </summary>
	void ChangeOnOffSprite (UnitySpriteController sprite, bool isOn)
	{
		Sequence s = new Sequence ();
		s.Append (HOTween.To (sprite, 0.3f, new TweenParms ().Prop ("Alpha", 0f).Ease (EaseType.Linear)));
		s.AppendCallback (() => {
			if (isOn)
			{
				sprite.CachedSprite.sprite = OnSprite;
			}
			else
			{
				sprite.CachedSprite.sprite = OffSprite;
			}
		});
		s.Append (HOTween.To (sprite, 0.3f, new TweenParms ().Prop ("Alpha", 1f).Ease (EaseType.Linear)));
		s.AppendCallback (() => {

			for (int i = 0; i < Buttons.Length; i++)
			{
				Buttons [i].enabled = true;
			}

		});
		s.Play ();
	}

	/// <summary>
	/// Passing null keeps MainCircle out of the generic fade. It stays visible, loses its glow,
	/// shrinks to 250 and loads MainMenuScene. Meanwhile the start backgrounds fade in, the circle
	/// backdrop only to 0.25 alpha.
	/// </summary>
	public void Back_Click ()
	{
		RGSoundManager.PlaySFXOneShot ("ButtonCancel");
		
		AnimateOutScene(null);
		StartBackground.gameObject.SetActive (true);
		StartCircleBackground.gameObject.SetActive (true);
		SceneUtils.FadeSpriteRenderer (Background, 0, TRANSITION_TIME, EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer (StartBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer (StartCircleBackground, 0.25f, TRANSITION_TIME, EaseType.EaseOutQuint);
		MainCircle.StopFX ();
		SceneUtils.FadeSpriteRenderer (MainCircle.Glow.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		MainCircle.AnimateScaleAndLoadScene ("MainMenuScene", TRANSITION_TIME, new Vector2 (250f, 250f));
	}

	/// <summary>
	/// Follows the same pattern as the other navigation handlers. The chosen circle is spared from
	/// the fade-out and scaled to 560 while its matching background replaces Background.
	/// </summary>
	public void Reset_Click ()
	{
		RGSoundManager.PlaySFXOneShot ("ButtonClick", 0.5f);
		
		AnimateOutScene(ResetCircle);
		SceneUtils.FadeSpriteRenderer (Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		ResetBackground.gameObject.SetActive (true);
		SceneUtils.FadeSpriteRenderer (ResetBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);
		ResetCircle.StopFX ();
		ResetCircle.AnimateScaleAndLoadScene ("ResetScene", TRANSITION_TIME, new Vector2 (560f, 560f));
	}

	public void Credit_Click ()
	{
		RGSoundManager.PlaySFXOneShot ("ButtonClick", 0.5f);
		
		AnimateOutScene(CreditCircle);
		SceneUtils.FadeSpriteRenderer (Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		CreditBackground.gameObject.SetActive (true);
		SceneUtils.FadeSpriteRenderer (CreditBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);
		CreditCircle.StopFX ();
		CreditCircle.AnimateScaleAndLoadScene ("CreditScene", TRANSITION_TIME, new Vector2 (560f, 560f));
	}

	public void Sensitivity_Click ()
	{
		RGSoundManager.PlaySFXOneShot ("ButtonClick", 0.5f);
		
		AnimateOutScene(SensitivityCircle);
		SceneUtils.FadeSpriteRenderer (Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SensitivityBackground.gameObject.SetActive (true);
		SceneUtils.FadeSpriteRenderer (SensitivityBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SensitivityCircle.StopFX ();
		SensitivityCircle.AnimateScaleAndLoadScene ("SensitivityScene", TRANSITION_TIME, new Vector2 (560f, 560f));
	}

	/// <summary>
	/// Buttons are disabled as well as faded, so no second click can start another transition.
	/// </summary>
	void AnimateOutScene (MagicCircleUI transitionCircle)
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons [i].enabled = false;
			SceneUtils.FadeSpriteRenderer (Buttons [i].SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		}
		
		for (int i = 0; i < Ornaments.Length; i++)
		{
			SceneUtils.FadeSpriteRenderer (Ornaments [i], 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		}

		List<MagicCircleUI> FadeOutCircles = new List<MagicCircleUI> ();
		for (int i = 0; i < MagicCircles.Count; i++)
		{
			FadeOutCircles.Add (MagicCircles [i]);
		}
		// MainCircle is always excluded here. It gets its own fade below, or it is animated by the
		// caller on the Back path.
		FadeOutCircles.Remove (MainCircle);
		
		if (transitionCircle != null)
		{
			FadeOutCircles.Remove (transitionCircle);
		}
		
		for (int i = 0; i < FadeOutCircles.Count; i++)
		{
			SceneUtils.FadeSpriteRenderer (FadeOutCircles[i].SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		}

		// Only when leaving through another circle does MainCircle fade its TotalAlpha to 0 and
		// then stop its effects.
		if (transitionCircle != null)
		{
			Sequence s = new Sequence ();
			s.Append (HOTween.To (MainCircle, TRANSITION_TIME, new TweenParms ().Prop ("TotalAlpha", 0f).Ease (EaseType.EaseOutQuint)));
			s.AppendCallback (() => {
				MainCircle.StopFX ();
			});
			s.Play ();
		}

	}
	
	/// <summary>
	/// Saves the general data, including the mute flags changed by the toggle handlers.
	/// </summary>
	public override void OnLeaveScene ()
	{
		SaveDataManager.SaveGeneralData ();
	}

	void Update ()
	{
		// Escape acts as Back only while Buttons[0] is enabled, which excludes fade-ins, toggles
		// and exits.
		if (Input.GetKeyDown (KeyCode.Escape) && Buttons[0].enabled == true)
		{
			Back_Click ();
		}
	}
}
