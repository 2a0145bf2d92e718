using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Asks before starting over, opened by the difficulty screen when the chosen difficulty differs
/// from a saved game past stage 1. Yes resets the progress with the difficulty kept in PlayerPrefs
/// "SelectedDifficulty" and plays the prologue; No (or Escape) returns to the difficulty screen.
/// </summary>
public class NewProgressConfirmationSceneController : SceneController
{
    private const float TRANSITION_TIME = 0.75f;

    #region Inspector Variables
    // Buttons[0] is No, which also serves as Back for the Escape check.
    public RGButton[] Buttons;
    public SpriteRenderer[] Ornaments;

    public MagicCircleUI MainCircle;
    public MagicCircleUI YesCircle;
    public MagicCircleUI NoCircle;

    public SpriteRenderer Background;
    public SpriteRenderer DifficultyBackground;
    #endregion

    private List<MagicCircleUI> MagicCircles;

    protected override void InitOnce()
    {
        base.InitOnce();

        MagicCircles = new List<MagicCircleUI>();
        MagicCircles.Add(MainCircle);
        MagicCircles.Add(YesCircle);
        MagicCircles.Add(NoCircle);
    }

    public override void InitializeScene()
    {
        base.InitializeScene();

        Background.color = new Color(1f, 1f, 1f, 1f);
        DifficultyBackground.color = new Color(1f, 1f, 1f, 0f);
        DifficultyBackground.gameObject.SetActive(false);

        // The difficulty screen's circle vanished on the way here, so every circle fades in.
        for (int i = 0; i < MagicCircles.Count; i++)
        {
            MagicCircles[i].SpriteController.Alpha = 0f;
            MagicCircles[i].SpriteController.Scale = new Vector2(240f, 240f);
            SceneUtils.FadeSpriteRenderer(MagicCircles[i].SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
            MagicCircles[i].StartFX();
        }
        MainCircle.SpriteController.Scale = new Vector2(500f, 500f);

        // Buttons stay disabled until the fade-in ends, so a tap mid-transition is ignored.
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].enabled = false;
            Buttons[i].SpriteController.Alpha = 0f;
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        for (int i = 0; i < Ornaments.Length; i++)
        {
            Ornaments[i].color = new Color(1f, 1f, 1f, 0f);
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 1f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        Sequence s = new Sequence();
        s.AppendInterval(TRANSITION_TIME);
        s.AppendCallback(delegate() {
            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].enabled = true;
            }
        });
        s.Play();
    }

    #region Button Callbacks
    /// <summary>
    /// The progress is reset and the new difficulty saved before any animation starts; then, as for
    /// a first stage on the difficulty screen, the prologue cinematic plays.
    /// </summary>
    public void Yes_Click()
    {
        // The difficulty screen stored the button's name prefix: Easy, Normal or Hard.
        string difficulty = PlayerPrefs.GetString("SelectedDifficulty");

        SaveDataManager.ResetGameProgress();
        SaveDataManager.GeneralData.CurrentDifficulty = (Difficulty)System.Enum.Parse(typeof(Difficulty), difficulty);
        SaveDataManager.SaveGeneralData();

        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
        AnimateOutScene(YesCircle);

        // The cinematic scene reads this key to know which cinematic to play.
        PlayerPrefs.SetString("CinematicSceneName", "Prologue");
        YesCircle.AnimateVanishAndLoadOtherScene("CinematicScene", TRANSITION_TIME);
    }

    public void No_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonCancel");
        AnimateOutScene(NoCircle);

        DifficultyBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(DifficultyBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);

        NoCircle.AnimateVanishAndLoadScene("DifficultyScene", TRANSITION_TIME);
    }
    #endregion

    /// <summary>
    /// Disables and fades out the buttons, ornaments and every circle but the one that carries the
    /// transition, whose effects stop.
    /// </summary>
    private void AnimateOutScene(MagicCircleUI transitionCircle)
    {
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
            if (MagicCircles[i] != transitionCircle)
            {
                HOTween.To(MagicCircles[i], TRANSITION_TIME, new TweenParms().Prop("TotalAlpha", 0f).Ease(EaseType.EaseOutQuint));
            }
        }

        transitionCircle.StopFX();
    }

    void Update()
    {
        // Buttons[0].enabled is false during every transition, so Escape cannot start a second one.
        if (Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled)
        {
            No_Click();
        }
    }
}
