/*
 * Drives a selection screen of four choices, each with its own magic circle placed around a main
 * circle. InitOnce fixes the circle order once: MainCircle first, then Reta, Wisana, Rawaja and
 * Aruna. InitializeScene fades the screen in, marks locked choices with a grey material value and
 * a lock sprite, and makes the circle of the choice equipped in the save data glow. Rakyan_Click
 * writes the choice to the save data when allowed, moves the glow and swaps the description
 * sprite, while Back_Click fades everything and returns to the equip scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Holoville.HOTween;

public class RakyanSceneController : SceneController
{
    const float TRANSITION_TIME = 0.75f;
    /// <summary>
    /// Update treats index 0 as the back control. From index 2 on, button i is paired with
    /// RakyanStatus[i - 1] and Locks[i - 2] in InitializeScene.
    /// </summary>
    public RGButton[] Buttons;
    public SpriteRenderer[] Ornaments;
    public UnitySpriteController[] Locks;
    public MagicCircleUI MainCircle;
    public MagicCircleUI RetaCircle;
    public MagicCircleUI WisanaCircle;
    public MagicCircleUI RawajaCircle;
    public MagicCircleUI ArunaCircle;
    public SpriteRenderer Background;
    public SpriteRenderer EquipBackground;
    public UnitySpriteController RakyanText;

    /// <summary>
    /// Order is fixed in InitOnce; the equipped value plus one indexes into this list.
    /// </summary>
    List<MagicCircleUI> MagicCircles;
    /// <summary>
    /// The circle currently glowing; Rakyan_Click compares against it to skip repeated selections.
    /// </summary>
    MagicCircleUI m_currentSelectedCircle;
    
    protected override void InitOnce()
    {
        base.InitOnce();

        MagicCircles = new List<MagicCircleUI>();
        MagicCircles.Add(this.MainCircle);
        MagicCircles.Add(this.RetaCircle);
        MagicCircles.Add(this.WisanaCircle);
        MagicCircles.Add(this.RawajaCircle);
        MagicCircles.Add(this.ArunaCircle);
    }

    public override void InitializeScene()
    {
        base.InitializeScene();

        Background.color = new Color(1, 1, 1, 1f);
        EquipBackground.color = new Color(1, 1, 1, 0f);
        EquipBackground.gameObject.SetActive(false);

        for(int i =0; i < MagicCircles.Count; i++) {
            MagicCircles[i].SpriteController.Alpha = 0f;
            MagicCircles[i].SpriteController.Scale = new Vector2(200, 200);
        }

        // MainCircle gets its own larger scale after the shared reset.
        MainCircle.SpriteController.Scale = new Vector2(400, 400);

        for(int i =0; i < Buttons.Length; i++) {
            Buttons[i].enabled = false;
            Buttons[i].SpriteController.Alpha = 0f;
        }

        for(int i = 0; i < Ornaments.Length; i++) {
            Ornaments[i].color = new Color(1, 1, 1, 0);
        }

        for(int i =0; i < Buttons.Length; i++) {
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        for(int i = 0; i < Ornaments.Length; i++) {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        List<MagicCircleUI> InitializeCircles = new List<MagicCircleUI>(); //Dijadikan list agar input dilakukan hanya satu kali
        for(int i = 0; i < MagicCircles.Count; i++) {
            InitializeCircles.Add(MagicCircles[i]);
        }

        // When arriving from the equip scene, MainCircle is taken out of the fade list and shown
        // at full alpha at once, so it does not fade in again.
        if(SceneManager.LastScene == "EquipScene") {
            SetTransitionCircle(InitializeCircles, MainCircle);
        }

        for(int i = 0; i < InitializeCircles.Count; i++) {
            SceneUtils.FadeSpriteRenderer(InitializeCircles[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        for(int i = 0; i < MagicCircles.Count; i++) {
            MagicCircles[i].StartFX();

            if(MagicCircles[i] != MainCircle) {
                MagicCircles[i].IsGlow = false;
            }
        }

        // The equipped value names the description sprite under Equip/Rakyan/, the enum name plus
        // Desc, and also picks the circle. Adding one skips MainCircle at slot 0, so value 0
        // selects MagicCircles[1].
        string desc = SaveDataManager.GeneralData.CurrentEquippedRakyan.ToString() + "Desc";
        int index = (int)SaveDataManager.GeneralData.CurrentEquippedRakyan + 1;

        m_currentSelectedCircle = MagicCircles[index];
        MagicCircles[index].IsGlow = true;
        RakyanText.CachedSprite.sprite = Resources.Load<Sprite>("Equip/Rakyan/" + desc);

        // A choice that is unlocked, or shown in demo mode, gets grey off and its lock hidden.
        // Otherwise the button's material _Grey is set to 1 and its lock fades in from alpha 0.
        // Example: i = 2 reads RakyanStatus[1] and Locks[0]; buttons 0 and 1 get no lock handling.
        for(int i = 2; i < Buttons.Length; i++) { //Init Lock in Button
            if(SaveDataManager.GeneralData.RakyanStatus[i - 1] || SaveDataManager.DEMO_MODE) {
                Buttons[i].SpriteController.CachedSprite.material.SetFloat("_Grey", 0);
                Locks[i - 2].CachedGameObject.SetActive(false);
            }
            else {
                Buttons[i].SpriteController.CachedSprite.material.SetFloat("_Grey", 1);

                Locks[i - 2].CachedGameObject.SetActive(true);
                Locks[i - 2].Alpha = 0;
                SceneUtils.FadeSpriteRenderer(Locks[i - 2].CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
            }
        }

        Sequence sequence = new Sequence();
        sequence.AppendInterval(TRANSITION_TIME);
        sequence.AppendCallback(delegate
        {
            for(int i = 0; i < Buttons.Length; i++) {
                Buttons[i].enabled = true;
            }
        });

        sequence.Play();
    }

    /// <summary>
    /// Takes the circle out of the list to be faded and puts it at full alpha with its rotation
    /// set, so it appears already in place. The caller passes a copy, so MagicCircles itself is
    /// unchanged.
    /// </summary>
    void SetTransitionCircle(List<MagicCircleUI> IntializeCircles, MagicCircleUI Circle)
    {
        IntializeCircles.Remove(Circle);
        Circle.SpriteController.Alpha = 1f;
        Circle.SetRotation();
    }

    /// <summary>
    /// The part of the button's name before the first '-' picks the choice. DEMO_MODE or the
    /// matching RakyanStatus flag counts as unlocked. Reta is written as equipped in every case,
    /// the others only when unlocked. Locked choices still move the glow and show their Lock sprite
    /// in place of Desc.
    /// </summary>
    public void Rakyan_Click(GameObject sender)
    {
        RGSoundManager.PlaySFXOneShot("ButtonEquip");
        string buttonName = sender.name.Split('-')[0];
        MagicCircleUI otherCircle = null;
        bool unlocked = SaveDataManager.DEMO_MODE;
        if(buttonName == "Reta") {
            otherCircle = this.RetaCircle;
            unlocked = unlocked || SaveDataManager.GeneralData.RakyanStatus[0];

            SaveDataManager.GeneralData.CurrentEquippedRakyan = RakyanType.Reta;
        }
        else if(buttonName == "Wisana") {
            otherCircle = this.WisanaCircle;
            unlocked = unlocked || SaveDataManager.GeneralData.RakyanStatus[1];

            if(unlocked)
                SaveDataManager.GeneralData.CurrentEquippedRakyan = RakyanType.Wisana;
        }
        else if(buttonName == "Rawaja") {
            otherCircle = this.RawajaCircle;
            unlocked = unlocked || SaveDataManager.GeneralData.RakyanStatus[2];

            if(unlocked)
                SaveDataManager.GeneralData.CurrentEquippedRakyan = RakyanType.Rawaja;
        }
        else if(buttonName == "Aruna") {
            otherCircle = this.ArunaCircle;
            unlocked = unlocked || SaveDataManager.GeneralData.RakyanStatus[3];

            if(unlocked)
                SaveDataManager.GeneralData.CurrentEquippedRakyan = RakyanType.Aruna;
        }

        // Reselecting the circle that already glows does nothing beyond the sound already played.
        if(this.m_currentSelectedCircle == otherCircle) {
            return;
        }

        m_currentSelectedCircle.IsGlow = false;
        otherCircle.IsGlow = true;
        m_currentSelectedCircle = otherCircle;

        for(int i = 0; i < Buttons.Length; i++) {
            Buttons[i].enabled = false;
        }

        // The pulse is applied to the circle's parent object: up to 1.15 scale and back over 0.5
        // s.
        UnitySpriteController cachedMenu = otherCircle.SpriteController.CachedTransform.parent.GetComponent<UnitySpriteController>();
        Sequence sequence = new Sequence();
        sequence.Append(HOTween.To(cachedMenu, 0.25f, new TweenParms().Prop("Scale",
           new Vector2(1.15f, 1.15f)).Ease(EaseType.Linear)));
        sequence.Append(HOTween.To(cachedMenu, 0.25f, new TweenParms().Prop("Scale",
            new Vector2(1f, 1f)).Ease(EaseType.Linear)));
        sequence.Play();

        // The description fades out over 0.25 s, its sprite is swapped, and it fades back in over
        // 0.25 s; only then are the buttons enabled again.
        sequence = new Sequence();
        sequence.Append(HOTween.To(RakyanText, 0.25f, new TweenParms().Prop("Alpha",
          0f).Ease(EaseType.Linear)));
        sequence.AppendCallback(delegate
        {
            if(unlocked)
                buttonName += "Desc";
            else
                buttonName += "Lock";
            RakyanText.CachedSprite.sprite = Resources.Load<Sprite>("Equip/Rakyan/" + buttonName);
        });
        sequence.Append(HOTween.To(RakyanText, 0.25f, new TweenParms().Prop("Alpha",
            1f).Ease(EaseType.Linear)));
        sequence.AppendCallback(delegate
        {
            for(int i = 0; i < Buttons.Length; i++) {
                Buttons[i].enabled = true;
            }
        });
        sequence.Play();
    }

    /// <summary>
    /// Fades to the equip background, hides the visible locks, and scales MainCircle to 200 while
    /// loading EquipScene. InitializeScene checks for that scene name when the player comes back.
    /// </summary>
    public void Back_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonCancel");
        this.EquipBackground.gameObject.SetActive(true);

        SceneUtils.FadeSpriteRenderer(Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(EquipBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);

        for(int i = 0; i < Buttons.Length; i++) {
            Buttons[i].enabled = false;
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);

        }

        for(int i = 0; i < Ornaments.Length; i++) {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        // Only the locks shown in InitializeScene are faded; hidden ones are left alone.
        for(int i = 0; i < Locks.Length; i++) {
            if(Locks[i].CachedGameObject.activeInHierarchy)
                SceneUtils.FadeSpriteRenderer(Locks[i].CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        for(int i = 0; i < MagicCircles.Count; i++) {
            if(this.MagicCircles[i] == this.MainCircle) {
                continue;
            }

            HOTween.To(MagicCircles[i], TRANSITION_TIME, new TweenParms().Prop("TotalAlpha", 0f).Ease(EaseType.EaseOutQuint));
        }

        this.MainCircle.StopFX();
        MainCircle.AnimateScaleAndLoadScene("EquipScene", TRANSITION_TIME, new Vector2(200, 200));
    }

    /// <summary>
    /// Escape triggers Back_Click only while Buttons[0] is enabled, so it is ignored during
    /// transitions, when the buttons are disabled.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            if(this.Buttons[0].enabled) {
                Back_Click();
            }
        }
    }
}
