/*
 * Beam that slides from its spawn point along a fixed direction at SPEED, fires bursts of bullets
 * sideways from its head, and fades out when it leaves LIVE_BOUND or when Unspawn is called. Each
 * frame, Update runs whichever LaserState step is set. Spawn sets ActivateLaser, which fades the
 * beam in and then enables the collider. DeactivateLaser fades it out and hides the GameObject.
 * Start hides the object, so it stays inactive until Spawn shows it.
 */
using UnityEngine;

/// <summary>
/// A lazer bullet for Boss61Pattern51
/// </summary>
public class Boss61LaserBullet51 : MonoBehaviour
{
	#region Constants

	protected const float LASER_INITIAL_WIDTH = 5.0f;
	protected const float LASER_ORIGINAL_WIDTH = 80f;

	// Beam's travel speed
	private const float SPEED = 600f;

	// Interval of spawning decay bullets
	private const float SHOOT_INTERVAL = 0.15f;

	// How many bullets spawn per interval
	private const int BURST_COUNT = 3;

	// Velocity decay of spawned bullets from last stream
	private const float BURST_DECAY = 0.75f;

	// Bullet speed
	private const int BULLET_SPEED = 300;

	// Boundary where the beam will live as long as it doesn't trespass
	private Rect LIVE_BOUND = new Rect(-200, -200, 1260, 940);

	#endregion

	#region Fields

	protected GameObject _go;

	// Cached tansform
	private Transform m_cachedTransform;

	// States
	protected StateMachine LaserState;

	// Bullet sprite
	public SpriteControllerTK2D LaserBullet;

	// Orb sprite
	public SpriteControllerTK2D LaserOrb;

	// Sprite for displaying bullet
	private tk2dSlicedSprite m_sliceSprite;

	// Bullet's collider
	private AFCollider m_collider;

	// Bullet's collider in Box Collider component
	private BoxCollider m_boxCollider;

	// Currently displayed laser width
	protected float _currentLaserWidth;


	// Ease time percentage
	protected float _easePercentage;

	// Ease time duration
	protected float _activateDuration;
	protected float _deactivateDuration;

	// Direction of this bullet
	private Vector2 _direction;

	// Timer used for spawning bullets at intervals
	private Timer _shootTimer;

	// Decay speeds of each burst
	private float[] _decaySpeeds;

	#endregion

	#region Variable wrapper for local transform component

	/// <summary>
	/// These are scratch vectors for the setters below, which change only the given components and
	/// copy the rest from the transform.
	/// </summary>
	private Vector3 m_position = Vector3.zero;
	private Vector3 m_rotation = Vector3.zero;
	private Vector3 m_scale = Vector3.zero;

	#endregion

	#region Variable wrapper for laser dimension

	public Vector2 LaserSize
	{
		get { return m_sliceSprite.dimensions; }
		set { m_sliceSprite.dimensions = value; }
	}

	#endregion

	#region Properties

	public Vector2 Position
	{
		get { return m_cachedTransform.localPosition; }
		set
		{
			m_position.x = value.x; m_position.y = value.y; m_position.z = m_cachedTransform.localPosition.z;
			m_cachedTransform.localPosition = m_position;
		}
	}

	public float Rotation
	{
		get { return m_cachedTransform.localEulerAngles.z; }
		set
		{
			m_rotation.x = m_cachedTransform.localEulerAngles.x;
			m_rotation.y = m_cachedTransform.localEulerAngles.y;
			m_rotation.z = value;
			m_cachedTransform.localEulerAngles = m_rotation;
		}
	}

	public Vector2 Scale
	{
		get { return m_cachedTransform.localScale; }
		set
		{
			m_scale.x = value.x; m_scale.y = value.y; m_scale.z = m_cachedTransform.localScale.z;
			m_cachedTransform.localScale = m_scale;
		}
	}

	#endregion

	#region Methods

	protected virtual void Awake()
	{
		_go = gameObject;

		m_cachedTransform = transform;

		m_sliceSprite = LaserBullet.GetComponent<tk2dSlicedSprite>();

		m_collider = LaserBullet.GetComponent<AFCollider>();
		m_collider.Owner = this;
		m_collider.onEnter = collide;

		m_boxCollider = m_collider.Coll as BoxCollider;

		// Each burst row is slower by BURST_DECAY: 300, 225 and 168.75.
		_decaySpeeds = new float[BURST_COUNT];
		_decaySpeeds[0] = BULLET_SPEED;

		for (int i = 1; i < BURST_COUNT; i++)
			_decaySpeeds[i] = _decaySpeeds[i - 1] * BURST_DECAY;

		TimeManager.RegisterPausedComponent(this);
	}

