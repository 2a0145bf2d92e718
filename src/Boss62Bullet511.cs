using UnityEngine;

/// <summary>
/// One lid of the eye built by Boss62Bullet51, which steers it through flags. It first flies from
/// its spawn point to its start point. SetEyePosition then moves it to its eye point and turns it
/// to its eye rotation, while CloseEye brings it back to its start point and angle. Disperse, or
/// being vortexed, hands movement to the base update.
/// </summary>
public class Boss62Bullet511 : EnemyBullet {
	private Vector2 _startPosition;
	private float _startAngle;
	
	private Vector2 _eyePosition;
	private float _eyeRotation;
	
	private bool _onStartPosition;
	public bool OnStartPosition
	{
		get{ return _onStartPosition; }
	}
	
	private bool _setEyePosition;
	public bool SetEyePosition
	{
		get{ return _setEyePosition; }
		set{ _setEyePosition = value; }
	}
	
	private bool _closeEye;
	public bool CloseEye
	{
		get{ return _closeEye; }
		// Setting CloseEye clears the eye flag, so Update reaches the closing branch, and resets
		// both arrival flags so the return moves run again.
		set
		{
			_closeEye = value;
			_setEyePosition = false;
			_onPosition = false;
			_onRotation = false;
		}
	}
	
	private bool _onPosition;
	private bool _onRotation;
	
	private float _angle;
	private float _rotateDirection;
	
	private bool _onDisperse;
	
	void Start()
	{
		m_speed = 300;
	}
	
	public static Boss62Bullet511 Spawn(Vector2 startPosition, Vector2 eyePosition, float eyeRotation, Vector2 position, float angle)
	{
        Boss62Bullet511 bullet = RGPoolManager.Spawn("Boss62Bullet511") as Boss62Bullet511;
		bullet.Position = position;
		bullet.Sprite.Rotation = angle + 180;
		bullet.Sprite.Sprite.spriteId = 52;
		bullet._startPosition = startPosition;
		bullet._eyePosition = eyePosition;
		bullet._eyeRotation = eyeRotation;
		bullet._angle = angle;
		bullet._startAngle = angle;
		
		AdjustColliderSize(bullet);
		
		return bullet;
	}
	
	protected override void OnCreateObject()
	{
		base.OnCreateObject();	
		
		_setEyePosition = false;
		_onRotation = false;
		_onPosition = false;
		_onDisperse = false;
		_onStartPosition = false;
		_vortexable = false;
		m_destructable = false;
		_closeEye = false;
	}
	
	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
		
		if (!_vortexed && !_onDisperse)
		{
			if (!_onStartPosition)
			{
				m_direction = _startPosition - m_sprite.Position;
				m_direction.Normalize();
				
				m_sprite.Position += m_direction * 150 * deltaTime;
				
				// Arrival at the start point needs only 10 units and does not snap, unlike the
				// 2-unit snap of the later moves.
				if (Vector2.Distance(_startPosition, m_sprite.Position) < 10)
				{
					_onStartPosition = true;
				}
			}
			else if (_setEyePosition)
			{
				if (!_onPosition)
				{
					m_direction = _eyePosition - m_sprite.Position;
					m_direction.Normalize();
				
					// Toward the eye point the lid moves at 225 units per second; when closing it
					// moves at 120.
					m_sprite.Position += m_direction * 150 * deltaTime * 1.5f;
				
					if (Vector2.Distance(_eyePosition, m_sprite.Position) < 2)
					{
						m_sprite.Position = _eyePosition;
						_onPosition = true;
					}
				}
				
				if (!_onRotation)
				{
					// Rotation closes a share of the remaining gap each frame: with 40 degrees
					// left, a 0.016-second frame and a factor of 8, it turns about 5.1 degrees,
					// and it snaps once under 2 degrees.
					_rotateDirection = _eyeRotation - _angle;
					_angle += _rotateDirection * deltaTime * 8;
					
					m_sprite.Rotation = _angle + 180;
					
					if (Mathf.Abs(_eyeRotation - _angle) < 2)
					{
						_angle = _eyeRotation;
						m_sprite.Rotation = _angle + 180;
						_onRotation = true;
					}
				}
			}
			else if (_closeEye)
			{
				if (!_onPosition)
				{
					m_direction = _startPosition - m_sprite.Position;
					m_direction.Normalize();
				
					m_sprite.Position += m_direction * 150 * deltaTime * 0.8f;
				
					if (Vector2.Distance(_startPosition, m_sprite.Position) < 2)
					{
						m_sprite.Position = _startPosition;
						_onPosition = true;
					}
				}
				
				if (!_onRotation)
				{
					_rotateDirection = _startAngle - _angle;
					_angle += _rotateDirection * deltaTime * 5;
					
					m_sprite.Rotation = _angle + 180;
					
					if (Mathf.Abs(_startAngle - _angle) < 2)
					{
						_angle = _startAngle;
						m_sprite.Rotation = _angle + 180;
						_onRotation = true;
					}
				}
			}
		}
		else
		{
			base.Update();
		}
	}
	
	public void Disperse()
	{
		// From here on the lid can be vortexed and destroyed, and Update skips its own steering.
		float angle = Random.Range(0, 360);
		m_direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
		
		m_sprite.Rotation = angle + 180;
		
		_onDisperse = true;
		_vortexable = true;
		m_destructable = true;
	}
}
