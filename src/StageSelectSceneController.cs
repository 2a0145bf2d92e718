/*
 * Runs a stage-select screen built from tweened sprites. InitializeScene hides every element, then
 * fades in the frame, the magic circles and the maps unlocked by save progress, and enables the
 * top buttons once the transition ends. Clicking a map zooms its large version to screen centre,
 * changes the title and shows two point buttons; Buttons[0] is pointed at Map_Back through
 * FunctionName while zoomed and back at Back_Click afterwards. Picking a point writes a stage
 * number to PlayerPrefs and loads the visual novel scene. Back and Equip share AnimateOutScene and
 * hand the scene change to a magic circle.
 */
using Holoville.HOTween;
using UnityEngine;
using System.Collections.Generic;

public class StageSelectSceneController : SceneController {
    /// <summary>
    /// Default duration in seconds for most fades and moves. The zoom-map fade-in (0.5), title
    /// swaps (0.35 each way) and point reveal (0.25) use shorter fixed times.
    /// </summary>
    private const float TRANSITION_TIME = 1.25f;
    public RGButton[] Buttons;
    public SpriteRenderer[] Ornaments;

    public MagicCircleUI MainCircle;
    public MagicCircleUI EquipCircle;
    /// <summary>
    /// Filled in InitOnce as MainCircle then EquipCircle. InitializeScene, AnimateOutScene and
    /// Point_Click iterate it, so InitOnce must run before them.
    /// </summary>
    private List<MagicCircleUI> MagicCircles;

    public SpriteRenderer Background;
    public SpriteRenderer StartBackground;
    public SpriteRenderer StartCircleBackground;
    public SpriteRenderer EquipBackground;
    public tk2dTextMesh StageName;
    public SpriteRenderer GrayFill;

    public SpriteRenderer[] SmallMaps;
    public UnitySpriteController[] ZoomMaps;
    public RGButton[] MapButtons;
    public SpriteRenderer[] MapCircles;
    public RGButton[] PointButtons;
    public UnitySpriteController[] PointHightlight;

    /// <summary>
    /// Position and scale of the zoom map before Map_Click moves it to the centre. Map_Back tweens
    /// back to these values, so they only hold meaning after a Map_Click.
    /// </summary>
    private Vector2 m_originMapPosition;
    private Vector2 m_originMapScale;
    /// <summary>
    /// Zero-based index of the zoomed map. Map_Click sets it from the sender's name, and Map_Back,
    /// Point_Click and ShowPoints reuse it.
    /// </summary>
    private int m_currentSelectedStage;
    /// <summary>
    /// Count of maps shown, capped at 5. Outside demo mode the code indexes m_unlockedMap - 1, so
    /// it relies on this being at least 1, which needs CurrentStage of at least 1.
    /// </summary>
    private int m_unlockedMap;

    protected override void InitOnce() {
        // Starts the track only when nothing is playing, so music carried over from the previous
        // scene keeps going without a restart.
        if(RGSoundManager.IsBackgroundMusicPlaying() == false) {
            RGSoundManager.PlayBackgroundMusic("INheritage", 1.0f, true);
        }

        base.InitOnce();

        // The copy lists built later are taken from this list, so its order and members decide
        // which circles get faded.
        MagicCircles = new List<MagicCircleUI>();
        MagicCircles.Add(MainCircle);
        MagicCircles.Add(EquipCircle);
    }

