/*
 * Runs a continue prompt as a chain of tweens. Start hides every element, disables both buttons
 * and shrinks the main circle in; when that tween completes it calls InTransitionEnd, which
 * enables the buttons and fades everything else in. Yes_Click fades everything out, resets the
 * player and clears enemy bullets, and its closing tween calls DestroyContinueMenu to resume the
 * game. No_Click clears sounds and pools and loads the stage select scene.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ContinueMenuController : MonoBehaviour 
{
    public tk2dTextMesh Number;

    public UnitySpriteController Title;
    public UnitySpriteController MainCircle;
    public UnitySpriteController Linker;
    public UnitySpriteController Background;
    public UnitySpriteController YesCircle;
    public UnitySpriteController NoCircle;

    public RGButton Yes;
    public RGButton No;

    void Start () 
    {
        // With unlimited continues the counter stays blank; otherwise it shows CurrentContinue
        // plus one, for example 2 when CurrentContinue is 1.
        if (SaveDataManager.PurchaseData.ContinueUnlimitedBought)
            Number.text = string.Empty;
        else
            Number.text = (SaveDataManager.GeneralData.CurrentContinue + 1).ToString();

        Title.Alpha     = 0;
        Linker.Alpha    = 0;
        Background.Alpha= 0;

        // Color is a struct, so the alpha is changed on a copy and then assigned back.
        Color color = Number.color;
        color.a = 0f;
        Number.color = color;

        YesCircle.Alpha = 0;
        NoCircle.Alpha  = 0;
        Yes.SpriteController.Alpha = 0;
        No.SpriteController.Alpha  = 0;

        // The buttons stay disabled until the intro tween ends, so no choice can be made
        // mid-animation.
        Yes.enabled = false;
        No.enabled = false;

        // The circle starts at 800 and eases down to 488 while fading in over 0.5 seconds.
        MainCircle.Scale = Vector2.one * 800;
        HOTween.To(Background, 0.5f, "Alpha", 1f);

        HOTween.To(MainCircle, 0.5f, new TweenParms().
         Prop("Alpha", 1f).Prop("Scale", new Vector2(488, 488)).Ease(EaseType.EaseOutQuint).OnComplete(InTransitionEnd));

        // Fade the background music out
        RGSoundManager.FadeBackgroundMusicOut(0.75f, false);
        // Play the death sound
        RGSoundManager.PlaySFXOneShot("Barrier/SpecialSlowMO_Start");
    }

    public void InTransitionEnd()
    {
        Yes.enabled = true;
        No.enabled = true;

        Title.Alpha = 0;
        Linker.Alpha = 0;

        Color color = Number.color;
        color.a = 0f;
        Number.color = color;

        YesCircle.Alpha = 0;
        NoCircle.Alpha = 0;

        // Reuses the copied color with full alpha as the tween target, so the number fades in with
        // its original RGB.
        color.a = 1;
        HOTween.To(Number, 1f, "color", color);
        HOTween.To(Title, 1f, "Alpha", 1f);
        HOTween.To(Linker, 1f, "Alpha", 1f);
        HOTween.To(YesCircle, 1f, "Alpha", 1f);
        HOTween.To(NoCircle, 1f, "Alpha", 1f);

        HOTween.To(Yes.SpriteController, 1f, "Alpha", 1f);
        HOTween.To(No.SpriteController, 1f, "Alpha", 1f);
    }

    public void DestroyContinueMenu()
    {
        GameManager.ActivateButtons();
        TimeManager.GlobalPause(false);
        Destroy(gameObject);
    }

    void Yes_Click(GameObject sender)
    {
        // Fade the background music back in
        RGSoundManager.FadeBackgroundMusicIn(0.75f);
        // Play the end of the death sound
        RGSoundManager.PlaySFXOneShot("Barrier/SpecialSlowMO_End");

        Yes.enabled = false;
        No.enabled = false;

        Color color = Number.color;
        color.a = 0;
        HOTween.To(Number, 1f, "color", color);
        HOTween.To(Title, 1f, "Alpha", 0f);
        HOTween.To(Linker, 1f, "Alpha", 0f);
        HOTween.To(YesCircle, 1f, "Alpha", 0f);
        HOTween.To(NoCircle, 1f, "Alpha", 0f);

        HOTween.To(Yes.SpriteController, 1f, "Alpha", 0f);
        HOTween.To(No.SpriteController, 1f, "Alpha", 0f);


        HOTween.To(Background, 0.5f, "Alpha", 0f);

        HOTween.To(MainCircle, 0.8f, new TweenParms().
         Prop("Alpha", 0f).Prop("Scale", new Vector2(2000, 2000)).Ease(EaseType.EaseInQuint).OnComplete(DestroyContinueMenu));

        // These run at once, while the 0.8 second closing tween is still playing; unpausing waits
        // for DestroyContinueMenu.
        Player.Reset();
        EnemyBullet.ClearBullets(false);
    }

    void No_Click(GameObject sender)
    {
        // Clear sounds before transitioning to the stage select scene
        RGSoundManager.Clear();
        RGPoolManager.RemoveAllPools();
        SceneManager.LoadCertainSceneInMainScene("StageSelectScene");
    }
}
