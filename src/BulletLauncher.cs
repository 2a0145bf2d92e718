/*
 * Fires enemy bullet patterns from a sprite on a timer. Launcher advances a shoot timer, scaled by
 * TimeManager.GlobalSpeedMultiplier, only while shooting is switched on, and subclasses supply
 * Shoot. TargetingLauncher turns either a fixed ShootAngle or the player's position into a unit
 * direction, optionally snapped to a grid of angles. The two angle-burst launchers spread
 * BulletCount bullets evenly across AttackAngle around that direction and cache each side's angles
 * and unit vectors in an AngleBurstContainer. One queues a container per Shoot for Burst to spawn
 * from; the other spawns every wave at once, each with its own decay speed.
 */
using UnityEngine;

public class BasicBurstContainer
{
	public Vector2 Direction;
	public Vector2 Position;
	/// <summary>
	/// Waves still to fire; AngleBurstDecayLauncher counts it down from BurstCount to 0, one wave
	/// per pass.
	/// </summary>
	public int BurstPool;
	public float BurstTimeRemaining;
}

/// <summary>
/// Plus and Minus arrays pair up by index: index i is the (i+1)-th bullet out from the centre on
/// that side, with its angle in degrees stored beside its unit vector.
/// </summary>
public class AngleBurstContainer : BasicBurstContainer
{
	public float Angle;
	public Vector2[] PlusDirection;
	public float[] PlusAngle;
	public Vector2[] MinusDirection;
	public float[] MinusAngle;
}

public class CircleBurstContainer : BasicBurstContainer
{
	public float Angle;
	public Vector2[] CircleDirection;
	public float[] CircleAngle;
}

public class LineBurstContainer : BasicBurstContainer
{
	public float LineAngle;
	public Vector2[] PlusPositionOffset;
	public Vector2[] MinusPositionOffset;
}

public class Launcher : MonoBehaviour
{
	public float Offset;

	public Vector2 LaunchPosition = Vector2.zero;
	public bool ShootOnce = true;
	public float ShootInterval = 1.0f;
	public float LaunchDuration = -1;

	protected SpriteControllerTK2D _sprite;

	private bool _isShooting = false;
	protected Timer _shootTimer;
	protected Timer _launchTimer;

	/// <summary>
	/// The sprite's position plus the LaunchPosition offset, e.g. a sprite at (100, 50) with offset
	/// (0, -10) gives (100, 40).
	/// </summary>
	public Vector2 BulletLaunchPosition
	{
		get
		{
			return _sprite.Position + LaunchPosition;
		}
	}

	protected virtual void Awake()
	{
		_sprite = GetComponent<SpriteControllerTK2D>();
		TimeManager.RegisterPausedComponent(this);
	}

	protected virtual void Start()
	{
		// Shoot is the timer's callback. The timer starts here but only advances in Update while
		// _isShooting is true, so it fires nothing until StartShoot turns shooting on.
		_shootTimer = new Timer(ShootInterval, Shoot);
		_shootTimer.Start();
	}

	public virtual void Initialize()
	{
        
	}

	public virtual void Update()
    {
        if(_isShooting)
        {
			// Both timers run on scaled game time, so a multiplier of 0 freezes firing and the
			// launch limit alike.
			float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
            _shootTimer.Update(deltaTime);
            
            if(_launchTimer != null)
            {
                _launchTimer.Update(deltaTime);
            }
        }
	}

	/// <summary>
	/// Shoots immediately either way. With ShootOnce, _isShooting stays false, so Update never
	/// advances the shoot timer and the call yields a single shot.
	/// </summary>
	public void StartShoot()
	{
		if (ShootOnce)
		{
			Shoot();
		}
		else
		{
			Shoot();
			_isShooting = true;
			// A positive LaunchDuration caps the stream, because this timer's callback is
			// StopShoot, which clears _isShooting. The default -1 creates no timer, so shooting
			// runs until StopShoot is called.
			if (LaunchDuration > 0)
			{
				_launchTimer = new Timer(LaunchDuration, StopShoot, false);
				_launchTimer.Start();
			}
		}

	}

	protected virtual void Shoot()
	{

	}

    public void StopShoot()
    {
        _isShooting = false;
    }
}

/// <summary>
/// Adds aim: either a fixed ShootAngle in degrees (0 is +x, counter-clockwise) or, with Targeting,
/// the direction to the player, recomputed by subclasses on each shot.
/// </summary>
public class TargetingLauncher: Launcher
{
	public bool Targeting;
	public bool Clamping;

	public int ClampingResolution = 5;
	public float ShootAngle = 180;
	protected Vector2 _direction;

	public override void Initialize()
	{
		if (!Targeting)
		{
			// The default ShootAngle of 180 gives (-1, 0), straight along -x.
			_direction = new Vector2(Mathf.Cos(ShootAngle * Mathf.Deg2Rad), Mathf.Sin(ShootAngle * Mathf.Deg2Rad));
		}
	}

