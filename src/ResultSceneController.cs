/*
 * Shows the end-of-run score screen as a chain of timed steps. InitializeScene reads and deletes
 * result flags from PlayerPrefs and fades the background in, then after half a second ProcessScore
 * counts the score up and hands off to CheckIsHighScore or ProcessPedia. ProcessPedia,
 * ProcessRakyan and ProcessSpecial each consume their own PlayerPrefs key, play an unlock
 * animation when it is set, and call the next step, ending in ShowAds and ShowNextButton. A high
 * score detours through name entry on the touch keyboard, records the entry, then rejoins at
 * ProcessPedia. Next_Click fades everything and loads SplashScene after game over, otherwise the
 * stage epilogue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class ResultSceneController : SceneController
{
    private const float TRANSITION_TIME = 0.5f;
    /// <summary>
    /// Keyboard polling interval, 1/32 of a second.
    /// </summary>
    private const float SCORE_WAIT = 0.03125f;

    public RGButton NextButton;
    public MagicCircleUI NextCircle;
    public UnitySpriteController Background;
    public UnitySpriteController ScoreCircle;
    public UnitySpriteController ScoreTray;
    public UnitySpriteController HighscoreStamp;
    public UnitySpriteController UnlockedStamp;
    public UnitySpriteController UnlockedRakyan;
    public UnitySpriteController UnlockedSpecial;
    public tk2dTextMesh ScoreText;

    /// <summary>
    /// Looping yoyo tween that pulses the name prompt; AddHighscoreRecord kills it.
    /// </summary>
    private Tweener m_textGlow;

    /// <summary>
    /// HOTween animates this field by its name "m_scoreGet" in ProcessScore, and the OnUpdate
    /// callback copies it into ScoreText.
    /// </summary>
    [HideInInspector]
    public int m_scoreGet;

    private Transform m_scoreTextTransform;
    private bool m_isGameOver;
    private bool m_isGameFinished;
    /// <summary>
    /// Guard so ShowNextButton does its work once, whether reached directly or through the
    /// ad-closed event.
    /// </summary>
    private bool m_nextButtonShowed;
    TouchScreenKeyboard m_touchKeyboard;

    public override void InitializeScene()
    {
        base.InitializeScene();

        // Subscribed on entry so closing an interstitial shown by ShowAds reveals the Next button;
        // ShowNextButton unsubscribes itself.
        AndroidAdMobController.instance.addEventListener("on_interstitial_ad_closed", ShowNextButton);

        // Get game over status.
        m_isGameOver = PlayerPrefs.GetInt("ResultGameOver", 0) == 1;
        // Both flags are deleted right after reading, so each result is used once and a later
        // visit reads the default 0.
        m_isGameFinished = PlayerPrefs.GetInt("ResultGameFinished", 0) == 1;
        PlayerPrefs.DeleteKey("ResultGameOver");
        PlayerPrefs.DeleteKey("ResultGameFinished");

        // Get GameObjet reference.
        m_scoreTextTransform = ScoreText.transform;

        // Set GUI visibility.
        ScoreText.gameObject.SetActive(false);
        HighscoreStamp.CachedGameObject.SetActive(false);
        UnlockedStamp.CachedGameObject.SetActive(false);
        NextButton.SpriteController.CachedGameObject.SetActive(false);
        NextCircle.SpriteController.CachedGameObject.SetActive(false);

        Background.Alpha = 0.0f;
        ScoreCircle.Alpha = 0.0f;
        ScoreTray.Alpha = 0.0f;

        SceneUtils.FadeSpriteRenderer(Background.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        SceneUtils.FadeSpriteRenderer(ScoreCircle.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        SceneUtils.FadeSpriteRenderer(ScoreTray.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);

        // Animate GUI.
        SceneUtils.CallMethodWithDelay(0.5f, ProcessScore);
    }

    void ProcessScore()
    {
        int finalScore = SaveDataManager.GeneralData.CurrentScore;
        ScoreText.gameObject.SetActive(true);

        Sequence seq = new Sequence();
        // Counts m_scoreGet from its current value, 0 on first entry, up to the final score over 2
        // s. EaseOutQuint makes the count slow near the end; with 1200 the text climbs fast then
        // settles on "1200". Two 0.25 s tweens then pulse the text to 1.15 scale and back.
        seq.Append(HOTween.To(this, 2.0f, new TweenParms().Prop("m_scoreGet", finalScore).Ease(EaseType.EaseOutQuint).OnUpdate(delegate{
            ScoreText.text = m_scoreGet.ToString("0");
        })));
        seq.Append(HOTween.To(m_scoreTextTransform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1.15f, 1.15f, 1)).Ease(EaseType.EaseInQuint)));
        seq.Append(HOTween.To(m_scoreTextTransform, 0.25f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutQuint)));
        // Only game over or finished runs check for a high score; other results go straight to
        // ProcessPedia.
        if (m_isGameOver || m_isGameFinished)
        {
            seq.AppendCallback(CheckIsHighScore);
        }
        else
        {
            seq.AppendCallback(ProcessPedia);
        }
        seq.Play();
    }

    void CheckIsHighScore()
    {
        // Any rank above -1 counts as a place on the table; -1 means the score did not rank.
        bool isHighScore = SaveDataManager.CheckHighscoreRank(SaveDataManager.GeneralData.CurrentScore) > -1;
        if (isHighScore)
        {
            HighscoreStamp.CachedGameObject.SetActive(true);
            HighscoreStamp.Alpha = 0.0f;
            HighscoreStamp.Scale = new Vector2(3, 3);
            Sequence seq = new Sequence();
            // The stamp shrinks from scale 3 to 1 while fading in over 0.5 s, holds for 1 s, then
            // name entry begins.
            seq.Append(HOTween.To(HighscoreStamp, 0.5f, new TweenParms().Prop("Scale", Vector2.one).Prop("Alpha", 1.0f).Ease(EaseType.EaseInQuint)));
            seq.AppendInterval(1.0f);
            seq.AppendCallback(ReceivePlayerInput);
            seq.Play();
        }
        else
        {
            ProcessPedia();
        }

        
    }

    void AddHighscoreRecord()
    {
        // Stops the pulse and restores full white. ScoreText now holds the typed name, up to five
        // upper-case characters, which is stored as the record's name; the rank is looked up again
        // from the current score.
        HOTween.Kill(m_textGlow);
        ScoreText.color = new Color(1, 1, 1, 1);

        int rank = SaveDataManager.CheckHighscoreRank(SaveDataManager.GeneralData.CurrentScore);
        SaveDataManager.AddHighScore(rank, ScoreText.text, SaveDataManager.GeneralData.CurrentScore);
        SaveDataManager.SaveHighscoreData();
        ProcessPedia();
    }

    void ProcessPedia()
    {
        // Read then deleted, so the flag is used once.
        bool isPedia = PlayerPrefs.GetInt("ResultPedia", 0) == 1;
        PlayerPrefs.DeleteKey("ResultPedia");
        if (isPedia)
        {
            Sequence seq = new Sequence();
            // The text fades out, becomes "New Pedia", fades back and pulses, then the unlock
            // stamp shows and 1 s passes before ProcessRakyan.
            seq.Append(HOTween.To(ScoreText, 0.25f, new TweenParms().Prop("color", new Color(1,1,1,0)).Ease(EaseType.EaseInQuint)));
            seq.AppendCallback(delegate {
                ScoreText.text = "New Pedia";
            });
            seq.Append(HOTween.To(ScoreText, 0.25f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutQuint)));
            seq.Append(HOTween.To(m_scoreTextTransform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1.15f, 1.15f, 1)).Ease(EaseType.EaseInQuint)));
            seq.Append(HOTween.To(m_scoreTextTransform, 0.25f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutQuint)));
            seq.AppendCallback(ShowUnlockedStamp);
            seq.AppendInterval(1.0f);
            seq.AppendCallback(ProcessRakyan);
            seq.Play();
        }
        else
        {
            ProcessRakyan();
        }
    }

    void ProcessRakyan()
    {
        // -1 means nothing to show; any other value picks the sprite by number, so 3 loads
        // "Result/rakyan3".
        int rakyan = PlayerPrefs.GetInt("ResultRakyan", -1);
        PlayerPrefs.DeleteKey("ResultRakyan");
        if (rakyan != -1)
        {
            UnlockedRakyan.CachedGameObject.SetActive(true);
            UnlockedRakyan.CachedSprite.sprite = Resources.Load<Sprite>("Result/rakyan" + rakyan);
            UnlockedRakyan.Alpha = 0.0f;
            Sequence seq = new Sequence();
            // Both fades start inside the callback instead of being appended, so they run
            // together; the 0.25 s interval waits for them.
            seq.AppendCallback(delegate{
                HOTween.To(ScoreText, 0.25f, new TweenParms().Prop("color", new Color(1,1,1,0)).Ease(EaseType.EaseInQuint));
                HOTween.To(ScoreTray, 0.25f, new TweenParms().Prop("Alpha", 0.0f).Ease(EaseType.EaseInQuint));
            });
            seq.AppendInterval(0.25f);
            seq.Append(HOTween.To(UnlockedRakyan, 0.25f, new TweenParms().Prop("Alpha", 1.0f).Ease(EaseType.EaseOutQuint)));
            // The true flag makes these tweens relative: the image grows by 0.15 on x and y and
            // then shrinks by the same amount, ending at its starting size.
            seq.Append(HOTween.To(UnlockedRakyan.CachedTransform, 0.25f, new TweenParms().Prop("localScale", new Vector3(0.15f, 0.15f, 0), true).Ease(EaseType.EaseInQuint)));
            seq.Append(HOTween.To(UnlockedRakyan.CachedTransform, 0.25f, new TweenParms().Prop("localScale", new Vector3(-0.15f, -0.15f, 0), true).Ease(EaseType.EaseOutQuint)));
            seq.AppendCallback(ShowUnlockedStamp);
            seq.AppendInterval(1.0f);
            seq.AppendCallback(ProcessSpecial);
            seq.Play();
        }
        else
        {
            ProcessSpecial();
        }
    }

    void ProcessSpecial()
    {
        int special = PlayerPrefs.GetInt("ResultWeapon", -1);
        PlayerPrefs.DeleteKey("ResultWeapon");
        if (special != -1)
        {
            UnlockedSpecial.CachedGameObject.SetActive(true);
            UnlockedSpecial.CachedSprite.sprite = Resources.Load<Sprite>("Result/special" + special);
            UnlockedSpecial.Alpha = 0.0f;
            Sequence seq = new Sequence();
            // Hides whichever of score tray or previous image is showing. After ProcessRakyan ran,
            // the tray is already at alpha 0, so the second branch applies; if neither shows, only
            // the interval runs.
            if (ScoreTray.Alpha > 0)
            {
                seq.AppendCallback(delegate{
                    HOTween.To(ScoreText, 0.25f, new TweenParms().Prop("color", new Color(1,1,1,0)).Ease(EaseType.EaseInQuint));
                    HOTween.To(ScoreTray, 0.25f, new TweenParms().Prop("Alpha", 0.0f).Ease(EaseType.EaseInQuint));
                });
            }
            else if (UnlockedRakyan.Alpha > 0)
            {
                seq.Append(HOTween.To(UnlockedRakyan, 0.25f, new TweenParms().Prop("Alpha", 0.0f).Ease(EaseType.EaseInQuint)));
            }
            seq.AppendInterval(0.25f);
            seq.Append(HOTween.To(UnlockedSpecial, 0.25f, new TweenParms().Prop("Alpha", 1.0f).Ease(EaseType.EaseOutQuint)));
            seq.Append(HOTween.To(UnlockedSpecial.CachedTransform, 0.25f, new TweenParms().Prop("localScale", new Vector3(0.15f, 0.15f, 0), true).Ease(EaseType.EaseInQuint)));
            seq.Append(HOTween.To(UnlockedSpecial.CachedTransform, 0.25f, new TweenParms().Prop("localScale", new Vector3(-0.15f, -0.15f, 0), true).Ease(EaseType.EaseOutQuint)));
            seq.AppendCallback(ShowUnlockedStamp);
            seq.AppendInterval(1.0f);
            seq.AppendCallback(ShowAds);
            seq.Play();
        }
        else
        {
            ShowAds();
        }
    }

    void ShowUnlockedStamp()
    {
        // Hides the high score stamp so this stamp takes its place; each unlock step calls this,
        // replaying the drop.
        HighscoreStamp.CachedGameObject.SetActive(false);
        UnlockedStamp.CachedGameObject.SetActive(true);
        UnlockedStamp.Alpha = 0.0f;
        UnlockedStamp.Scale = new Vector2(3, 3);
        Sequence seq = new Sequence();
        seq.Append(HOTween.To(UnlockedStamp, 0.5f, new TweenParms().Prop("Scale", Vector2.one).Prop("Alpha", 1.0f).Ease(EaseType.EaseInQuint)));
        seq.AppendInterval(1.0f);
        seq.Play();
    }

    void ShowAds()
    {
        // An interstitial is shown only for unfinished runs with no continue purchase and a
        // loaded, non-failed ad; every other case goes straight to ShowNextButton. When the ad
        // shows, the button waits for the ad-closed event subscribed in InitializeScene.
        if (!m_isGameFinished)
        {
            if (!SaveDataManager.PurchaseData.Continue10Bought && !SaveDataManager.PurchaseData.ContinueUnlimitedBought)
            {
                if (SaveDataManager.InterstisialAdFailed || !SaveDataManager.InterstisialAdLoaded)
                {
                    ShowNextButton(null);
                }
                else if (SaveDataManager.InterstisialAdLoaded)
                {
                    AndroidAdMobController.instance.ShowInterstitialAd();
                }
            }
            else
            {
                ShowNextButton(null);
            }
        }
        else
        {
            ShowNextButton(null);
        }
    }

    private void ShowNextButton(CEvent ev)
    {
        // Unsubscribed first so a later ad close does not re-enter; the flag below covers direct
        // calls.
        AndroidAdMobController.instance.removeEventListener("on_interstitial_ad_closed", ShowNextButton);

        if (m_nextButtonShowed)
            return;

        m_nextButtonShowed = true;
        NextButton.SpriteController.CachedGameObject.SetActive(true);
        NextCircle.SpriteController.CachedGameObject.SetActive(true);

        NextButton.SpriteController.Alpha = 0.0f;
        NextCircle.SpriteController.Alpha = 0.0f;
        // The button stays disabled for the 0.5 s fade, matching the delayed enable below.
        NextButton.enabled = false;

        SceneUtils.FadeSpriteRenderer(NextButton.SpriteController.CachedSprite, 1.0f, 0.5f, EaseType.EaseInQuint);
        SceneUtils.FadeSpriteRenderer(NextCircle.SpriteController.CachedSprite, 1.0f, 0.5f, EaseType.EaseInQuint);

        SceneUtils.CallMethodWithDelay(0.5f, delegate{
            NextButton.enabled = true;
        });
    }

    public void Next_Click()
    {
        // Disabled at once so a second tap cannot start another transition.
        NextButton.enabled = false;

        HOTween.To(ScoreText, TRANSITION_TIME, new TweenParms().Prop("color", new Color(1,1,1,0)).Ease(EaseType.Linear));

        NextCircle.StopFX();
        if (m_isGameOver)
        {
            // Game over clears progress and returns to SplashScene.
            SaveDataManager.ResetGameProgress();
            NextCircle.AnimateVanishAndLoadMainScene("SplashScene", 1.0f);
        }
        else
        {
            // Writes the stage back so it is set even when missing (default 1); stage 2 gives
            // "Scene2Epilogue".
            int stage = PlayerPrefs.GetInt("SelectedStage", 1);
            PlayerPrefs.SetInt("SelectedStage", stage);
            PlayerPrefs.SetString("VisualNovelSceneName", "Scene" + stage + "Epilogue");
            NextCircle.AnimateVanishAndLoadOtherScene("VisualNovelScene", 1.0f);
        }

        SceneUtils.FadeSpriteRenderer(NextButton.SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.Linear);
        SceneUtils.FadeSpriteRenderer(ScoreCircle.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.Linear);
        SceneUtils.FadeSpriteRenderer(ScoreTray.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.Linear);

        // Only stamps and images activated earlier get a fade.
        if (HighscoreStamp.CachedGameObject.activeInHierarchy)
        {
            SceneUtils.FadeSpriteRenderer(HighscoreStamp.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.Linear);
        }
        if (UnlockedStamp.CachedGameObject.activeInHierarchy)
        {
            SceneUtils.FadeSpriteRenderer(UnlockedStamp.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.Linear);
        }
        if (UnlockedRakyan.CachedGameObject.activeInHierarchy)
        {
            SceneUtils.FadeSpriteRenderer(UnlockedRakyan.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.Linear);
        }
        if (UnlockedSpecial.CachedGameObject.activeInHierarchy)
        {
            SceneUtils.FadeSpriteRenderer(UnlockedSpecial.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.Linear);
        }
    }

    public void ReceivePlayerInput()
    {
        // The "NAME" prompt pulses its alpha between 0 and 1 each second until typed text replaces
        // it.
        ScoreText.text = "NAME";
        ScoreText.color = new Color(1, 1, 1, 0);
        m_textGlow = HOTween.To(ScoreText, 1.0f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear).Loops(-1, LoopType.Yoyo));
        
        // Open the touch keyboard; input is cut to 5 characters while it is read.
        m_touchKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, true);

        // Polling runs as a coroutine so it spans frames without blocking.
        StartCoroutine(CheckTouchKeyboardInput());
    }

    /// <summary>
    /// Every SCORE_WAIT it trims the keyboard text to five characters and upper-cases it while the
    /// keyboard is active, mirroring it into ScoreText, so "abcdefg" shows "ABCDE". Once the
    /// keyboard reports done, it releases the keyboard and records the high score.
    /// </summary>
    IEnumerator CheckTouchKeyboardInput()
    {
        while (true)
        {
            if (m_touchKeyboard != null)
            {
                if (m_touchKeyboard.active)
                {
                    if (m_touchKeyboard.text.Length > 5)
                    {
                        m_touchKeyboard.text = (m_touchKeyboard.text).Substring(0, 5);
                    }
                    m_touchKeyboard.text = m_touchKeyboard.text.ToUpper();
                    ScoreText.text = m_touchKeyboard.text;
                }
                if (m_touchKeyboard.done)
                {
                    m_touchKeyboard = null;
                    break;
                }
            }
            yield return new WaitForSeconds(SCORE_WAIT);
        }

        AddHighscoreRecord();
    }
}
