/*
 * A boss wave pattern bobs both claws in mirror-image sine waves whose amplitude grows to 100,
 * while each claw fires a steady stream of leftward bullets. The boss body periodically fires an
 * aimed burst of several bullets along one line at decaying speeds. Each burst counts toward
 * SHOOT_COUNT, and reaching it asks the owning wave for the next pattern. Burst speeds are
 * computed once in Start from BURST_SPEED and BURST_DECAY.
 */
using UnityEngine;

public class Boss32Pattern22 : BossWavePattern32
{
    const float MOVE_SPEED = 10f;
    const float SHOOT_INTERVAL = 0.05f;
    const float BULLET_SPEED = 500f;
    const float MAX_AMPLITUDE = 100f;
    const float AMPLITUDE_RATE = 20f;
    const float WAVE_SPEED = 180f;
    /// <summary>
    /// Each burst bullet moves at 85% of the previous one's speed. From 600 this gives 600, 510,
    /// 433.5 and about 368.5, so the shots spread out along the aimed line.
    /// </summary>
    public const float BURST_DECAY = 0.85f;

    float BURST_INTERVAL = 0.75f;
    float BURST_SPEED = 600f;

    Vector2 SHOOT_OFFSET = new Vector2(-75f, 0);
    Vector2 BURST_OFFSET = new Vector2(-50f, -50f);
    
    int BURST_COUNT = 4;
    int SHOOT_COUNT = 10;

    Timer _shootTimer;
    Timer _burstTimer;

    float _waveAngle;
    float _amplitude;
    float _offsetHeight;
    float[] _decaySpeeds;

    int _shootCount;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            BURST_SPEED = 400f;
            BURST_COUNT = 2;
            SHOOT_COUNT = 4;
            BURST_INTERVAL = 2f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            // On Normal, bursts start at the stream speed of 500.
            BURST_SPEED = BULLET_SPEED;
            BURST_COUNT = 3;
            SHOOT_COUNT = 6;
            BURST_INTERVAL = 1.5f;
        }
    }
    void Start()
    {
        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;

        _clawStartPositions[0] = _startPosition + new Vector2(75f, 200f);
        _clawStartPositions[1] = _startPosition + new Vector2(75f, -200f);

        StartPatternDelayTime = 0.5f;

        // The array is sized after Awake has set BURST_COUNT, so it matches the loop in the burst
        // timer.
        _decaySpeeds = new float[BURST_COUNT];
        _decaySpeeds[0] = BURST_SPEED;
        for(int i = 1; i< BURST_COUNT; ++i)
        {
            _decaySpeeds[i] = _decaySpeeds[i - 1] * BURST_DECAY;
        }


        _shootTimer = new Timer(SHOOT_INTERVAL, delegate 
        {
            EnemyBullet.Spawn( "BossBulletBasic", 0, -Vector2.right, WAVE_SPEED, _boss.Claws[0].Position + SHOOT_OFFSET, BULLET_SPEED);
            EnemyBullet.Spawn( "BossBulletBasic", 0, -Vector2.right, WAVE_SPEED, _boss.Claws[1].Position + SHOOT_OFFSET, BULLET_SPEED);
        });
        _shootTimer.Start();

        _burstTimer = new Timer(BURST_INTERVAL, delegate
        {
            Vector2 direction = -Vector2.right;
            float angle = 0f;
            // Without a player, the burst falls back to firing left.
            if (Player.Instance != null)
            {
                direction = Player.Position - (_bossSprite.Position + BURST_OFFSET);
                direction.Normalize();
                angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            }

            for (int i = 0; i < BURST_COUNT; ++i)
            {
                EnemyBullet.Spawn("BossBulletBasic", 56, direction, angle,_bossSprite.Position + BURST_OFFSET, _decaySpeeds[i]);
            }

            _shootCount++;
            if (_shootCount >= SHOOT_COUNT)
            {
                _ownerWave.NextPattern();
            }
        });
        _burstTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        _waveAngle = 0f;
        _amplitude = 0f;
        _shootCount = 0;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _burstTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        // The wave angle advances 180°/s, one full bob every 2 s.
        _waveAngle += WAVE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
        if (_waveAngle > 360f)
        {
            _waveAngle -= 360f;
        }

        _offsetHeight = Mathf.Sin(_waveAngle * Mathf.Deg2Rad);

        // Amplitude grows by 20 per second and reaches 100 after about 5 s; the last frame can
        // overshoot by one increment.
        if (_amplitude < MAX_AMPLITUDE)
        {
            _amplitude += AMPLITUDE_RATE * deltaTime * TimeManager.GlobalSpeedMultiplier;
        }

        // Positions are set from the fixed start points. Claw 1 subtracts the offset, so the two
        // claws move in opposite vertical directions.
        _boss.Claws[0].Position = _clawStartPositions[0] + new Vector2(0f, _offsetHeight * _amplitude);
        _boss.Claws[1].Position = _clawStartPositions[1] - new Vector2(0f, _offsetHeight * _amplitude);
    }
}