	protected void CalculateDirectionAngle()
	{
		// With no player, the previous _direction and ShootAngle are kept.
		if(Player.Instance == null){
			return;
		}
		_direction = Player.Position - _sprite.Position;
		_direction.Normalize();
		ShootAngle = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg;
		if (Clamping)
		{
			// Atan2 gives -180 to 180; negatives move into 0 to 360 before snapping, e.g. -100
			// becomes 260.
			if (ShootAngle < 0)
			{
				ShootAngle += 360;
			}
			// Snaps to the nearest multiple of ClampingResolution and rebuilds the vector from it:
			// at resolution 5, 37 degrees gives 7.4, rounds to 7 and becomes 35. Without Clamping
			// the exact normalized vector stays.
			int clamper = Mathf.RoundToInt(ShootAngle / ClampingResolution);
			ShootAngle = clamper * ClampingResolution;
			_direction = new Vector2(Mathf.Cos(ShootAngle * Mathf.Deg2Rad), Mathf.Sin(ShootAngle * Mathf.Deg2Rad));
		}
	}
}

/// <summary>
/// Fires every wave of the burst in one Shoot call, reusing one container whose side angles are
/// recomputed only when Targeting.
/// </summary>
public class AngleBurstDecayLauncher : BasicBurstDecayLauncher
{
	public int BulletCount = 3;
	public float AttackAngle = 90;

	private float _angleDiv;
	private int _countFromCenter;
	private float _evenAngleOffset;
    private bool _isOdd = false;

    private AngleBurstContainer _burst;

    public override void Initialize()
    {
        base.Initialize();
        // Spacing between neighbouring bullets, so the outermost pair sits AttackAngle apart: 3
        // bullets over 90 degrees gives 45, 4 gives 30.
        _angleDiv = AttackAngle / (BulletCount - 1);
        // Odd counts put one bullet on the centre line and (BulletCount - 1) / 2 on each side.
        // Even counts have no centre bullet, BulletCount / 2 per side, and every side bullet
        // shifts half a step inward.
        if (BulletCount % 2 == 1)
        {
            _countFromCenter = (BulletCount - 1) / 2;
            _isOdd = true;
        }
        else
        {
            _countFromCenter = BulletCount / 2;
            _evenAngleOffset = _angleDiv / 2f;
            _isOdd = false;
        }
        // The arrays are sized once here and filled in place by CacheAngleDirectionBurst, so
        // Initialize must run before Shoot.
        _burst = new AngleBurstContainer();
        _burst.Angle = ShootAngle;
        _burst.Direction = _direction;
        _burst.PlusDirection = new Vector2 [_countFromCenter];
        _burst.MinusDirection = new Vector2 [_countFromCenter];
        _burst.PlusAngle = new float [_countFromCenter];
        _burst.MinusAngle = new float [_countFromCenter];
        _burst = CacheAngleDirectionBurst(_burst);
    }

    protected override void Shoot()
	{
		if (Targeting)
		{
			CalculateDirectionAngle();
			_burst.Direction = _direction;
			_burst.Angle = ShootAngle;
			_burst = CacheAngleDirectionBurst(_burst);
		}

		// Waves spawn back to back in this loop, wave n using _decaySpeeds[n - 1], so BurstCount 3
		// reads indices 2, 1, 0.
		_burst.BurstPool = BurstCount;
        while(_burst.BurstPool > 0)
        {
            if(_isOdd)
            {
               SpawnBullet(_burst.Direction, ShootAngle, _decaySpeeds[_burst.BurstPool - 1]);
            }
            for(int i = 0; i < _countFromCenter; i++)
            {
                SpawnBullet(_burst.PlusDirection[i], _burst.PlusAngle[i], _decaySpeeds[_burst.BurstPool - 1]);
				SpawnBullet(_burst.MinusDirection[i], _burst.MinusAngle[i], _decaySpeeds[_burst.BurstPool - 1]);
			}
            _burst.BurstPool--;
        }
	}

	/// <summary>
	/// Fills the given container's arrays in place and returns that same object. Odd example with
	/// centre 180 and step 45: plus 225, minus 135.
	/// </summary>
	private AngleBurstContainer CacheAngleDirectionBurst(AngleBurstContainer burst)
	{
		float angle;
		if (_isOdd)
		{
			for (int i = 0; i < _countFromCenter; i++)
			{
				angle = burst.Angle + (_angleDiv * (i + 1));
				burst.PlusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
				burst.PlusAngle[i] = angle;
				angle = burst.Angle - (_angleDiv * (i + 1));
				burst.MinusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
				burst.MinusAngle[i] = angle;
			}
		}
		else
		{
			for (int i = 0; i < _countFromCenter; i++)
			{
				// Even example with 4 bullets over 90 and centre 0: step 30, offset 15, plus
				// angles 15 and 45, minus -15 and -45, giving a symmetric spread 90 degrees wide.
				angle = burst.Angle + (_angleDiv * (i + 1)) - _evenAngleOffset;
				burst.PlusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
				burst.PlusAngle[i] = angle;
				angle = burst.Angle - (_angleDiv * (i + 1)) + _evenAngleOffset;
				burst.MinusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
				burst.MinusAngle[i] = angle;
			}
		}

		return burst;
	}
}

