/*
 * Runs a boss phase with three attacks running at once. The boss hops to random positions and
 * fires a three- or five-way spiral after each hop. Columns of Boss61Bullet41 bullets stream from
 * both vertical edges. A cage of nine vertical lasers slides across the screen, alternating
 * direction. UpdatePattern drives each attack every frame from its own flag and timer. _right and
 * _pillarOffset carry state from one laser sweep to the next, so the column sources swap after
 * every right-then-left pair of sweeps. The lasers are created once in Start and unspawned on the
 * first wave change.
 */
using UnityEngine;

public class Boss61Pattern41 : BossWavePattern
{
    #region Constants

    private const float MOVE_SPEED = 10;
    private const float MOVE_DURATION = 1;
    private const float MOVE_INTERVAL = 2;

    /// <summary>
    /// These are not const because Awake changes them for Normal difficulty; every other difficulty
    /// keeps these values.
    /// </summary>
    private float SHOOT_INTERVAL = 0.1f;
    private int BULLET_COUNT = 5;
    private float BULLET_SPEED = 200;
    private float ANGLE_OFFSET_STEP = 10;

    private const float PILAR_INTERVAL = 0.1f;
    private float LASER_SPEED = 75;

    #endregion Constants

    #region Fields


    private float _easePercentage;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;

    private Timer _moveTimer;
    private Timer _shootTimer;

    private bool _shoot;
    private float _angleOffset;
    private float _angle;
    private bool _cw;

    private Timer _pillarTimer;
    private float[] _pillarXPositions;

    private Timer _laserDelayTimer;
    private BossBasicLaser[] _lasers;
    private bool _laserOn;
    private bool _right;


    private int _pillarOffset = 1;
    private float LASER_CAGE_DISTANCE = 200;

    private const int LASER_COUNT = 9;

    #endregion Fields

