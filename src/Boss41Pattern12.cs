/*
 * Bobs the boss up and down while raining Boss41Bullet12 drops from random x positions just above
 * the top edge, then advances the wave after ACTIVE_TIME seconds.
 */
using UnityEngine;

public class Boss41Pattern12 : BossWavePattern {
	private const float MOVE_SPEED = 10f;
	private const float ACTIVE_TIME = 10f;
	
	private const float ANGLE_SPEED = 90f;
	
	private float RAIN_INTERVAL = 0.02f;
	
	private Timer _rainTimer;
	private Timer _activeTimer;
	
	private float _angle;
	private float _offset;
	
	protected override void Awake()
	{
		base.Awake();
		
		if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			// The rain interval is 0.2 s on Easy, 0.065 s on Normal and 0.02 s otherwise, so Hard
			// drops ten times as often as Easy.
			RAIN_INTERVAL = 0.2f;
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			RAIN_INTERVAL = 0.065f;
		}
	}
	
	private void Start()
	{
		_startPosition = new Vector2(1000f - _bossSprite.Size.x, GameConstants.GAMEPLAY_HEIGHT/2);
		_moveToStartPosSpeed = MOVE_SPEED;
		StartPatternDelayTime = 3f;
		
		_activeTimer = new Timer(ACTIVE_TIME, _ownerWave.NextPattern);
		_activeTimer.Start();
		
		_rainTimer = new Timer(RAIN_INTERVAL,
			delegate
			{
				Boss41Bullet12.Spawn(new Vector2(Random.Range(5, GameConstants.GAMEPLAY_WIDTH-5), GameConstants.GAMEPLAY_HEIGHT+20));
			});
		_rainTimer.Start();
	}
	
	public override void Initialize()
	{
		base.Initialize();
		_angle = 0f;
	}

	protected override void UpdatePattern (float deltaTime)
	{
		_activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		
		_rainTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		
		// At 90 degrees per scaled second the sine cycle takes 4 seconds, moving the boss up to
		// 150 units above and below its start position.
		_angle += ANGLE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
		if(_angle > 360f)
		{
			_angle -= 360f;
		}
		
		_offset = Mathf.Sin(Mathf.Deg2Rad * _angle);
		
		_bossSprite.Position = _startPosition + new Vector2(0f, _offset * 150);
	}
}
