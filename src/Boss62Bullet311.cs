/*
 * Moves a boss bullet along one screen axis at SPEED while it swings sideways on a sine wave
 * around its starting line, and drops trail bullets behind it through a timer. Spawn sets the
 * direction, wave phase and _lastPosition that Update steers and turns from. Start builds the
 * trail timer with the interval Awake picked from difficulty.
 */
using UnityEngine;

public class Boss62Bullet311 : EnemyBullet {
	private const float ANGLE_SPEED = 360;
	private const float AMPLITUDE = 45;
	private const float SPEED = 300;
	private float TRAIL_INTERVAL = 0.125f;
	
	private Timer _trailTimer;
	private int _trailIndex;
	private float _trailAngle;
	
	private Vector2 _startPosition;
	private float _waveAngle;
	
	private Vector2 _lastPosition;
	
	/// <summary>
	/// Passing twin as true starts the wave at 0 degrees instead of 180, so two bullets fired
	/// together swing in mirror image: at wave angle 90 one is 45 units to one side of its line,
	/// while its twin, at 270, is 45 to the other.
	/// </summary>
	public static Boss62Bullet311 Spawn(Vector2 position, Vector2 direction, bool twin)
	{
        Boss62Bullet311 bullet = RGPoolManager.Spawn("Boss62Bullet311") as Boss62Bullet311;
		bullet.Position = position;
		
		if (twin)
		{
			bullet.Sprite.Sprite.spriteId = 23;
			bullet._waveAngle = 0;
			bullet._trailIndex = 63;
		}
		else
		{
			bullet.Sprite.Sprite.spriteId = 20;
			bullet._waveAngle = 180;
			bullet._trailIndex = 60;
		}
		
		bullet.Direction = direction;
		bullet.Sprite.Rotation = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 180;
		
		bullet._lastPosition = position;
		bullet._startPosition = position;
		AdjustColliderSize(bullet);
		
		return bullet;
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// Normal and Easy lengthen the gap between trail bullets; any other difficulty keeps 0.125
		// seconds.
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			TRAIL_INTERVAL = 0.25f;
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			TRAIL_INTERVAL = 0.4f;
		}
	}
	
	void Start()
	{
		_vortexable = false;
		m_destructable = false;
		
		m_sprite.Depth--;
		
		// The callback spawns a Boss62Bullet312 at the current position, using whatever
		// _trailIndex and _trailAngle hold when it fires.
		_trailTimer = new Timer(TRAIL_INTERVAL, delegate{
			EnemyBullet.Spawn("Boss62Bullet312", _trailIndex, _trailAngle, m_sprite.Position, 100);
		});
		_trailTimer.Start();
	}
	
	protected override void OnCreateObject()
	{
		base.OnCreateObject();	
	}
	
	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
		
		// An ANGLE_SPEED of 360 gives one full sideways swing per second of scaled time.
		_waveAngle += ANGLE_SPEED * deltaTime;
		if (_waveAngle > 360)
		{
			_waveAngle -= 360;
		}
		
		// Only exact axis unit directions move the bullet; any other direction matches no branch,
		// and the position stays where it is.
		if (m_direction.x == 1)
		{
			m_sprite.Position = new Vector2(
			                                m_sprite.Position.x + SPEED * deltaTime,
			                                _startPosition.y + Mathf.Sin(_waveAngle * Mathf.Deg2Rad) * AMPLITUDE);
		}
		else if (m_direction.x == -1)
		{
			m_sprite.Position = new Vector2(
			                                m_sprite.Position.x - SPEED * deltaTime,
			                                _startPosition.y + Mathf.Sin(_waveAngle * Mathf.Deg2Rad) * AMPLITUDE);
		}
		else if (m_direction.y == 1)
		{
			m_sprite.Position = new Vector2(_startPosition.x + Mathf.Sin(_waveAngle * Mathf.Deg2Rad) * AMPLITUDE,
			                                m_sprite.Position.y + SPEED * deltaTime);
		}
		else if (m_direction.y == -1)
		{
			m_sprite.Position = new Vector2(_startPosition.x + Mathf.Sin(_waveAngle * Mathf.Deg2Rad) * AMPLITUDE,
			                                m_sprite.Position.y - SPEED * deltaTime);
		}
		
		// The heading comes from the real step taken this frame, wave included, so the sprite
		// turns with the curve, and the trail angle points back along it.
		Vector2 deltaPos = m_sprite.Position - _lastPosition;
		float angle = Mathf.Atan2(deltaPos.y, deltaPos.x) * Mathf.Rad2Deg;
		
		m_sprite.Rotation = angle + 180;
		_trailAngle = angle - 180;
		
		_trailTimer.Update(deltaTime);
		_lastPosition = m_sprite.Position;
		
		if(!LiveBound.Contains(m_sprite.Position))
		{
			Unspawn();
		}
	}
}
