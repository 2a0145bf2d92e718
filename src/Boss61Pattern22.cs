/*
 * Runs a boss phase that alternates between moving and sweeping two mirrored lasers that fire
 * bullets. UpdatePattern acts as a three-state machine. While a move is easing, it moves the boss
 * and starts a sweep on arrival. While _shooting, it rotates the lasers and at the end fires a
 * three-bullet fan and removes them. Otherwise it advances the move timer, which picks a new
 * height for each move and, after four moves, asks the wave for its next pattern.
 */
using UnityEngine;

public class Boss61Pattern22 : BossWavePattern
{
    #region Constants

    private const float MOVE_SPEED = 10;
    private const float MOVE_DURATION = 1;
    private const float MOVE_INTERVAL = 3;
    private const float MOVE_COUNT = 4;
    private const float LASER_ROTATE_DURATION = 1.5f;

    #endregion Constants

    #region Fields

    private Boss61Laser22[] _lasers;
    private float _laserEasePercentage;
    private float _startAngle;
    private float _endAngle;
    private bool _cw;
    private bool _shooting;

    private Timer _shootTimer;

    private Timer _moveTimer;
    private float _easePercentage;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;
    private int _moveCounter;

    /// <summary>
    /// Awake replaces these for Easy and Normal; other difficulties keep these values.
    /// </summary>
    private float SHOOT_INTERVAL = 0.075f;
    private float HIGH_BULLET_SPEED = 500;

    #endregion Fields

    #region Methods

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 0.35f;
            HIGH_BULLET_SPEED = 300;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.2f;
            HIGH_BULLET_SPEED = 400;
        }
    }

    // Use this for initialization
    void Start()
    {
        _startPosition = new Vector2(1050 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;
        StartPatternDelayTime = LASER_ROTATE_DURATION;

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        _lasers = new Boss61Laser22[2];

        for (int i = 0; i < 2; i++)
        {
            _lasers[i] = BossBasicLaser.LoadInstance("Boss61Laser22") as Boss61Laser22;
            _ownerBoss.BossItems.Add(_lasers[i].gameObject);
        }

        _moveTimer = new Timer(
            MOVE_INTERVAL,
            delegate ()
            {
                // The count is checked before the increment, so four moves happen, each followed
                // by a sweep, and the fifth firing ends the pattern.
                if (_moveCounter == MOVE_COUNT)
                {
                    _ownerWave.NextPattern();

                    return;
                }


                _move = true;
                _easePercentage = 0;

                // The new move starts from the last target, which is where the previous move left
                // the boss.
                _currentPosition = _targetPosition;
                // Integer Random.Range excludes its upper bound, so y falls between 170 and 469
                // while x stays at the start column.
                _targetPosition = new Vector2(1050 - _bossSprite.Size.x, 320 + UnityEngine.Random.Range(-150, 150));

                _moveCounter++;
            });
        _moveTimer.Start();

        _shootTimer = new Timer(
            SHOOT_INTERVAL,
            delegate ()
            {
                // The two lasers get opposite values of _cw, one for each mirrored half.
                _lasers[0].ShootBullet((!_cw));
                _lasers[1].ShootBullet(_cw);
            });

        _shootTimer.Start();

        // The first sweep is started through the base class's start hook rather than by a move.
        _onStartPattern = ShootLaser;

    }

    protected override void OnStartArrivalOnce()
    {
        // The handler unsubscribes itself, so the lasers are unspawned on the first wave change
        // only.
        Boss.OnWaveChange += UnspawnLaser22;
    }

    private void UnspawnLaser22()
    {
        _lasers[0].Unspawn();
        _lasers[1].Unspawn();
        Boss.OnWaveChange -= UnspawnLaser22;
    }

    public override void Initialize()
    {
        base.Initialize();
        _cw = false;
        _shooting = false;
        _laserEasePercentage = 0;
        _startAngle = 0;
        // Together with _startAngle 0, this defines the sweep: laser 0 turns from 0 to 170
        // degrees.
        _endAngle = 170;
        _move = false;
        _moveCounter = 0;
        _easePercentage = 0;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // _move stays true after the first move, so once _easePercentage reaches 1 it is the
        // percentage check that lets control fall through to the other branches.
        if (_move && _easePercentage < 1)
        {
            _easePercentage += (deltaTime / MOVE_DURATION) * TimeManager.GlobalSpeedMultiplier;

            float easeValue = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float _xPosition = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, easeValue);
            float _yPosition = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, easeValue);

            _bossSprite.Position = new Vector2(_xPosition, _yPosition);

            if (_easePercentage >= 1)
            {
                // Each completed move starts a sweep, and the sweep blocks the move timer until it
                // ends.
                ShootLaser();
            }
        }
        else if (_shooting)
        {
            if (_laserEasePercentage < 1)
            {
                // Bullets fire only during the first three quarters of the sweep's progress, which
                // is about the first 1.125 s of the 1.5 s sweep.
                if (_laserEasePercentage < 0.75f)
                {
                    _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                }
                _laserEasePercentage += (deltaTime / LASER_ROTATE_DURATION) * TimeManager.GlobalSpeedMultiplier;
                float easeVal = Easing.EaseOut(_laserEasePercentage, EasingType.Sine);
                float angle = MathHelper.Lerp(_startAngle, _endAngle, easeVal);

                _lasers[0].Rotation = angle;

                // Laser 1 mirrors laser 0 across 0 degrees: when laser 0 is at 170, laser 1 is at
                // 190.
                angle = 360 - angle;

                _lasers[1].Rotation = angle;
            }
            else
            {
                // The closing fan leaves from 100 px left of the boss at 180, 150 and 210 degrees.
                EnemyBullet.Spawn("Boss61Bullet221", 23,
                    -Vector2.right, 180,
                    _bossSprite.Position + new Vector2(-100, 0),
                    HIGH_BULLET_SPEED);

                EnemyBullet.Spawn("Boss61Bullet221", 23,
                    150,
                    _bossSprite.Position + new Vector2(-100, 0),
                    HIGH_BULLET_SPEED);

                EnemyBullet.Spawn("Boss61Bullet221", 23,
                    210,
                    _bossSprite.Position + new Vector2(-100, 0),
                    HIGH_BULLET_SPEED);

                // Clearing _shooting hands control back to the move timer on the next frame.
                _shooting = false;
                _lasers[0].Unspawn();
                _lasers[1].Unspawn();
            }
        }
        else
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void ShootLaser()
    {
        _laserEasePercentage = 0;
        _shooting = true;

        // Both lasers start at _startAngle from the same point, 100 px left of the boss, and only
        // separate as the sweep mirrors them.
        _lasers[0].Spawn(
            _bossSprite.Position + new Vector2(-100, 0),
            _startAngle,
            1100,
            0.001f,
            LaserColors.Red);

        _lasers[1].Spawn(
            _bossSprite.Position + new Vector2(-100, 0),
            _startAngle,
            1100,
            0.001f,
            LaserColors.Red);
    }

    #endregion Methods
}
