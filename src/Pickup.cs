/*
 * Handles a score item. After a pool spawn it drifts with a random direction and slowing speed,
 * and returns to the pool if it passes x = -50. Once its collider reports any contact it homes in
 * on the player and adds its score when within 30 units. The collider's enter callback is what
 * sets the collected state, and OnSpawn clears it for reused copies.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
	#region Constants
	private const float	COLLECTED_SPEED = 500f;
	private const int	SCORE_VALUE = 10000;
	#endregion

	#region Variables
	//Reference
	private int m_score; 

	//Component
	private RGPooledObject				m_pooler;
	private AFCollider					m_collider;
	private SpriteControllerTK2D		m_sprite;

	//Movement
	private Vector2		m_direction;
	private Vector2		m_speed;

	//State
	private bool		m_isCollected;
	#endregion

	#region Properties
	public Vector2 Position
	{
		get { return m_sprite.Position; }
		set { m_sprite.Position = value; }
	}
	#endregion

	#region Methods
	#region Unity Function
	protected virtual void Awake()
	{
		//Initalize
		m_pooler = RGPoolManager.RegisterPoolObject(this);
		m_pooler.OnSpawnObject = OnSpawn;

		m_sprite = GetComponent<SpriteControllerTK2D>();
		m_collider = GetComponent<AFCollider>();
		m_collider.Owner = this;
		m_collider.onEnter = collide;

		TimeManager.RegisterPausedComponent(this);
		TimeManager.RegisterPausedAnimation(GetComponent<tk2dSpriteAnimator>());
	}
	
	void OnSpawn()
	{
		//Set speed
		m_direction = new Vector2(Random.Range(0.5f, 1f), Random.Range(-1f, 1f));
		m_direction.Normalize();

		// Per-axis speeds: x from 300 to 500, y from 50 to 100. Each is multiplied by its own
		// component of the normalized direction.
		m_speed = new Vector2(Random.Range(300, COLLECTED_SPEED), Random.Range(50, 100f));
		m_isCollected = false;
	}
	
	// Use this for initialization
	protected virtual void Start () 
	{
		//Point Value
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			// Start runs once per object, not per pool spawn, so the value set here is kept for
			// every reuse. Any difficulty other than these three leaves the score at 0.
			m_score = 2500;
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			m_score = 5000;
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard)
		{
			m_score = SCORE_VALUE;
		}

		m_isCollected = false;
	}
	
	// Update is called once per frame
	protected virtual void Update () 
	{
		// Scaled by the global speed multiplier, so pickups slow or stop with the rest of the
		// game.
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

		if (m_isCollected == false)
		{
			m_sprite.Position += new Vector2(m_direction.x * m_speed.x, m_direction.y * m_speed.y) * deltaTime;

			// The x speed has no floor, so it turns negative and carries the pickup left until the
			// x < -50 check unspawns it. The y speed only decays toward zero.
			m_speed.x -= 300 * deltaTime;
			if (m_speed.y > 0)
			{
				m_speed.y -= 100 * deltaTime;
			}

			if (m_sprite.Position.x < -50f)
			{
				RGPoolManager.Unspawn(m_pooler);
				return;
			}
		}
		else
		{
			// Collected pickups hold still while no player exists.
			if (Player.Instance == null)
			{
				return;
			}
			
			m_direction = Player.Position - m_sprite.Position;
			m_direction.Normalize();

			m_sprite.Position += m_direction * COLLECTED_SPEED * deltaTime;

			// 30 units is the pickup radius. The score is added once, because the object unspawns
			// in the same frame.
			if (Vector2.Distance(Player.Position, m_sprite.Position) < 30f)
			{
				ScoreManager.AddScore((int)m_score);

				RGPoolManager.Unspawn(m_pooler);
			}
		}
	}

	#endregion

	#region Custom Method
	void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		m_isCollected = true;
	}
	#endregion
	#endregion
}
