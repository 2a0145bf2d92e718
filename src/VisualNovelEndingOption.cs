/*
 * Runs the two-button choice at the end of the visual novel. Start hides both buttons, and greys
 * out and locks the first until the game has been beaten at least once. ShowOptions fades the
 * buttons in and enables them one second later. A click disables both, stores the chosen stage and
 * prologue scene name in PlayerPrefs, fades the buttons out, and one second later invokes
 * OnOptionClick a single time.
 */
using UnityEngine;

public class VisualNovelEndingOption : MonoBehaviour
{
    public RGButton Option1;
    public RGButton Option2;

    private VisualNovelDelegate m_onOptionClick;
    private bool m_locked = true;

    public VisualNovelDelegate OnOptionClick { get { return m_onOptionClick; } set { m_onOptionClick = value; } }

	void Start ()
    {
        // Option1 stays locked while the beaten counter is zero, and the "_Grey" material value
        // shows that state.
        m_locked = SaveDataManager.GeneralData.GameBeatenCounter == 0;

        if (m_locked)
        {
            Option1.SpriteController.CachedSprite.material.SetFloat("_Grey", 1);
        }
        else
        {
            Option1.SpriteController.CachedSprite.material.SetFloat("_Grey", 0);
        }

        Option1.SpriteController.Visible = false;
        Option2.SpriteController.Visible = false;
        
        Option1.enabled = false;
        Option2.enabled = false;
	}

    public void ShowOptions()
    {
        Option1.SpriteController.Visible = true;
        Option2.SpriteController.Visible = true;

        Option1.SpriteController.Alpha = 0;
        Option2.SpriteController.Alpha = 0;

        Holoville.HOTween.HOTween.To(Option1.SpriteController, 1, new Holoville.HOTween.TweenParms().Prop("Alpha", 1).Ease(Holoville.HOTween.EaseType.EaseInQuint));
        Holoville.HOTween.HOTween.To(Option2.SpriteController, 1, new Holoville.HOTween.TweenParms().Prop("Alpha", 1).Ease(Holoville.HOTween.EaseType.EaseInQuint));

        Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence();

        sequence.AppendInterval(1);
        sequence.AppendCallback(()=>
            { 
                // The buttons become clickable only once the fade has finished; Option1 stays
                // disabled while locked.
                Option1.enabled = !m_locked; 
                Option2.enabled = true; 
            });
        sequence.Play();
    }

    private void Option_Click(GameObject sender)
    {
        // Both buttons are disabled at once, so a second click during the fade-out cannot run this
        // again.
        Option1.enabled = false;
        Option2.enabled = false;

        int sel_stage = 0;

        // Option1 maps to stage 12 and Option2 to 11; any other sender stores 0 and
        // "Scene0Prologue".
        if (sender.name == "Option1")
        {
            sel_stage = 12;
        }
        else if (sender.name == "Option2")
        {
            sel_stage = 11;
        }

        PlayerPrefs.SetInt("SelectedStage", sel_stage);
        PlayerPrefs.SetString("VisualNovelSceneName", "Scene" + sel_stage + "Prologue");    

        Holoville.HOTween.HOTween.To(Option1.SpriteController, 1, new Holoville.HOTween.TweenParms().Prop("Alpha", 0).Ease(Holoville.HOTween.EaseType.EaseOutQuint));
        Holoville.HOTween.HOTween.To(Option2.SpriteController, 1, new Holoville.HOTween.TweenParms().Prop("Alpha", 0).Ease(Holoville.HOTween.EaseType.EaseOutQuint));

        Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence();

        sequence.AppendInterval(1);
        sequence.AppendCallback(()=>
            { 
                if (m_onOptionClick != null)
                {
                    m_onOptionClick();
                    // Cleared after the call, so the delegate fires at most once per assignment.
                    m_onOptionClick = null;
                }
            });

        sequence.Play();
    }
}
