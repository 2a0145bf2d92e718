/*
 * Runs an eye attack as a chain of phases driven from Update. It stays hidden and without
 * collision for WAIT_TIME, then shows itself, records the eye centre and unspawns its magic
 * circle. Next it spawns ten Boss62Bullet511 lids and, once all have gathered, sends them to form
 * an eye. The eye grows and drifts after the player until the look timer fires a laser at the
 * player. When the laser's object goes inactive, the lids close, the eye shrinks, and it scatters
 * the lids and a ring of shots before unspawning.
 */
using UnityEngine;

public class Boss62Bullet51 : EnemyBullet {
	private const float WAIT_TIME = 1.5f;
	
	private const float LOOK_SPEED = 50;
	private const float LOOK_TIME = 3f;
	
	/// <summary>
	/// Circle and Laser must be set by the spawner before the wait and look timers fire, because
	/// both callbacks call through them.
	/// </summary>
	private YaksaMagicCircle _circle;
	public YaksaMagicCircle Circle
	{
		get{ return _circle; }
		set{ _circle = value; }
	}
	
	private BossBasicLaser _laser;
	public BossBasicLaser Laser
	{
		get{ return _laser; }
		set{ _laser = value; }
	}
	
	private Timer _waitTimer;
	
	/// <summary>
	/// _start, _onLidSet and _onLook select the phase in Update, in that order; the final else
	/// branch is the closing phase.
	/// </summary>
	private bool _start;
	
	private bool _onLook;
	private Vector2 _eyeCenterPoint;
	private Vector2 _lookDirection;
	private Vector2 _deltaMove;
	private Timer _lookTimer;
	
	private bool _onLidSet;
	private bool _lidSpawned;
	private bool _closed;
	
	private Vector2 EYE_SIZE = new Vector2(97, 97);
	
	private Boss62Bullet511[] _lids;
	
	void Start()
	{
		_vortexable = false;
		m_destructable = false;

		_lids = new Boss62Bullet511[10];
		
		_waitTimer = new Timer(WAIT_TIME, delegate{
			m_renderer.enabled = true;
			_colliderz.Coll.enabled = true;
			
			_start = true;
			_onLidSet = true;
			
			_eyeCenterPoint = m_sprite.Position;
			
			_circle.Unspawn();
		});
		_waitTimer.Start();
		
		_lookTimer = new Timer(LOOK_TIME, delegate{
			Vector2 direction = Player.Position - m_sprite.Position;
			direction.Normalize();
			
			_laser.Spawn(m_sprite.Position, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, 1500, 0.25f, LaserColors.Purple, 0.5f);
			
			_onLook = false;
		});
		_lookTimer.Start();
		
		m_sprite.Depth -= 5;
	}
	
	protected override void OnCreateObject()
	{
		base.OnCreateObject();
		
		_start = false;
		_lidSpawned = false;
		_closed = false;
		
		m_sprite.Size = Vector2.one;
		
		m_renderer.enabled = false;
		_colliderz.Coll.enabled = false;
	}
	
	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
		
