/*
 * Drives the gameplay HUD through static methods that reach the scene instance set in Awake:
 * lives, score, stage title, special meter and icons, boss health bar, barrier time circle and a
 * black fade overlay. Animations are HOTween tweens. Most are registered with TimeManager, but the
 * visual novel fades and the end-of-game sequence are not. EndGameFadeOutScreen fades to black,
 * then tears down the scene, records the clear and loads the result scene.
 */
using UnityEngine;
using Holoville.HOTween;

public class HUDManager : MonoBehaviour
{
	/// <summary>
	/// Final scale of the time circle during a barrier, 4000 times its normal size.
	/// </summary>
	private const float SPECIAL_TIME_CIRCLE_MAX_SIZE = 4000.0f;
    
    public Renderer[] LiveBars;
    public tk2dTextMesh Score;
	public tk2dTextMesh BossName;
	public Renderer BossHealthFrame;
	public SpriteControllerTK2D BossHealthBar;

	public UnitySpriteController SpecialTimeCircle;
	public UnitySpriteController SpecialWeapon;
	public UnitySpriteController SpecialButton;
	public SpriteControllerTK2D SpecialBar;
	public SpriteControllerTK2D BlackFade;

	public tk2dTextMesh Chapter;
	public tk2dTextMesh TitleName;

	public GameObject[] HUDObjects;

	private StateMachine m_HUDStateMachine;

	private bool m_animatingBossHealthInitialization;
	private float m_bossHealthAnimationPercentage;
	
	public static HUDManager Instance = null;
	private void Awake()
	{
		Instance = this;

		m_animatingBossHealthInitialization = false;
		
		TimeManager.RegisterPausedComponent(this);
	}

	private void Start()
	{
		// The weapon icon sprite is loaded by the enum name of the equipped weapon.
		SpecialWeapon.CachedSprite.sprite = Resources.Load<Sprite>("Equip/Weapon/" + SaveDataManager.GeneralData.CurrentEquippedWeapon.ToString());
		
		BossHealthFrame.enabled = false;
		BossHealthBar.Visible = false;
		BossName.renderer.enabled = false;
		SpecialTimeCircle.Visible = false;
		BlackFade.CachedGameObject.SetActive(false);

		SetLiveHUD();
	}

	public static void SetHUDVisibility(bool show)
	{
		GameObject[] automaticUI = Instance.HUDObjects;
		for (int i = 0; i < automaticUI.Length; i++)
			automaticUI[i].SetActive(show);
	}

	public static void SetTitle(string chapter, string title)
	{
		Instance.Chapter.text = chapter;
		Instance.TitleName.text = title;

		// Both texts stay for 2 seconds, then fade to transparent white over 2 more.
		Tweener title_tweener = HOTween.To(
			Instance.TitleName,
			2.0f,
			new TweenParms()
				.Prop("color", new Color(1, 1, 1, 0))
				.Delay(2.0f)
		);
		
		Tweener chapter_tweener = HOTween.To(
			Instance.Chapter,
			2.0f,
			new TweenParms()
				.Prop("color", new Color(1, 1, 1, 0))
				.Delay(2.0f)
		);

		TimeManager.RegisterPausedTween(title_tweener, false);
		TimeManager.RegisterPausedTween(chapter_tweener, false);
	}

	public static void SetScore(int score)
	{
        Instance.Score.text = "SCORE " + score;
	}
	
	public static void SetLiveHUD()
	{
        for (int i = 0; i < Instance.LiveBars.Length; i++)
        {
            // Bar i shows only when i < Player.Live: with 2 lives and 3 bars, bars 0 and 1 show
            // and bar 2 hides.
            if (i >= Player.Live)
                Instance.LiveBars[i].enabled = false;
            else
                Instance.LiveBars[i].enabled = true;
        }
	}

	public static void SetSpecialBarHUD(float percentage)
	{
		// Bar width is the fraction of a full meter, so 50 gives half width; the icons lose their
		// grey only at 100, within float tolerance.
		Instance.SpecialBar.Scale = new Vector2(percentage / 100.0f, 1.0f);

		if (Mathf.Approximately(percentage, 100.0f))
			Instance.SetSpecialIcon(true);
		else
			Instance.SetSpecialIcon(false);
	}

	/// <summary>
	/// Sets the _Grey shader value on both icons' materials: 0 when on and 1 when off.
	/// </summary>
	private void SetSpecialIcon(bool isOn)
	{
		if (isOn)
		{
			SpecialWeapon.CachedSprite.material.SetFloat("_Grey", 0);
			SpecialButton.CachedSprite.material.SetFloat("_Grey", 0);
		}
		else
		{
			SpecialWeapon.CachedSprite.material.SetFloat("_Grey", 1);
			SpecialButton.CachedSprite.material.SetFloat("_Grey", 1);
		}
	}