    public override void InitializeScene() {
        base.InitializeScene();

        // Each map holds two stages. CurrentStage 7 gives ceil(3.5) = 4 maps, 10 gives 5, and 12
        // gives 6, which is capped to 5.
        if(SaveDataManager.DEMO_MODE == true)
            m_unlockedMap = 5;
        else
            m_unlockedMap = Mathf.Min(Mathf.CeilToInt(SaveDataManager.GeneralData.CurrentStage / 2.0f), 5);
        // The start and equip backgrounds are used only by the outgoing transitions in Back_Click
        // and Equip_Click, so they begin transparent and inactive.
        Background.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        StartBackground.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        StartCircleBackground.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        EquipBackground.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        StartBackground.gameObject.SetActive(false);
        StartCircleBackground.gameObject.SetActive(false);
        EquipBackground.gameObject.SetActive(false);

        // Circles start invisible at scale 200 and are then faded in below.
        for(int i = 0; i < MagicCircles.Count; i++) {
            MagicCircles[i].SpriteController.Alpha = 0.0f;
            MagicCircles[i].SpriteController.Scale = new Vector2(200.0f, 200.0f);
        }

        // Buttons stay disabled until the sequence at the end of this method turns them on after
        // TRANSITION_TIME. This keeps a click from starting a second transition during the
        // fade-in.
        for(int i = 0; i < Buttons.Length; i++) {
            Buttons[i].enabled = false;
            Buttons[i].SpriteController.Alpha = 0.0f;
        }

        for(int i = 0; i < Ornaments.Length; i++) {
            Ornaments[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }

        GrayFill.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        GrayFill.gameObject.SetActive(false);

        // All map-related sprites are hidden and deactivated here. Only the unlocked subset is
        // reactivated further down, so locked maps stay off.
        for(int i = 0; i < SmallMaps.Length; i++) {
            SmallMaps[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            SmallMaps[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < ZoomMaps.Length; i++) {
            ZoomMaps[i].Alpha = 0.0f;
            ZoomMaps[i].CachedGameObject.SetActive(false);
        }

        for(int i = 0; i < MapButtons.Length; i++) {
            MapButtons[i].enabled = false;
            MapButtons[i].SpriteController.Alpha = 0.0f;
            MapButtons[i].SpriteController.CachedGameObject.SetActive(false);
        }

        for(int i = 0; i < MapCircles.Length; i++) {
            MapCircles[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            MapCircles[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < PointButtons.Length; i++) {
            PointButtons[i].enabled = false;
            PointButtons[i].SpriteController.Alpha = 0.0f;
            PointButtons[i].SpriteController.CachedGameObject.SetActive(false);
        }

        for(int i = 0; i < Buttons.Length; i++) {
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        for(int i = 0; i < Ornaments.Length; i++) {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        // Works on a copy, so SetTransitionCircle can remove a circle without changing
        // MagicCircles.
        List<MagicCircleUI> intializeCircles = new List<MagicCircleUI>();
        for(int i = 0; i < MagicCircles.Count; i++) {
            intializeCircles.Add(MagicCircles[i]);
        }
        // When returning from the equip screen, EquipCircle is shown at full alpha at once and
        // left out of the fade-in. It then matches the enlarged circle that Equip_Click left on
        // screen.
        if(SceneManager.LastScene == "EquipScene") {
            SetTransitionCircle(intializeCircles, EquipCircle);
        }

        for(int i = 0; i < intializeCircles.Count; i++) {
            SceneUtils.FadeSpriteRenderer(intializeCircles[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        // FX start on every circle, including one already shown by SetTransitionCircle.
        for(int i = 0 ; i < MagicCircles.Count; i++) {
            MagicCircles[i].StartFX();
        }

        // SmallMaps, MapButtons and MapCircles each need at least m_unlockedMap entries. In demo
        // mode every shown map is clickable and circled; otherwise only the newest one is, handled
        // after the loop.
        for(int i = 0; i < m_unlockedMap; i++) {
            SmallMaps[i].gameObject.SetActive(true);
            SceneUtils.FadeSpriteRenderer(SmallMaps[i], 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);

            MapButtons[i].gameObject.SetActive(true);
            SceneUtils.FadeSpriteRenderer(MapButtons[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);

            if(SaveDataManager.DEMO_MODE == true) {
                MapButtons[i].enabled = true;
                MapCircles[i].gameObject.SetActive(true);
                SceneUtils.FadeSpriteRenderer(MapCircles[i], 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
            }
        }

        // Only the newest unlocked map gets a circle and an enabled button. For example,
        // m_unlockedMap 4 uses index 3.
        if(SaveDataManager.DEMO_MODE == false) {
            MapCircles[m_unlockedMap - 1].gameObject.SetActive(true);
            SceneUtils.FadeSpriteRenderer(MapCircles[m_unlockedMap - 1], 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
            MapButtons[m_unlockedMap - 1].enabled = true;
        }

        StageName.text = "Stage Select";
        StageName.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        // Fades the title in from the transparent color set just above.
        HOTween.To(StageName, TRANSITION_TIME, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseInQuint));

        // Ornaments needs at least three entries. With the relative flag, HOTween.From starts this
        // ornament 275 units left of its current local position and slides it back, while it is
        // drawn opaque at once instead of fading.
        Ornaments[2].color = Color.white;
        Transform ornamentTransform = Ornaments[2].transform;
        HOTween.From(ornamentTransform, TRANSITION_TIME, new TweenParms().Prop("localPosition", new Vector3(-275.0f, 0.0f, 0.0f), true).Ease(EaseType.EaseOutBack));

        // Turns on every top button once the fade-in time has passed.
        Sequence s = new Sequence();
        s.AppendInterval(TRANSITION_TIME);
        s.AppendCallback(delegate() {
            for(int i = 0; i < Buttons.Length; i++) {
                Buttons[i].enabled = true;
            }
        });
        s.Play();
    }

    /// <summary>
    /// Removes the circle from the caller's list so the later fade loop skips it, and shows it at
    /// full alpha with its rotation set right away.
    /// </summary>
    private void SetTransitionCircle(List<MagicCircleUI> intializeCircles, MagicCircleUI circle) {
        intializeCircles.Remove(circle);
        circle.SpriteController.Alpha = 1.0f;
        circle.SetRotation();
    }

    /// <summary>
    /// Resets FunctionName so Buttons[0] leads back here next time. AnimateOutScene gets null, so
    /// it fades every circle except MainCircle, which then vanishes and loads the main menu. The
    /// start background fades in fully while its circle background stops at 0.25.
    /// </summary>
    public void Back_Click() {
        RGSoundManager.PlaySFXOneShot("ButtonCancel");
        Buttons[0].FunctionName = "Back_Click";

        AnimateOutScene(null);

        StartBackground.gameObject.SetActive(true);
        StartCircleBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(Background, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(StartBackground, 1.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(StartCircleBackground, 0.25f, TRANSITION_TIME, EaseType.EaseOutQuint);

        MainCircle.StopFX();
        MainCircle.AnimateVanishAndLoadScene("MainMenuScene", TRANSITION_TIME);
    }

    /// <summary>
    /// Passes EquipCircle so it stays visible while MainCircle fades by TotalAlpha inside
    /// AnimateOutScene. EquipCircle then grows to 350 and loads the equip scene, which
    /// InitializeScene recognises through SceneManager.LastScene on the way back.
    /// </summary>
    public void Equip_Click() {
        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);

        AnimateOutScene(EquipCircle);

        SceneUtils.FadeSpriteRenderer(Background, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        EquipBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(EquipBackground, 1.0f, TRANSITION_TIME, EaseType.EaseOutQuint);

        EquipCircle.StopFX();
        EquipCircle.AnimateScaleAndLoadScene("EquipScene", TRANSITION_TIME, new Vector2(350.0f, 350.0f));
    }

    /// <summary>
    /// Fades out the maps, title, buttons and ornaments, and disables buttons so nothing can be
    /// clicked during the exit. The Mathf.Min bound gives the same count as InitializeScene because
    /// m_unlockedMap is already capped at 5.
    /// </summary>
    private void AnimateOutScene(MagicCircleUI transitionCircle) {
        for(int i = 0; i < Mathf.Min(m_unlockedMap, 5); i++) {
            SceneUtils.FadeSpriteRenderer(SmallMaps[i], 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
            SceneUtils.FadeSpriteRenderer(MapButtons[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);

            if(SaveDataManager.DEMO_MODE == true) {
                MapButtons[i].enabled = false;
                SceneUtils.FadeSpriteRenderer(MapCircles[i], 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
            }
        }

        if(SaveDataManager.DEMO_MODE == false) {
            MapButtons[m_unlockedMap - 1].enabled = false;
            SceneUtils.FadeSpriteRenderer(MapCircles[m_unlockedMap - 1], 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        HOTween.To(StageName, TRANSITION_TIME, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).Ease(EaseType.EaseOutQuint));

        for(int i = 0; i < Buttons.Length; i++) {
            Buttons[i].enabled = false;
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        for(int i = 0; i < Ornaments.Length; i++) {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        // MainCircle is never in the generic fade, and the transition circle is removed too. With
        // two circles, Back fades only EquipCircle and Equip fades none here.
        List<MagicCircleUI> listMagicCircles = new List<MagicCircleUI>();
        for(int i = 0; i < MagicCircles.Count; i++) {
            listMagicCircles.Add(MagicCircles[i]);
        }
        listMagicCircles.Remove(MainCircle);
        if(transitionCircle != null) {
            listMagicCircles.Remove(transitionCircle);
        }
        for(int i = 0; i < listMagicCircles.Count; i++) {
            SceneUtils.FadeSpriteRenderer(listMagicCircles[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }
        // Only on the equip path does this method fade MainCircle itself and stop its FX after the
        // fade. On the back path, Back_Click animates MainCircle.
        if(transitionCircle != null) {
            Sequence s = new Sequence();
            s.Append(HOTween.To(MainCircle, TRANSITION_TIME, new TweenParms().Prop("TotalAlpha", 0.0f).Ease(EaseType.EaseOutQuint)));
            s.AppendCallback(delegate() {
                MainCircle.StopFX();
            });
            s.Play();
        }
    }

    /// <summary>
    /// Undoes Map_Click. Buttons[0] stays disabled until the zoom map has tweened back and faded,
    /// and the callback then re-enables the top buttons and the right map buttons.
    /// </summary>
    public void Map_Back() {
        Buttons[0].enabled = false;
        Buttons[0].FunctionName = "Back_Click";
        SceneUtils.FadeSpriteRenderer(GrayFill, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);

        Sequence s = new Sequence();
        s.Append(HOTween.To(ZoomMaps[m_currentSelectedStage], TRANSITION_TIME, new TweenParms().Prop("Position", m_originMapPosition).Prop("Scale", m_originMapScale).Prop("Alpha", 0.0f).Ease(EaseType.EaseOutQuint)));
        s.AppendCallback(delegate() {
            for(int i = 0; i < Buttons.Length; i++) {
                Buttons[i].enabled = true;
            }

            if(SaveDataManager.DEMO_MODE == true) {
                for(int i = 0; i < MapButtons.Length; i++) {
                    MapButtons[i].enabled = true;
                }
            }
            else {
                MapButtons[m_unlockedMap - 1].enabled = true;
            }

            // Point buttons are deactivated only after the zoom-out, so their 0.5 s fade below can
            // finish first. GlowFX is turned back on for the next reveal. These loops assume
            // exactly two point buttons and highlights.
            for(int i = 0; i < 2; i++) {
                PointButtons[i].SpriteController.CachedGameObject.SetActive(false);
                PointHightlight[i].GetComponent<GlowFX>().enabled = true;
            }
        });

        // GlowFX is disabled before the highlight fades, so the effect does not keep driving the
        // sprite while it fades out.
        for(int i = 0; i < 2; i++) {
            PointButtons[i].enabled = false;
            SceneUtils.FadeSpriteRenderer(PointButtons[i].SpriteController.CachedSprite, 0.0f, 0.5f, EaseType.EaseOutQuint);
            PointHightlight[i].GetComponent<GlowFX>().enabled = false;
            SceneUtils.FadeSpriteRenderer(PointHightlight[i].CachedSprite, 0.0f, 0.5f, EaseType.EaseOutQuint);
        }

        for(int i = 0; i < m_unlockedMap; i++) {
            SceneUtils.FadeSpriteRenderer(MapButtons[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);

            if(SaveDataManager.DEMO_MODE == true) {
                SceneUtils.FadeSpriteRenderer(MapCircles[i], 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
            }
        }

        if(SaveDataManager.DEMO_MODE == false) {
            SceneUtils.FadeSpriteRenderer(MapCircles[m_unlockedMap - 1], 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        // Fades the title out for 0.35 s, swaps the text while it is invisible, then fades it back
        // in, so the change is never seen.
        Sequence stageNameSequence = new Sequence();
        stageNameSequence.Append(HOTween.To(StageName, 0.35f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).Ease(EaseType.Linear)));
        stageNameSequence.AppendCallback(delegate() {
            StageName.text = "Stage Select";
        });
        stageNameSequence.Append(HOTween.To(StageName, 0.35f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f)).Ease(EaseType.Linear)));
        stageNameSequence.Play();
        s.Play();
    }

    /// <summary>
    /// Blocks every top button and map button so input can't overlap the zoom. Buttons[0] is
    /// re-enabled later by ShowPoints.
    /// </summary>
    public void Map_Click(GameObject sender) {
        for(int i = 0; i < Buttons.Length; i++) {
            Buttons[i].enabled = false;
        }

        if(SaveDataManager.DEMO_MODE == true) {
            for(int i = 0; i < MapButtons.Length; i++) {
                MapButtons[i].enabled = false;
            }
        }
        else {
            MapButtons[m_unlockedMap - 1].enabled = false;
        }

        // The sender's first character must be a digit from 1 up to the map count. For example, a
        // name starting with "3" gives 3.0, which becomes index 2.
        m_currentSelectedStage = (int)char.GetNumericValue(sender.name[0]) - 1;
        ZoomMaps[m_currentSelectedStage].CachedGameObject.SetActive(true);
        ZoomMaps[m_currentSelectedStage].Alpha = 0.0f;
        SceneUtils.FadeSpriteRenderer(ZoomMaps[m_currentSelectedStage].CachedSprite, 1.0f, 0.5f, EaseType.EaseInQuint);

        // Saved before the move tween starts so Map_Back can return the map to its small slot.
        m_originMapPosition = ZoomMaps[m_currentSelectedStage].Position;
        m_originMapScale = ZoomMaps[m_currentSelectedStage].Scale;

        Sequence s = new Sequence();
        // Moves the zoom map to the centre point and scale 1 while its 0.5 s fade-in runs.
        // ShowPoints then runs after the move finishes.
        s.Append(HOTween.To(ZoomMaps[m_currentSelectedStage], TRANSITION_TIME, new TweenParms().Prop("Position", new Vector2(480, 320)).Prop("Scale", new Vector2(1, 1)).Ease(EaseType.EaseInQuint)));
        s.AppendCallback(delegate() {
            ShowPoints();
        });
        s.Play();

        // Buttons[0] now calls Map_Back, so the back button leaves the zoom instead of the scene.
        Buttons[0].FunctionName = "Map_Back";
        GrayFill.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(GrayFill, 1.0f, TRANSITION_TIME, EaseType.EaseOutQuint);

        Sequence stageNameSequence = new Sequence();
        stageNameSequence.Append(HOTween.To(StageName, 0.35f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).Ease(EaseType.Linear)));
        // The text is picked by map index while the title is transparent. An index outside 0 to 4
        // keeps the previous text.
        stageNameSequence.AppendCallback(delegate() {
            if(m_currentSelectedStage == 0) {
                StageName.text = "Bandung";
            }
            else if(m_currentSelectedStage == 1) {
                StageName.text = "Garut";
            }
            else if(m_currentSelectedStage == 2) {
                StageName.text = "Sukabumi";
            }
            else if(m_currentSelectedStage == 3) {
                StageName.text = "Bogor";
            }
            else if(m_currentSelectedStage == 4) {
                StageName.text = "Jakarta";
            }
        });
        stageNameSequence.Append(HOTween.To(StageName, 0.35f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f)).Ease(EaseType.Linear)));
        stageNameSequence.Play();

        for(int i = 0; i < m_unlockedMap; i++) {
            SceneUtils.FadeSpriteRenderer(MapButtons[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseInQuint);

            if(SaveDataManager.DEMO_MODE == true) {
                SceneUtils.FadeSpriteRenderer(MapCircles[i], 0.0f, TRANSITION_TIME, EaseType.EaseInQuint);
            }
        }

        if(SaveDataManager.DEMO_MODE == false) {
            SceneUtils.FadeSpriteRenderer(MapCircles[m_unlockedMap - 1], 0.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }
    }

    /// <summary>
    /// Fades the whole screen out, then waits TRANSITION_TIME before saving and loading. The sender
    /// is captured and read only after that delay.
    /// </summary>
    public void Point_Click(GameObject sender) {
        for(int i = 0; i < Buttons.Length; i++) {
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        for(int i = 0; i < Ornaments.Length; i++) {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        for(int i = 0 ; i < MagicCircles.Count; i++) {
            SceneUtils.FadeSpriteRenderer(MagicCircles[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        SceneUtils.FadeSpriteRenderer(GrayFill, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        for(int i = 0; i < m_unlockedMap; i++) {
            SceneUtils.FadeSpriteRenderer(SmallMaps[i], 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        HOTween.To(StageName, 0.35f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).Ease(EaseType.Linear));

        for(int i = 0; i < 2; i++) {
            PointButtons[i].enabled = false;
            SceneUtils.FadeSpriteRenderer(PointButtons[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
            PointHightlight[i].GetComponent<GlowFX>().enabled = false;
            SceneUtils.FadeSpriteRenderer(PointHightlight[i].CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        // Only the alpha is tweened. The zoom map stays at its centred position until the scene
        // changes.
        HOTween.To(ZoomMaps[m_currentSelectedStage], TRANSITION_TIME, new TweenParms().Prop("Alpha", 0.0f).Ease(EaseType.EaseOutQuint));

        SceneUtils.CallMethodWithDelay(TRANSITION_TIME, delegate() {
            SceneManager.LoadingIcon.SetActive(true);
            SceneManager.LoadingIcon.transform.localPosition = new Vector3(480.0f, 320.0f, 0.0f);
            // Two stages per map, so the stage is map index times two plus the point digit. For
            // example, map index 2 with a point named "2…" gives 6, stored as SelectedStage with
            // the scene name Scene6Prologue.
            int pointNumber = (int)char.GetNumericValue(sender.name[0]);
            int stageInt = (m_currentSelectedStage * 2) + pointNumber;
            PlayerPrefs.SetInt("SelectedStage", stageInt);
            PlayerPrefs.SetString("VisualNovelSceneName", "Scene" + stageInt + "Prologue");
            // Saves the general data and clears sounds before Application.LoadLevel replaces this
            // scene with the visual novel scene.
            SaveDataManager.SaveGeneralData();
            RGSoundManager.Clear();
            Application.LoadLevel("VisualNovelScene");
        });
    }

    /// <summary>
    /// Puts the two point buttons at fixed screen positions for the zoomed map. Both are first
    /// reset to grey, disabled and hidden, with highlights off, and then the mode decides which
    /// ones appear.
    /// </summary>
    private void ShowPoints() {
        if(m_currentSelectedStage == 0) {
            PointButtons[0].SpriteController.Position = new Vector2(593.0f, 436.0f);
            PointButtons[1].SpriteController.Position = new Vector2(392.0f, 208.0f);
        }
        else if(m_currentSelectedStage == 1) {
            PointButtons[0].SpriteController.Position = new Vector2(530.0f, 447.0f);
            PointButtons[1].SpriteController.Position = new Vector2(335.0f, 280.0f);
        }
        else if(m_currentSelectedStage == 2) {
            PointButtons[0].SpriteController.Position = new Vector2(431.0f, 208.0f);
            PointButtons[1].SpriteController.Position = new Vector2(530.0f, 484.0f);
        }
        else if(m_currentSelectedStage == 3) {
            PointButtons[0].SpriteController.Position = new Vector2(356.0f, 283.0f);
            PointButtons[1].SpriteController.Position = new Vector2(653.0f, 407.0f);
        }
        else if(m_currentSelectedStage == 4) {
            PointButtons[0].SpriteController.Position = new Vector2(415.0f, 283.0f);
            PointButtons[1].SpriteController.Position = new Vector2(569.0f, 450.0f);
        }

        for(int i = 0; i < 2; i++) {
            // Keeps each button's current alpha and changes only the tint to mid-grey.
            PointButtons[i].SpriteController.Colors = new Color(0.5f, 0.5f, 0.5f, PointButtons[i].SpriteController.Alpha);
            PointButtons[i].enabled = false;
            PointButtons[i].SpriteController.CachedGameObject.SetActive(false);
            PointHightlight[i].CachedGameObject.SetActive(false);
            PointHightlight[i].Alpha = 0.0f;
        }

        if(SaveDataManager.DEMO_MODE == true) {
            for(int i = 0; i < 2; i++) {
                PointButtons[i].enabled = true;
                PointButtons[i].SpriteController.CachedGameObject.SetActive(true);
                PointButtons[i].SpriteController.Colors = new Color(1.0f, 1.0f, 1.0f, PointButtons[i].SpriteController.Alpha);
                SceneUtils.FadeSpriteRenderer(PointButtons[i].SpriteController.CachedSprite, 1.0f, 0.25f, EaseType.EaseInQuint);
                PointHightlight[i].CachedGameObject.SetActive(true);
            }
        }
        else {
            // Stages 11 and 12 are not on the map: past stage 10 the map offers stage 10.
            int currentStage = Mathf.Min(SaveDataManager.GeneralData.CurrentStage, 10);
            if(m_currentSelectedStage + 1 == m_unlockedMap) {
                // Only the newest unlocked map gets a highlight. An odd stage such as 7 gives (8)
                // % 2 = 0, so point 0; an even stage such as 8 gives 1, so point 1.
                int highlightIndex = (currentStage + 1) % 2;
                PointButtons[highlightIndex].SpriteController.Colors = new Color(1.0f, 1.0f, 1.0f, PointButtons[highlightIndex].SpriteController.Alpha);
                PointHightlight[highlightIndex].CachedGameObject.SetActive(true);
            }

            PointButtons[0].SpriteController.CachedGameObject.SetActive(true);
            SceneUtils.FadeSpriteRenderer(PointButtons[0].SpriteController.CachedSprite, 1.0f, 0.25f, EaseType.EaseInQuint);
            // Point 0 always appears. Point 1 is hidden only on the newest map when the stage is
            // odd. For example, with CurrentStage 7 on map index 3, only point 0 shows, and it
            // leads to stage 3*2+1 = 7.
            if(m_currentSelectedStage + 1 != m_unlockedMap || currentStage % 2 == 0) {
                PointButtons[1].SpriteController.CachedGameObject.SetActive(true);
                SceneUtils.FadeSpriteRenderer(PointButtons[1].SpriteController.CachedSprite, 1.0f, 0.25f, EaseType.EaseInQuint);
            }
        }

        // After the 0.25 s reveal, each point becomes clickable only if its highlight is active in
        // the hierarchy. Outside demo mode, that leaves only the highlighted point on the newest
        // map; grey points stay unclickable.
        Sequence s = new Sequence();
        s.AppendInterval(0.25f);
        s.AppendCallback(delegate() {
            Buttons[0].enabled = true;
            for(int i = 0; i < 2; i++) {
                PointButtons[i].enabled = PointHightlight[i].CachedGameObject.activeInHierarchy;
            }
        });
        s.Play();
    }

    /// <summary>
    /// Escape acts only while Buttons[0] is enabled, so it is ignored during transitions. It calls
    /// Back_Click directly rather than going through Buttons[0].FunctionName.
    /// </summary>
    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled == true) {
            Back_Click();
        }
    }
}