		if (!_start)
		{
			_waitTimer.Update(deltaTime);
		}
		else if (_onLidSet)
		{
			if (!_lidSpawned)
			{
				// All lids appear at the centre and fly to start points on a line turned by a
				// random angle, then to eye points. With angle 0, lid 1 starts at the centre plus
				// (55, 0) and settles at (55, 56), tilted by -25. Lids 0 to 4 form an upper arch
				// through (0, 70), and lids 5 to 9 form the mirrored lower arch.
				float angle = Random.Range(0, 360);
				_lids[0] = Boss62Bullet511.Spawn(_eyeCenterPoint, RotatePoint(_eyeCenterPoint + new Vector2(0, 70), _eyeCenterPoint, angle), angle, _eyeCenterPoint, angle + 0);
				_lids[1] = Boss62Bullet511.Spawn(RotatePoint(_eyeCenterPoint + new Vector2(55, 0), _eyeCenterPoint, angle), RotatePoint(_eyeCenterPoint + new Vector2(55, 56), _eyeCenterPoint, angle), angle - 25, _eyeCenterPoint, angle + 0);
				_lids[2] = Boss62Bullet511.Spawn(RotatePoint(_eyeCenterPoint + new Vector2(100, 0), _eyeCenterPoint, angle), RotatePoint(_eyeCenterPoint + new Vector2(100, 25), _eyeCenterPoint, angle), angle - 40, _eyeCenterPoint, angle + 0);
				_lids[3] = Boss62Bullet511.Spawn(RotatePoint(_eyeCenterPoint + new Vector2(-55, 0), _eyeCenterPoint, angle), RotatePoint(_eyeCenterPoint + new Vector2(-55, 56), _eyeCenterPoint, angle), angle + 25, _eyeCenterPoint, angle + 0);
				_lids[4] = Boss62Bullet511.Spawn(RotatePoint(_eyeCenterPoint + new Vector2(-100, 0), _eyeCenterPoint, angle), RotatePoint(_eyeCenterPoint + new Vector2(-100, 25), _eyeCenterPoint, angle), angle + 40, _eyeCenterPoint, angle + 0);
				_lids[5] = Boss62Bullet511.Spawn(_eyeCenterPoint, RotatePoint(_eyeCenterPoint + new Vector2(0, -70), _eyeCenterPoint, angle), angle + 180, _eyeCenterPoint, angle + 180);
				_lids[6] = Boss62Bullet511.Spawn(RotatePoint(_eyeCenterPoint + new Vector2(55, 0), _eyeCenterPoint, angle), RotatePoint(_eyeCenterPoint + new Vector2(55, -56), _eyeCenterPoint, angle), angle + 25, _eyeCenterPoint, angle + 0);
				_lids[7] = Boss62Bullet511.Spawn(RotatePoint(_eyeCenterPoint + new Vector2(100, 0), _eyeCenterPoint, angle), RotatePoint(_eyeCenterPoint + new Vector2(100, -25), _eyeCenterPoint, angle), angle + 40, _eyeCenterPoint, angle + 0);
				_lids[8] = Boss62Bullet511.Spawn(RotatePoint(_eyeCenterPoint + new Vector2(-55, 0), _eyeCenterPoint, angle), RotatePoint(_eyeCenterPoint + new Vector2(-55, -56), _eyeCenterPoint, angle), angle - 25, _eyeCenterPoint, angle + 0);
				_lids[9] = Boss62Bullet511.Spawn(RotatePoint(_eyeCenterPoint + new Vector2(-100, 0), _eyeCenterPoint, angle), RotatePoint(_eyeCenterPoint + new Vector2(-100, -25), _eyeCenterPoint, angle), angle - 40, _eyeCenterPoint, angle + 0);

				_lidSpawned = true;
			}
			else
			{
				bool allLidSet = true;
				for (int ii = 0; ii < _lids.Length; ++ii)
				{
					if (!_lids[ii].OnStartPosition)
					{
						allLidSet = false;
					}
				}
				
				// Lids go to their eye points only after every lid has reached its start point, so
				// the eye forms in one move.
				if (allLidSet)
				{
					for (int ii = 0; ii < _lids.Length; ++ii)
					{
						_lids[ii].SetEyePosition = true;
					}
					
					_onLidSet = false;
					_onLook = true;
				}
			}
		}
		else if (_onLook)
		{
			if (m_sprite.Size.x < EYE_SIZE.x)
			{
				// Growing by four eye sizes per second takes about a quarter second from the size
				// of 1 set on creation, and it can overshoot by one frame's step.
				m_sprite.Size += EYE_SIZE * deltaTime * 4;
			}
			
			_lookDirection = Player.Position - m_sprite.Position;
			_lookDirection.Normalize();
			
			m_sprite.Position += _lookDirection * LOOK_SPEED * deltaTime;
			// The clamp keeps the drifting eye inside a 50 by 50 square around the recorded
			// centre.
			m_sprite.Position = new Vector2(Mathf.Clamp(m_sprite.Position.x, _eyeCenterPoint.x - 25, _eyeCenterPoint.x + 25),
			                                Mathf.Clamp(m_sprite.Position.y, _eyeCenterPoint.y - 25, _eyeCenterPoint.y + 25));
			
			_lookTimer.Update(deltaTime);
		}
		else
		{
			if (!_laser.GO.activeInHierarchy)
			{
				if (!_closed)
				{
					for (int ii = 0; ii < _lids.Length; ++ii)
					{
						_lids[ii].CloseEye = true;
					}
				
					_closed = true;
				}
				
				// Shrinking by two eye sizes per second takes roughly half a second to go from 97
				// to below 5.
				m_sprite.Size -= EYE_SIZE * deltaTime * 2;
				
				if (m_sprite.Size.x < 5)
				{
					for (int ii = 0; ii < _lids.Length; ++ii)
					{
						_lids[ii].Disperse();
					}
					
					float angle;
					for (int ii = 0; ii < 10; ++ii)
					{
						// Integer maths spaces the ten shots 36 degrees apart, each nudged by 0 to
						// 29 degrees; the int overload of Random.Range gives speeds of 150 to 249.
						angle = ii * 360 / 10 + Random.Range(0, 30);
						EnemyBullet.Spawn("BossBulletBasic", 57, angle, m_sprite.Position, Random.Range(150, 250));
					}
					
					Unspawn();
				}
			}
		}
	}
	
	/// <summary>
	/// Rotates point counterclockwise about center by angle degrees: an offset of (10, 0) turned by
	/// 90 becomes (0, 10).
	/// </summary>
	private Vector2 RotatePoint(Vector2 point, Vector2 center, float angle)
    {
		float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
		float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
		
        float newX = ((cos * (point.x - center.x)) - (sin * (point.y - center.y))) + center.x;
        float newY = ((sin * (point.x - center.x)) + (cos * (point.y - center.y))) + center.y;
        return new Vector2(newX, newY);
    }
}
