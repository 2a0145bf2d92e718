/*
 * A wave pattern in which the boss hops between random points on the right of the screen and fires
 * one Boss32Bullet11 at the end of each hop. A timer paced by MOVE_INTERVAL starts each hop. The
 * hop eases over MOVE_DURATION with both claws held at fixed offsets, and the timer only advances
 * between hops. Once MOVE_COUNT hops are done, the timer's next fire advances the wave to its next
 * pattern.
 */
using UnityEngine;

public class Boss32Pattern11 : BossWavePattern32
{
    private const float MOVE_SPEED = 10f;

    private const float WAIT_TIME_INTERVAL = 8f;

    private const float MOVE_DURATION = 2;

    private Timer _moveTimer;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;

    private int _moveCounter;
    /// <summary>
    /// Easy makes 2 hops 2.75 seconds apart, Normal 3 hops 2.5 seconds apart, and other
    /// difficulties 3 hops 0.5 seconds apart.
    /// </summary>
    private int MOVE_COUNT = 3;
    private float MOVE_INTERVAL = 0.5f;
	
	private float _easePercentage;
	
	protected override void Awake()
	{
		base.Awake();
		
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
			MOVE_COUNT = 2;
			MOVE_INTERVAL = 2.75f;
		}
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
			MOVE_INTERVAL = 2.5f;			
		}
	}

    private void Start()
    {
        _startPosition = new Vector2(960 - _bossSprite.Size.x, 320);
		_moveToStartPosSpeed = MOVE_SPEED;
		
		_clawStartPositions[0] = _startPosition + new Vector2(-100, 40);
        _clawStartPositions[1] = _startPosition + new Vector2(-100, -40);

		_currentPosition = _startPosition;
		_targetPosition = _startPosition;

		_moveTimer = new Timer(MOVE_INTERVAL, () =>
        {
            // The counter is checked before it increments, so with MOVE_COUNT 3 it is the fourth
            // fire that calls NextPattern; that fire still sets up one more hop below.
            if (_moveCounter == MOVE_COUNT)
            {
                _ownerWave.NextPattern();
            }
		
            _move = true;
			_easePercentage = 0;
			// A hop starts from the previous target, which matches the sprite's position once the
			// previous hop has run to completion.
			_currentPosition = _targetPosition;
			// The integer Range gives x from 750 to 849 and y from 200 to 439.
			_targetPosition = new Vector2(UnityEngine.Random.Range(750, 850), UnityEngine.Random.Range(200, 440));
            _moveCounter++;
        });
        
        _moveTimer.Start();
    }

    protected override void OnStartArrivalOnce()
    {
        (_ownerBoss as Boss32).Circle.Spawn(_bossSprite.Position, new Vector2(400, 400));
    }

    public override void Initialize()
    {
        base.Initialize();

		_currentPosition = _startPosition;
		_targetPosition = _startPosition;
        _moveCounter = 0;
        _move = false;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_move && _easePercentage < 1)
		{
			// Progress scales with the global speed, so at normal speed a hop takes MOVE_DURATION
			// seconds (2).
			_easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;
			
			float x = Easing.EaseOut(_easePercentage, EasingType.Sine);
			float xx = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, x);
			float yy = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, x);
			
			_bossSprite.Position = new Vector2(xx, yy);
			
			_boss.Claws[0].Position = _bossSprite.Position + new Vector2(-100, 40);
			_boss.Claws[1].Position = _bossSprite.Position + new Vector2(-100, -40);
			
			// The bullet fires once, on the frame the hop completes.
			if (_easePercentage >= 1)
                Shoot();
		}
        else
		{
			_moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
	}

    private void Shoot()
    {
		// x is negative and y is positive, so after normalising the bullet heads left and upward.
		Vector2 direction = new Vector2(-UnityEngine.Random.Range(2f, 5f), UnityEngine.Random.Range(2.5f, 3f));
		direction.Normalize();
		// The bullet spawns 10 units right of and above the boss centre; YPos stores its starting
		// height.
		Boss32Bullet11 bullet = EnemyBullet.Spawn("Boss32Bullet11", 5, direction, 0, _bossSprite.Position + new Vector2(MOVE_SPEED, MOVE_SPEED), UnityEngine.Random.Range(350, 400)) as Boss32Bullet11;
		bullet.YPos = bullet.Position.y;
    }
}
