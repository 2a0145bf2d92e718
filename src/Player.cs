/*
 * Runs the single player ship, reached through static accessors that read the instance stored in
 * Awake. Each frame, unless a special attack is running, it counts down post-hit immunity, then
 * runs one mode. The mode is easing in from off-screen, easing to the visual-novel spot, touch
 * movement, or idling while locked. Touch movement and the eases also call Rakyan.UpdatePosition
 * so the companion follows. A hit either costs a life and activates the bomb, or at zero lives
 * kills ship and companion and opens the continue flow after 1.5 s. Reset returns the ship with 3
 * lives and 3 s of blinking immunity.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Player : MonoBehaviour
{
	private const int MAX_LIFE = 5;
	private const int NORMAL_SPEED = 250;

	#region Variables
	//Reference
	private static Player	m_instance;
	private int m_live = 3;
	private Vector2 m_playerSize = new Vector2(100,100);
	private float m_moveSpeed = NORMAL_SPEED;
	private bool m_lockMovement;

	private bool m_immune;

	/// <summary>
	/// Starts true, so a new ship begins by easing in from (-250, 320).
	/// </summary>
	private bool m_onToScene = true;
	private Vector2 m_startPosition = Vector2.zero;

	//Component
	[SerializeField] private Renderer m_hitBox;
	[SerializeField] private AFCollider m_pickupCollider;

	private SpriteControllerTK2D		m_sprite;
	private PlayerAnimation				m_playerAnimation;
	private BlinkFX						m_fxBlink;

	//Immune
	private float m_immuneRemainingTime;

	//Visual Novel
	private bool m_onVisualNovel;

	//Easing
	private float m_easePercentage;

	private HitDelegate m_onHit;
	private RGSoundFXClip m_currentVoice;
	#endregion

	#region Properties
	public static Player Instance
	{
		get { return m_instance; }
	}

	/// <summary>
	/// These statics dereference m_instance directly, so they work only after Awake has run.
	/// </summary>
	public static Vector2 Position
	{
		get { return m_instance.m_sprite.Position; }
		set { m_instance.m_sprite.Position = value; }
	}

	public static bool LockMovement
	{
		get { return m_instance.m_lockMovement; }
		set { m_instance.m_lockMovement = value; }
	}

	public static int Live
	{
		get { return m_instance.m_live; }
		set
		{
			// Clamped to 0 through MAX_LIFE (5), and the HUD is refreshed on every set.
			m_instance.m_live = Mathf.Clamp(value, 0, MAX_LIFE);

			HUDManager.SetLiveHUD();
		}
	}

	public static bool Immune
	{
		get { return m_instance.m_immune; }
		set { m_instance.m_immune = value; }
	}

	public static bool OnToScene
	{
		get { return m_instance.m_onToScene; }
	}

	public static bool OnVisualNovel
	{
		get { return m_instance.m_onVisualNovel; }
	}

	public static Rect Rectangle
	{
		get
		{
			// Centred on the ship. Example: at (150, 320) the rect starts at (100, 270) and is 100
			// by 100.
			return new Rect(Position.x - m_instance.m_playerSize.x/2, Position.y - m_instance.m_playerSize.y/2, m_instance.m_playerSize.x, m_instance.m_playerSize.y);
		}
	}

	public static void SetFrame(int frameIdx)
	{
		m_instance.m_playerAnimation.SetFrame(frameIdx);
	}

	public static void SetToNormalAnimation(bool start)
	{
		// The hit box is only active while the normal animation runs.
		Instance.m_hitBox.gameObject.SetActive(start);

		if (start)
		{
			m_instance.m_playerAnimation.StartAnimation();
		}
		else
		{
			m_instance.m_playerAnimation.StopAnimation();
		}
	}

	public static HitDelegate OnHit
	{
		get { return m_instance.m_onHit; }
		set { m_instance.m_onHit = value; }
	}

	public static RGSoundFXClip CurrentVoice
	{
		get { return m_instance.m_currentVoice; }
		set { m_instance.m_currentVoice = value; }
	}
	#endregion

	#region Methods
	#region Unity Function
	void Awake()
	{
		//Init
		m_instance = this;

		m_sprite = GetComponent<SpriteControllerTK2D>();
		m_playerAnimation = GetComponent<PlayerAnimation>();
		m_hitBox.GetComponent<AFCollider>().Owner = this;
		m_pickupCollider.Owner = this;

		m_fxBlink = GetComponent<BlinkFX>();

		TimeManager.RegisterPausedComponent(this);
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;

		if (GameManager.IsSpecialActive) //Not yet accepting input when special attack running
		{
			// Returning here also freezes the immunity countdown during a special attack.
			return;
		}

		//Invincible when get hurt
		if (Immune)
		{
			// Only a positive remaining time is counted down. Immunity set with no time left, as
			// on death, stays on until something clears it.
			if (m_immuneRemainingTime > 0)
			{
				m_immuneRemainingTime -= deltaTime;
				if (m_immuneRemainingTime < 0)
				{
					Immune = false;
					Blink(false);
				}
			}
		}

		if (m_onToScene)
		{
			ToScene(deltaTime);
		}
		else if (m_onVisualNovel)
		{
			VNPositioning(deltaTime);
		}
		//Normal movement interaction
		else if (!m_lockMovement)
		{
			ReadInput(deltaTime);
		}
		else //Lock movement scene
		{
			m_playerAnimation.MoveToIdle();
		}
	}
	#endregion

	#region Custom Method
	//Normal interaction
	void ReadInput(float deltaTime)
	{
		bool isMoveX = false;

		foreach (Touch touch in Input.touches)
		{
			//Always use first finger
			if (touch.fingerId == 0 && Input.touchCount == 1)
			{
				//Move
				if (touch.phase == TouchPhase.Moved)
				{
					// The same sensitivity-scaled delta moves the ship and is passed to Rakyan.
					m_sprite.Position += (touch.deltaPosition * SaveDataManager.GeneralData.Sensitivity);

					Rakyan.UpdatePosition(touch.deltaPosition * SaveDataManager.GeneralData.Sensitivity, deltaTime);
				}

				//Position From Start
				if (touch.deltaPosition.x > 2f/SaveDataManager.GeneralData.Sensitivity)
				{
					// The raw threshold is 2 divided by sensitivity, so the turn animation starts
					// once the scaled move passes 2 units. Example: at sensitivity 0.5 the raw
					// delta must exceed 4.
					isMoveX = true;
					m_playerAnimation.MoveToRight();
				}
				else if (touch.deltaPosition.x < -2f/SaveDataManager.GeneralData.Sensitivity)
				{
					isMoveX = true;
					m_playerAnimation.MoveToLeft();
				}
				else
				{
					m_playerAnimation.MoveToIdle();
				}
			}
		}

		if (!isMoveX)
		{
			m_playerAnimation.MoveToIdle();
		}

		//BoundToScreen
		BoundToScreen();
	}

	void BoundToScreen()
	{
		// Keeps the ship's centre in a 960 by 640 area with a half-size margin: x from 50 to 910,
		// y from 50 to 590.
		if (m_sprite.Position.x < m_playerSize.x / 2)
		{
			m_sprite.Position = new Vector2(m_playerSize.x / 2, m_sprite.Position.y);
		}
		else if (m_sprite.Position.x > 960 - m_playerSize.x / 2)
		{
			m_sprite.Position = new Vector2(960 - m_playerSize.x / 2, m_sprite.Position.y);
		}

		if (m_sprite.Position.y < m_playerSize.y / 2)
		{
			m_sprite.Position = new Vector2(m_sprite.Position.x, m_playerSize.y / 2);
		}
		else if (m_sprite.Position.y > 640 - m_playerSize.y / 2)
		{
			m_sprite.Position = new Vector2(m_sprite.Position.x, 640 - m_playerSize.y / 2);
		}
	}

	//FX
	public static void Blink(bool blink)
	{
		if (blink)
		{
			m_instance.m_fxBlink.StartFX();
		}
		else
		{
			m_instance.m_fxBlink.StopFX();
		}
	}

	//Get hit
	public static void Hit()
	{
		if (Immune)
		{
			// Immunity blocks the whole hit, including the OnHit callback.
			return;
		}

		if (m_instance.m_onHit != null)
		{
			m_instance.m_onHit();
		}

		// Lives are checked before decrementing. From 3 lives, three hits reach 0 and a fourth
		// kills.
		if (Live <= 0)
		{
			// No remaining time is set here, so this immunity lasts until Reset.
			Immune = true;

			Rakyan.Dead();

			PlayerDeathFX.Spawn(m_instance.m_sprite.Position);
			GameManager.DeactivateButtons();
			
			// A HOTween sequence waits 1.5 seconds, then calls CallContinue.
			Sequence _sequence = new Sequence();
			_sequence.AppendInterval(1.5f);
			_sequence.AppendCallback(CallContinue);
			_sequence.Play();

			m_instance.m_sprite.CachedGameObject.SetActive(false);

			if (CurrentVoice != null)
			{
				CurrentVoice.Stop(true);
			}

			RGSoundManager.PlaySFXOneShot("Nala/Nala-Dead");
		}
		else
		{
			//Random Voice
			if (CurrentVoice == null)
			{
				// Integer Random.Range excludes the maximum, so this plays Hit1 or Hit2. It plays
				// only when no voice clip is set.
				RGSoundManager.PlaySFXOneShot("Nala/Nala-Hit" + Random.Range(1, 3));
			}

			Bomb.Activate();
			Live--;
		}
	}

	public static void Reset()
	{
		RGSoundManager.PlaySFXOneShot("Nala/Nala-Continue");

		// Matches ToScene's starting point, so the ease begins where the ship appears.
		Position = new Vector2(-250, 320);

		m_instance.m_sprite.CachedGameObject.SetActive(true);

		Live = 3;

		Immune = true;

		Rakyan.Alive();

		MoveToScene();

		// Set after MoveToScene. The 3 s countdown runs alongside the 2 s entry ease.
		m_instance.m_immuneRemainingTime = 3;
		Blink(true);

		m_instance.m_lockMovement = false;

		m_instance.StopAllCoroutines();

		m_instance.m_playerAnimation.StartAnimation();

		if (GameManager.OnBarrier)
		{
			GameManager.ResetSpecial();
		}
	}

	static void CallContinue()
	{
		// Pauses the whole game before any menu is created.
		TimeManager.GlobalPause(true);

		SaveDataManager.GeneralData.ContinueUsed += 1;

		if (!SaveDataManager.PurchaseData.ContinueUnlimitedBought)
		{
			// Example: CurrentContinue 1 drops to 0 and the continue menu opens. From 0 it drops
			// to -1 and the store opens.
			SaveDataManager.GeneralData.CurrentContinue -= 1;
		}

		SaveDataManager.GeneralData.CurrentLife = 3;

		SaveDataManager.GeneralData.IsAlreadyGotFirstLifeBonus = false;
		SaveDataManager.GeneralData.IsAlreadyGotSecondLifeBonus = false;
		// Saved before the score penalty is applied.
		SaveDataManager.GeneralData.CurrentScore = ScoreManager.GetScore();

		SaveDataManager.SaveGeneralData();

		//Go To Continue Menu
		if (SaveDataManager.GeneralData.CurrentContinue < 0)
		{
			if (SaveDataManager.PurchaseData.ContinueUnlimitedBought)
			{
				GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/GameOverScreen"));
			}
			else
			{
				GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/StoreMenu"));
			}
		}
		else
		{
			ScoreManager.CalculateScorePenalty();

			GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/ContinueMenu"));
		}
	}

	//Move to Scene
	static void MoveToScene()
	{
		m_instance.m_onToScene = true;

		m_instance.m_easePercentage = 0;

		//No Special Move Allowed here
		GameManager.IsAllowedToActivateSpecialBarrier = false;
	}

	//Mvove to Default VN Position
	public static void MoveToDefaultPositionForVisualNovel()
	{
		m_instance.m_onVisualNovel = true;

		// Easing starts from wherever the ship is now.
		m_instance.m_startPosition = m_instance.m_sprite.Position;

		m_instance.m_easePercentage = 0;

		//Deactivate Scoe, Barrier, Life, Special HUD
		HUDManager.SetHUDVisibility(false);

		GameManager.IsGameplayRunning = false;

		//Deactive Button
		GameManager.DeactivateButtons();
	}
	void ToScene(float deltaTime)
	{
		// Each ease takes about 2 seconds, since the percentage grows by deltaTime / 2.
		if (m_easePercentage < 1f)
		{
			EaseOutFromTo(new Vector2(-250, 320), new Vector2(150, 320), deltaTime);

			if (m_easePercentage >= 1f)
			{
				m_onToScene = false;

				//Allowed Special Move
				GameManager.IsAllowedToActivateSpecialBarrier = true; 
			}
		}
	}

	void VNPositioning(float deltaTime)
	{
		if (m_easePercentage < 1f)
		{
			EaseOutFromTo(m_startPosition, new Vector2(150, 320), deltaTime);
		
			if (m_easePercentage >= 1f)
			{
				//Show VisualNovel
				VisualNovel.Instance.gameObject.SetActive(true);

				//Add Destroy Event
				VisualNovel.OnVNDestroyed += delegate() { m_onVisualNovel = false; };

				//Start Readding
				VisualNovel.IsInputChecking = true;
				VisualNovel.NextEvent();
			}
		}
		else
		{
			// After arriving, the ship idles until the visual novel ends.
			m_playerAnimation.MoveToIdle();
		}
	}
	void EaseOutFromTo(Vector2 from, Vector2 to, float deltaTime)
	{
		m_easePercentage += deltaTime/2f;

		float newPercentage = Easing.EaseOut(m_easePercentage, EasingType.Sine);

		float newX =  MathHelper.Lerp(from.x, to.x, newPercentage);
		float newY =  MathHelper.Lerp(from.y, to.y, newPercentage);

		// The movement this frame. It is negated for Rakyan, which reverses it again, so the
		// companion turns toward the direction of travel.
		Vector2 direction = new Vector2(newX,newY) - m_sprite.Position;

		Rakyan.UpdatePosition(-direction, deltaTime);
			
		m_sprite.Position = new Vector2(newX, newY);

		// A zero x step leaves the animation as it was.
		if (direction.x < 0)
		{
			m_playerAnimation.MoveToLeft();
		}
		else if (direction.x > 0)
		{
			m_playerAnimation.MoveToRight();
		}
	}
	#endregion
	#endregion
}
