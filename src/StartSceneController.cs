/*
 * Runs the start screen. On entry every sprite is hidden, then a HOTween sequence either grows the
 * magic circle in (coming from the splash scene or with no previous scene) or places it at its
 * resting size (coming back from the main menu). The sequence then fades in the logo, ornament and
 * button, and only after that enables the Enter button and the effects. Clicking Enter disables
 * the button, fades the screen out and hands the main menu load to the circle's scale animation.
 * Escape opens an exit dialog whose result is handled in the close callback.
 */
using UnityEngine;
using System.IO;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class StartSceneController : SceneController {
	/// <summary>
	/// Duration in seconds shared by every fade and the circle animation when leaving through
	/// Enter.
	/// </summary>
	private const float TRANSITION_TIME = 0.75f;

	public SpriteRenderer StartCircleBackground;
	public SpriteRenderer INheritageLogo;
	public SpriteRenderer LargeOrnament;

	public RGButton EnterButton;
	public SpriteRenderer EnterButtonBack;

	public MagicCircleUI MainCircle;

	public override void InitializeScene() {
		base.InitializeScene();

		if (!RGSoundManager.IsBackgroundMusicPlaying()) {
			RGSoundManager.PlayBackgroundMusic("INheritage", 1.0f, true);
		}
		
		// Stays disabled until the sequence's last callback, so a click cannot start the exit
		// transition during the intro.
		EnterButton.enabled = false;

		MainCircle.SpriteController.Alpha = 0;
		// Starts oversized and invisible; the intro tween shrinks it to 240 while fading it in
		// over 1.5 seconds.
		MainCircle.SpriteController.Scale = new Vector2(700, 700);
		
		StartCircleBackground.color = new Color(1f, 1f, 1f, 0f);
		INheritageLogo.color = new Color(1f, 1f, 1f, 0f);
		LargeOrnament.color = new Color(1f, 1f, 1f, 0f);
		EnterButton.SpriteController.CachedSprite.color = new Color(1f, 1f, 1f, 0f);
		EnterButtonBack.color = new Color(1f, 1f, 1f, 0f);
		
		Sequence sequence = new Sequence();
		if (SceneManager.LastScene == "SplashScene" || SceneManager.LastScene == null) {
			sequence.Append(HOTween.To(MainCircle.SpriteController, 1.5f, new TweenParms()
				.Prop("Scale", new Vector2(240, 240))
				.Prop("Alpha", 1.0f)
				.Ease(EaseType.EaseOutQuint)));
		} else if (SceneManager.LastScene == "MainMenuScene") {
			// When returning from the main menu, the background and circle are set straight to
			// their final state, so the sequence begins at the fades.
			StartCircleBackground.color = new Color(1f, 1f, 1f, 1f);
			MainCircle.SpriteController.Scale = new Vector2(240, 240);
			MainCircle.SpriteController.Alpha = 1.0f;
			MainCircle.SetRotation();
		}

		sequence.AppendCallback(delegate {
			SceneUtils.FadeSpriteRenderer(StartCircleBackground, 1.0f, 1.0f, EaseType.EaseInQuint);
			SceneUtils.FadeSpriteRenderer(INheritageLogo, 1.0f, 0.3f);
			SceneUtils.FadeSpriteRenderer(EnterButton.SpriteController.CachedSprite, 1.0f, 0.5f);
			SceneUtils.FadeSpriteRenderer(EnterButtonBack, 1.0f, 0.5f);
			SceneUtils.FadeSpriteRenderer(LargeOrnament, 1.0f, 1.0f, EaseType.EaseInQuint);
		});
		// The fades run 1.0, 0.3 and 0.5 seconds, so this one-second wait lets the longest finish
		// before the button is enabled.
		sequence.AppendInterval(1.0f);

		sequence.AppendCallback(delegate {
			EnterButton.enabled = true;
			EnterButton.GetComponent<GlowFX>().StartFX();
			MainCircle.StartFX();
		});
		sequence.Play();
	}

	public void Enter_Click() {
		RGSoundManager.PlaySFXOneShot("ButtonClick", 0.5f);
		
		EnterButton.enabled = false;
		EnterButton.GetComponent<GlowFX>().StopFX();
		SceneUtils.FadeSpriteRenderer(StartCircleBackground, 0.25f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer(INheritageLogo, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer(EnterButton.SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer(EnterButtonBack, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer(LargeOrnament, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		
		MainCircle.StopFX();
		SceneUtils.FadeSpriteRenderer(MainCircle.Glow.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		// Grows the circle from 240 to 400 over the transition time; loading the next scene is
		// left to the circle.
		MainCircle.AnimateScaleAndLoadScene("MainMenuScene", TRANSITION_TIME, new Vector2(400, 400f));
	}

	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			AndroidDialog dialog = AndroidDialog.Create ("Exit", "Do you want to exit game?");
			dialog.addEventListener("complete", new DataEventHandlerFunction(OnDialogClose));
		}
	}

	void OnDialogClose(CEvent e) {
		(e.dispatcher as AndroidDialog).removeEventListener("complete", new DataEventHandlerFunction(OnDialogClose));
		// A result of 0 quits the application; 1 only closes the dialog and the game keeps
		// running.
		switch((int)e.data)	{
			case 0:
				Application.Quit();			
				break;
			case 1:
				break;
		}
	}
}
