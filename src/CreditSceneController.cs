/*
 * Scrolls two stacked credit images upward in an endless loop and handles the return to the
 * options scene. InitOnce stacks the images once and measures the loop length. InitializeScene
 * resets the scroll, hides the buttons, ornaments and circle, fades them in over TRANSITION_TIME
 * and enables the buttons only after that interval. Update moves the shared parent every frame,
 * and Back_Click fades everything out before the main circle loads OptionScene. Buttons[0].enabled
 * doubles as the signal that the scene accepts input.
 */
using UnityEngine;

public class CreditSceneController : SceneController
{
    private const float TRANSITION_TIME = .75f;

    [SerializeField]
    public RGButton[] Buttons;
    [SerializeField]
    public SpriteRenderer[] Ornaments;
    [SerializeField]
    public MagicCircleUI MainCircle;
    [SerializeField]
    public SpriteRenderer Background;
    [SerializeField]
    public SpriteRenderer OptionBackground;

    [SerializeField]
    public SpriteRenderer Credit1;
    [SerializeField]
    public SpriteRenderer Credit2;

    private Transform m_credits;
    private float m_totalHeight;
    private Vector3 m_speed = new Vector3(0 , 50,0);

    protected override void InitOnce()
    {
        base.InitOnce();
        // Both credit sprites must share this parent, because Update scrolls only the parent and
        // never moves the sprites themselves.
        m_credits = Credit1.transform.parent;

        // Distance to scroll before wrapping: both sprite heights plus a 700 margin. With heights
        // 1000 and 800 this gives 2500, so at 50 units per second the loop restarts after 50
        // seconds.
        m_totalHeight = Credit1.sprite.rect.height + Credit2.sprite.rect.height + 700f;

        // Places Credit1 so its top edge sits at the parent's origin; both sprites take Credit2's
        // x. With a height of 1000, y becomes -500.
        Credit1.transform.localPosition = new Vector3(Credit2.transform.localPosition.x, (-Credit1.sprite.rect.height / 2), 0);
        // Stacks Credit2 under Credit1's bottom edge with a 25 gap. With heights 1000 and 800:
        // -500 - 500 - 400 - 25 = -1425.
        Credit2.transform.localPosition = new Vector3(Credit2.transform.localPosition.x, (Credit1.transform.localPosition.y - Credit1.sprite.rect.height / 2) - Credit2.sprite.rect.height / 2 - 25, 0);
        
    }

    public override void InitializeScene()
    {
        base.InitializeScene();

        // The scroll restarts from the top each time the scene opens, not only on first load.
        m_credits.localPosition = new Vector3(m_credits.localPosition.x, 0, 0);

        Background.color = new Color(1, 1, 1, 1);
        OptionBackground.color = new Color(1, 1, 1, 0);

        MainCircle.SpriteController.Alpha = 0;
        MainCircle.SpriteController.Scale = new Vector2(560, 560);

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
        if (SceneManager.LastScene == "OptionScene")
        {
            //Set rotation
            MainCircle.SpriteController.Alpha = 1;
            // Coming back from OptionScene, the circle appears at full alpha at once instead of
            // fading in.
            MainCircle.SetRotation();
        }
        else
        {
            //Just fade
            SceneUtils.FadeSpriteRenderer(MainCircle.SpriteController.CachedSprite, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.Linear);
        }
        MainCircle.StartFX();
        //Enable buttons
        Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence();
        // The buttons stay disabled until the fade-in has had TRANSITION_TIME to finish; the
        // callback then enables all of them, which also unlocks Escape in Update.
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

    void Update()
    {
        // Frame-rate independent: the parent rises 50 units per second along y.
        m_credits.localPosition += m_speed * Time.deltaTime;

        // Wraps back to 0 once the parent has risen past m_totalHeight; any overshoot is
        // discarded.
        if (m_credits.localPosition.y > m_totalHeight)
        {
            m_credits.localPosition = new Vector3(m_credits.localPosition.x, 0, 0);
        }

        // Buttons[0].enabled is false during the fade-in and after Back_Click, so Escape cannot
        // start the exit twice. Buttons must hold at least one entry.
        if (Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled)
        {
            Back_Click();
        }
    }

    public void Back_Click()
    {
        RGSoundManager.PlaySFXOneShot("ButtonCancel");

        // The option background is activated and then fades from alpha 0 to 1 while the credit
        // background fades out.
        OptionBackground.gameObject.SetActive(true);
        SceneUtils.FadeSpriteRenderer(Background, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        SceneUtils.FadeSpriteRenderer(OptionBackground, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);

        for (int i = 0; i < Buttons.Length; i++)
        {
            // Disabling the buttons first blocks further clicks and the Escape check for the rest
            // of the exit.
            Buttons[i].enabled = false;
            SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        }
        for (int i = 0; i < Ornaments.Length; i++)
        {
            SceneUtils.FadeSpriteRenderer(Ornaments[i], 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        }
        MainCircle.StopFX();
        SceneUtils.FadeSpriteRenderer(MainCircle.Glow.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutBack);
        // The circle shrinks to 180 while OptionScene is loaded.
        MainCircle.AnimateScaleAndLoadScene("OptionScene", TRANSITION_TIME, new Vector2(180, 180), true);

    }


}
