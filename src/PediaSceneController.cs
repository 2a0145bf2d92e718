/*
 * Drives a browsable screen of entries, one selectable item per entry in the saved pedia status
 * list, plus a page viewer that shows images and texts loaded from JSON resources. InitOnce builds
 * the items once and adds their buttons and circles to the shared Buttons and MagicCircles lists.
 * InitializeScene resets every sprite to transparent, fades everything in and loads the first
 * entry. Selecting an item, paging left or right, and going back all follow one pattern: disable
 * Buttons, fade the page content out, rebuild it through LoadPedia or LoadCurrentPage, then let
 * ShowPage fade it in and re-enable the buttons. The page's image and text objects are pooled in
 * CurrentImages and CurrentTexts and resized to each page's counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;

using Newtonsoft.Json;

public class PediaSceneController : SceneController
{
    /// <summary>
    /// Duration in seconds of the scene-wide fades in InitializeScene and Back_Click. Page swaps
    /// use shorter 0.15 second fades instead.
    /// </summary>
    const float TRANSITION_TIME = 0.75f;
    /// <summary>
    /// Filled in the Inspector and then extended in InitOnce with every item's button, so loops
    /// over it also toggle item buttons. Update treats index 0 as the back control, and the paging
    /// code treats indices 1 and 2 as the previous and next page arrows.
    /// </summary>
    public List<RGButton> Buttons;
    public SpriteRenderer[] Ornaments;
    public MagicCircleUI MainCircle;
    public SpriteRenderer Background;
    public SpriteRenderer StartBackground;
    public SpriteRenderer StartCircleBackground;
    public XPathScroll PathScroll;
    public GameObject PediaItem;
    public GameObject PediaSprite;
    public GameObject PediaText;

    /// <summary>
    /// Holds one entry per saved pedia status entry, in the same order, so an item's PediaIndex
    /// equals its position here.
    /// </summary>
    List<PediaItem> Items;
    /// <summary>
    /// Slot 0 holds MainCircle and slot i + 1 holds the circle of item i, which is why
    /// InitializeScene reads MagicCircles[SelectedIndex + 1].
    /// </summary>
    List<MagicCircleUI> MagicCircles;
    /// <summary>
    /// Index of the entry whose data is loaded; LoadPedia turns it into a one-based resource name.
    /// </summary>
    int SelectedIndex;
    /// <summary>
    /// The circle currently glowing, kept so the next selection can switch its glow off.
    /// </summary>
    MagicCircleUI LastMagicCircle;

    /// <summary>
    /// Deserialized content of the selected entry; it must be loaded before LoadCurrentPage or the
    /// paging handlers read Pages.
    /// </summary>
    PediaData Data;
    int CurrentPageIndex;
    /// <summary>
    /// Pooled renderers for the current page. LoadCurrentPage grows or shrinks this pool to match
    /// the page instead of recreating the objects each time.
    /// </summary>
    List<SpriteRenderer> CurrentImages;
    List<tk2dTextMesh> CurrentTexts;

    /// <summary>
    /// Runs before InitializeScene and creates the lists it relies on. Each instantiated item is
    /// parented under PathScroll and added to its Childs before InitializePath is called, so the
    /// path lays out every item.
    /// </summary>
    protected override void InitOnce()
    {
        base.InitOnce();

        CurrentTexts = new List<tk2dTextMesh>();
        CurrentImages = new List<SpriteRenderer>();
        MagicCircles = new List<MagicCircleUI>();
        MagicCircles.Add(this.MainCircle);

        Items = new List<PediaItem>();
        for(int i =0; i < SaveDataManager.GeneralData.PediaStatus.Count; i++) {
            GameObject go = (GameObject)Instantiate(this.PediaItem);
            go.transform.parent = this.PathScroll.transform;
            this.PathScroll.Childs.Add(go);
            PediaItem pedia = go.GetComponent<PediaItem>();
            pedia.PediaIndex = i;
            pedia.InitializeOnce(this.gameObject);
            Items.Add(pedia);

            Buttons.Add(pedia.Button);
            MagicCircles.Add(pedia.Circle);
        }

        this.PathScroll.InitializePath();
    }

    public override void InitializeScene()
    {
        base.InitializeScene();
        // Resets the scroll to its minimum offset each time the scene opens.
        this.PathScroll.GlobalPositionOffset = this.PathScroll.MinDistance;


        for(int i = 0; i < Items.Count; i++) {
            Items[i].Initialize();
        }

        Background.color = new Color(1, 1, 1, 1f);
        StartBackground.color = new Color(1, 1, 1, 0f);
        StartCircleBackground.color = new Color(1, 1, 1, 0f);

        StartBackground.gameObject.SetActive(false);
        StartCircleBackground.gameObject.SetActive(false);

        // Everything starts fully transparent so the fades below have a start value; MainCircle
        // then gets its own smaller scale.
        for(int i =0; i < MagicCircles.Count; i++) {
            MagicCircles[i].SpriteController.Alpha = 0f;
            MagicCircles[i].SpriteController.Scale = new Vector2(200, 200);
        }

        MainCircle.SpriteController.Scale = new Vector2(140, 140);

        for(int i =0; i < Buttons.Count; i++) {
            Buttons[i].enabled = false;
            Buttons[i].SpriteController.Alpha = 0f;
        }

        for(int i = 0; i < Ornaments.Length; i++) {
            Ornaments[i].color = new Color(1, 1, 1, 0);
        }


        for(int i = 0; i < Items.Count; i++) {
            Items[i].Button.enabled = false;
            Items[i].Button.SpriteController.Alpha = 0f;
            Items[i].Lock.CachedSprite.color = new Color(1, 1, 1, 0);
        }

        for(int i = 0; i < Buttons.Count; i++) {
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        for(int i = 0; i < Ornaments.Length; i++) {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 1.0f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        // Locked items fade only to a quarter alpha so they look dimmed, while their lock sprite
        // fades fully in.
        for(int i = 0; i < Items.Count; i++) {
            float alpha;
            if(Items[i].IsUnlocked) {
                alpha = 1f;
            }
            else {
                alpha = 0.25f;
            }
            SceneUtils.FadeSpriteRenderer(Items[i].Button.SpriteController.CachedSprite, alpha, TRANSITION_TIME, EaseType.EaseInQuint);
            SceneUtils.FadeSpriteRenderer(Items[i].Lock.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
        }

        for(int i =0; i < MagicCircles.Count; i++) {
            SceneUtils.FadeSpriteRenderer(MagicCircles[i].SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
            MagicCircles[i].StartFX();

            if(MagicCircles[i] != MainCircle) {
                MagicCircles[i].IsGlow = false;
            }
        }

        SelectedIndex = 0; //Selalu yg basic
        // With SelectedIndex 0 this is MagicCircles[1], the first item's circle, because slot 0 is
        // MainCircle.
        LastMagicCircle = MagicCircles[SelectedIndex + 1];
        LastMagicCircle.IsGlow = true;

        // LoadPedia reads the selected entry, and LoadCurrentPage leaves the page objects at alpha
        // 0, ready for the fades that follow.
        LoadPedia();
        LoadCurrentPage();
        for(int i =0; i < CurrentImages.Count; i++) {
            SceneUtils.FadeSpriteRenderer(CurrentImages[i], 1f, TRANSITION_TIME, EaseType.EaseInQuint);
        }
        FadeTexts(1f, TRANSITION_TIME, EaseType.EaseInQuint);

        // Input stays disabled until the TRANSITION_TIME fades have finished.
        Sequence sequence = new Sequence();
        sequence.AppendInterval(TRANSITION_TIME);
        sequence.AppendCallback(delegate
        {
            for(int i = 0; i < Buttons.Count; i++) {
                Buttons[i].enabled = true;
            }

            for(int i = 0; i < Items.Count; i++) {
                Items[i].Button.enabled = true;
            }
        });

        sequence.Play();
    }

    /// <summary>
    /// Fades the whole screen out, swaps in the start backgrounds, and lets MainCircle vanish and
    /// load the main menu scene. Buttons are disabled first so that neither clicks nor Escape in
    /// Update can start this twice.
    /// </summary>
    public void Back_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonCancel");
        this.StartBackground.gameObject.SetActive(true);
        this.StartCircleBackground.gameObject.SetActive(true);

        SceneUtils.FadeSpriteRenderer(Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(StartBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);
        SceneUtils.FadeSpriteRenderer(StartCircleBackground, 0.25f, TRANSITION_TIME, EaseType.EaseOutQuint);

        for(int i = 0; i < Buttons.Count; i++) {
            Buttons[i].enabled = false;
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        for(int i = 0; i < Ornaments.Length; i++) {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        for(int i = 0; i < Items.Count; i++) {
            Items[i].Button.enabled = false;
            SceneUtils.FadeSpriteRenderer(Items[i].Button.SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
            SceneUtils.FadeSpriteRenderer(Items[i].Lock.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        // The other circles fade through their TotalAlpha property, while MainCircle is left to
        // its own vanish animation.
        for(int i = 0; i < MagicCircles.Count; i++) {
            if(this.MagicCircles[i] == this.MainCircle) {
                continue;
            }

            HOTween.To(MagicCircles[i], TRANSITION_TIME, new TweenParms().Prop("TotalAlpha", 0f).Ease(EaseType.EaseOutQuint));
        }

        this.MainCircle.StopFX();
        MainCircle.AnimateVanishAndLoadScene("MainMenuScene", 1f, true);

        for(int i = 0; i < CurrentImages.Count; i++) {
            SceneUtils.FadeSpriteRenderer(CurrentImages[i], 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
        }

        FadeTexts(0f, TRANSITION_TIME, EaseType.EaseOutQuint);

        // Page objects are destroyed only after their fade-out has had TRANSITION_TIME to finish.
        Sequence seq = new Sequence();
        seq.AppendInterval(TRANSITION_TIME);
        seq.AppendCallback(delegate
        {
            for(int i = CurrentImages.Count - 1; i >= 0; i--) {
                Destroy(CurrentImages[i].gameObject);
            }

            CurrentImages.Clear();
            for(int i = CurrentTexts.Count - 1; i >= 0; i--) {
                Destroy(CurrentTexts[i].gameObject);
            }

            CurrentTexts.Clear();
        });
        seq.AppendInterval(0.1f);
        seq.AppendCallback(ShowPage);

        seq.Play();
    }

    /// <summary>
    /// Called by an item's button, whose parent carries the PediaItem. Clicks on locked items are
    /// ignored and play no sound. Timeline: the content fades out over 0.15 s, the new entry loads
    /// at 0.15 s, ShowPage starts 0.1 s later, and the buttons come back 0.15 s after that, about
    /// 0.4 s in all.
    /// </summary>
    public void PediaItem_Click(GameObject sender)
    {
        PediaItem item = sender.transform.parent.GetComponent<PediaItem>();

        if(!item.IsUnlocked) {
            return;
        }

        RGSoundManager.PlaySFXOneShot("ButtonEquip");
        for(int i = 0; i < Buttons.Count; i++) {
            Buttons[i].enabled = false;
        }
        // Moves the glow from the previous selection to this item's circle.
        LastMagicCircle.IsGlow = false;
        item.Circle.IsGlow = true;

        // Pulses the item to 1.15 scale and back over 0.5 s, running alongside the content swap
        // below.
        UnitySpriteController cachedMenu = item.GetComponent<UnitySpriteController>();
        Sequence sequence = new Sequence();
        sequence.Append(HOTween.To(cachedMenu, 0.25f, new TweenParms().Prop("Scale",
            new Vector2(1.15f, 1.15f)).Ease(EaseType.Linear)));
        sequence.Append(HOTween.To(cachedMenu, 0.25f, new TweenParms().Prop("Scale",
            new Vector2(1f, 1f)).Ease(EaseType.Linear)));
        sequence.Play();

        SelectedIndex = item.PediaIndex;
        LastMagicCircle = item.Circle;

        for(int i = 0; i < CurrentImages.Count; i++) {
            SceneUtils.FadeSpriteRenderer(CurrentImages[i], 0f, 0.15f, EaseType.Linear);
        }
        FadeTexts(0f, 0.15f, EaseType.Linear);

        sequence = new Sequence();
        sequence.AppendInterval(0.15f);
        sequence.AppendCallback(delegate
        {
            LoadPedia();
            LoadCurrentPage();
        });
        sequence.AppendInterval(0.1f);
        sequence.AppendCallback(ShowPage);

        sequence.Play();
    }

    /// <summary>
    /// Steps back one page, clamped to the first page, and rebuilds the page through HidePage. The
    /// arrows hide at the ends: Buttons[1] on page 0 and Buttons[2] on the last page. Example with
    /// 3 pages, starting at page 1: the index becomes 0, so Buttons[1] hides and Buttons[2] stays.
    /// </summary>
    public void Left_Click()
    {
        for(int i = 0; i < Buttons.Count; i++) {
            Buttons[i].enabled = false;
        }

        // The decrement inside Clamp already writes the field, and Clamp keeps the result between
        // 0 and Pages.Count - 1.
        CurrentPageIndex = Mathf.Clamp(CurrentPageIndex -= 1, 0, Data.Pages.Count - 1);
        HidePage();

        this.Buttons[1].gameObject.SetActive(CurrentPageIndex != 0);
        this.Buttons[2].gameObject.SetActive(CurrentPageIndex != Data.Pages.Count - 1);
    }

    /// <summary>
    /// Mirrors Left_Click. Starting at page 1 of 3, the index becomes 2, so Buttons[2] hides and
    /// Buttons[1] shows.
    /// </summary>
    public void Right_Click()
    {
        for(int i = 0; i < Buttons.Count; i++) {
            Buttons[i].enabled = false;
        }

        CurrentPageIndex = Mathf.Clamp(CurrentPageIndex += 1, 0, Data.Pages.Count - 1);
        HidePage();

        this.Buttons[1].gameObject.SetActive(CurrentPageIndex != 0);
        this.Buttons[2].gameObject.SetActive(CurrentPageIndex != Data.Pages.Count - 1);
    }

    /// <summary>
    /// Swaps in the page at CurrentPageIndex: fade out for 0.15 s, rebuild through LoadCurrentPage,
    /// wait 0.1 s, then ShowPage. Callers disable Buttons beforehand, and ShowPage re-enables them.
    /// </summary>
    void HidePage()
    {
        for(int i = 0; i < CurrentImages.Count; i++) {
            SceneUtils.FadeSpriteRenderer(CurrentImages[i], 0f, 0.15f, EaseType.Linear);
        }
        FadeTexts(0f, 0.15f, EaseType.Linear);

        Sequence sequence = new Sequence();
        sequence.AppendInterval(0.15f);
        sequence.AppendCallback(delegate
        {
            LoadCurrentPage();
        });
        sequence.AppendInterval(0.1f);
        sequence.AppendCallback(ShowPage);

        sequence.Play();
    }

    /// <summary>Fades the current page's texts to the alpha.</summary>
    void FadeTexts(float alpha, float duration, EaseType ease)
    {
        for(int i = 0; i < CurrentTexts.Count; i++) {
            // Only alpha changes, so the text keeps its own RGB; HOTween tweens the color property
            // by name.
            Color color = CurrentTexts[i].color;
            color.a = alpha;
            HOTween.To(CurrentTexts[i], duration, new TweenParms().Prop("color", color).Ease(ease));
        }
    }

    /// <summary>
    /// Fades the current page in over 0.15 s and re-enables all Buttons when that fade ends. Every
    /// page transition finishes with this step.
    /// </summary>
    void ShowPage()
    {
        for(int i = 0; i < CurrentImages.Count; i++) {
            SceneUtils.FadeSpriteRenderer(CurrentImages[i], 1f, 0.15f, EaseType.Linear);
        }
        FadeTexts(1f, 0.15f, EaseType.Linear);

        Sequence sequence = new Sequence();
        sequence.AppendInterval(0.15f);
        sequence.AppendCallback(delegate
        {
            for(int i = 0; i < Buttons.Count; i++) {
                Buttons[i].enabled = true;
            }
        });
        sequence.Play();
    }

    /// <summary>
    /// Loads the resource text Pedia/Pedia followed by SelectedIndex + 1, so index 0 reads Pedia1,
    /// and deserializes it with Json.NET. It then resets to page 0, with the previous-page arrow
    /// hidden and the next-page arrow shown.
    /// </summary>
    void LoadPedia()
    {
        TextAsset asset = Resources.Load("Pedia/Pedia" + (SelectedIndex + 1)) as TextAsset;
        Data = JsonConvert.DeserializeObject<PediaData>(asset.text);
        CurrentPageIndex = 0;

        Buttons[1].gameObject.SetActive(false);
        Buttons[2].gameObject.SetActive(true);
        LoadCurrentPage();
    }

    /// <summary>
    /// Resizes the pooled objects to match the current page, then sets up each object from its
    /// entry.
    /// </summary>
    void LoadCurrentPage()
    {
        //Load Images
        PediaPage page = Data.Pages[CurrentPageIndex];

        //Untuk menyesuaikan jumlah objek di stage
        int diff = CurrentImages.Count - page.Images.Count;
        // When there are too many renderers, they are removed from the end until diff reaches
        // zero. Example: 5 pooled and 2 needed gives diff 3, so indices 4, 3 and 2 are destroyed.
        if(diff > 0) {
            for(int i = CurrentImages.Count - 1; i >= 0; i--) {
                Destroy(CurrentImages[i].gameObject);
                CurrentImages.RemoveAt(i);
                if(--diff <= 0) {
                    break;
                }
            }
        }
        else if(diff < 0) {
            //Create New Object
            for(int i = 0; i < Mathf.Abs(diff); i++) {
                // When there are too few, the missing count is instantiated. Example: 2 pooled and
                // 5 needed gives diff -3, so three new renderers are added.
                SpriteRenderer r = ((GameObject)Instantiate(PediaSprite)).GetComponent<SpriteRenderer>();
                CurrentImages.Add(r);
            }
        }

        // Sprites load from Resources under Pedia/, and position and scale come straight from the
        // page data. Alpha is zeroed so a later fade can bring them in.
        for(int i = 0; i < page.Images.Count; i++) {
            SpriteRenderer r = CurrentImages[i];
            PediaContentImage image = page.Images[i];

            r.sprite = Resources.Load<Sprite>("Pedia/" + image.SpriteName);
            r.transform.localPosition = new Vector3(image.PositionX, image.PositionY);
            r.transform.localScale = new Vector3(image.ScaleX, image.ScaleY);

            Color color = r.color;
            color.a = 0f;
            r.color = color;
        }

        //Load Texts
        diff = CurrentTexts.Count - page.Texts.Count;
        // Same resize as for the images, applied to the text pool.
        if(diff > 0) {
            for(int i = CurrentTexts.Count - 1; i >= 0; i--) {
                Destroy(CurrentTexts[i].gameObject);
                CurrentTexts.RemoveAt(i);

                if(--diff <= 0) {
                    break;
                }
            }
        }
        else if(diff < 0) {
            //Create New Object
            for(int i = 0; i < Mathf.Abs(diff); i++) {
                tk2dTextMesh r = ((GameObject)Instantiate(PediaText)).GetComponent<tk2dTextMesh>();
                CurrentTexts.Add(r);
            }
        }

        // The font loads from Resources under Font/, and the layout values come from the page
        // entry; alpha is zeroed as for the images.
        for(int i =0; i < page.Texts.Count; i++) {
            tk2dTextMesh r = CurrentTexts[i];
            PediaContentText text = page.Texts[i];

            r.font = Resources.Load<tk2dFontData>("Font/" + text.FontName);
            r.transform.localPosition = new Vector3(text.PositionX, text.PositionY);
            r.scale = new Vector3(text.ScaleX, text.ScaleY);
            r.maxChars = text.MaxChars;
            r.wordWrapWidth = text.WordWrapWidth;
            r.text = text.Text;

            Color color = r.color;
            color.a = 0f;
            r.color = color;
        }

    }

    /// <summary>
    /// Escape acts as the back button only while Buttons[0] is enabled, so it is ignored during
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
