/*
 * Drives one pooled enemy laser beam through a delegate state machine: the orb grows in, the beam
 * widens to full thickness, it optionally sweeps and counts down its life, then it shrinks away
 * and the object returns to the pool. Each frame the beam first follows its owner sprite plus
 * m_launchPosition, then runs the current state with time scaled by the global speed multiplier.
 * If the owner is missing or inactive, it jumps once to the deactivation states. Pool spawn resets
 * visuals and restarts at ActivateOrb, pool unspawn restores life and sweep defaults, and a hit on
 * a "Player"-tagged object calls Player.Hit.
 */
using UnityEngine;

public class LaserBulletContainer: MonoBehaviour
{
	private const float LASER_INITIAL_WIDTH = 5f;
	private const float ACTIVATE_SPEED = 2.0f;
	private const float DEACTIVATE_SPEED = 3.0f;
	private const float LASER_ORIGINAL_WIDTH = 80f;

	private RGPooledObject m_pooler;

	private Transform m_cachedTransform;

    private bool _isDeactivating = false;
	
	private StateMachine m_laserState;
   
	public SpriteControllerTK2D LaserOrb;
	public SpriteControllerTK2D LaserBullet;
	private tk2dSlicedSprite m_sliceSprite; 

	private AFCollider m_collider;
	private BoxCollider m_boxCollider;
	
	private float _laserLife = 5f;

	private float _laserActivationTimeRemaining;
	private float _laserActivationTime;
	
	public Vector2 LaserSize
	{
		get
		{
			return m_sliceSprite.dimensions;
		}
		set
		{
			m_sliceSprite.dimensions = value;
		}
	}

	public Vector2 LaunchPosition
	{
		get
		{
			return m_launchPosition;
		}
		set
		{
			m_launchPosition = value;
		}
	}
	public float LaserActivationTime
	{
		get
		{
			return _laserActivationTime;
		}
		set
		{
			_laserActivationTime = value;
		}
	}
	
	public float StartAngle
	{
		get
		{
			return _startAngle;
		}
		set
		{
			_startAngle = value;
		}

	}
	public float LaserLife
	{
		get
		{
			return _laserLife;
		}
		set
		{
			_laserLife = value;
			// A life of 0 or less makes the beam last until its owner goes away; the flag is
			// cleared again only on unspawn.
			if(value <= 0)
				_infiniteLife = true;
		}
	}

    public float Offset
    {
        get
        {
            return _offset;
        }
        set
        {
            _offset = value;
        }
    }

	public float TravelAngle
	{
		get
		{
			return _travelAngle;
		}
		set
		{
			_travelAngle = value;
			// A travel angle of 0 or less makes LaserActive spin without end instead of sweeping a
			// fixed arc.
			if (value <= 0)
				_infiniteRotate = true;
		}
	}

	public float AngleSpeed
	{
		get
		{
			return _angleSpeed;
		}
		set
		{
			_angleSpeed = value;
		}
	}

	public bool ClockWise
	{
		get
		{
			return _clockWise;
		}
		set
		{
			_clockWise = value;
		}
	}

	public SpriteControllerTK2D OwnerSprite
	{
		get
		{
			return _ownerSprite;
		}
		set
		{
			_ownerSprite = value;
		}
	}

	private float _startAngle;
	private bool _infiniteLife = false;
    private float _offset;
    private bool _infiniteRotate = false;
	private SpriteControllerTK2D _ownerSprite;
	private Vector2 m_launchPosition = Vector2.zero;

	private float _travelAngle = 90.0f;
	private float _angleSpeed = 100f;
	private bool _clockWise = true;
	private Vector3 m_position = Vector3.zero;
	private Vector3 m_rotation = Vector3.zero;
    /// <summary>
    /// The setter keeps the transform's current z, so only x and y change.
    /// </summary>
    private Vector2 Position
    {
        get
        {
           return m_cachedTransform.localPosition;
        }
        set
        {
            m_position.x = value.x;
            m_position.y = value.y;
            m_position.z = m_cachedTransform.localPosition.z;
            m_cachedTransform.localPosition = m_position;
        }
    }

