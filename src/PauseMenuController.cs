/*
 * Drives a pause overlay. Start deactivates the game's buttons, hides every element and fades the
 * music out. It then tweens a dimming layer to 0.75 and shrinks the main circle from 800 to 390
 * while it fades in; when that ends, InTransitionEnd reveals the title, linker, side circles and
 * the Resume/Back pair. Resume and No reverse the intro, growing the circle to 2000 as it fades,
 * and then call DestroyPauseMenu, which reactivates the buttons, unpauses time and destroys the
 * menu. Back swaps Resume/Back for a quit prompt, and Yes saves life and score before loading
 * stage select.
 */
using UnityEngine;
using Prime31;

public class PauseMenuController : MonoBehaviour 
{
	public UnitySpriteController Title;
	
	public UnitySpriteController MainCircle;
	public UnitySpriteController Linker;
	public UnitySpriteController LeftCircle;
	public UnitySpriteController RightCircle;
	public UnitySpriteController Quit;
	public UnitySpriteController Fade;

	public RGButton Resume;
	public RGButton Back;
	public RGButton Yes;
	public RGButton No;

	private void Start()
	{
		// DestroyPauseMenu reactivates these on the Resume and No paths; Yes leaves the scene
		// instead.
		GameManager.DeactivateButtons();

		Title.Alpha = 0;

		Linker.Alpha = 0;
		LeftCircle.Alpha = 0;
		RightCircle.Alpha = 0;
		Resume.SpriteController.Alpha = 0;
		Back.SpriteController.Alpha = 0;
		
		MainCircle.Alpha = 0;
		Fade.Alpha = 0;
		Quit.Alpha = 0;
		Yes.SpriteController.Alpha = 0;
		No.SpriteController.Alpha = 0;
		
		// Every button starts disabled so nothing can be clicked during the intro; the quit
		// prompt's objects also stay inactive until Back_Click.
		Resume.enabled = false;
		Back.enabled = false;
		Yes.enabled = false;
		No.enabled = false;
		Yes.gameObject.SetActive(false);
		No.gameObject.SetActive(false);
		Quit.gameObject.SetActive(false);
		
		// Starts oversized so the tween below reads as the circle collapsing to 390, eased out
		// over 0.5 s.
		MainCircle.Scale = Vector2.one * 800;

		Holoville.HOTween.HOTween.To(Fade, 0.5f, "Alpha", 0.75f);
		// OnComplete hands off to InTransitionEnd, which is where Resume and Back first get
		// enabled.
		Holoville.HOTween.HOTween.To(MainCircle, 0.5f, new Holoville.HOTween.TweenParms().Prop("Alpha", 1).Prop("Scale", new Vector2(390,390)).Ease(Holoville.HOTween.EaseType.EaseOutQuint).OnComplete(InTransitionEnd));

		RGSoundManager.FadeBackgroundMusicOut(0.75f, false);
		RGSoundManager.PlaySFXOneShot("Barrier/SpecialSlowMO_Start");
	}
	
	public void InTransitionEnd()
	{
		// Enabled at once, while the one-second fades below are still rising from alpha 0.
		Resume.enabled = true;
		Back.enabled = true;
		
		Holoville.HOTween.HOTween.To(Title, 1, "Alpha", 1);

		Holoville.HOTween.HOTween.To(Linker, 1, "Alpha", 1);
		Holoville.HOTween.HOTween.To(LeftCircle, 1, "Alpha", 1);
		Holoville.HOTween.HOTween.To(RightCircle, 1, "Alpha", 1);
		Holoville.HOTween.HOTween.To(Resume.SpriteController, 1, "Alpha", 1);
		Holoville.HOTween.HOTween.To(Back.SpriteController, 1, "Alpha", 1);
	}

	public void DestroyPauseMenu()
	{
		// Runs from the outro tween's OnComplete, so gameplay unpauses only after the circle has
		// grown and faded out.
		GameManager.ActivateButtons();
		TimeManager.GlobalPause(false);
		
		Destroy(gameObject);
	}

