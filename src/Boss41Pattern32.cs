/*
 * Rains Boss41Bullet32 drops across the field while the boss bobs on a 4-second sine and a wind
 * value drifts between -3 and 3; after twenty seconds the wave advances. The wind timer picks a
 * target direction, UpdatePattern eases _windDirection toward it, and the rain timer reads that
 * value to choose where drops appear. Each drop also receives this pattern.
 */
using UnityEngine;

public class Boss41Pattern32 : BossWavePattern
{
	private const float MOVE_SPEED = 10f;
	private const float ACTIVE_TIME = 20f;
	
	private const float ANGLE_SPEED = 90f;
	
	private const float MAX_WIND_FORCE = 3f;
	private const float WIND_FORCE_ACCEL = 1.5f;
	private float _windDirection;
	
	private float RAIN_INTERVAL = 0.04f;
	
	private Timer _rainTimer;
	private Timer _windTimer;
	private Timer _activeTimer;
	
	private float _angle;
	private float _offset;
	
	private int _windDirectionIndex;
	
	public float WindDirection
	{
		get { return _windDirection; }
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			RAIN_INTERVAL = 0.1f;
		}
	}
	
	private void Start()
	{
		_startPosition = new Vector2(1000f - _bossSprite.Size.x, GameConstants.GAMEPLAY_HEIGHT/2);
		_moveToStartPosSpeed = MOVE_SPEED;
		
		_activeTimer = new Timer(ACTIVE_TIME, _ownerWave.NextPattern);
		_activeTimer.Start();
		
		
		_rainTimer = new Timer(RAIN_INTERVAL,
			delegate
			{
				// Strong wind shifts the spawn band 400 units upwind; for example, wind below
				// -0.25 spawns drops across 0 to the width plus 400, beyond the right edge.
				if(_windDirection < -0.25)
				{
					Boss41Bullet32.Spawn(new Vector2(Random.Range(0, GameConstants.GAMEPLAY_WIDTH + 400), GameConstants.GAMEPLAY_HEIGHT+20),this);
				}
				else if(_windDirection > 0.25)
				{
					Boss41Bullet32.Spawn(new Vector2(Random.Range(-400, GameConstants.GAMEPLAY_WIDTH), GameConstants.GAMEPLAY_HEIGHT+20),this);
				}
				else
				{
					Boss41Bullet32.Spawn(new Vector2(Random.Range(0, GameConstants.GAMEPLAY_WIDTH), GameConstants.GAMEPLAY_HEIGHT+20),this);
				}
				
			});
		_rainTimer.Start();
		
		_windTimer = new Timer(1f,
			delegate
			{
				int winIndexOld = _windDirectionIndex;
				do
				{
					// Integer Random.Range(-1, 2) yields -1, 0 or 1, and the loop rerolls until
					// the result differs from the previous index.
					_windDirectionIndex = Random.Range(-1,2);
				}
				while(winIndexOld == _windDirectionIndex);
				
				// The first change comes after one second; later ones come every 3 to 5 seconds.
				_windTimer.TimeInterval = Random.Range(3f, 5f); 
			});
		_windTimer.Start();
	}
	
	public override void Initialize()
	{
		base.Initialize();
		_angle = 0f;
		_windDirection = 0f;
		_windDirectionIndex = 0;
	}

	protected override void UpdatePattern (float deltaTime)
	{
		_activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		
		_rainTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		
		_windTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		
		_angle += ANGLE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
		if(_angle > 360f)
		{
			_angle -= 360f;
		}
		
		_offset = Mathf.Sin(Mathf.Deg2Rad * _angle);
		
		_bossSprite.Position = _startPosition + new Vector2(0f, _offset * 150);
		
		if(_windDirectionIndex == -1)
		{
			// At 1.5 per scaled second, the wind goes from calm to the ±3 limit in two seconds.
			_windDirection -= WIND_FORCE_ACCEL * deltaTime * TimeManager.GlobalSpeedMultiplier;
			if(_windDirection < -MAX_WIND_FORCE)
			{
				_windDirection = -MAX_WIND_FORCE;
			}
		}
		else if(_windDirectionIndex == 1)
		{
			_windDirection += WIND_FORCE_ACCEL * deltaTime * TimeManager.GlobalSpeedMultiplier;
			if(_windDirection > MAX_WIND_FORCE)
			{
				_windDirection = MAX_WIND_FORCE;
			}
		}
		else
		{
			// With no target direction, the wind drifts back toward zero at the same rate.
			if(_windDirection < 0)
			{
				_windDirection += WIND_FORCE_ACCEL * deltaTime * TimeManager.GlobalSpeedMultiplier;
			}
			else if(_windDirection > 0)
			{
				_windDirection -= WIND_FORCE_ACCEL * deltaTime * TimeManager.GlobalSpeedMultiplier;
			}
		}
		
	}
}
