/*
 * Runs the equipment screen. It shows the equipped model and the button images from save data, and
 * leads to the rakyan, weapon and spell scenes or back to stage select. InitOnce builds the circle
 * and model lists once. InitializeScene resets every element, fades it in, keeps the circle
 * matching the previous scene at full alpha, and enables the buttons after TRANSITION_TIME. Every
 * exit goes through AnimateOutScene, which saves general data and fades the scene before the
 * chosen circle scales and loads its target. Buttons[0].enabled gates the Escape key.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipSceneController : SceneController

{
    private const float TRANSITION_TIME = .75f;

    [SerializeField]
    public RGButton[] Buttons;
    [SerializeField]
    public SpriteRenderer[] Ornaments;

    [SerializeField]
    public MagicCircleUI MainCircle;
    [SerializeField]
    public MagicCircleUI RakyanCircle;
    [SerializeField]
    public MagicCircleUI WeaponCircle;
    [SerializeField]
    public MagicCircleUI SpellCircle;

    [SerializeField]
    public SpriteRenderer Background;

    [SerializeField]
    public SpriteRenderer StageSelectBackground;
    [SerializeField]
    public SpriteRenderer RakyanBackground;
    [SerializeField]
    public SpriteRenderer WeaponBackground;
    [SerializeField]
    public SpriteRenderer SpellBackground;

    [SerializeField]
    public SpriteRenderer RetaModel;
    [SerializeField]
    public SpriteRenderer WisanaModel;
    [SerializeField]
    public SpriteRenderer RawajaModel;
    [SerializeField]
    public SpriteRenderer ArunaModel;

    /// <summary>
    /// Holds the Main, Rakyan, Weapon and Spell circles, filled once in InitOnce and walked for
    /// resets, fades and effects.
    /// </summary>
    private List<MagicCircleUI> MagicCircles;
    /// <summary>
    /// The list order must match the numeric values of CurrentEquippedRakyan, because
    /// InitializeScene uses that value as the index.
    /// </summary>
    private List<SpriteRenderer> m_models;
    /// <summary>
    /// Set on every InitializeScene to the model of the equipped rakyan; it is the only model made
    /// active.
    /// </summary>
    private SpriteRenderer m_activeModel;
    
    protected override void InitOnce()
    {
        base.InitOnce();

        MagicCircles = new List<MagicCircleUI>();
        MagicCircles.Add(MainCircle);
        MagicCircles.Add(RakyanCircle);
        MagicCircles.Add(WeaponCircle);
        MagicCircles.Add(SpellCircle);

        m_models = new List<SpriteRenderer>();
        m_models.Add(RetaModel);
        m_models.Add(WisanaModel);
        m_models.Add(RawajaModel);
        m_models.Add(ArunaModel);
    }

    public override void InitializeScene()
    {
        base.InitializeScene();

        Background.color = new Color(1,1,1,1);
        StageSelectBackground.color = new Color(1, 1, 1, 0);
        RakyanBackground.color = new Color(1, 1, 1, 0);
        WeaponBackground.color = new Color(1, 1, 1, 0);
        SpellBackground.color = new Color(1, 1, 1, 0);

        // The overlay backgrounds start inactive and transparent; each exit handler activates only
        // its own.
        StageSelectBackground.gameObject.SetActive(false);
        RakyanBackground.gameObject.SetActive(false);
        WeaponBackground.gameObject.SetActive(false);
        SpellBackground.gameObject.SetActive(false);

        for (int i = 0; i < MagicCircles.Count; i++)
        {
            MagicCircles[i].SpriteController.Alpha = 0;
            MagicCircles[i].SpriteController.Scale = new Vector2(200, 200);
        }
        
        // MainCircle is enlarged to 350, while the other circles stay at 200.
        MainCircle.SpriteController.Scale = new Vector2(350, 350);
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].enabled = false;
            Buttons[i].SpriteController.Alpha = 0;
        }
        for (int i = 0; i < Ornaments.Length; i++)
        {
            Ornaments[i].color = new Color(1, 1,1, 0);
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
        for (int i = 0; i < MagicCircles.Count; i ++)
        {
            IntializeCircles.Add(MagicCircles[i]);
        }

        // Coming back from StageSelectScene, RakyanScene, WeaponScene or SpellScene shows the
        // matching circle at once. For example, returning from WeaponScene fades in Main, Rakyan
        // and Spell while Weapon is already visible.
        if (SceneManager.LastScene == "StageSelectScene")
        {
            SetTransitionCircle(IntializeCircles, MainCircle);
        }
        else if (SceneManager.LastScene == "RakyanScene")
        {
            SetTransitionCircle(IntializeCircles, RakyanCircle);
        }
        else if (SceneManager.LastScene == "WeaponScene")
        {
            SetTransitionCircle(IntializeCircles, WeaponCircle);
        }
        else if (SceneManager.LastScene == "SpellScene")
        {
            SetTransitionCircle(IntializeCircles, SpellCircle);
        }
        for (int i = 0; i < IntializeCircles.Count; i++)
        {
            SceneUtils.FadeSpriteRenderer(IntializeCircles[i].SpriteController.CachedSprite, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.Linear);
        }

        for (int i = 0; i < MagicCircles.Count; i ++)
        {
            MagicCircles[i].StartFX();
        }

        //Initialize rakyan model
        for (int i = 0; i < m_models.Count; i ++)
        {
            // All four models are hidden and deactivated, so only the equipped one appears below.
            m_models[i].color = new Color(1, 1, 1, 0);
            m_models[i].gameObject.SetActive(false);
        }

        // The enum value is cast to a list index, so a value of 2 selects the third entry,
        // RawajaModel. Values outside 0 to 3 throw.
        m_activeModel = m_models[(int)SaveDataManager.GeneralData.CurrentEquippedRakyan];
        m_activeModel.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(m_activeModel, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.Linear);

        //Init buttons images
        string rakyanImage = SaveDataManager.GeneralData.CurrentEquippedRakyan.ToString();
        string weaponImage = SaveDataManager.GeneralData.CurrentEquippedWeapon.ToString();
        string spellImage  = SaveDataManager.GeneralData.CurrentEquippedSpell.ToString();

        // The slots are fixed: Buttons[1] shows the rakyan, Buttons[2] the spell and Buttons[3]
        // the weapon. Buttons therefore needs at least four entries, and Buttons[0] keeps its own
        // image.
        Buttons[1].SpriteController.CachedSprite.sprite = Resources.Load<Sprite>("Equip/Rakyan/" + rakyanImage);
        Buttons[2].SpriteController.CachedSprite.sprite = Resources.Load<Sprite>("Equip/Spell/" + spellImage);
        Buttons[3].SpriteController.CachedSprite.sprite = Resources.Load<Sprite>("Equip/Weapon/" + weaponImage);
        //Enable buttons
        Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence();
        // The buttons are enabled only after the fade-in interval, which also unlocks Escape in
        // Update.
        seq.AppendInterval(TRANSITION_TIME);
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

    public void Rakyan_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
        // Keeps RakyanCircle visible, fades the Weapon and Spell circles, and tweens MainCircle
        // out before the rakyan circle grows to 400.
        AnimateOutScene(RakyanCircle);

        SceneUtils.FadeSpriteRenderer(Background, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        RakyanBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(RakyanBackground, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        
        RakyanCircle.StopFX();
        RakyanCircle.AnimateScaleAndLoadScene("RakyanScene", TRANSITION_TIME, new Vector2(400, 400));
    }

    public void Weapon_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
        // Same pattern as Rakyan_Click, with WeaponCircle as the circle that stays and scales.
        AnimateOutScene(WeaponCircle);
        
        SceneUtils.FadeSpriteRenderer(Background, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        WeaponBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(WeaponBackground, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);

        WeaponCircle.StopFX();
        WeaponCircle.AnimateScaleAndLoadScene("WeaponScene", TRANSITION_TIME, new Vector2(400, 400));
    }

    public void Spell_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
        // Same pattern again, with SpellCircle as the circle that stays and scales.
        AnimateOutScene(SpellCircle);

        SceneUtils.FadeSpriteRenderer(Background, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        SpellBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(SpellBackground, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);

        SpellCircle.StopFX();
        SpellCircle.AnimateScaleAndLoadScene("SpellScene", TRANSITION_TIME, new Vector2(400, 400));
    }

    public void Back_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonCancel");

        // Passing null keeps MainCircle out of the generic fade, since this handler fades its glow
        // and shrinks it to 200 itself.
        AnimateOutScene(null);

        StageSelectBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(Background, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        SceneUtils.FadeSpriteRenderer(StageSelectBackground, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);

        MainCircle.StopFX();
        SceneUtils.FadeSpriteRenderer(MainCircle.Glow.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        MainCircle.AnimateScaleAndLoadScene("StageSelectScene", TRANSITION_TIME, new Vector2(200, 200));
        
    }

    private void AnimateOutScene(MagicCircleUI transitionCircle)
    {
        // Every exit saves general data before anything fades, so equipment changes are written
        // whichever way the player leaves.
        SaveDataManager.SaveGeneralData();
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

        // All four models fade, not just the active one; the hidden ones are already at alpha 0.
        for (int i = 0; i < m_models.Count; i++)
        {
            SceneUtils.FadeSpriteRenderer(m_models[i], 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        }

        //Alpha Circle or Animate Circle

        var circlesToRemove = new List<MagicCircleUI>();
        for (int i = 0; i < MagicCircles.Count; i ++)
        {
            circlesToRemove.Add(MagicCircles[i]);
        }
        // This loop never fades MainCircle; either the sequence below or Back_Click handles it.
        circlesToRemove.Remove(MainCircle);
        if (transitionCircle != null)
        {
            circlesToRemove.Remove(transitionCircle);
        }
        for (int i = 0; i < circlesToRemove.Count; i ++)
        {
            SceneUtils.FadeSpriteRenderer(circlesToRemove[i].SpriteController.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        }
        //Alpha the transition circle
        if (transitionCircle != null)
        {
            // When there is a transition circle, MainCircle's TotalAlpha is tweened to 0, and its
            // effects stop only once that tween ends.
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

    public override void OnLeaveScene()
    {
        // General data is saved here only when SceneManager.CurrentScene equals StageSelectScene.
        // This comes in addition to the save made in AnimateOutScene.
        if (SceneManager.CurrentScene == "StageSelectScene")
            SaveDataManager.SaveGeneralData();
    }

    void Update()
    {
        // Escape acts as Back only while the buttons are enabled, so it is ignored during the
        // fade-in and after an exit has started.
        if (Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled)
        {
            Back_Click();
        }
    }
}