	/// <summary>
	/// The setter keeps the current x and y Euler angles and sets only z.
	/// </summary>
	private float Rotation
	{
		get
		{
			return m_cachedTransform.localEulerAngles.z;
		}
		set
		{
			m_rotation.x = m_cachedTransform.localEulerAngles.x;
			m_rotation.y = m_cachedTransform.localEulerAngles.y;
			m_rotation.z = value;
			m_cachedTransform.localEulerAngles = m_rotation;
		}
	}

    void Awake() 
	{
		m_cachedTransform = transform;
        m_sliceSprite = LaserBullet.GetComponent<tk2dSlicedSprite>();
        m_pooler = RGPoolManager.RegisterPoolObject(this);
        m_pooler.OnSpawnObject = OnCreateObject;
        m_pooler.OnUnspawnObject = OnDestroyObject;
        m_collider = LaserBullet.GetComponent<AFCollider>();
        m_collider.Owner = this;
        m_collider.onEnter = collide;
		TimeManager.RegisterPausedComponent(this);
	}

    /// <summary>
    /// Pool spawn hook: resets visuals and the collider, then restarts the state machine at
    /// ActivateOrb with the deactivation latch cleared.
    /// </summary>
    protected virtual void OnCreateObject()
    {
        Initialize();

        m_laserState = new StateMachine(ActivateOrb);
		_isDeactivating = false;
    }

    public void Init (Vector2 position, LaserColors color)
    {
        Position = position;
        // Sprite ids come from the colour's integer value with fixed offsets; the beam's id is one
        // above the orb's.
        LaserBullet.Sprite.spriteId = (int)color + 2;
        LaserOrb.Sprite.spriteId= (int)color + 1;
    }

	/// <summary>
	/// Reads _startAngle and Offset, so those must be set before this runs to take effect. Leaves
	/// the beam 1 unit thick and fully transparent, with a 1x1 collider that stays off until the
	/// beam reaches full width.
	/// </summary>
	public void Initialize() 
	{
        Rotation = _startAngle;
        LaserOrb.Alpha = 0;
        LaserOrb.Scale = new Vector2(0.2f, 0.2f);
        LaserBullet.Alpha = 0;	
		LaserSize = new Vector2(LaserSize.x, 1);
		m_boxCollider = m_collider.Coll as BoxCollider;
		m_boxCollider.center = new Vector3(0, m_boxCollider.center.y, m_boxCollider.center.z);
		m_boxCollider.size = new Vector3(1, 1, m_boxCollider.size.z);
        LaserOrb.Position = new Vector2(Offset,0);
        LaserBullet.Position = new Vector2(Offset,0);
        m_boxCollider.enabled = false;
	}

    /// <summary>
    /// Pool unspawn hook: restores the default 5 s life and 90 degree sweep, so values set for one
    /// use do not carry over to the next spawn.
    /// </summary>
    protected virtual void OnDestroyObject()
    {
        _infiniteLife = false;
        _laserLife = 5f;
        _travelAngle = 90.0f;
        _infiniteRotate = false;
        m_boxCollider.enabled = false;
    }
    