	private void Resume_Click(GameObject sender)
	{
		RGSoundManager.FadeBackgroundMusicIn(0.75f);
		RGSoundManager.PlaySFXOneShot("Barrier/SpecialSlowMO_End");
		
		// Disabled first so a second click can't start another outro while this one runs.
		Resume.enabled = false;
		Back.enabled = false;
		
		Holoville.HOTween.HOTween.To(Title, 1, "Alpha", 0);
		
		Holoville.HOTween.HOTween.To(Linker, 1, "Alpha", 0);
		Holoville.HOTween.HOTween.To(LeftCircle, 1, "Alpha", 0);
		Holoville.HOTween.HOTween.To(RightCircle, 1, "Alpha", 0);
		Holoville.HOTween.HOTween.To(Resume.SpriteController, 1, "Alpha", 0);
		Holoville.HOTween.HOTween.To(Back.SpriteController, 1, "Alpha", 0);
		
		Holoville.HOTween.HOTween.To(Fade, 0.5f, "Alpha", 0);
		// The circle's 0.8 s growth accelerates under EaseInQuint; the dimming layer is already
		// clear at 0.5 s.
		Holoville.HOTween.HOTween.To(MainCircle, 0.8f, new Holoville.HOTween.TweenParms().Prop("Alpha", 0).Prop("Scale", new Vector2(2000, 2000)).Ease(Holoville.HOTween.EaseType.EaseInQuint).OnComplete(DestroyPauseMenu));
	}
	
	private void Back_Click(GameObject sender)
	{
		// Yes and No become active and clickable at once, while their sprites fade in over one
		// second.
		Resume.enabled = false;
		Back.enabled = false;
		
		Yes.gameObject.SetActive(true);
		No.gameObject.SetActive(true);
		Quit.gameObject.SetActive(true);
		Yes.enabled = true;
		No.enabled = true;
		
		Holoville.HOTween.HOTween.To(Title, 1, "Alpha", 0);

		Holoville.HOTween.HOTween.To(Resume.SpriteController, 1, "Alpha", 0);
		Holoville.HOTween.HOTween.To(Back.SpriteController, 1, "Alpha", 0);
		Holoville.HOTween.HOTween.To(Quit, 1, "Alpha", 1);
		Holoville.HOTween.HOTween.To(Yes.SpriteController, 1, "Alpha", 1);
		Holoville.HOTween.HOTween.To(No.SpriteController, 1, "Alpha", 1);
	}
	
	private void Yes_Click(GameObject sender)
	{
		// Life and score go into the general save data and are saved before sounds and pools are
		// torn down and the scene changes.
		SaveDataManager.GeneralData.CurrentLife = Player.Live;
		SaveDataManager.GeneralData.CurrentScore = ScoreManager.GetScore();
		SaveDataManager.SaveGeneralData();
		

		RGSoundManager.Clear();
		RGPoolManager.RemoveAllPools();
		
		SceneManager.LoadCertainSceneInMainScene("StageSelectScene");
	}
	
	/// <summary>
	/// Mirrors Resume_Click but fades the quit prompt rather than the title and main buttons, which
	/// Back_Click already hid, and it ends in the same DestroyPauseMenu.
	/// </summary>
	private void No_Click(GameObject sender)
	{
		RGSoundManager.FadeBackgroundMusicIn(0.75f);
		RGSoundManager.PlaySFXOneShot("Barrier/SpecialSlowMO_End");

		Yes.enabled = false;
		No.enabled = false;

		Holoville.HOTween.HOTween.To(Quit, 1, "Alpha", 0);

		Holoville.HOTween.HOTween.To(Linker, 1, "Alpha", 0);
		Holoville.HOTween.HOTween.To(LeftCircle, 1, "Alpha", 0);
		Holoville.HOTween.HOTween.To(RightCircle, 1, "Alpha", 0);
		Holoville.HOTween.HOTween.To(Yes.SpriteController, 1, "Alpha", 0);
		Holoville.HOTween.HOTween.To(No.SpriteController, 1, "Alpha", 0);
		
		Holoville.HOTween.HOTween.To(Fade, 0.5f, "Alpha", 0);
		Holoville.HOTween.HOTween.To(MainCircle, 0.8f, new Holoville.HOTween.TweenParms().Prop("Alpha", 0).Prop("Scale", new Vector2(2000, 2000)).Ease(Holoville.HOTween.EaseType.EaseInQuint).OnComplete(DestroyPauseMenu));
	}
}