	protected virtual void Start()
	{
		_activateDuration = 0.5f;
		_deactivateDuration = 0.5f;

		LaserBullet.Sprite.spriteId = 41;
		LaserOrb.Sprite.spriteId = 23;

		LaserOrb.Size = new Vector2(266, 122);

		LaserSize = new Vector2(1500, 5);

		// When spawning stream, spawn decay bullets to the perpendicular directions
		// of the beam's direction
		_shootTimer = new Timer(SHOOT_INTERVAL, delegate {

			// Each firing spawns BURST_COUNT pairs, six bullets in all, from Position. The two
			// bullets of a pair go opposite ways at that row's decayed speed.
			Vector2 normal = -Vector2.right;
			for (int i = 0; i < BURST_COUNT; i++)
			{
				// Clockwise movement direction
				normal = new Vector2(-_direction.y, _direction.x);

				EnemyBullet.Spawn("BossBulletBasic", 
					63, normal, 
					Rotation - 90,
					Position,
					_decaySpeeds[i] );

				// Anti-clockwise movement direction
				normal = new Vector2(_direction.y, -_direction.x);

				EnemyBullet.Spawn("BossBulletBasic", 
					63, normal,
					Rotation + 90,
					Position,
					_decaySpeeds[i] );
			}
		});

		_shootTimer.Start();

		// The object hides itself at startup, and only Spawn shows it again.
		_go.SetActive(false);
	}

	protected virtual void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

		if (LaserState != null)
			LaserState(deltaTime);

		// LIVE_BOUND spans x from -200 to 1060 and y from -200 to 740. The beam moves and fires
		// only inside it. Outside, fading starts only when no other step is running, so a beam
		// still fading in finishes that first.
		if (LIVE_BOUND.Contains(Position))
		{
			Position += _direction * SPEED * deltaTime;

			_shootTimer.Update(deltaTime);
		}
		else if (LaserState == null)
			LaserState = DeactivateLaser;
	}

	/// <summary>
	/// This needs Awake to have run, for _go and m_collider. The collider stays off until
	/// ActivateLaser completes, so the beam cannot hit the player while it fades in.
	/// </summary>
	public virtual void Spawn(Vector2 position, Vector2 direction, float rotation)
	{
		_go.SetActive(true);

		Position = position;
		Rotation = rotation;

		_direction = direction;

		LaserBullet.Alpha = 0.0f;

		_easePercentage = 0.0f;

		m_boxCollider = m_collider.Coll as BoxCollider;
		m_boxCollider.enabled = false;

		LaserState = ActivateLaser;
	}

	protected virtual void ActivateLaser(float deltaTime)
	{
		if (_easePercentage < 1.0f)
		{
			_easePercentage += (deltaTime / _activateDuration) * TimeManager.GlobalSpeedMultiplier;

			float percentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
			// The height eases from 15 to 80 on a sine ease-out, while both sprites fade in
			// linearly.
			float currentLaserHeight = MathHelper.Lerp(15, LASER_ORIGINAL_WIDTH, percentage);
			LaserSize = new Vector2(LaserSize.x, currentLaserHeight);
			// The box is centred half the beam length behind Position, so it reaches back along
			// the beam. It is 100 shorter than the sprite and half as tall, so 1400 by 40 at full
			// size.
			m_boxCollider.center = new Vector3(-LaserSize.x / 2, m_boxCollider.center.y, m_boxCollider.center.z);

			m_boxCollider.size = new Vector3(LaserSize.x - 100, LaserSize.y / 2, m_boxCollider.size.z);

			percentage = Easing.EaseOut(_easePercentage, EasingType.Linear);

			float alphaTween = MathHelper.Lerp(0.0f, 1.0f, percentage);

			LaserOrb.Alpha = alphaTween;
			LaserBullet.Alpha = alphaTween;

			// The last height is kept so DeactivateLaser shrinks from it.
			_currentLaserWidth = currentLaserHeight;
		}
		else
		{
			_easePercentage = 0.0f;

			m_boxCollider.enabled = true;
			LaserState = null;
		}
	}

	protected virtual void DeactivateLaser(float deltaTime)
	{
		if (_easePercentage < 1.0f)
		{
			_easePercentage += (deltaTime / _deactivateDuration) * TimeManager.GlobalSpeedMultiplier;

			float percentage = Easing.EaseOut(_easePercentage, EasingType.Sine);

			// The height shrinks from the stored width down to 1, and the box is resized each step
			// to follow the sprite.
			float currentLaserHeight = MathHelper.Lerp(_currentLaserWidth, 1, percentage);
			LaserSize = new Vector2(LaserSize.x, currentLaserHeight);
			m_boxCollider.center = new Vector3(-LaserSize.x / 2, m_boxCollider.center.y, m_boxCollider.center.z);
			m_boxCollider.size = new Vector3(LaserSize.x - 100, LaserSize.y / 2, m_boxCollider.size.z);

			percentage = Easing.EaseOut(_easePercentage, EasingType.Linear);
			float alphaTween = MathHelper.Lerp(1.0f, 0.0f, percentage);
			LaserBullet.Alpha = alphaTween;
			LaserOrb.Alpha = alphaTween;

		}
		else
		{
			_easePercentage = 0.0f;

			LaserState = null;

			// Deactivation stops Update until the next Spawn.
			_go.SetActive(false);
		}
	}

	/// <summary>
	/// Called by Boss61Pattern51 to trigger destruction
	/// </summary>
	public void Unspawn()
	{
		// This switches to fade-out whatever step is currently running.
		LaserState = DeactivateLaser;
	}

	public virtual void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		// Only objects tagged Player count as a hit.
		if (collisionObject.tag == "Player")
			Player.Hit();

	}

	#endregion
}