	void Update () 
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
		if (_ownerSprite != null && _ownerSprite.CachedGameObject.activeInHierarchy)
		{
            Position = _ownerSprite.Position + m_launchPosition;
		}
		if (m_laserState != null)
			m_laserState(deltaTime);
		// Checked after the state step. _isDeactivating latches, so the collider is shut off and
		// the state switched only once.
		if(_ownerSprite == null || !_ownerSprite.CachedGameObject.activeInHierarchy)
		{
			if(!_isDeactivating)
			{
				_isDeactivating = true;
				m_boxCollider.enabled = false;
				m_laserState = DeactivateLaser;
			}		
		}
	}

    /// <summary>
    /// The orb fades in at 2 per second, reaching alpha 1 in about 0.5 s, while the beam thickens
    /// by 10 units per second. Beam alpha gains the orb's whole alpha every frame, so it saturates
    /// well before the orb does.
    /// </summary>
    void ActivateOrb(float deltaTime)
    {
        LaserOrb.Scale += Vector2.one * deltaTime * ACTIVATE_SPEED;
        if (LaserOrb.Alpha < 1)
        {
            LaserOrb.Alpha += deltaTime * ACTIVATE_SPEED;
        }
        LaserBullet.Alpha += LaserOrb.Alpha;
        LaserSize += new Vector2(0, LASER_INITIAL_WIDTH * deltaTime * ACTIVATE_SPEED);
        if (LaserOrb.Alpha >= 1)
        {
			// The hold before the beam widens starts from LaserActivationTime each time the orb
			// completes.
			_laserActivationTimeRemaining = _laserActivationTime;
            m_laserState = ActivateLaser;
        }
    }

	void ActivateLaser (float deltaTime)
	{
		_laserActivationTimeRemaining -= deltaTime;
		if (_laserActivationTimeRemaining <= 0)
		{
            LaserSize += new Vector2(0, LASER_ORIGINAL_WIDTH * deltaTime * ACTIVATE_SPEED);
			// Collider tracks the beam's length minus 50 units and half its thickness; with length
			// 1000 its centre x is -450 and its size 950.
			m_boxCollider.center = new Vector3(-LaserSize.x / 2f + 50.0f, m_boxCollider.center.y, m_boxCollider.center.z);
			m_boxCollider.size = new Vector3(LaserSize.x - 50f , LaserSize.y / 2f, m_boxCollider.size.z);
            // Thickness grows 160 units per second, so from near 6 it reaches 80 in about 0.5 s;
            // only then can the beam hit.
            if (LaserSize.y >= LASER_ORIGINAL_WIDTH)
            {
				m_boxCollider.enabled = true;
                m_laserState = LaserActive;
            }
		}
	}

    void LaserActive (float deltaTime)
	{
		// Continuous spin at _angleSpeed degrees per second, clockwise by decreasing the angle. A
		// single wrap per frame keeps it within 0 to 360.
		if(_infiniteRotate)
		{
			float angle = _angleSpeed * deltaTime;
			if(_clockWise)
			{
				_startAngle -= angle;
			}
			else
			{
				_startAngle += angle;
			}
			if(_startAngle > 360)
			{
				_startAngle -= 360;
			}
			else if(_startAngle < 0)
			{
				_startAngle += 360;
			}

			Rotation = _startAngle;
		}

		else if(_travelAngle > 0)
		{
			float angle = _angleSpeed * deltaTime;
			if(_clockWise)
			{
				_startAngle -= angle;
			}
			else
			{
				_startAngle += angle;
			}
			// The arc left shrinks by the same step; at the default 100 degrees per second, a 90
			// degree sweep stops after about 0.9 s.
			_travelAngle -= angle;
			if(_startAngle > 360)
			{
				_startAngle -= 360;
			}
			else if(_startAngle < 0)
			{
				_startAngle += 360;
			}
			
			Rotation = _startAngle;
		}


        // Life only runs out once the beam is fully active, not during the activation phases.
        if(!_infiniteLife)
        {
            _laserLife -= deltaTime;
            if (_laserLife <= 0)
            {
				m_boxCollider.enabled = false;
                _isDeactivating = true;
                m_laserState = DeactivateLaser;
            }
        }
    }

    void DeactivateLaser (float deltaTime)
    {
        // Thickness falls 240 per second and beam alpha 3 per second; the orb phase starts once
        // alpha reaches 0.
        LaserSize -= new Vector2(0, LASER_ORIGINAL_WIDTH * deltaTime * DEACTIVATE_SPEED);
        LaserBullet.Alpha -= deltaTime * DEACTIVATE_SPEED;
        if (LaserBullet.Alpha <= 0)
        {
            m_laserState = DeactivateOrb;
        }
    }

    void DeactivateOrb (float deltaTime)
    {
        LaserOrb.Scale -= Vector2.one * deltaTime * DEACTIVATE_SPEED;
        LaserOrb.Alpha -= deltaTime * DEACTIVATE_SPEED;
        if (LaserOrb.Alpha <= 0)
        {
            // Clearing the state first stops any further steps before the object goes back to the
            // pool.
            m_laserState = null;
            RGPoolManager.Unspawn(m_pooler);
        }
    }
	

	void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
        // Only the player's tag counts; the beam is not consumed on a hit.
        if (collisionObject.tag == "Player")
		{
			Player.Hit();
		} 
	}
}
