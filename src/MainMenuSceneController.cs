using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Main menu between the start screen and the game: the only way on to the difficulty select
/// (play), the options and the encyclopedia; Back and Escape return to the start screen. The main
/// circle carries every transition.
/// </summary>
public class MainMenuSceneController : SceneController
{
    private const float TRANSITION_TIME = 0.75f;

    #region Inspector Variables
    // Buttons[0] is Back, used by the Escape check.
    public RGButton[] Buttons;
    public SpriteRenderer[] Ornaments;

    public MagicCircleUI MainCircle;

    public SpriteRenderer Background;
    public SpriteRenderer StartBackground;
    public SpriteRenderer StartCircleBackground;
    public SpriteRenderer DifficultyBackground;
    public SpriteRenderer OptionBackground;
    public SpriteRenderer PediaBackground;
    #endregion

    private List<SpriteRenderer> m_otherBackgrounds;

    protected override void InitOnce()
    {
        base.InitOnce();

        m_otherBackgrounds = new List<SpriteRenderer>();
        m_otherBackgrounds.Add(StartBackground);
        m_otherBackgrounds.Add(StartCircleBackground);
        m_otherBackgrounds.Add(DifficultyBackground);
        m_otherBackgrounds.Add(OptionBackground);
        m_otherBackgrounds.Add(PediaBackground);
    }

    public override void InitializeScene()
    {
        base.InitializeScene();

        Background.color = new Color(1f, 1f, 1f, 1f);
        for (int i = 0; i < m_otherBackgrounds.Count; i++)
        {
            m_otherBackgrounds[i].color = new Color(1f, 1f, 1f, 0f);
            m_otherBackgrounds[i].gameObject.SetActive(false);
        }

        MainCircle.SpriteController.Alpha = 0f;
        MainCircle.SpriteController.Scale = new Vector2(250f, 250f);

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

        // The start screen's circle ends at 400 and the difficulty and option screens' at 250, so
        // from those the circle is already on screen and only settles to 250; from any other
        // screen it fades in.
        if (SceneManager.LastScene == "StartScene")
        {
            MainCircle.SpriteController.Alpha = 1f;
            MainCircle.SpriteController.Scale = new Vector2(400f, 400f);
            MainCircle.SetRotation();
            HOTween.To(MainCircle.SpriteController, TRANSITION_TIME, new TweenParms().Prop("Scale", new Vector2(250f, 250f)).Ease(EaseType.EaseOutQuint));
        }
        else if (SceneManager.LastScene == "DifficultyScene" || SceneManager.LastScene == "OptionScene")
        {
            MainCircle.SpriteController.Alpha = 1f;
            MainCircle.SetRotation();
        }
        else
        {
            SceneUtils.FadeSpriteRenderer(MainCircle.SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        MainCircle.StartFX();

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
    public void Play_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
        AnimateOutScene(DifficultyBackground);

        // 500 is the size the difficulty screen's main circle starts at.
        MainCircle.AnimateScaleAndLoadScene("DifficultyScene", TRANSITION_TIME, new Vector2(500f, 500f));
    }

    public void Option_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
        AnimateOutScene(OptionBackground);

        MainCircle.AnimateScaleAndLoadScene("OptionScene", TRANSITION_TIME, new Vector2(500f, 500f));
    }

    public void Pedia_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
        AnimateOutScene(PediaBackground);

        // The encyclopedia fades all its circles in, so this circle vanishes instead of scaling.
        MainCircle.AnimateVanishAndLoadScene("PediaScene", TRANSITION_TIME);
    }

    public void Back_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonCancel");
        AnimateOutScene(StartBackground);

        StartCircleBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(StartCircleBackground, 0.25f, TRANSITION_TIME, EaseType.EaseOutQuint);

        // 240 is the size of the start screen's circle.
        MainCircle.AnimateScaleAndLoadScene("StartScene", TRANSITION_TIME, new Vector2(240f, 240f));
    }
    #endregion

    /// <summary>
    /// Disables and fades out the buttons and ornaments, cross-fades the background into the next
    /// screen's one, and stops the main circle's effects before it carries the transition.
    /// </summary>
    private void AnimateOutScene(SpriteRenderer nextBackground)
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

        nextBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(nextBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);

        MainCircle.StopFX();
        SceneUtils.FadeSpriteRenderer(MainCircle.Glow.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
    }

    void Update()
    {
        // Buttons[0].enabled is false during every transition, so Escape cannot start a second one.
        if (Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled)
        {
            Back_Click();
        }
    }
}
