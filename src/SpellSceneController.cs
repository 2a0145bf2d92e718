/*
 * Shows a main circle and two spell circles, Focus and Spread, for choosing the equipped spell.
 * The glowing circle and a description sprite loaded from Resources "Equip/Spell/<spell>Desc" mark
 * the choice. InitOnce fixes the circle list order that InitializeScene relies on when it maps the
 * saved spell to a circle. On entry, everything fades in, and when arriving from EquipScene the
 * main circle is shown at once instead of fading. Spell_Click saves the choice, moves the glow,
 * pulses the chosen circle and cross-fades the description, with buttons disabled until the
 * animation ends. Back_Click fades out and returns to EquipScene.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using UnityHOTweenHelper;
using System.Collections.Generic;

public class SpellSceneController : SceneController
{
  const float TRANSITION_TIME = 0.75f;
  public RGButton[] Buttons;
  public SpriteRenderer[] Ornaments;
  public MagicCircleUI MainCircle;
  public MagicCircleUI FocusCircle;
  public MagicCircleUI SpreadCircle;
  public SpriteRenderer Background;
  public SpriteRenderer EquipBackground;

  //Equip Description
  public UnitySpriteController SpellText;

  private List<MagicCircleUI> MagicCircles;

  protected override void InitOnce()
  {
    base.InitOnce();

    // Order matters: InitializeScene indexes this list with (int)CurrentEquippedSpell + 1, so enum
    // value 0 selects FocusCircle, 1 selects SpreadCircle, and MainCircle at index 0 is never
    // chosen that way.
    MagicCircles = new List<MagicCircleUI>();
    MagicCircles.Add(MainCircle);
    MagicCircles.Add(FocusCircle);
    MagicCircles.Add(SpreadCircle);
  }

  private MagicCircleUI m_currentSelectedCircle;

  #region Overrides
  public override void InitializeScene()
  {
    base.InitializeScene();

    //Init Background
    Background.color = new Color(1f, 1f, 1f, 1f);
    EquipBackground.color = new Color(1f, 1f, 1f, 0f);
    EquipBackground.gameObject.SetActive(false);

    //Init Spell Circle
    for (int i = 0; i < MagicCircles.Count; i++)
    {
      MagicCircles[i].SpriteController.Alpha = 0f;
      MagicCircles[i].SpriteController.Scale = new Vector2(200f, 200f);
    }
    // The main circle overrides the shared size and is twice as large as the spell circles.
    MainCircle.SpriteController.Scale = new Vector2(400f, 400f);

    //Init Buttons&Ornaments & anim
    for (int i = 0; i < Buttons.Length; i++)
    {
      Buttons[i].enabled = false;
      Buttons[i].SpriteController.Alpha = 0f;
    }

    for (int i = 0; i < Ornaments.Length; i++)
    {
      Ornaments[i].color = new Color(1f, 1f, 1f, 0f);
    }

    for (int i = 0; i < Buttons.Length; i++)
    {
      SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
    }
    for (int i = 0; i < Ornaments.Length; i++)
    {
      SceneUtils.FadeSpriteRenderer(Ornaments[i], 1f, TRANSITION_TIME, EaseType.EaseInQuint);
    }

    // A copy, so that removing the transition circle below only skips its fade and leaves
    // MagicCircles intact.
    List<MagicCircleUI> Circles = new List<MagicCircleUI>();
    for (int i = 0; i < MagicCircles.Count; i++)
    {
      Circles.Add(MagicCircles[i]);
    }

    // When returning from EquipScene, the main circle is dropped from the fade list and made fully
    // visible at once.
    if (SceneManager.LastScene == "EquipScene")
    {
      SetTransitionCircle(Circles, MainCircle);
    }

    for (int i = 0; i < Circles.Count; i++)
    {
      SceneUtils.FadeSpriteRenderer(Circles[i].SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
    }

    for (int i = 0; i < MagicCircles.Count; i++)
    {
      MagicCircles[i].StartFX();

      // Every circle gets its effects started, but only the main circle keeps its glow here; the
      // equipped spell's circle is lit just below.
      if (MagicCircles[i] != MainCircle)
      {
        MagicCircles[i].IsGlow = false;
      }
    }

    int currentSpell = (int)SaveDataManager.GeneralData.CurrentEquippedSpell + 1;
    // The enum name builds the resource path, so SpellType.Focus loads "Equip/Spell/FocusDesc".
    string spellResourceName = SaveDataManager.GeneralData.CurrentEquippedSpell.ToString() + "Desc";
    m_currentSelectedCircle = MagicCircles[currentSpell];
    MagicCircles[currentSpell].IsGlow = true;

    SpellText.CachedSprite.sprite = Resources.Load<Sprite>("Equip/Spell/" + spellResourceName); 

    Sequence FadeSequence = new Sequence();
    FadeSequence.AppendInterval(TRANSITION_TIME);
    FadeSequence.AppendCallback(() =>
    {
      for (int i = 0; i < Buttons.Length; i++)
      {
        Buttons[i].enabled = true;
      }
    }
    );
    FadeSequence.Play();
  }

  private void SetTransitionCircle(List<MagicCircleUI> IntializeCircles, MagicCircleUI Circle)
  {
    // List.Remove simply returns false if the circle is absent, so a circle not in the list only
    // gets its alpha and rotation set.
    IntializeCircles.Remove(Circle);

    Circle.SpriteController.Alpha = 1f;
    Circle.SetRotation();
  }
  #endregion


  #region Button Callbacks
  public void Spell_Click(GameObject sender)
  {
    RGSoundManager.PlaySFXOneShot("ButtonEquip");
    // The text before the first '-' in the sender's name must equal a SpellType name; for example
    // "Focus-Button" yields "Focus".
    string buttonName = sender.name.Split('-')[0];

    MagicCircleUI SelectCircle = null;
    if (buttonName == SpellType.Focus.ToString())
    {
      SelectCircle = FocusCircle;
      SaveDataManager.GeneralData.CurrentEquippedSpell = SpellType.Focus;
    }
    else if (buttonName == SpellType.Spread.ToString())
    {
      SelectCircle = SpreadCircle;
      SaveDataManager.GeneralData.CurrentEquippedSpell = SpellType.Spread;
    }

    // Clicking the already selected spell stops here after the sound and the unchanged save value,
    // so no animation replays.
    if (m_currentSelectedCircle == SelectCircle) return;

    m_currentSelectedCircle.IsGlow = false;
    SelectCircle.IsGlow = true;
    m_currentSelectedCircle = SelectCircle;

    // Animation & Setting
    for (int i = 0; i < Buttons.Length; i++)
    {
      Buttons[i].enabled = false;
    }

    // The tween scales the circle's parent controller to 1.15 and back to 1 over 0.5 s in total,
    // leaving the circle's own Scale untouched.
    UnitySpriteController selectCircleScaler = SelectCircle.SpriteController.CachedTransform.parent.GetComponent<UnitySpriteController>();
    Holoville.HOTween.Sequence SelectWeaponSequence = new Holoville.HOTween.Sequence();
    SelectWeaponSequence.Append(Holoville.HOTween.HOTween.To(selectCircleScaler, 0.25f, new Holoville.HOTween.TweenParms().Prop("Scale", new Vector2(1.15f, 1.15f)).Ease(Holoville.HOTween.EaseType.Linear)));
    SelectWeaponSequence.Append(Holoville.HOTween.HOTween.To(selectCircleScaler, 0.25f, new Holoville.HOTween.TweenParms().Prop("Scale", new Vector2(1f, 1f)).Ease(Holoville.HOTween.EaseType.Linear)));
    SelectWeaponSequence.Play();

    // This second sequence runs alongside the pulse: 0.25 s fade out, sprite swap while invisible,
    // 0.25 s fade in, then buttons re-enabled, about 0.5 s in all.
    SelectWeaponSequence = new Holoville.HOTween.Sequence();
    SelectWeaponSequence.Append(Holoville.HOTween.HOTween.To(SpellText, 0.25f, new Holoville.HOTween.TweenParms().Prop("Alpha", 0f).Ease(Holoville.HOTween.EaseType.Linear)));
    SelectWeaponSequence.AppendCallback(new TweenDelegate.TweenCallback(() =>
    {
      // buttonName is a fresh local on each click, so the suffix is appended only once per
      // closure.
      buttonName += "Desc";
      SpellText.CachedSprite.sprite = Resources.Load<Sprite>("Equip/Spell/" + buttonName);
    }));
    SelectWeaponSequence.Append(Holoville.HOTween.HOTween.To(SpellText, 0.25f, new Holoville.HOTween.TweenParms().Prop("Alpha", 1f).Ease(Holoville.HOTween.EaseType.Linear)));
    SelectWeaponSequence.AppendCallback(new TweenDelegate.TweenCallback(() =>
    {
      for (int i = 0; i < Buttons.Length; i++)
      {
        Buttons[i].enabled = true;
      }
    }));
    SelectWeaponSequence.Play();
  }

  public void Back_Click()
  {
    RGSoundManager.PlaySFXOneShot("ButtonCancel");

    EquipBackground.gameObject.SetActive(true);
    SceneUtils.FadeSpriteRenderer(Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
    SceneUtils.FadeSpriteRenderer(EquipBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);

    for (int i = 0; i < Buttons.Length; i++)
    {
      Buttons[i].enabled = false;
      SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
    }
    for (int i = 0; i < Ornaments.Length; i++)
    {
      SceneUtils.FadeSpriteRenderer(Ornaments[i], 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
    }

    for (int i = 0; i < MagicCircles.Count; i++)
    {
      if (MagicCircles[i] == MainCircle) continue;
      // The spell circles fade through TotalAlpha while the main circle is left for the scale
      // animation that loads EquipScene.
      HOTween.To(MagicCircles[i], TRANSITION_TIME, new TweenParms().Prop("TotalAlpha", 0f).Ease(EaseType.EaseOutQuint));
    }
    MainCircle.StopFX();

    MainCircle.AnimateScaleAndLoadScene("EquipScene", TRANSITION_TIME, new Vector2(200f, 200f));
  }
  #endregion

  void Update()
  {
    // Escape only acts while buttons are enabled, so it cannot interrupt a transition.
    if (Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled)
      Back_Click();
  }
}
