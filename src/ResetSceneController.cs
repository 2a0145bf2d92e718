/*
 * Runs a confirmation screen with yes, no and back choices, built from magic circles, buttons and
 * ornaments. InitializeScene makes every sprite transparent and fades buttons, ornaments and
 * circles in over 0.75 seconds. It enables the buttons only after that interval. Each click
 * handler calls AnimateOutScene to disable and fade out the buttons, ornaments and unchosen
 * circles, then swaps backgrounds while one circle animates away and loads the next scene. Yes
 * clears saved data first; No and Back leave it alone. The circle list read by both methods is
 * built in InitOnce, which the base InitializeScene triggers on first entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class ResetSceneController : SceneController
{
    /// <summary>
    /// Shared duration for every fade and tween here, and also the delay before buttons are
    /// enabled, so the enable lands as the fade-in ends.
    /// </summary>
    private const float TRANSITION_TIME = 0.75f;

    public RGButton[] Buttons;
    public SpriteRenderer[] Ornaments;
    public MagicCircleUI MainCircle;
    public MagicCircleUI YesCircle;
    public MagicCircleUI NoCircle;
    public SpriteRenderer Background;
    public SpriteRenderer OptionBackground;
    public SpriteRenderer StartBackground;
    public SpriteRenderer StartCircleBackground;

    /// <summary>
    /// Holds MainCircle, YesCircle and NoCircle in that order; the fade code copies it before
    /// removing entries, so this list itself stays whole.
    /// </summary>
    private List<MagicCircleUI> MagicCircles;

    protected override void InitOnce()
    {
        base.InitOnce();
        // Runs after base.InitOnce sets the once-only flag, so the list is built once and reused
        // by every later InitializeScene.
        MagicCircles = new List<MagicCircleUI>();
        MagicCircles.Add(MainCircle);
        MagicCircles.Add(YesCircle);
        MagicCircles.Add(NoCircle);
    }

    public override void InitializeScene()
    {
        base.InitializeScene();

        // The main background starts opaque while the three overlay backgrounds start transparent
        // and inactive; the click handlers reactivate them and fade them in.
        Background.color = new Color(1, 1, 1, 1.0f);
        OptionBackground.color = new Color(1, 1, 1, 0.0f);
        StartBackground.color = new Color(1, 1, 1, 0.0f);
        StartCircleBackground.color = new Color(1, 1, 1, 0.0f);

        OptionBackground.gameObject.SetActive(false);
        StartBackground.gameObject.SetActive(false);
        StartCircleBackground.gameObject.SetActive(false);

        for (int i = 0; i < MagicCircles.Count; i++)
        {
            // Every circle starts invisible at 240 units, then the main circle alone is enlarged
            // to 560.
            MagicCircles[i].SpriteController.Alpha = 0.0f;
            MagicCircles[i].SpriteController.Scale = new Vector2(240, 240);
        }

        MainCircle.SpriteController.Scale = new Vector2(560, 560);

        for (int i = 0; i < Buttons.Length; i++)
        {
            // Buttons stay disabled until the delayed sequence below; this also blocks Escape in
            // Update, which checks Buttons[0].enabled.
            Buttons[i].enabled = false;
            Buttons[i].SpriteController.Alpha = 0.0f;
        }
        for (int i = 0; i < Ornaments.Length; i++)
        {
            Ornaments[i].color = new Color(1.0f, 1, 1, 0.0f);
        }

        for (int i = 0; i < Buttons.Length; i++)
        {
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }
        for (int i = 0; i < Ornaments.Length; i++)
        {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        // Copied so SetTransitionCircle can drop the main circle from this fade list without
        // touching MagicCircles.
        List<MagicCircleUI> IntializeCircles = new List<MagicCircleUI>();
        for (int i = 0; i < MagicCircles.Count; i++)
        {
            IntializeCircles.Add(MagicCircles[i]);
        }
        // Coming back from OptionScene, the main circle is shown at full alpha at once and left
        // out of the fade-in; the yes and no circles still fade.
        if (SceneManager.LastScene == "OptionScene")
        {
            SetTransitionCircle(IntializeCircles, MainCircle);
        }

        for (int i = 0; i < IntializeCircles.Count; i++)
        {
            SceneUtils.FadeSpriteRenderer(IntializeCircles[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        for (int i = 0; i < MagicCircles.Count; i++)
        {
            // FX start on all three circles, including those still fading in.
            MagicCircles[i].StartFX();
        }

        // After TRANSITION_TIME (0.75 s) the buttons become clickable.
        Sequence seq = new Sequence();
        seq.AppendInterval(TRANSITION_TIME);
        seq.AppendCallback(delegate {
            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].enabled = true;
            }
        });
        seq.Play();
    }

    /// <summary>
    /// Removes the circle from the caller's list in place, so the caller's later loop no longer
    /// fades it, then shows it fully and sets its rotation.
    /// </summary>
    private void SetTransitionCircle(List<MagicCircleUI> IntializeCircles, MagicCircleUI Circle)
    {
        IntializeCircles.Remove(Circle);
        Circle.SpriteController.Alpha = 1.0f;
        Circle.SetRotation();
    }

    public void Yes_Click()
    {
        // Saved data is reset before the transition starts; No_Click plays the same animation
        // without this call.
        SaveDataManager.ResetData();

        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
        // Passing YesCircle keeps it out of the fade so it can run its own vanish animation, while
        // the main circle fades through its TotalAlpha tween.
        AnimateOutScene(YesCircle);

        StartBackground.gameObject.SetActive(true);
        StartCircleBackground.gameObject.SetActive(true);

        SceneUtils.FadeSpriteRenderer(Background, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(StartBackground, 1.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        // The circle background only reaches a quarter alpha, not full.
        SceneUtils.FadeSpriteRenderer(StartCircleBackground, 0.25f, TRANSITION_TIME, EaseType.EaseOutQuint);

        YesCircle.StopFX();
        YesCircle.AnimateVanishAndLoadScene("MainMenuScene", TRANSITION_TIME);
    }

    public void No_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonCancel");
        AnimateOutScene(NoCircle);

        StartBackground.gameObject.SetActive(true);
        StartCircleBackground.gameObject.SetActive(true);

        SceneUtils.FadeSpriteRenderer(Background, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(StartBackground, 1.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(StartCircleBackground, 0.25f, TRANSITION_TIME, EaseType.EaseOutQuint);

        NoCircle.StopFX();
        NoCircle.AnimateVanishAndLoadScene("MainMenuScene", TRANSITION_TIME);
    }

    public void Back_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonCancel");
        // Null means only the yes and no circles fade and no TotalAlpha tween is queued, because
        // the main circle itself carries the move to OptionScene.
        AnimateOutScene(null);

        OptionBackground.gameObject.SetActive(true);

        SceneUtils.FadeSpriteRenderer(Background, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(OptionBackground, 1.0f, TRANSITION_TIME, EaseType.EaseOutQuint);

        MainCircle.StopFX();
        // The glow fades on its own while the main circle shrinks to 180 units and loads
        // OptionScene.
        SceneUtils.FadeSpriteRenderer(MainCircle.Glow.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        MainCircle.AnimateScaleAndLoadScene("OptionScene", TRANSITION_TIME, new Vector2(180, 180), true);
    }

    /// <summary>
    /// Fades out buttons, ornaments and the circles not carrying the transition. Trace: YesCircle
    /// gives a fade list of just NoCircle; null gives YesCircle and NoCircle. MainCircle is never
    /// faded through its sprite here; only with a non-null argument does it fade via TotalAlpha and
    /// stop its FX when done.
    /// </summary>
    private void AnimateOutScene(MagicCircleUI transitionCircle)
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].enabled = false;
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }
        for (int i = 0; i < Ornaments.Length; i++)
        {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        List<MagicCircleUI> FadeOutCircles = new List<MagicCircleUI>();
        for (int i = 0; i < MagicCircles.Count; i++)
        {
            FadeOutCircles.Add(MagicCircles[i]);
        }
        FadeOutCircles.Remove(MainCircle);
        if (transitionCircle != null)
        {
            FadeOutCircles.Remove(transitionCircle);
        }

        for (int i = 0; i < FadeOutCircles.Count; i++)
        {
            SceneUtils.FadeSpriteRenderer(FadeOutCircles[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        if (transitionCircle != null)
        {
            Sequence seq = new Sequence();
            seq.Append(HOTween.To(MainCircle, TRANSITION_TIME, new TweenParms().Prop("TotalAlpha", 0.0f).Ease(EaseType.EaseOutQuint)));
            seq.AppendCallback(delegate {
                MainCircle.StopFX();
            });
            seq.Play();
        }
    }

    void Update()
    {
        // Escape acts as Back only while the first button is enabled, that is after the fade-in
        // and before any click disabled them; this needs at least one entry in Buttons.
        if (Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled)
        {
            Back_Click();
        }
    }
}
