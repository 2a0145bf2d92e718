/*
 * Runs one gameplay scene: Awake builds the stage from the selected stage ID and the equipped
 * weapon, rakyan and difficulty, Start sets lives, score and music and may request an ad, and
 * Update drives the special meter. The meter charges while no barrier is up. Once it is full, the
 * special button raises a timed barrier whose remaining time is shown on the same meter, and
 * ActivateSpecial empties it and switches to the slower after-use charge rate. Static members
 * reach the scene object through m_instance, which Awake sets. CheckAchievements writes stage
 * result codes to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
#region Variables
	/// <summary>
	/// Barrier time left after ActivateSpecial, in seconds; also used as the music fade-in duration
	/// when the barrier starts and ends.
	/// </summary>
	private const float BARRIER_ACTIVE_TIME_AFTER_SPECIAL = 1.5f;

	public RGButton PauseButton;
	public RGButton SpecialButton;
	
	private bool m_isGameplayRunning;
	private bool m_onBarrier;
	private bool m_isAllowedToActivateSpecialBarrier;
	private bool m_isSpecialActive;
	
	/// <summary>
	/// Meter value from 0 to 100; starts full so the special can be used right away.
	/// </summary>
	private float m_specialPercentage = 100.0f;
	/// <summary>
	/// LoadData overwrites these three with per-weapon values and again on Easy, so the defaults
	/// here hold only for weapons it does not list.
	/// </summary>
	private float SPECIAL_CHARGE_RATE_NORMAL = 5.0f;
	private float SPECIAL_CHARGE_RATE_AFTER_USED = 2.5f;
	private float BARRIER_ACTIVE_TIME = 3.0f;
	/// <summary>
	/// Points per second the meter gains; ActivateBarrier sets it to the normal rate and
	/// ActivateSpecial to the after-use rate. At 5 per second an empty meter refills in 20 seconds.
	/// </summary>
	private float m_specialChargeRate;
	/// <summary>
	/// Seconds left on the current barrier; Update counts it down only while the special is not
	/// active.
	/// </summary>
	private float m_barrierTimeRemaining;
	
	public string[] StageTitles;
	public static Vector2 DefaultResolution = new Vector2(960, 640);
#endregion
	
	public GameManager()
	{
		/*
		Regular
		CHARGE		:   5
		CHARGE USED	: 2.5
		BARRIER		:   3
		*/
	}

	private static GameManager m_instance = null;
	private void Awake()
	{
		m_instance = this;

		// Set before LoadData changes BARRIER_ACTIVE_TIME, so this holds the field's default;
		// ActivateBarrier resets it from the loaded value before Update ever counts it down.
		m_barrierTimeRemaining = BARRIER_ACTIVE_TIME;
		m_isGameplayRunning = true;

		RGSoundManager.GlobalMuteBGM = SaveDataManager.GeneralData.MuteBGM;
		RGSoundManager.GlobalMuteSFX = SaveDataManager.GeneralData.MuteSFX;
		RGSoundManager.GlobalBGMVolume = 0.5f;

		// Clear stuff
		Enemy.ActiveEnemies.Clear();
		// ActiveEnemies and the bullets are reached through their types, so they outlive a scene;
		// clearing here starts the stage empty.
		EnemyBullet.ClearBullets(true);

		LoadData();
		
		TimeManager.RegisterPausedComponent(this);
	}

	private void Start()
	{
		Player.Live = SaveDataManager.GeneralData.CurrentLife;
		HUDManager.SetScore(ScoreManager.GetScore());
		EnemyBullet.ClearBullets(true);
		
		int stageID = PlayerPrefs.GetInt("SelectedStage", 1);
		// Stage IDs come in pairs per chapter: (ID - 1) / 2 + 1 maps 1 and 2 to 1, 9 and 10 to 5,
		// and 11 and 12 to 6.
		int stageNumber = (stageID - 1) / 2 + 1;
		string bgmName = string.Empty;

		// Chapter 6 has no case of its own, so stages 11 and 12 fall through to their ID checks;
		// any other ID leaves bgmName empty.
		if (stageNumber == 1)
			bgmName = "Lone Despair";
		else if (stageNumber == 2)
			bgmName = "Cerebral Cortex Chain";
		else if (stageNumber == 3)
			bgmName = "Earth's Doll";
		else if (stageNumber == 4)
			bgmName = "High Time";
		else if (stageNumber == 5)
			bgmName = "Djengar";
        else if (stageID == 11)
			bgmName = "Blast From the Past";
		else if (stageID == 12)
			bgmName = "Ki Surti";

		RGSoundManager.PlayBackgroundMusic(
			bgmName,
			1.0f,
			true,
			true,
			1.0f
		);

		// Interstitials are requested only when the player owns neither continue purchase; both
		// status flags are reset before the new request.
		if (!SaveDataManager.PurchaseData.Continue10Bought &&
			!SaveDataManager.PurchaseData.ContinueUnlimitedBought)
		{
			SaveDataManager.InterstisialAdLoaded = false;
			SaveDataManager.InterstisialAdFailed = false;
			
			AndroidAdMobController.instance.LoadInterstitialAd();
		}
	}

	/// <summary>
	/// These static accessors read and write the scene instance's fields; using them before Awake
	/// has set m_instance throws a NullReferenceException.
	/// </summary>
	public static bool IsGameplayRunning
	{
		get
		{
			return m_instance.m_isGameplayRunning;
		}
		set
		{
			m_instance.m_isGameplayRunning = value;
		}
	}

	public static bool OnBarrier
	{
		get
		{
			return m_instance.m_onBarrier;
		}
		set
		{
			m_instance.m_onBarrier = value;
		}
	}

	public static bool IsAllowedToActivateSpecialBarrier
	{
		get
		{
			return m_instance.m_isAllowedToActivateSpecialBarrier;
		}
		set
		{
			m_instance.m_isAllowedToActivateSpecialBarrier = value;
		}
	}

	public static bool IsSpecialActive
	{
		get
		{
			return m_instance.m_isSpecialActive;
		}
		set
		{
			m_instance.m_isSpecialActive = value;
		}
	}

	/// <summary>
	/// True only while a barrier is up, no special is already running, and Player.OnToScene and
	/// Player.OnVisualNovel are both false.
	/// </summary>
	public static bool IsAllowedToUseSpecial
	{
		get
		{
			return
				m_instance.m_onBarrier &&
				!m_instance.m_isSpecialActive &&
				!Player.OnToScene &&
				!Player.OnVisualNovel;
		}
	}

	/// <summary>
	/// Every write clamps to 0 to 100 and pushes the value to the HUD bar, so writing through this
	/// property keeps the bar in step; 112 becomes 100.
	/// </summary>
	private float SpecialPercentage
	{
		get
		{
			return m_instance.m_specialPercentage;
		}
		set
		{
			m_instance.m_specialPercentage = Mathf.Clamp(value, 0.0f, 100.0f);
			
			HUDManager.SetSpecialBarHUD(m_instance.m_specialPercentage);
		}
	}

	/// <summary>
	/// Empties the meter and marks the special active, which stops Update from touching the meter
	/// or the barrier countdown. Once IsSpecialActive is cleared with the barrier still up, the
	/// countdown resumes from 1.5 seconds. IsSpecialUsed feeds the Melee and Vortex unlock checks
	/// in CheckAchievements.
	/// </summary>
	public static void ActivateSpecial()
	{
		SaveDataManager.GeneralData.IsSpecialUsed = true;

		m_instance.SpecialPercentage = 0.0f;
		m_instance.m_isSpecialActive = true;
		m_instance.m_specialChargeRate = m_instance.SPECIAL_CHARGE_RATE_AFTER_USED;
		m_instance.m_barrierTimeRemaining = BARRIER_ACTIVE_TIME_AFTER_SPECIAL;
	}

	/// <summary>
	/// Refills the meter through the property, so the HUD icon turns active as well.
	/// </summary>
	public static void ResetSpecial()
	{
		m_instance.SpecialPercentage = 100.0f;
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;

		// One branch per frame: charging when no barrier is up, the countdown when a barrier is up
		// without a running special, and nothing while the special is active.
		if (!m_onBarrier &&
			m_specialPercentage < 100.0f)
		{
			// No special yet
			// Charging
			SpecialPercentage += m_specialChargeRate * deltaTime;
		}
		else if (m_onBarrier &&
				 !m_isSpecialActive)
		{
			m_barrierTimeRemaining -= deltaTime;

			// The meter mirrors the remaining time: with 3 seconds total and 1.5 left it shows 50.
			// It ends once the time runs out.
			if (m_barrierTimeRemaining > 0.0f)
			{
				SpecialPercentage = (m_barrierTimeRemaining / BARRIER_ACTIVE_TIME) * 100.0f;
			}
			else
			{
				// The meter keeps its value from the previous frame and charges from there once
				// the barrier is down.
				DeactivateBarrier();
			}
		}
	}

	/// <summary>
	/// Called only from Special_Click once the meter is full. Restores the normal charge rate and
	/// the full barrier time, starts the HUD time circle and turns on bullet time.
	/// </summary>
	private void ActivateBarrier()
	{
		m_onBarrier = true;
		m_specialChargeRate = SPECIAL_CHARGE_RATE_NORMAL;
		m_barrierTimeRemaining = BARRIER_ACTIVE_TIME;
		HUDManager.ActivateBarrier();
		TimeManager.TimeBullet(true);

		RGSoundManager.PlaySFXOneShot("Barrier/SpecialSlowMO_Start");
		RGSoundManager.FadeBackgroundMusicIn(BARRIER_ACTIVE_TIME_AFTER_SPECIAL);
	}

	/// <summary>
	/// Undoes ActivateBarrier, and also unlocks player movement and clears the special flag.
	/// </summary>
	private void DeactivateBarrier()
	{
		Player.LockMovement = false;
		
		m_onBarrier = false;
		m_isSpecialActive = false;
		RGSoundManager.PlaySFXOneShot("Barrier/SpecialSlowMO_End");
		RGSoundManager.FadeBackgroundMusicIn(BARRIER_ACTIVE_TIME_AFTER_SPECIAL);
		HUDManager.DeactivateBarrier();
		TimeManager.TimeBullet(false);
	}

	/// <summary>
	/// Copies the current lives and score into the general save data before writing it.
	/// HUDManager.EndGameplayScene calls this after CheckAchievements, so the unlocks go into the
	/// same save.
	/// </summary>
	public static void SaveGameProgress()
	{
		SaveDataManager.GeneralData.CurrentLife = Player.Live;
		SaveDataManager.GeneralData.CurrentScore = ScoreManager.GetScore();
		SaveDataManager.SaveGeneralData();
	}

	public static void ActivateButtons()
	{
		m_instance.PauseButton.enabled = true;
		m_instance.SpecialButton.enabled = true;
	}

	public static void DeactivateButtons()
	{
		m_instance.PauseButton.enabled = false;
		m_instance.SpecialButton.enabled = false;
	}

	/// <summary>
	/// Ignored while a special runs or player movement is locked; otherwise disables both buttons,
	/// pauses globally and spawns the pause menu prefab.
	/// </summary>
	public void Pause_Click()
	{
		if (IsSpecialActive || Player.LockMovement)
			return;
		
		DeactivateButtons();
		TimeManager.GlobalPause(true);
		Instantiate(Resources.Load("Prefabs/GamePlay/PauseMenu"));
	}

	/// <summary>
	/// Needs a full meter and IsAllowedToActivateSpecialBarrier, which this class never sets
	/// itself. Records how many fingers are down and that the mouse is not yet released, for
	/// SpecialInputManager to read after activation.
	/// </summary>
	public void Special_Click()
	{
		if (SpecialPercentage < 100.0f ||
			!IsAllowedToActivateSpecialBarrier)
			return;
		
		ActivateBarrier();

		SpecialInputManager.FingerCountAtActivation = Input.touchCount;
		SpecialInputManager.MouseReleasedAfterBarrierActivation = false;
	}

	/// <summary>
	/// Marks what a finished stage unlocked in GeneralData and stores result codes in PlayerPrefs.
	/// The pedia code is 0 for nothing new and 1 for a new entry. Rakyan and weapon codes are -1
	/// when nothing new was unlocked and otherwise name the item: rakyan 1 Wisana, 2 Rawaja, 3
	/// Aruna; weapon 1 ArcLaser, 2 Bomb, 3 Melee, 4 Vortex. On game over nothing is unlocked and
	/// only ResultGameOver becomes 1.
	/// </summary>
	public static void CheckAchievements(bool gameOver)
	{
		/* - Pedia
		   - Rakyan
		   - Weapon
		   - Game Icon Cleared
		   - Game Icon Game Over
		   - Game Icon Perfect (No GameOver)
		*/
		
		int shouldUpdatePedia = 0;   //-1 = Show Only, 0 = Nothing, 1 = Update
		int shouldUnlockRakyan = -1; //-1 = Show Only, 0 = Nothing, 1 = Update
		int shouldUnlockWeapon = -1; //-1 = Show Only, 0 = Nothing, 1 = Update
		int isGameOver = gameOver ? 1 : 0;
		int isGameFinished = 0;

		if (!gameOver)
		{
			int stageID = PlayerPrefs.GetInt("SelectedStage", 1);
			// Sets CurrentStage to the stage after the cleared one, for example 5 after clearing
			// 4.
			SaveDataManager.GeneralData.CurrentStage = stageID + 1;
			Difficulty currentDifficulty = SaveDataManager.GeneralData.CurrentDifficulty;

			if (stageID == 1)
			{
				// Pedia 1, 2, 3
				// Pedia 4
				shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[10] ? 0 : 1;
				SaveDataManager.GeneralData.PediaStatus[10] = true;
				SaveDataManager.GeneralData.PediaStatus[11] = true;
				SaveDataManager.GeneralData.PediaStatus[12] = true;

				if (currentDifficulty == Difficulty.Hard)
				{
					shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[13] ? 0 : 1;
					SaveDataManager.GeneralData.PediaStatus[13] = true;
				}
			}
			else if (stageID == 2)
			{
				// Pedia 1, 2, 4
				// Pedia 5
				shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[14] ? 0 : 1;
				SaveDataManager.GeneralData.PediaStatus[14] = true;
				SaveDataManager.GeneralData.PediaStatus[15] = true;

				if (currentDifficulty == Difficulty.Hard)
				{
					shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[16] ? 0 : 1;
					SaveDataManager.GeneralData.PediaStatus[16] = true;
				}

				// An already owned weapon gives -1; a first unlock gives this stage's code.
				shouldUnlockWeapon = SaveDataManager.GeneralData.WeaponStatus[(int)WeaponType.ArcLaser] ? -1 : 1;
				SaveDataManager.GeneralData.WeaponStatus[(int)WeaponType.ArcLaser] = true;
			}
			else if (stageID == 3)
			{
				// Pedia 1, 2, 4
				// Pedia 6
				shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[17] ? 0 : 1;
				SaveDataManager.GeneralData.PediaStatus[17] = true;
				SaveDataManager.GeneralData.PediaStatus[18] = true;

				if (currentDifficulty == Difficulty.Hard)
				{
					shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[19] ? 0 : 1;
					SaveDataManager.GeneralData.PediaStatus[19] = true;
				}
			}
			else if (stageID == 4)
			{
				// Pedia 4, 5, 6
				// Pedia 1
				shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[3] ? 0 : 1;
				SaveDataManager.GeneralData.PediaStatus[3] = true;
				SaveDataManager.GeneralData.PediaStatus[4] = true;

				shouldUnlockRakyan = SaveDataManager.GeneralData.RakyanStatus[(int)RakyanType.Wisana] ? -1 : 1;
				SaveDataManager.GeneralData.RakyanStatus[(int)RakyanType.Wisana] = true;

				// SPECIAL AND AVAILABLE RAKYAN CONDITION
				if (SaveDataManager.GeneralData.CurrentEquippedRakyan == RakyanType.Wisana)
				{
					// Bomb depends only on Wisana being equipped, at any difficulty.
					shouldUnlockWeapon = SaveDataManager.GeneralData.WeaponStatus[(int)WeaponType.Bomb] ? -1 : 2;
					SaveDataManager.GeneralData.WeaponStatus[(int)WeaponType.Bomb] = true;
				}
			}
			else if (stageID == 5)
			{
				// Pedia 8
				// Pedia 7
				shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[20] ? 0 : 1;
				SaveDataManager.GeneralData.PediaStatus[20] = true;

				if (currentDifficulty == Difficulty.Hard)
				{
					shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[21] ? 0 : 1;
					SaveDataManager.GeneralData.PediaStatus[21] = true;
				}
			}
			else if (stageID == 6)
			{
				// Pedia 9, 10
				// Pedia 2
				shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[5] ? 0 : 1;
				SaveDataManager.GeneralData.PediaStatus[5] = true;

				// Rawaja needs Normal or Hard; Melee also needs Rawaja equipped and no special
				// used this run.
				if (currentDifficulty == Difficulty.Normal || currentDifficulty == Difficulty.Hard)
				{
					shouldUnlockRakyan = SaveDataManager.GeneralData.RakyanStatus[(int)RakyanType.Rawaja] ? -1 : 2;
					SaveDataManager.GeneralData.RakyanStatus[(int)RakyanType.Rawaja] = true;

					if (SaveDataManager.GeneralData.CurrentEquippedRakyan == RakyanType.Rawaja &&
						!SaveDataManager.GeneralData.IsSpecialUsed)
					{
						shouldUnlockWeapon = SaveDataManager.GeneralData.WeaponStatus[(int)WeaponType.Melee] ? -1 : 3;
						SaveDataManager.GeneralData.WeaponStatus[(int)WeaponType.Melee] = true;
					}
				}
			}
			else if (stageID == 7)
			{
				// Pedia 11
				// Pedia 3
				shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[22] ? 0 : 1;
				SaveDataManager.GeneralData.PediaStatus[22] = true;

				if (currentDifficulty == Difficulty.Hard)
				{
					shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[23] ? 0 : 1;
					SaveDataManager.GeneralData.PediaStatus[23] = true;
				}
			}
			else if (stageID == 8)
			{
				// Pedia 12, 13
				// Pedia 6
				shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[6] ? 0 : 1;
				SaveDataManager.GeneralData.PediaStatus[6] = true;
				SaveDataManager.GeneralData.PediaStatus[7] = true;
			}
			else if (stageID == 9)
			{
				// Pedia 14
				// Pedia 5
				if (currentDifficulty == Difficulty.Hard)
				{
					// Stages 9 and 10 report entries only on Hard; on other difficulties
					// shouldUpdatePedia stays 0.
					shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[24] ? 0 : 1;
					SaveDataManager.GeneralData.PediaStatus[24] = true;
				}
			}
			else if (stageID == 10)
			{
				// Pedia 15, 16
				// Pedia 4
				if (currentDifficulty == Difficulty.Hard)
				{
					shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[8] ? 0 : 1;
					SaveDataManager.GeneralData.PediaStatus[8] = true;
					SaveDataManager.GeneralData.PediaStatus[9] = true;
				}
			}
			else if (stageID == 11)
			{
				// Extra 1
				if (currentDifficulty == Difficulty.Hard)
				{
					// Stages 11 and 12 both unlock Aruna on Hard, and also Vortex when no special
					// was used. Either clear counts as beating the game, even below Hard.
					shouldUnlockRakyan = SaveDataManager.GeneralData.RakyanStatus[(int)RakyanType.Aruna] ? -1 : 3;
					SaveDataManager.GeneralData.RakyanStatus[(int)RakyanType.Aruna] = true;

					if (!SaveDataManager.GeneralData.IsSpecialUsed)
					{
						shouldUnlockWeapon = SaveDataManager.GeneralData.WeaponStatus[(int)WeaponType.Vortex] ? -1 : 4;
						SaveDataManager.GeneralData.WeaponStatus[(int)WeaponType.Vortex] = true;
					}
				}

				isGameFinished = 1;
				SaveDataManager.GeneralData.GameBeatenCounter++;
			}
			else if (stageID == 12)
			{
				// Extra 1, 2
				if (currentDifficulty == Difficulty.Hard)
				{
					shouldUpdatePedia = SaveDataManager.GeneralData.PediaStatus[25] ? 0 : 1;
					SaveDataManager.GeneralData.PediaStatus[25] = true;

					// Uses Rakyan S
					shouldUnlockRakyan = SaveDataManager.GeneralData.RakyanStatus[(int)RakyanType.Aruna] ? -1 : 3;
					SaveDataManager.GeneralData.RakyanStatus[(int)RakyanType.Aruna] = true;

					if (!SaveDataManager.GeneralData.IsSpecialUsed)
					{
						shouldUnlockWeapon = SaveDataManager.GeneralData.WeaponStatus[(int)WeaponType.Vortex] ? -1 : 4;
						SaveDataManager.GeneralData.WeaponStatus[(int)WeaponType.Vortex] = true;
					}
				}

				isGameFinished = 1;
				SaveDataManager.GeneralData.GameBeatenCounter++;
			}
		}
		
		// Stored in PlayerPrefs so the values outlive the scene change made by
		// HUDManager.EndGameplayScene.
		PlayerPrefs.SetInt("ResultPedia", shouldUpdatePedia);
		PlayerPrefs.SetInt("ResultRakyan", shouldUnlockRakyan);
		PlayerPrefs.SetInt("ResultWeapon", shouldUnlockWeapon);
		PlayerPrefs.SetInt("ResultGameOver", isGameOver);
		PlayerPrefs.SetInt("ResultGameFinished", isGameFinished);
	}

	/// <summary>
	/// Builds the stage from the selected stage ID. ID 5 gives chapter 3, position 1 and stageData
	/// "3-1": title "Chapter 3.1" with StageTitles[4], bulk data keyed "3-1", world "Stage5World"
	/// and boss prefab "Boss3-1".
	/// </summary>
	private void LoadData()
	{
		int stageID = PlayerPrefs.GetInt("SelectedStage", 1);
		int stageNumber = (stageID - 1) / 2 + 1;
		int positionInStage = stageID % 2 == 0 ? 2 : 1;
		string stageData = stageNumber + "-" + positionInStage;
		
		// Load Title
		HUDManager.SetTitle("Chapter " + stageNumber + "." + positionInStage, StageTitles[stageID - 1]);

		// Load Specials
		WeaponType weapon = SaveDataManager.GeneralData.CurrentEquippedWeapon;
		// Each weapon spawns its special objects and sets its own barrier time and charge rates;
		// Melee is the only one here without a Shield.
		if (weapon == WeaponType.Laser)
		{
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Shield"));
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Laser-Special"));
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Input/SpecialLaserInput"));

			// Laser gives a 4 second barrier, and at 7 per second an empty meter refills in about
			// 14 seconds.
			BARRIER_ACTIVE_TIME = 4.0f;
			SPECIAL_CHARGE_RATE_NORMAL = 7.0f;
			SPECIAL_CHARGE_RATE_AFTER_USED = 5.0f;
		}
		else if (weapon == WeaponType.ArcLaser)
		{
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Shield"));
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/ArcLaser-Special"));
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Input/SpecialArcLaserInput"));

			BARRIER_ACTIVE_TIME = 3.0f;
			SPECIAL_CHARGE_RATE_NORMAL = 9.0f;
			SPECIAL_CHARGE_RATE_AFTER_USED = 6.0f;
		}
		else if (weapon == WeaponType.Bomb)
		{
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Shield"));
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Bomb-Special"));
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Input/SpecialBombInput"));
			
			BARRIER_ACTIVE_TIME = 5.0f;
			SPECIAL_CHARGE_RATE_NORMAL = 5.5f;
			SPECIAL_CHARGE_RATE_AFTER_USED = 5.0f;
		}
		else if (weapon == WeaponType.Melee)
		{
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Melee-Special"));
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Input/SpecialMeleeInput"));

			RGPoolManager.CreatePool("MeleeLockCircle", "Prefabs/GamePlay/MeleeSpecial/MeleeLockCircle");
			RGPoolManager.Preload("MeleeLockCircle", 8);
			
			BARRIER_ACTIVE_TIME = 6.0f;
			SPECIAL_CHARGE_RATE_NORMAL = 8.0f;
			SPECIAL_CHARGE_RATE_AFTER_USED = 6.0f;			
		}
		else if (weapon == WeaponType.Vortex)
		{
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Shield"));
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Vortex-Special"));
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/VortexExplosion"));
			Instantiate(Resources.Load("Prefabs/GamePlay/Specials/Input/SpecialVortexInput"));
			
			BARRIER_ACTIVE_TIME = 5.0f;
			SPECIAL_CHARGE_RATE_NORMAL = 5.0f;
			SPECIAL_CHARGE_RATE_AFTER_USED = 4.5f;
		}

        // Easy replaces the per-weapon values for every weapon: at 30 per second the meter refills
        // in about 3.3 seconds, and at 20 after a special in 5.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            BARRIER_ACTIVE_TIME = 7.0f;
            SPECIAL_CHARGE_RATE_NORMAL = 30.0f;
            SPECIAL_CHARGE_RATE_AFTER_USED = 20.0f;
        }

		RGPoolManager.CreatePool("FamiliarDeathFX", "Prefabs/GamePlay/Effect/FamiliarDeathFX");

		// Load Rakyan
		RakyanType rakyan = SaveDataManager.GeneralData.CurrentEquippedRakyan;
		// The prefab name is the enum name of the equipped rakyan.
		Instantiate(Resources.Load("Prefabs/GamePlay/Rakyan/" + rakyan.ToString()));

		// Load Map
		BackgroundData.Load("Stage" + stageID + "World");
		BackgroundData.CreateBackground();

		// Player will auto preload

		// Pool Loading
		RGPoolManager.CreatePool("PlayerBullet", "Prefabs/GamePlay/PlayerBullet");
		RGPoolManager.Preload("PlayerBullet", 35);

		RGPoolManager.CreatePool("EnemyDeathFX", "Prefabs/GamePlay/Effect/EnemyDeathFX");
		RGPoolManager.Preload("EnemyDeathFX", 65);

		RGPoolManager.CreatePool("BombScratch", "Prefabs/GamePlay/Effect/BombScratch");
		RGPoolManager.Preload("BombScratch", 10);

		RGPoolManager.CreatePool("WarpEffect", "Prefabs/GamePlay/Effect/WarpEffect");
		RGPoolManager.Preload("WarpEffect", 10);

		RGPoolManager.CreatePool("EnemyShieldFX", "Prefabs/GamePlay/Effect/EnemyShieldFX");
		RGPoolManager.Preload("EnemyShieldFX", 20);

		RGSoundManager.CreateSFXPool("Hit", 10, true);
		RGSoundManager.CreateSFXPool("MonsterDie3", 8, true);
		RGSoundManager.CreateSFXPool("Shot", 10, true);
		RGSoundManager.CreateSFXPool("Slash", 10, true);
		RGSoundManager.CreateSFXPool("Slash2", 10, true);
		RGSoundManager.CreateSFXPool("SpecialsAttack/MagicCircle1", 10, true);
		RGSoundManager.PreloadSFX("Hit", 10);
		RGSoundManager.PreloadSFX("MonsterDie3", 10);
		RGSoundManager.PreloadSFX("Shot", 10);
		RGSoundManager.PreloadSFX("Slash", 10);
		RGSoundManager.PreloadSFX("Slash2", 10);
		RGSoundManager.PreloadSFX("MagicCircle1", 10);

		// Only stages 1 to 10 load bullet, enemy and wave data and the pickup and laser pools; 11
		// and 12 load only the boss.
		if (stageID <= 10)
		{
			// Normal Stages
			BulletGameData.Load(stageData);
			EnemyGameData.Load(stageData, SaveDataManager.GeneralData.CurrentDifficulty.ToString());
			WaveGameData.Load(stageData, SaveDataManager.GeneralData.CurrentDifficulty.ToString());
			WaveGameData.CreateWave(0.0f);
			BulletGameData.CreateBullets();
			EnemyGameData.CreateEnemies();
	
			RGPoolManager.CreatePool("Pickup", "Prefabs/GamePlay/Pickup");
			RGPoolManager.Preload("Pickup", 100);

			RGPoolManager.CreatePool("Laser", "Prefabs/GamePlay/Laser");
			RGPoolManager.Preload("Laser", 20);
		}

		// Load Boss
		Instantiate(Resources.Load("Prefabs/GamePlay/Boss/Boss" + stageData));

		// Extra stages start the boss fight from a coroutine; normal stages build the visual novel
		// here and do not start the boss.
		if (stageID == 11 || stageID == 12)
		{
			// Extra Stage
			StartCoroutine(SpawnBossAndStarBattle());
		}
		else if (stageID <= 10)
		{
			// Normal Stages
			VisualNovelData.Load("Scene" + stageID + "Game");
			VisualNovelData.CreateVisualNovel();
			VisualNovel.SetVNOnGameplay();
		}
	}

	/// <summary>
	/// Spawns and starts the boss 0.1 seconds of scaled game time after LoadData, rather than in
	/// the frame the boss prefab is instantiated.
	/// </summary>
	private IEnumerator SpawnBossAndStarBattle()
	{
		yield return new WaitForSeconds(0.1f);
		Boss.SpawnBoss();
		Boss.StartBattle();
	}
}
