/*
 * Lets the player set the input sensitivity by dragging a slider whose local x, from 0 to 392,
 * maps linearly onto MinSenstivity to MaxSensitivity. InitializeScene places the slider from the
 * stored value, fades the buttons and ornaments in, and enables the buttons only after the fade.
 * Update writes the slider's value into the general save data every frame, and OnLeaveScene
 * persists it. Back_Click fades to the option background and hands the scene change to the main
 * circle's scale animation.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core.Easing;
using UnityHOTweenHelper;

public class SensitivitySceneController : SceneController
{
  const float TRANSITION_TIME = 0.75f;
  public RGButton[] Buttons;
  public SpriteRenderer[] Ornaments;
  public MagicCircleUI MainCircle;
  public SpriteRenderer Background;
  public SpriteRenderer OptionBackground;

  public Transform SensitivitySlider;
  public float MinSenstivity = 0.25f;
  public float MaxSensitivity = 8f;

  void Update()
  {
    // Worked example: x = 196 gives 0.25 + 196/392 × 7.75 = 4.125; values past either end of the
    // slider extrapolate linearly.
    SaveDataManager.GeneralData.Sensitivity = MinSenstivity + (SensitivitySlider.localPosition.x / 392f * (MaxSensitivity - MinSenstivity));
    
    // Buttons[0].enabled serves as the "not in transition" flag, so Escape is ignored while fades
    // run.
    if (Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled)
      Back_Click();
  }

  #region Overrides
  public override void InitializeScene()
  {
    base.InitializeScene();

    // Inverse of the mapping in Update, so 0.25 puts the slider at x = 0 and 8 puts it at x = 392.
    float SensivityPosX = (SaveDataManager.GeneralData.Sensitivity - MinSenstivity) / (MaxSensitivity - MinSenstivity) * 392f;
    SensitivitySlider.localPosition = new Vector3(SensivityPosX, SensitivitySlider.localPosition.y, SensitivitySlider.localPosition.z);

    Background.color = new Color(1f, 1f, 1f, 1f);
    // Kept hidden and transparent so Back_Click can cross-fade from Background to it.
    OptionBackground.color = new Color(1f, 1f, 1f, 0f);
    OptionBackground.gameObject.SetActive(false);

    MainCircle.SpriteController.Alpha = 0f;
    // The circle starts at 560 and Back_Click animates it to 180 while leaving.
    MainCircle.SpriteController.Scale = new Vector2(560f, 560f);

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
    MainCircle.SpriteController.Alpha = 1f;
    MainCircle.SetRotation();
    MainCircle.StartFX();

    // Re-enabling only after TRANSITION_TIME keeps clicks and Escape inactive until the fade-in
    // ends.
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
  #endregion


  #region Button Callbacks
  public void Back_Click()
  {
    RGSoundManager.PlaySFXOneShot("ButtonCancel");

    OptionBackground.gameObject.SetActive(true);
    SceneUtils.FadeSpriteRenderer(Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
    SceneUtils.FadeSpriteRenderer(OptionBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);

    for (int i = 0; i < Buttons.Length; i++)
    {
      Buttons[i].enabled = false;
      SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
    }
    for (int i = 0; i < Ornaments.Length; i++)
    {
      SceneUtils.FadeSpriteRenderer(Ornaments[i], 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
    }
    MainCircle.StopFX();
    SceneUtils.FadeSpriteRenderer(MainCircle.Glow.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
    MainCircle.AnimateScaleAndLoadScene("OptionScene", TRANSITION_TIME, new Vector2(180f, 180f));
  }
  #endregion

  public override void OnLeaveScene()
  {
    // Update only changes the in-memory value, so this save is what keeps the setting.
    SaveDataManager.SaveGeneralData();
  }
}