    #region Methods
    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.2f;
            BULLET_COUNT = 3;
            BULLET_SPEED = 175;
            ANGLE_OFFSET_STEP = 14;
            LASER_SPEED = 50;
            LASER_CAGE_DISTANCE = 225;
        }
    }

    // Use this for initialization
    void Start()
    {
        _startPosition = new Vector2(1050 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;
        StartPatternDelayTime = 0.5f;

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        // The lasers are loaded once and reused by every sweep through Spawn and Unspawn.
        _lasers = new BossBasicLaser[LASER_COUNT];

        for (int i = 0; i < LASER_COUNT; i++)
        {
            _lasers[i] = BossBasicLaser.LoadInstance("BossBasicLaser");
            _ownerBoss.BossItems.Add(_lasers[i].gameObject);
        }

        _moveTimer = new Timer(
            MOVE_INTERVAL,
            delegate ()
            {
                // Shooting stops while the boss moves and resumes on arrival.
                _shoot = false;
                _move = true;
                _easePercentage = 0;

                _currentPosition = _targetPosition;
                // Integer Random.Range excludes its upper bound, so x stays within -10 to 49 px of
                // the start column and y falls between 100 and 549.
                _targetPosition = new Vector2(1050 - _bossSprite.Size.x + UnityEngine.Random.Range(-10, 50), UnityEngine.Random.Range(100, 550));
            });
        _moveTimer.Start();

        _shootTimer = new Timer(
            SHOOT_INTERVAL,
            delegate ()
            {
                // The spiral's turning direction follows _cw, which flips on every arrival. The
                // offset is wrapped into [0, 360].
                if (_cw)
                {
                    _angleOffset += ANGLE_OFFSET_STEP;
                    if (_angleOffset > 360)
                    {
                        _angleOffset -= 360;
                    }
                }
                else
                {
                    _angleOffset -= ANGLE_OFFSET_STEP;
                    if (_angleOffset < 0)
                    {
                        _angleOffset += 360;
                    }
                }

                for (int i = 0; i < BULLET_COUNT; i++)
                {
                    // Integer 360 / BULLET_COUNT gives 72 degree spacing for 5 bullets and 120 for
                    // 3.
                    _angle = i * (360 / BULLET_COUNT) + _angleOffset;

                    Vector2 direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));

                    EnemyBullet.Spawn(
                        "BossBulletBasic",
                        64,
                        direction, _angle,
                        _bossSprite.Position + direction * 80,
                        BULLET_SPEED);
                }
            });
        _shootTimer.Start();

        _pillarXPositions = new float[5];
        for (int i = 0; i < _pillarXPositions.Length; i++)
        {
            // The columns sit at x = 200, 350, 500, 650 and 800.
            _pillarXPositions[i] = 200 + i * 150;
        }

        _pillarTimer = new Timer(
            PILAR_INTERVAL,
            delegate ()
            {
                for (int i = 0; i < _pillarXPositions.Length; i++)
                {
                    // Columns whose index parity equals _pillarOffset spawn at y = -25 with true,
                    // and the rest at y = 665 with false. With _pillarOffset 1, columns 1 and 3
                    // use y = -25. Each spawn gets -30 to 29 px of x jitter.
                    if (i % 2 == _pillarOffset)
                    {
                        Boss61Bullet41.Spawn(
                            new Vector2(_pillarXPositions[i] + UnityEngine.Random.Range(-30, 30), -25),
                            true);
                    }
                    else
                    {
                        Boss61Bullet41.Spawn(
                            new Vector2(_pillarXPositions[i] + UnityEngine.Random.Range(-30, 30), 640 + 25),
                            false);
                    }
                }
            });
        _pillarTimer.Start();

        _laserDelayTimer = new Timer(1.25f,
            delegate ()
            {
                // This is set first, so the delay timer stops counting and UpdatePattern starts
                // sliding the cage.
                _laserOn = true;

                if (_right)
                {
                    // With 9 lasers, middle is 5: lasers 1 to 4 sit to the right of laser 0 and
                    // lasers 5 to 8 to its left.
                    int middle = LASER_COUNT / 2 + 1;

                    // For the rightward cage, laser 0 is at x = 20 and the others are at 220 to
                    // 820 and -180 to -780 with the default 200 spacing. Every laser starts at y =
                    // -200 at 90 degrees with length 1400.
                    _lasers[0].Spawn(
                         new Vector2(10 + 10, -200),
                         90,
                         1400,
                         0.005f,
                         LaserColors.Red);

                    for (int i = 1; i < middle; i++)
                    {
                        _lasers[i].Spawn(
                          _lasers[0].Position + new Vector2(LASER_CAGE_DISTANCE * i, 0),
                          90,
                          1400,
                          0.005f,
                          LaserColors.Red);
                    }

                    for (int i = middle; i < LASER_COUNT; i++)
                    {
                        _lasers[i].Spawn(
                          _lasers[0].Position - new Vector2(LASER_CAGE_DISTANCE * (i + 1 - middle), 0),
                          90,
                          1400,
                          0.005f,
                          LaserColors.Red);
                    }
                }
                else
                {
                    int middle = LASER_COUNT / 2 + 1;

                    // For the leftward cage, laser 0 is at x = 940 and the others are at 1140 to
                    // 1740 and 740 down to 140.
                    _lasers[0].Spawn(
                      new Vector2(960 - 20, -200),
                      90,
                      1400,
                      0.005f,
                      LaserColors.Red);

                    for (int i = 1; i < middle; i++)
                    {
                        _lasers[i].Spawn(
                          _lasers[0].Position + new Vector2(LASER_CAGE_DISTANCE * i, 0),
                          90,
                          1400,
                          0.005f,
                          LaserColors.Red);
                    }

                    for (int i = middle; i < LASER_COUNT; i++)
                    {
                        _lasers[i].Spawn(
                          _lasers[0].Position - new Vector2(LASER_CAGE_DISTANCE * (i + 1 - middle), 0),
                          90,
                          1400,
                          0.005f,
                          LaserColors.Red);
                    }
                }
            });
        _laserDelayTimer.Start();
    }

    protected override void OnStartArrivalOnce()
    {
        (_ownerBoss as Boss61).Circle.Spawn(_bossSprite.Position + new Vector2(MOVE_SPEED, 0), new Vector2(400, 400));
        // The handler removes itself, so the lasers are unspawned on the first wave change only.
        Boss.OnWaveChange += UnspawnLaser41;
    }

    private void UnspawnLaser41()
    {
        for (int i = 0; i < LASER_COUNT; i++)
        {
            _lasers[i].Unspawn();
        }

        Boss.OnWaveChange -= UnspawnLaser41;
    }

    public override void Initialize()
    {
        base.Initialize();
        _move = false;
        _shoot = false;
        // The first cage slides right.
        _right = true;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // _shoot is set on arrival and cleared when the next move starts, so the spiral fires only
        // while the boss stands still.
        if (_shoot)
        {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        _pillarTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if (_laserOn)
        {
            if (_right)
            {
                // Only laser 0's state is checked, and all nine lasers move together.
                if (_lasers[0].IsActive)
                {
                    for (int i = 0; i < LASER_COUNT; i++)
                    {
                        _lasers[i].Position += Vector2.right * LASER_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
                    }

                    // Laser 0 travels from 20 to past 480, a distance of 460 px. That takes about
                    // 6.1 s at 75 px/s, or 9.2 s at Normal's 50 px/s.
                    if (_lasers[0].Position.x > 480)
                    {
                        _laserOn = false;
                        _right = false;

                        for (int i = 0; i < LASER_COUNT; i++)
                        {
                            _lasers[i].Unspawn();
                        }
                    }
                }
            }
            else
            {
                if (_lasers[0].IsActive)
                {
                    for (int i = 0; i < LASER_COUNT; i++)
                    {
                        _lasers[i].Position -= Vector2.right * LASER_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
                    }

                    // The leftward sweep also covers 460 px, from 940 to below 480. After it, the
                    // column parity flips, so the y = -25 and y = 665 sources swap.
                    if (_lasers[0].Position.x < 480)
                    {
                        _laserOn = false;
                        _right = true;

                        for (int i = 0; i < LASER_COUNT; i++)
                        {
                            _lasers[i].Unspawn();
                        }

                        _pillarOffset++;
                        _pillarOffset %= 2;
                    }
                }
            }
        }
        else
        {
            // The 1.25 s delay counts only while no cage is active, which leaves a gap between
            // sweeps.
            _laserDelayTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        // _move stays true after arrival, so it is _easePercentage reaching 1 that returns control
        // to the move timer.
        if (_move && _easePercentage < 1)
        {
            _easePercentage += (deltaTime / MOVE_DURATION) * TimeManager.GlobalSpeedMultiplier;

            float easeValue = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float _xPosition = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, easeValue);
            float _yPosition = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, easeValue);

            _bossSprite.Position = new Vector2(_xPosition, _yPosition);

            if (_easePercentage >= 1)
            {
                // Each arrival reverses the spiral and resumes shooting.
                _cw = !_cw;
                _shoot = true;
            }
        }
        else
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    #endregion Methods
}