	public static void ShowBossHealthBar()
	{
		Instance.BossHealthFrame.enabled = true;
		Instance.BossHealthBar.Visible = true;
		Instance.BossName.renderer.enabled = true;

		Instance.BossName.text = Boss.BossName;

		// While the bar grows from 0.01 to full over 1 second, SetBossHealth ignores updates; the
		// completion callback lifts the block.
		Instance.m_animatingBossHealthInitialization = true;

		Instance.BossHealthBar.Scale = new Vector2(0, 1);
		Instance.BossHealthBar.Scale = new Vector2(0.01f, 1);

		Tweener bossBar_tweener = HOTween.To(
			Instance.BossHealthBar,
			1.0f,
			new TweenParms()
				.Prop("Scale", Vector2.one)
				.OnComplete(
					() =>
					{
						Instance.m_animatingBossHealthInitialization = false;
					}
				)
		);

		TimeManager.RegisterPausedTween(bossBar_tweener, false);
	}

	/// <summary>
	/// The value is used directly as the x scale, so it expects 0 to 1, not 0 to 100.
	/// </summary>
	public static void SetBossHealth(float percentage)
	{
		if (!Instance.m_animatingBossHealthInitialization)
			Instance.BossHealthBar.Scale = new Vector2(percentage, 1);
	}

	/// <summary>
	/// Showing tweens the overlay to 0.35 alpha over 0.25 seconds; hiding tweens it to 0 and
	/// deactivates it when done.
	/// </summary>
	public static void FadeBackgroundOnVisualNovel(bool show)
	{
		if (show)
		{
			Instance.BlackFade.CachedGameObject.SetActive(true);
			HOTween.To(Instance.BlackFade, 0.25f, "Alpha", 0.35f);
		}
		else
		{
			HOTween.To(
				Instance.BlackFade,
				0.25f,
				new TweenParms()
					.Prop("Alpha", 0.0f)
					.Ease(EaseType.Linear)
					.OnComplete(
						() =>
						{
							Instance.BlackFade.CachedGameObject.SetActive(false);
						}
					)
			);
		}
	}

	/// <summary>
	/// Takes about 3 seconds: a 2 second fade to black, a 1 second hold, then EndGameplayScene. The
	/// music fades out over the same 2 seconds.
	/// </summary>
	public static void EndGameFadeOutScreen()
	{
		RGSoundManager.FadeBackgroundMusicOut(2, true);

		Instance.BlackFade.CachedGameObject.SetActive(true);
		Instance.BlackFade.Alpha = 0.0f;

		Sequence f_sequence = new Sequence();
		f_sequence.Append(
			HOTween.To(
				Instance.BlackFade,
				2.0f,
				new TweenParms()
					.Prop("Alpha", 1.0f)
					.Ease(EaseType.Linear)
			)
		);

		f_sequence.AppendInterval(1.0f);

		f_sequence.AppendCallback(
			() =>
			{
				EndGameplayScene();
			}
		);

		f_sequence.Play();
	}

	/// <summary>
	/// Reports a clear through CheckAchievements(false) before SaveGameProgress, so its unlocks are
	/// in GeneralData when it is saved. Bullets, sounds and pools are cleared before LoadLevel
	/// changes scene.
	/// </summary>
	private static void EndGameplayScene()
	{
		EnemyBullet.ClearBullets(true);
		RGSoundManager.Clear();
		RGPoolManager.RemoveAllPools();
		GameManager.CheckAchievements(false);
		GameManager.SaveGameProgress();
		Application.LoadLevel("ResultScene");
	}

	/// <summary>
	/// The circle starts at normal size and grows to SPECIAL_TIME_CIRCLE_MAX_SIZE over 1 second;
	/// DeactivateBarrier shrinks it back and hides it at the end.
	/// </summary>
	public static void ActivateBarrier()
	{
		Instance.SpecialTimeCircle.Scale = Vector2.one;
		Instance.SpecialTimeCircle.Visible = true;

		Tweener a = HOTween.To(
			Instance.SpecialTimeCircle,
			1.0f,
			"Scale",
			Vector2.one * SPECIAL_TIME_CIRCLE_MAX_SIZE
		);

		TimeManager.RegisterPausedTween(a, false);
	}

	public static void DeactivateBarrier()
	{
		Tweener a = HOTween.To(
			Instance.SpecialTimeCircle,
			1.0f,
			new TweenParms()
				.Prop("Scale", Vector2.one)
				.OnComplete(
					() =>
					{
						Instance.SpecialTimeCircle.Visible = false;
					}
				)
		);

		TimeManager.RegisterPausedTween(a, false);
	}
}
