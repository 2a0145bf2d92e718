/*
 * Boss attack that fires three-way rotating bullet streams from a fixed spot and reverses the
 * rotation at random intervals. The shoot timer spawns each volley. _cwSwitchTimer flips the
 * rotation, changes the step and the bullet frame, and after enough switches advances the wave.
 * UpdatePattern ticks both timers at game speed.
 */
using UnityEngine;

public class Boss22Pattern22 : BossWavePattern
{
    private float MOVE_SPEED = 10;
    private float SHOOT_INTERVAL = 0.02f;
    private int BULLET_SPEED = 350;
    private float MIN_ANGLE_STEP = 5;
    private float MAX_ANGLE_STEP = 8;
    /// <summary>
    /// Bullet frames, cycled once per rotation switch; _frameIndex wraps at 5.
    /// </summary>
    private int[] FRAMES = new int[5] { 15, 17, 18, 19, 16 };
    private const int BULLET_COUNT = 3;
    private const int LOOP_COUNT = 10;

    private Timer _shootTimer;
    private Timer _cwSwitchTimer;

    private float _angleOffsetStep;
    private float _angleOffset;

    private float _angle;
    private int _loopCounter;

    private int _frameIndex;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 0.075f;
            BULLET_SPEED = 250;
            MIN_ANGLE_STEP = 10;
            MAX_ANGLE_STEP = 15;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.045f;
            BULLET_SPEED = 300;
            MIN_ANGLE_STEP = 6;
            MAX_ANGLE_STEP = 10;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(GameManager.DefaultResolution.x - 60 - _bossSprite.Size.x,
            GameManager.DefaultResolution.y / 2);
        _moveToStartPosSpeed = MOVE_SPEED;

        _angleOffsetStep = Random.Range(MIN_ANGLE_STEP, MAX_ANGLE_STEP);

        // Each tick fires one three-bullet volley. On Hard a 0.02 s interval is about 150 bullets
        // per second.
        _shootTimer = new Timer(SHOOT_INTERVAL, () =>
        {
            // Even loop counts rotate one way and odd counts the other. A single correction keeps
            // the offset in [0, 360), enough since a step is at most 15 degrees.
            if (_loopCounter % 2 == 0)
                _angleOffset += _angleOffsetStep;
            else
                _angleOffset -= _angleOffsetStep;

            if (_angleOffset >= 360)
                _angleOffset -= 360;
            if (_angleOffset < 0)
                _angleOffset += 360;

            for (int i = 0; i < BULLET_COUNT; i++)
            {
                // Integer division gives arms at 0, 120 and 240 degrees plus the offset. Bullets
                // start 60 units out from the boss.
                _angle = i * 360 / BULLET_COUNT + _angleOffset;

                Vector2 direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));

                EnemyBullet.Spawn("BossBulletBasic", FRAMES[_frameIndex],
                    direction, _angle, _bossSprite.Position + direction * 60, BULLET_SPEED);
            }
        });
        _shootTimer.Start();

        // Each 1.5 to 2 s tick advances the loop and frame and redraws the step and the next
        // interval. When a tick starts with _loopCounter at 10, the eleventh switch after
        // Initialize, the wave is asked for the next pattern.
        _cwSwitchTimer = new Timer(Random.Range(1.5f, 2), () =>
        {
            if (_loopCounter == LOOP_COUNT)
            {
                _ownerWave.NextPattern();
            }
            _loopCounter++;
            _frameIndex++;

            _angleOffsetStep = Random.Range(MIN_ANGLE_STEP, MAX_ANGLE_STEP);
            _cwSwitchTimer.TimeInterval = Random.Range(1.5f, 2);

            _frameIndex %= 5;
        });
        _cwSwitchTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        _loopCounter = 0;
        _frameIndex = 0;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _cwSwitchTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }
}