/// <summary>
/// Queues one container per Shoot into the inherited _burstContainer; Burst spawns one wave from
/// such a container.
/// </summary>
public class AngleBurstLauncher : BasicBurstLauncher
{
	public int BulletCount = 3;
	public float AttackAngle = 90.0f;

    private float _angleDiv;
    private int _countFromCenter;
    private float _evenAngleOffset;
    private bool _isOdd = false;

    /// <summary>
    /// Side angles for the fixed aim, computed once in Initialize from ShootAngle as it stood then.
    /// </summary>
    private AngleBurstContainer _nonTargetingBurstCache;

    public override void Initialize()
    {
        base.Initialize();
        _angleDiv = AttackAngle / (BulletCount - 1);
        if(BulletCount%2 == 1)
        {
            _countFromCenter = (BulletCount - 1)/2;
            _isOdd = true;
        }
        else
        {
            _countFromCenter = BulletCount/2;
            _evenAngleOffset = _angleDiv/2f;
            _isOdd = false;
        }

        AngleBurstContainer container = new AngleBurstContainer();
        container.Angle = ShootAngle;
        container.PlusDirection = new Vector2 [_countFromCenter];
        container.MinusDirection = new Vector2 [_countFromCenter];
        container.PlusAngle = new float[_countFromCenter];
        container.MinusAngle = new float[_countFromCenter];
        _nonTargetingBurstCache = CacheAngleDirectionBurst(container);
    }

	protected override void Shoot()
    {
        AngleBurstContainer burst = new AngleBurstContainer();
        burst.Angle = ShootAngle;
        burst.Direction = _direction;
        burst.BurstPool = BurstCount;
        burst.BurstTimeRemaining = 0;

        // Targeting require unique direction for every burst
        if (Targeting)
        {
            CalculateDirectionAngle();
            burst.Angle = ShootAngle;
            burst.Direction = _direction;
            // Fresh arrays on each shot: queued containers hold references to their arrays, so
            // reusing one would let the next aim overwrite bursts still waiting to fire.
            burst.PlusDirection = new Vector2[_countFromCenter];
            burst.MinusDirection = new Vector2[_countFromCenter];
            burst.PlusAngle = new float[_countFromCenter];
            burst.MinusAngle = new float[_countFromCenter];
            _burstContainer.Add(CacheAngleDirectionBurst(burst));
        }
        // Non-targeting use the same direction for every burst for CPU optimization
        else
        {
            // Shared by reference with the cache, whose arrays are written only in Initialize.
            burst.PlusDirection = _nonTargetingBurstCache.PlusDirection;
            burst.MinusDirection = _nonTargetingBurstCache.MinusDirection;
            burst.PlusAngle = _nonTargetingBurstCache.PlusAngle;
            burst.MinusAngle = _nonTargetingBurstCache.MinusAngle;
            _burstContainer.Add(burst);
        }
    }

    /// <summary>
    /// One wave: the centre bullet for odd counts, then a plus and a minus bullet for each side
    /// index, read from the container's cached directions.
    /// </summary>
    protected override void Burst(BasicBurstContainer burst)
    {
        AngleBurstContainer b = burst as AngleBurstContainer;
        if(_isOdd)
        {
            SpawnBullet(b.Direction, ShootAngle);
        }
        for(int i = 0; i < _countFromCenter; i++)
        {
            SpawnBullet(b.PlusDirection[i], b.PlusAngle[i]);
            SpawnBullet(b.MinusDirection[i], b.MinusAngle[i]);
        }
    }

	private AngleBurstContainer CacheAngleDirectionBurst(AngleBurstContainer burst)
	{
		float angle;
		if (_isOdd)
		{
			for (int i = 0; i < _countFromCenter; i++)
			{
				angle = burst.Angle + (_angleDiv * (i + 1));
				burst.PlusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
				burst.PlusAngle[i] = angle;
				angle = burst.Angle - (_angleDiv * (i + 1));
				burst.MinusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
				burst.MinusAngle[i] = angle;
			}
		}
		else
		{
			for (int i = 0; i < _countFromCenter; i++)
			{
				angle = burst.Angle + (_angleDiv * (i + 1)) - _evenAngleOffset;
				burst.PlusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
				burst.PlusAngle[i] = angle;
				angle = burst.Angle - (_angleDiv * (i + 1)) + _evenAngleOffset;
				burst.MinusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
				burst.MinusAngle[i] = angle;
			}
		}

		return burst;
	}
}
