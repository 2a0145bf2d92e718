/*
 * Boss attack that hops between random points on the right side and, between hops, sweeps bullets
 * back and forth across a left-facing arc. UpdatePattern either eases the sprite toward
 * _targetPosition or ticks the shoot timer, never both in one frame. Each finished set of sweeps
 * calls Move, which picks a new target and new sweep bounds, and after five counted hops Move asks
 * the owning wave for the next pattern.
 */
using UnityEngine;

public class Boss22Pattern11 : BossWavePattern
{
    private const float MOVE_SPEED = 10;
    private const float RADIUS = 50;
    private const float MOVE_DURATION = 0.75f;
    private const int MOVE_COUNT = 5;

    /// <summary>
    /// These are the Hard values. Awake lowers the fire rate and sweep count and widens the angle
    /// step for Easy and Normal.
    /// </summary>
    private int BULLET_SPEED = 250;
    private float SHOOT_INTERVAL = 0.015f;
    private float ANGLE_STEP = 7.5f;
    private int SLASH_COUNT = 3;

    private Timer _shootTimer;
    private float _angle;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;
    private int _moveCounter;
    private bool _cw;

    /// <summary>
    /// Sweep bounds in degrees. Up is drawn from 125 to 144 and down from 215 to 234, so a sweep
    /// covers roughly 70 to 110 degrees around straight left.
    /// </summary>
    private float _upAngle;
    private float _downAngle;
    private int _slashCount;

    /// <summary>
    /// Progress of the current hop from 0 to 1 over MOVE_DURATION.
    /// </summary>
    private float _easePercentage;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 0.1f;
            SLASH_COUNT = 1;
            ANGLE_STEP = 15;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.05f;
            SLASH_COUNT = 2;
            ANGLE_STEP = 12.5f;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(GameManager.DefaultResolution.x - 60 - _bossSprite.Size.x,
            GameManager.DefaultResolution.y / 2);
        _moveToStartPosSpeed = MOVE_SPEED;

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        Move();
        SetAngle();

        // Each tick steps the angle toward the far bound. The shot that crosses the bound still
        // fires, then the direction flips and one slash is counted. On Hard, 7.5 degree steps over
        // about 90 degrees give about 12 shots per slash, about 0.18 s at a 0.015 s interval.
        _shootTimer = new Timer(SHOOT_INTERVAL, () =>
        {
            if (_cw)
            {
                _angle -= ANGLE_STEP;

                if (_angle < _upAngle)
                {
                    _cw = false;
                    _slashCount++;
                }
            }
            else
            {
                _angle += ANGLE_STEP;

                if (_angle > _downAngle)
                {
                    _cw = true;
                    _slashCount++;
                }
            }

            // Bullets start 50 units out from the boss along the firing direction and carry the
            // angle as their rotation.
            Vector2 direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));
            Vector2 translation = direction * RADIUS;

            EnemyBullet.Spawn("BossBulletRotate", 69,
                direction, _angle, _bossSprite.Position + translation, BULLET_SPEED);

            // Reaching SLASH_COUNT sweeps starts a hop. Move calls SetAngle, which zeroes
            // _slashCount.
            if (_slashCount == SLASH_COUNT)
                Move();
        });
        _shootTimer.Start();
    }

    protected override void OnStartArrivalOnce()
    {
        ((Boss22)_ownerBoss).Circle.Spawn(_bossSprite.Position, new Vector2(250, 250));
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
            // Ease-out sine over 0.75 s from _currentPosition to _targetPosition; shooting waits
            // until _easePercentage reaches 1.
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;
            float percentage = Easing.EaseOut(_easePercentage, EasingType.Sine);

            float x = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, percentage);
            float y = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, percentage);

            _bossSprite.Position = new Vector2(x, y);
        }
        else
        {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void Move()
    {
        // Once MOVE_COUNT hops are counted, the wave is asked for the next pattern, and the hop
        // below is still set up.
        if (_moveCounter == MOVE_COUNT)
        {
            _ownerWave.NextPattern();
        }

        _move = true;
        _easePercentage = 0;

        _currentPosition = _targetPosition;
        // Target x is 600 to 899 and y is 80 to 559, because integer Random.Range excludes its
        // upper bound.
        _targetPosition = new Vector2(Random.Range(600, 900),
            Random.Range(80, 560));

        SetAngle();

        _moveCounter++;
    }

    private void SetAngle()
    {
        _upAngle = Random.Range(125, 145);
        _downAngle = Random.Range(215, 235);

        _slashCount = 0;
        // Random sweep direction. The angle starts at the bound opposite the direction of travel,
        // so the first sweep covers the full arc.
        int index = Random.Range(0, 2);

        if (index == 0)
        {
            _cw = true;
            _angle = _downAngle;
        }
        else
        {
            _cw = false;
            _angle = _upAngle;
        }
    }
}
