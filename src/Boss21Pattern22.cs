/*
 * Zig-zags the boss leftward across the screen while spraying bullets. Each Move sets a target
 * further left and alternately higher or lower. UpdatePattern eases the boss there over
 * MOVE_DURATION while _shootTimer fires, then _waitTimer holds it for WAIT_TIME before the next
 * Move. If a wait ends with the boss past x -200, the boss is placed off the right edge and the
 * wave advances.
 */
using UnityEngine;

public class Boss21Pattern22 : BossWavePattern
{
    private const float MOVE_SPEED = 10f;

    private const float SPRAY_ANGLE = 150f;
    private const int MIN_SPEED = 100;

    private const float MOVE_DURATION = 1.25f;

    private const float WAIT_TIME = 0.5f;

    private readonly Vector2 LAUNCH_OFFSET = new Vector2(175f, 0f);

    private Timer _shootTimer;
    private Timer _waitTimer;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;
    private bool _up;

    private float _easePercentage;

    private float SHOOT_INTERVAL = 0.03f;
    private int MAX_SPEED = 400;

    protected override void Awake()
    {
        base.Awake();

        // Normal fires every 0.08 s instead of 0.03, with bullet speeds capped at 300.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.08f;
            MAX_SPEED = 300;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;
        StartPatternDelayTime = 0.5f;

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
        Move();

        _shootTimer = new Timer(SHOOT_INTERVAL, () =>
        {
            // Bullets spread up to 75 degrees either side of angle zero. They leave from 175 to
            // the right of the boss with up to 10 units of jitter and take a whole-number speed
            // from 100 to 399.
            float angle = Random.Range(-SPRAY_ANGLE / 2, SPRAY_ANGLE / 2);
            Vector2 position = _bossSprite.Position + LAUNCH_OFFSET + new Vector2(Random.Range(-10, 10), Random.Range(-10, 10));
            float speed = Random.Range(MIN_SPEED, MAX_SPEED);
            EnemyBullet.Spawn("BossBulletBasic", 1, angle, position, speed);
        });
        _shootTimer.Start();

        _waitTimer = new Timer(WAIT_TIME, () => {

            if (_bossSprite.Position.x < -200f)
            {
                _bossSprite.Position = new Vector2(1000f + _bossSprite.Size.x, 320f);
                _ownerWave.NextPattern();
                return;
            }

            Move();
        });
        _waitTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
        _move = false;
        _up = false;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_move && _easePercentage < 1f)
        {
            // The spray timer advances only during a hop, so the boss fires while it moves and
            // stays silent while it waits.
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;
            float easedPercentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float positionX = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, easedPercentage);
            float positionY = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, easedPercentage);
            _bossSprite.Position = new Vector2(positionX, positionY);
        }
        else
        {
            _waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void Move()
    {
        _move = true;
        _easePercentage = 0f;
        _currentPosition = _targetPosition;

        // Each hop moves 150 to 249 units left.
        _targetPosition.x -= Random.Range(150, 250);

        float positionY;

        if (_up)
        {
            // Heights from 100 to 539 are drawn until one lies at least 200 above the previous
            // target, and the other branch wants one at least 200 below. Going down from a
            // previous target of 320, only heights 100 to 120 qualify.
            while(true)
            {
                positionY = Random.Range(MIN_SPEED, 540);

                if (positionY - _targetPosition.y >= 200) break;
            }
        }
        else
        {
            while (true)
            {
                positionY = Random.Range(MIN_SPEED, 540);

                if (positionY - _targetPosition.y <= -200) break;
            }
        }

        // Flipping _up makes successive hops alternate between rising and falling.
        _targetPosition.y = positionY;
        _up = !_up;
    }
}
