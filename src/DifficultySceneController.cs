/*
 * Runs the difficulty selection screen. It fades in its buttons, ornaments and five magic circles,
 * records the chosen difficulty, and sends the player to the cinematic, stage select, new-progress
 * confirmation, store or main menu scene. InitOnce fills MagicCircles once. InitializeScene resets
 * every element and fades it in, but keeps the circle tied to the previous scene at full alpha.
 * Each click handler calls AnimateOutScene to fade the rest before the chosen circle animates and
 * loads the next scene. The buttons stay disabled until TRANSITION_TIME has passed, and
 * Buttons[0].enabled gates the Escape key.
 */
using UnityEngine;
using System.Collections.Generic;

public class DifficultySceneController : SceneController
{
    private const float TRANSITION_TIME = .75f;

    [SerializeField]
    public RGButton[] Buttons;
    [SerializeField]
    public SpriteRenderer[] Ornaments;

    [SerializeField]
    public MagicCircleUI MainCircle;        
    [SerializeField]
    public MagicCircleUI EasyCircle;
    [SerializeField]
    public MagicCircleUI NormalCircle;
    [SerializeField]
    public MagicCircleUI HardCircle;
    [SerializeField]
    public MagicCircleUI StoreCircle;

    [SerializeField]
    public SpriteRenderer Background;

    [SerializeField]
    public SpriteRenderer StartBackground;
    [SerializeField]
    public SpriteRenderer StartCircleBackground;
    [SerializeField]
    public SpriteRenderer StageSelectBackground;
    [SerializeField]
    public SpriteRenderer StoreBackground;

    /// <summary>
    /// Holds the Main, Easy, Normal, Hard and Store circles. It is built once in InitOnce and
    /// walked for resets, fades and starting effects.
    /// </summary>
    private List<MagicCircleUI> MagicCircles;



    protected override void InitOnce()
    {
        base.InitOnce();

        MagicCircles = new List<MagicCircleUI>();
        MagicCircles.Add(MainCircle);
        MagicCircles.Add(EasyCircle);
        MagicCircles.Add(NormalCircle);
        MagicCircles.Add(HardCircle);
        MagicCircles.Add(StoreCircle);
    }

