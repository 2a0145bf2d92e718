/*
 * Fires slow Boss41Bullet22 shots from the boss in alternating directions and, except on Easy, a
 * rotating three-way BossBulletBasic spray. After the shot limit is reached it waits WAIT_TIME
 * seconds and then advances the wave. UpdatePattern swaps from the shot timer to the wait timer
 * once _wait is set.
 */
using UnityEngine;

public class Boss41Pattern22 : BossWavePattern 
{
	private const float SHOOT_INTERVAL = 3f;
	private const float WAIT_TIME = 3f;
	private const float ANGLE_OFFSET_STEP = 15f;
	
	private float MOVE_SPEED = 10f;
	private int SHOOT_COUNT = 4;
	private float CIRCLE_SHOOT_INTERVAL = 0.15f;
	private int BULLET_SPEED = 300;
	private int BULLET_COUNT = 3;
	
	private Vector2 LAUNCH_OFFSET = new Vector2(-50f, 25f);
	
	private Timer _shootTimer;
	private Timer _circleShootTimer;
	private Timer _waitTimer;
	
	private int _shootCount;
	
	private float _angleOffset;
	private float _angle;
	
	private bool _firstTime;
	private bool _up;
	private bool _wait;
	private bool _easy;
	
	protected override void Awake()
	{
		base.Awake();
		_easy = false;
		
		if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			_easy = true;
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			CIRCLE_SHOOT_INTERVAL = 0.3f;
			BULLET_SPEED = 250;
		}
	}
	
	private void Start()
	{
		_startPosition = new Vector2(1100f - _bossSprite.Size.x, GameConstants.GAMEPLAY_HEIGHT/2);
		_moveToStartPosSpeed = MOVE_SPEED;
		
		// The first shot comes after 0.5 s; later ones come every SHOOT_INTERVAL.
		_shootTimer = new Timer(0.5f, 
			delegate
			{
				if(_firstTime)
				{
					_shootTimer.TimeInterval = SHOOT_INTERVAL;
					_firstTime = false;
				}
				
				// This check runs before the shot, so the call that finds four earlier shots still
				// fires a fifth and then hands over to the wait timer.
				if(_shootCount == SHOOT_COUNT)
				{
					_wait = true;
				}
				
				float angle;
				
				if(_up)
				{
					angle = Random.Range(180,150);
				}
				else
				{
					angle = Random.Range(180,210);
				}
				
				Vector2 direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)); 
				
				EnemyBullet.Spawn("Boss41Bullet22", 7, direction, 0f, _bossSprite.Position + LAUNCH_OFFSET, 100);
				_up = !_up;
				
				_shootCount ++;
				
			});
		
		_shootTimer.Start();
		
		_circleShootTimer = new Timer(CIRCLE_SHOOT_INTERVAL,
			delegate
			{
				_angleOffset += ANGLE_OFFSET_STEP;
				
				
				// The spray only starts once the offset has grown to 360, which takes 24 ticks of
				// 15 degrees (3.6 s at 0.15 s, 7.2 s at Normal's 0.3 s). From then on the offset
				// stays at or above 360, so every later tick fires.
				if(_angleOffset >= 360f)
				{
					for(int i = 0; i < BULLET_COUNT; i ++)
					{
						Vector2 direction;
						
						_angle = i * 360/BULLET_COUNT + _angleOffset;
						
						direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad)); 
						
						EnemyBullet.Spawn("BossBulletBasic", 47, direction, _angle, _bossSprite.Position + LAUNCH_OFFSET, BULLET_SPEED);
						
						
					}
				}
				
			});
		
		_circleShootTimer.Start();
		
		_waitTimer = new Timer(WAIT_TIME, _ownerWave.NextPattern);
		_waitTimer.Start();
	}
	
	public override void Initialize()
	{
		base.Initialize();
		_wait = false;
		_firstTime = true;
		_shootCount = 0;
	}

	protected override void UpdatePattern (float deltaTime)
	{
		if(!_easy)
		{
			_circleShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
		
		if(!_wait)
		{
			_shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
		else
		{
			_waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
		
	}
}
