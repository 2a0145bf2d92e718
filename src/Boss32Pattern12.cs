/*
 * A three-phase pattern that fires Boss32Bullet12 from y = 0 through one shooting timer, whose
 * interval and Fire action are swapped as each phase ends. First a sweep steps across to past x
 * 960 and back below 0. Then RANDOM_BULLET_COUNT single bullets fire at random x. Then volleys of
 * ALL_BULLET_COUNT fire together until SHOOT_ALL_COUNT volleys have gone, after which the wave
 * moves to its next pattern. Each phase switch sets _waiting, so _waitTimer runs instead of the
 * shooting timer until it fires. Initialize makes the sweep the first phase again.
 */
using UnityEngine;

public class Boss32Pattern12 : BossWavePattern32
{
    private const float MOVE_SPEED = 10f;

	private const float MAX_SPEED = 650f;
	private const float MIN_SPEED = 200f;

    private const float WAIT_TIME_INTERVAL = 3;
	
	/// <summary>
	/// Seconds between sweep shots; Easy uses 0.2 and Normal 0.1.
	/// </summary>
	private float SHOOT_INTERVAL_RATE = 0.05f;

	private float SHOOT_RANDOM_RATE = 0.05f;

	private float SHOOT_ALL_RATE = 2.0f;
	
	private int RANDOM_BULLET_COUNT = 125;
	
	private int ALL_BULLET_COUNT = 30;
	
	private int SHOOT_ALL_COUNT = 3;
	

	/// <summary>
	/// Each sweep step moves a random distance in this range; Easy uses 75 to 100 and Normal 50 to
	/// 75.
	/// </summary>
	private float SHOOT_INTERVAL_MIN_DISTANCE = 30f;
	
	private float SHOOT_INTERVAL_MAX_DISTANCE = 50f;
	
    private Timer _shootTimer;
    private Timer _waitTimer;
    private bool _waiting;

    private Vector2 _spawnPosition;
    private bool _forward;

    private int _bulletCount;
	
	protected override void Awake()
	{
		base.Awake();
		
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
			SHOOT_INTERVAL_RATE = 0.2f;
			SHOOT_INTERVAL_MIN_DISTANCE = 75f;
			SHOOT_INTERVAL_MAX_DISTANCE = 100f;
			
			RANDOM_BULLET_COUNT = 25;
			
			SHOOT_RANDOM_RATE = 0.25f;
			
			ALL_BULLET_COUNT = 8;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
			SHOOT_INTERVAL_RATE = 0.1f;
			SHOOT_INTERVAL_MIN_DISTANCE = 50f;
			SHOOT_INTERVAL_MAX_DISTANCE = 75f;
			
			RANDOM_BULLET_COUNT = 50;
			
			SHOOT_RANDOM_RATE = 0.15f;
			
			ALL_BULLET_COUNT = 15;
		}

	}

    private void Start()
    {
        StartPatternDelayTime = 2f;
        _startPosition = new Vector2(1000 - _bossSprite.Size.x, 320);
		_moveToStartPosSpeed = MOVE_SPEED;
		
		_clawStartPositions[0] = _startPosition + new Vector2(50, -100);
        _clawStartPositions[1] = _startPosition + new Vector2(-70, -100);

        // The shooting timer starts in the sweep phase; Initialize restores it on each reuse.
        _shootTimer = new Timer(SHOOT_INTERVAL_RATE, ShootInterval);
        _waitTimer = new Timer(WAIT_TIME_INTERVAL, delegate
        {
            _waiting = false;
        });

        _shootTimer.Start();
        _waitTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        _spawnPosition = Vector2.zero;
        _waiting = false;
        _forward = true;
        _bulletCount = 0;

        _shootTimer.TimeInterval = SHOOT_INTERVAL_RATE;
        _shootTimer.Fire = ShootInterval;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // Only one timer advances per frame, so no shots fire while waiting.
        if (_waiting)
        {
            _waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }   
        else
        {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
	}

    private void ShootInterval()
    {
        // Each bullet gets a random speed between 200 and 650.
        Boss32Bullet12.Spawn(0, _spawnPosition, UnityEngine.Random.Range(MIN_SPEED, MAX_SPEED));
        
        if (_forward)
        {
            // Example: on Easy, steps of 75 to 100 take about 10 to 13 shots to pass 960, and a
            // similar number to come back.
            _spawnPosition += new Vector2(UnityEngine.Random.Range(SHOOT_INTERVAL_MIN_DISTANCE, SHOOT_INTERVAL_MAX_DISTANCE), 0);
        }
        else
        {
            _spawnPosition -= new Vector2(UnityEngine.Random.Range(SHOOT_INTERVAL_MIN_DISTANCE, SHOOT_INTERVAL_MAX_DISTANCE), 0);
        }

        // Since the sweep starts at 0 and moves right, x below 0 can only happen on the return
        // leg, which ends the phase.
        if (_spawnPosition.x > 960)
        {
            _forward = false;
        }
        else if (_spawnPosition.x < 0)
        {
            // The sweep is over; a wait comes first, then single random shots.
            _shootTimer.TimeInterval = SHOOT_RANDOM_RATE;
            _shootTimer.Fire = ShootRandom;
            _waiting = true;
        }
    }

    private void ShootRandom()
    {
        // The integer Range gives x from 0 to 959.
        _spawnPosition = new Vector2(UnityEngine.Random.Range(0, 960), 0);
        Boss32Bullet12.Spawn(0, _spawnPosition, UnityEngine.Random.Range(MIN_SPEED, MAX_SPEED));
        _bulletCount++;

        if (_bulletCount >= RANDOM_BULLET_COUNT)
        {
            _shootTimer.TimeInterval = SHOOT_ALL_RATE;
            _shootTimer.Fire = ShootAll;
            _waiting = true;
            // The counter is cleared because the volley phase reuses it to count volleys.
            _bulletCount = 0;
        }
    }

    private void ShootAll()
    {
        for (int index = 0; index < ALL_BULLET_COUNT; index++)
        {
            _spawnPosition = new Vector2(UnityEngine.Random.Range(0, 960), 0);
            Boss32Bullet12.Spawn(0, _spawnPosition, UnityEngine.Random.Range(MIN_SPEED, MAX_SPEED));
        }

        // Here _bulletCount counts volleys, not bullets; the third volley by default ends the
        // pattern.
        _bulletCount++;

        if (_bulletCount >= SHOOT_ALL_COUNT)
        {
            _ownerWave.NextPattern();
        }
    }
}