    public override void InitializeScene()
    {
        base.InitializeScene();

        Background.color = new Color(1, 1, 1, 1);
        StartBackground.color = new Color(1, 1, 1, 0);
        StartCircleBackground.color = new Color(1, 1, 1, 0);
        StageSelectBackground.color = new Color(1, 1, 1, 0);
        StoreBackground.color = new Color(1, 1, 1, 0);

        // The overlay backgrounds start inactive and transparent; each exit handler activates only
        // the one it fades in.
        StartBackground.gameObject.SetActive(false);
        StartCircleBackground.gameObject.SetActive(false);
        StageSelectBackground.gameObject.SetActive(false);
        StoreBackground.gameObject.SetActive(false);

        for (int i = 0; i < MagicCircles.Count; i++)
        {
            // Every circle starts invisible at size 200; MainCircle alone is then enlarged to 500.
            MagicCircles[i].SpriteController.Alpha = 0;
            MagicCircles[i].SpriteController.Scale = new Vector2(200, 200);
        }

        MainCircle.SpriteController.Scale = new Vector2(500, 500);
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].enabled = false;
            Buttons[i].SpriteController.Alpha = 0;
        }
        for (int i = 0; i < Ornaments.Length; i++)
        {
            Ornaments[i].color = new Color(1, 1, 1, 0);
        }

        //INITIAL ANIMATION
        //Alpha Buttons
        for (int i = 0; i < Buttons.Length; i++)
        {
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.Linear);
        }
        //Alpha Ornaments
        for (int i = 0; i < Ornaments.Length; i++)
        {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 1, TRANSITION_TIME, Holoville.HOTween.EaseType.Linear);
        }
        //Alpha Circle or Animate Circle
        var IntializeCircles = new List<MagicCircleUI>();
        // Works on a copy of MagicCircles, so removing the transition circle affects only this
        // call and leaves the shared list intact.
        for (int i = 0; i < MagicCircles.Count; i++)
        {
            IntializeCircles.Add(MagicCircles[i]);
        }

        // Coming from MainMenuScene keeps the main circle at full alpha, and coming from
        // StoreScene keeps the store circle. Any other previous scene fades in all five circles.
        if (SceneManager.LastScene == "MainMenuScene")
        {
            SetTransitionCircle(IntializeCircles, MainCircle);
        } 
        else if (SceneManager.LastScene == "StoreScene")
        {
            SetTransitionCircle(IntializeCircles, StoreCircle);
        }

        // For example, arriving from StoreScene fades in Main, Easy, Normal and Hard while Store
        // is already visible.
        for (int i = 0; i < IntializeCircles.Count; i++)
        {
            SceneUtils.FadeSpriteRenderer(IntializeCircles[i].SpriteController.CachedSprite, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.Linear);
        }

        // Effects start on every circle, the transition circle included.
        for (int i = 0; i < MagicCircles.Count; i++)
        {
            MagicCircles[i].StartFX();
        }

        //Enable buttons
        Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence();
        seq.AppendInterval(TRANSITION_TIME);
        // The buttons are enabled only after the fade-in interval, which also unlocks Escape in
        // Update.
        seq.AppendCallback(() =>
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].enabled = true;
            }

        });
        seq.Play();
    }

    private void SetTransitionCircle(List<MagicCircleUI> IntializeCircles, MagicCircleUI Circle)
    {
        // Taking the circle out of the fade list keeps it out of the fade-in loop; it gets full
        // alpha and its rotation directly instead.
        IntializeCircles.Remove(Circle);
        Circle.SpriteController.Alpha = 1;
        Circle.SetRotation();
    }

    public void Difficulty_Click(GameObject sender)
    {
        //Remove the -N it has
        string difficulty = sender.name.Split('-')[0];
        MagicCircleUI ActiveDifficultyCircle = null;
        // NewProgress becomes true when the chosen name differs from the current difficulty and
        // the current stage is past 1. For example, a player on Easy at stage 3 who picks Hard
        // gets true; picking Easy, or any choice at stage 1, gives false.
        bool NewProgress = false;

        //If selecting a diferrent difficulty, and if that doesn't happen in the first stage, promt the new progress screen
        if (SaveDataManager.GeneralData.CurrentDifficulty.ToString() != difficulty && SaveDataManager.GeneralData.CurrentStage > 1)
            NewProgress = true;

        //Set the ActiveCircle to load didfferently
        if (difficulty == "Easy")
            ActiveDifficultyCircle = EasyCircle;
        else if (difficulty == "Normal")
            ActiveDifficultyCircle = NormalCircle;
        else if (difficulty == "Hard")
            ActiveDifficultyCircle = HardCircle;

        // The choice is stored in PlayerPrefs even when NewProgress is true and the save data is
        // left unchanged.
        PlayerPrefs.SetString("SelectedDifficulty", difficulty);

        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
        // AnimateOutScene keeps the chosen circle visible, fades the other difficulty circles and
        // the store circle, and tweens MainCircle away.
        AnimateOutScene(ActiveDifficultyCircle);
        ActiveDifficultyCircle.StopFX();

        StageSelectBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(Background, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        SceneUtils.FadeSpriteRenderer(StageSelectBackground, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);

        // The difficulty is written into the save data only when no new-progress confirmation is
        // needed.
        if (!NewProgress)
        {
            //Apply the selection
            if (difficulty == "Easy")
                SaveDataManager.GeneralData.CurrentDifficulty = Difficulty.Easy;
            else if (difficulty == "Normal")
                SaveDataManager.GeneralData.CurrentDifficulty = Difficulty.Normal;
            else if (difficulty == "Hard")
                SaveDataManager.GeneralData.CurrentDifficulty = Difficulty.Hard;

            //If it is the introduction stage, go to cinematic with it
            if (SaveDataManager.GeneralData.CurrentStage == 1)
            {
                // At stage 1, the cinematic name is stored before the vanish animation starts
                // loading CinematicScene.
                PlayerPrefs.SetString("CinematicSceneName", "Prologue");
                ActiveDifficultyCircle.AnimateVanishAndLoadOtherScene("CinematicScene", TRANSITION_TIME);
            }
            else
            {
                ActiveDifficultyCircle.AnimateVanishAndLoadScene("StageSelectScene", TRANSITION_TIME, true);
            }
        }
        else
        {
            //Go to the new progress window
            ActiveDifficultyCircle.AnimateVanishAndLoadScene("NewProgressConfirmationScene", TRANSITION_TIME);
        }
    }

    public void Store_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
        // In this transition StoreCircle stays and scales to 500, while the difficulty circles
        // fade and MainCircle is tweened out.
        AnimateOutScene(StoreCircle);

        StoreBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(Background, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        SceneUtils.FadeSpriteRenderer(StoreBackground, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);

        StoreCircle.StopFX();
        StoreCircle.AnimateScaleAndLoadScene("StoreScene", TRANSITION_TIME, new Vector2(500, 500));
    }

    public void Back_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonCancel");
        // Passing null keeps MainCircle out of the generic fade, because this handler fades its
        // glow and scales it itself.
        AnimateOutScene(null);

        StartBackground.gameObject.SetActive(true);
        StartCircleBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(Background, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        SceneUtils.FadeSpriteRenderer(StartBackground, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        // The circle backdrop fades in only to quarter alpha.
        SceneUtils.FadeSpriteRenderer(StartCircleBackground, .25f, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);

        MainCircle.StopFX();
        SceneUtils.FadeSpriteRenderer(MainCircle.Glow.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        // The main circle shrinks to 250 while MainMenuScene is loaded.
        MainCircle.AnimateScaleAndLoadScene("MainMenuScene", TRANSITION_TIME, new Vector2(250, 250));

    }

    /// <summary>
    /// Shared exit step. It disables every button first, then fades the buttons, the ornaments and
    /// every circle except MainCircle and transitionCircle.
    /// </summary>
    private void AnimateOutScene(MagicCircleUI transitionCircle)
    {
        //Alpha Buttons
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].enabled = false;
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        }
        //Alpha Ornaments
        for (int i = 0; i < Ornaments.Length; i++)
        {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        }
        //Alpha Circle or Animate Circle
        
        var circlesToRemove = new List<MagicCircleUI>();
        for (int i = 0; i < MagicCircles.Count; i++)
        {
            circlesToRemove.Add(MagicCircles[i]);
        }
        // This loop never fades MainCircle; either the sequence below or the caller handles it.
        circlesToRemove.Remove(MainCircle);
        if (transitionCircle != null)
        {
            circlesToRemove.Remove(transitionCircle);
        }
        for (int i = 0; i < circlesToRemove.Count; i++)
        {
            SceneUtils.FadeSpriteRenderer(circlesToRemove[i].SpriteController.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        }
        //Alpha the transition circle
        if (transitionCircle != null)
        {
            // When there is a transition circle, MainCircle's TotalAlpha is tweened to 0, and its
            // effects stop only after that tween ends. For example, Store_Click fades Easy, Normal
            // and Hard here, tweens MainCircle out, and leaves StoreCircle to its own scale
            // animation.
            Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence();
            seq.Append(
                Holoville.HOTween.HOTween.To(MainCircle, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("TotalAlpha", 0f).Ease(Holoville.HOTween.EaseType.EaseOutBack))
                );
            seq.AppendCallback(() =>
            {
                MainCircle.StopFX();
            });
            seq.Play();
        }

    }

    void Update()
    {
        // Escape acts as Back only while the buttons are enabled, so it does nothing during the
        // fade-in or after an exit has started.
        if (Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled)
        {
            Back_Click();
        }
    }

    
}
