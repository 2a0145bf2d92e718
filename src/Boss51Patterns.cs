/*
 * Five attack patterns for the same boss, each a BossWavePattern that hands over through
 * _ownerWave.NextPattern. Awake overwrites the non-const tuning fields for Easy and Normal and
 * leaves Hard on the declared values. Start sets _startPosition and builds Timers whose callbacks
 * spawn bullets or lasers, Initialize resets per-run state, and UpdatePattern feeds the timers
 * scaled delta time. Most patterns end themselves once a count, phase or position is reached, but
 * Boss51Pattern31 contains no NextPattern call. Boss51Pattern12's Initialize dereferences
 * _moveTimer, which is created in Start, so Start has to run first.
 */
using UnityEngine;

public class Boss51Pattern11 : BossWavePattern
{
    private const float MOVE_SPEED = 10f;
    private const float RADIUS = 50f;
    private const float SPREAD_ANGLE = 200f;

    /// <summary>
    /// These are not const because Awake overwrites them for Easy and Normal; Hard keeps the values
    /// below.
    /// </summary>
    private float SHOOT_INTERVAL = 0.015f;
    private const int BULLET_SPEED = 150;
    private float SLOW_SHOOT_INTERVAL = 1f;
    private const int SLOW_BULLET_SPEED = 100;
    private int SLOW_BULLET_COUNT = 12;
    private Vector2 LAUNCH_OFFSET = new Vector2(-20f, -15f);
    private float ANGLE_STEP = 3f;
    
    private Timer _shootTimer;
    private Timer _slowShootTimer;
    private Timer _slowWaitTimer;

    private float _angle;
    private bool _cw;
    private float _upAngle;
    private float _downAngle;
    private bool _up;

    private int _slowCount;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 0.1f;
            // Easy reuses MOVE_SPEED, which gives a 10-degree sweep step.
            ANGLE_STEP = MOVE_SPEED;
            SLOW_SHOOT_INTERVAL = 6f;
            SLOW_BULLET_COUNT = 4;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.03f;
            ANGLE_STEP = 6f;
            SLOW_SHOOT_INTERVAL = 3f;
            SLOW_BULLET_COUNT = 6;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(1050 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        _upAngle = 80f;
        _downAngle = 280f;

        // Sweeps a stream of bullets back and forth between 80 and 280 degrees, passing through
        // 180 (straight left), with an extra half step on each reversal. On Hard, starting from
        // 280, the first tick gives 283, which exceeds 280, so the sweep turns clockwise and the
        // angle becomes 284.5. Later ticks subtract 3 until the angle drops below 80, where it
        // reverses again with a further half step.
        _shootTimer = new Timer(SHOOT_INTERVAL, delegate
        {
            if (_cw)
            {
                _angle -= ANGLE_STEP;
                if (_angle < _upAngle)
                {
                    _cw = false;
                    _angle -= ANGLE_STEP / 2f;
                }
            }
            else
            {
                _angle += ANGLE_STEP;
                if (_angle > _downAngle)
                {
                    _cw = true;
                    _angle += ANGLE_STEP / 2f;
                }
            }
            // Bullets start on a 50-unit ring around the offset launch point, on the side they
            // travel toward.
            Vector2 directionVector = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));
            Vector2 radiusVector = directionVector * RADIUS;
            EnemyBullet.Spawn("BossBulletBasic", 53, directionVector, _angle, _bossSprite.Position + LAUNCH_OFFSET + radiusVector, BULLET_SPEED);
            
        });
        _shootTimer.Start();

        // Slow shots head left with a random tilt of -7 to 29 degrees (the integer Random.Range
        // excludes its maximum), alternating above and below 180. The pattern hands over after
        // SLOW_BULLET_COUNT shots: 12 every 1 s on Hard, 6 every 3 s on Normal and 4 every 6 s on
        // Easy. That is about 12, 18 or 24 scaled seconds.
        _slowShootTimer = new Timer(SLOW_SHOOT_INTERVAL, delegate
        {
            float angle = 180;
            if (_up)
                angle += Random.Range(-7, 30);
            else
                angle -= Random.Range(-7, 30);
            var bullet = EnemyBullet.Spawn("BossBulletBasic", 9, new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)), 0, _bossSprite.Position + LAUNCH_OFFSET, 100);
            // ResetSlowBullet undoes each of these changes when the bullet is destroyed, so a
            // bullet object spawned again starts from its normal depth, size and vortex flag.
            bullet.Vortexable = false;
            bullet.OnDestroy += ResetSlowBullet;
            bullet.Sprite.Depth++;
            bullet.Sprite.Size *= 1.5f;

            _up = !_up;
            _slowCount++;
            if (_slowCount == SLOW_BULLET_COUNT)
                _ownerWave.NextPattern();
        });
        _slowShootTimer.Start();
    }

    private void ResetSlowBullet(EnemyBullet bullet)
    {
        bullet.Vortexable = true;
        // The handler unsubscribes itself, so it runs once per slow shot and a reused bullet
        // object does not keep it.
        bullet.OnDestroy -= ResetSlowBullet;
        bullet.Sprite.Depth--;
        bullet.Sprite.Size /= 1.5f;
    }

    public override void Initialize()
    {
        base.Initialize();

        // Starting at the lower bound while turning counterclockwise makes the first shooter tick
        // reverse the sweep, as traced above.
        _cw = false;
        _angle = _downAngle;
        _slowCount = 0;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _slowShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }
}

public class Boss51Pattern12 : BossWavePattern
{
    private float MOVE_SPEED = 10f;
    private float SHOOT_INTERVAL = 0.025f;
    private const float SPRAY_ANGLE = 150f;

    /// <summary>
    /// Easy sets this to SPRAY_ANGLE's value of 150, so bullet speeds range from 100 to 150 instead
    /// of 100 to 200.
    /// </summary>
    private float MAXSPEED = 200f; 
    private const float MINSPEED = 100f;
    private Vector2 LAUNCH_OFFSET = new Vector2(-20f, -15f);

    private Timer _shootTimer;
    private Timer _moveTimer;
    private Vector2[] _movePositions;
    private int _targetPositionIndex;
    private int _currentPositionIndex;

    private bool _move;
    private float _angleDirection;
    private float _easePercentage;

    protected override void Awake()
    {
        base.Awake();
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 0.3f;
            MAXSPEED = SPRAY_ANGLE;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.1f;
        }
    }

    private void Start()
    {
        _movePositions = new Vector2[4];
        _startPosition = new Vector2(950, 500);
        _moveToStartPosSpeed = MOVE_SPEED;

        // The waypoints form a rectangle: (900,500), (150,500), (150,200) and (900,200).
        // SPRAY_ANGLE supplies the x of 150.
        _movePositions[0] = new Vector2(900, 500);
        _movePositions[1] = new Vector2(SPRAY_ANGLE, 500);
        _movePositions[2] = new Vector2(SPRAY_ANGLE, 200);
        _movePositions[3] = new Vector2(900, 200);

        StartPatternDelayTime = 3f;

        _shootTimer = new Timer(SHOOT_INTERVAL, delegate
        {
            // Bullet type is 55 to 59 and direction is _angleDirection ±75 degrees, fired from a
            // launch point jittered by -10 to 9 on each axis.
            EnemyBullet.Spawn("BossBulletBasic", UnityEngine.Random.Range(55,60), _angleDirection + Random.Range(-75f, 75f),
                _bossSprite.Position + LAUNCH_OFFSET + new Vector2(Random.Range(-10, 10), Random.Range(-10, 10)), Random.Range(MINSPEED, MAXSPEED));
        });
        _shootTimer.Start();

        // Each tick starts one leg from the current waypoint to the next. From Initialize (current
        // -1, target 0): after 1 s comes leg 0 to 1, with the interval set to 6 s. Then comes leg
        // 1 to 2, where FlipX is set, bullets are now aimed at 90 and the interval becomes 1 s.
        // Then comes leg 2 to 3 at 6 s. Finally, the tick that makes target 0 clears FlipX and
        // ends the pattern.
        _moveTimer = new Timer(1f, delegate
        {
            _move = true;
            _easePercentage = 0f;

            _currentPositionIndex = _targetPositionIndex;
            _targetPositionIndex++;
            _targetPositionIndex %= 4;

            // Odd targets are the long horizontal legs, eased over 5 s in UpdatePattern, so at
            // multiplier 1 the 6 s interval leaves about a second at the waypoint. Even targets
            // are the 300-unit vertical legs, eased over 1 s.
            if (_targetPositionIndex % 2 == 0)
                _moveTimer.TimeInterval = 1f;
            else
                _moveTimer.TimeInterval = 6f;

            if (_currentPositionIndex == 1)
                _bossSprite.FlipX = true;
            else if (_currentPositionIndex == 3)
                _bossSprite.FlipX = false;

            if (_targetPositionIndex == 2)
                _angleDirection = 90f;

            if (_targetPositionIndex == 0)
                _ownerWave.NextPattern();
        });
        _moveTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();
        // -1 is never used as an array index, because _move stays false until the first move tick
        // has replaced it.
        _currentPositionIndex = -1;
        _targetPositionIndex = 0;
        _move = false;
        _moveTimer.TimeInterval = 1f;
        _angleDirection = 270;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        // The ease fraction grows by deltaTime on vertical legs and by deltaTime/5 on horizontal
        // ones, and interpolation stops once the fraction reaches 1.
        if(_move && _easePercentage < 1f)
        {
            if (_targetPositionIndex % 2 == 0)
                _easePercentage += deltaTime;
            else
                _easePercentage += deltaTime / 5f; 

            var percentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            var xval = MathHelper.Lerp(_movePositions[_currentPositionIndex].x, _movePositions[_targetPositionIndex].x, percentage);
            var yval = MathHelper.Lerp(_movePositions[_currentPositionIndex].y, _movePositions[_targetPositionIndex].y, percentage);
            _bossSprite.Position = new Vector2(xval, yval);
        }
    }
}

public class Boss51Pattern21 : BossWavePattern
{
    /// <summary>
    /// The lasers are preloaded once and addressed by _laserIndex. The phase limits of 20, 15 and
    /// 25 in UpdatePattern keep the index below 35.
    /// </summary>
    private const int LASER_COUNT = 35;
    private const float SHOOT_INTERVAL = 0.1f;

    private Timer _shootCrossTimer;
    private Timer _shootTimer;
    private Timer _waitTimer;

    private BossBasicLaser[] _lasers;
    private bool _vertical;
    private bool _cross;
    private bool _flip;

    private LaserColors _color;
    private Vector2 _spawnPosition;
    private float _angle;
    private bool _crossShoot;
    private int _laserIndex;
    private bool _easy;
    /// <summary>
    /// This is the step between used lasers and rows: 1 on Hard, 2 on Normal and 3 on Easy. With
    /// step 2, the vertical phase fires indices 0, 2, ... 18 (ten lasers) before reaching 20.
    /// </summary>
    private int _laserIndexIncrement = 1;

    protected override void Awake()
    {
        base.Awake();
        _easy = false;
        _laserIndexIncrement = 1;
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            _easy = true;
            _laserIndexIncrement = 3;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            _laserIndexIncrement = 2;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(1500 - _bossSprite.Size.x, 320);

        _lasers = new BossBasicLaser[LASER_COUNT];
        for(int j = 0; j < LASER_COUNT;j++)
        {
            _lasers[j] = BossBasicLaser.LoadInstance("BossBasicLaser");
            _ownerBoss.BossItems.Add(_lasers[j].gameObject);
        }
        StartPatternDelayTime = 1.5f;

        // This timer runs between phases and picks the next one. From Initialize, the vertical
        // phase ends first and this switches to horizontal and red. When the horizontal phase
        // ends, Easy hands over, while other difficulties reset to vertical and enter the cross
        // phase. When the cross phase ends, the pattern hands over. _laserIndex is reset each time
        // so the next phase starts at row 0.
        _waitTimer = new Timer(3f, delegate 
        {
            _laserIndex = 0;
            if (!_crossShoot)
            {
                if (!_vertical)
                {
                    if (!_easy)
                    {
                        _crossShoot = true;
                        Reset();
                    }
                    else
                        _ownerWave.NextPattern();
                }
                else
                {
                    _vertical = !_vertical;
                    if (_vertical)
                        _color = LaserColors.Blue;
                    else
                        _color = LaserColors.Red;
                }
            }
            else
            {
                _ownerWave.NextPattern();
            }
            
            
        });
        _waitTimer.Start();

        // Vertical lasers sit in columns 60 units apart from x=-100, alternating between firing
        // down from y=700 and up from y=-70. Horizontal lasers use rows from y=-100, alternating
        // between x=-70 firing right and x=1030 firing left.
        _shootTimer = new Timer(SHOOT_INTERVAL, delegate
        {
            if (_vertical)
            {
                if (!_flip)
                {
                    _angle = 270;
                    _spawnPosition = new Vector2(-100 + _laserIndex * 60, 700);
                }
                else
                {
                    _angle = 90;
                    _spawnPosition = new Vector2(-100 + _laserIndex * 60, -70);
                }
            }
            else
            {
                if (!_flip)
                {
                    _angle = 0;
                    _spawnPosition = new Vector2(-70, -100 + _laserIndex * 60);
                }
                else
                {
                    _angle = 180;
                    _spawnPosition = new Vector2(1030, -100 + _laserIndex * 60);
                }
            }
            // The tilt is a random -5 to 19 degrees, added and subtracted on alternate shots.
            if (_cross)
                _angle += Random.Range(-5, 20);
            else
                _angle -= Random.Range(-5, 20);

            _cross = !_cross;
            _flip = !_flip;
            _lasers[_laserIndex].Spawn(_spawnPosition, _angle, 1250f, 0.25f, _color, 1f);
            _laserIndex += _laserIndexIncrement;
        });
        _shootTimer.Start();

        // This uses the same layout as _shootTimer, but each shot also toggles _vertical and the
        // colour, so vertical and horizontal lasers alternate within one phase.
        _shootCrossTimer = new Timer(SHOOT_INTERVAL, delegate
        {
            if (_vertical)
            {
                if (!_flip)
                {
                    _angle = 270;
                    _spawnPosition = new Vector2(-100 + _laserIndex * 60, 700);
                }
                else
                {
                    _angle = 90;
                    _spawnPosition = new Vector2(-100 + _laserIndex * 60, -70);
                }
            }
            else
            {
                if (!_flip)
                {
                    _angle = 0;
                    // Horizontal rows here are one step lower: at _laserIndex 0 the y is -100 +
                    // (-1)*60 = -160.
                    _spawnPosition = new Vector2(-70, -100 + (_laserIndex-1) * 60);
                }
                else
                {
                    _angle = 180;
                    _spawnPosition = new Vector2(1030, -100 + (_laserIndex - 1) * 60);
                }
            }
            if (_cross)
                _angle += Random.Range(-5, 20);
            else
                _angle -= Random.Range(-5, 20);

            _cross = !_cross;
            _flip = !_flip;
            _vertical = !_vertical;
            if (_vertical)
                _color = LaserColors.Blue;
            else
                _color = LaserColors.Red;
            _lasers[_laserIndex].Spawn(_spawnPosition, _angle, 1250f, 0.25f, _color, 1f);
            _laserIndex += _laserIndexIncrement;
        });
        _shootCrossTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();
        _crossShoot = false;
        Reset();
    }

    protected override void OnStartArrivalOnce()
    {
        // This subscribes once; ClearLasers removes itself after unspawning all 35 lasers.
        Boss.OnWaveChange += ClearLasers;
    }

    private void ClearLasers()
    {
        for (int j = 0; j < LASER_COUNT; j++)
        {
            _lasers[j].Unspawn();
        }
        Boss.OnWaveChange -= ClearLasers;
    }

    private void Reset()
    {
        _flip = false;
        _cross = false;
        _vertical = true;
        _color = LaserColors.Blue;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (!_crossShoot)
        {
            if (_vertical)
            {
                if (_laserIndex < 20)
                    _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                else
                    _waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            }
            else
            {
                if (_laserIndex < 15)
                    _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                else
                    _waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            }
        }
        else
        {
            if(_laserIndex < 25)
                _shootCrossTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            else
                _waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        
    }

    protected override void MoveToNewPatternPosition(float deltaTime)
    {
        Vector2 dir;
        bool done = false;
        // Left of x=500, the boss leaves vertically (up unless it is below y=320) at 200 units per
        // scaled second until out of view, then jumps to _startPosition. Otherwise it eases toward
        // _startPosition at a quarter of the gap times 10 and snaps there within 20 units.
        if (_bossSprite.Position.x < 500)
        {
            dir = Vector2.up;
            if (_bossSprite.Position.y < 320)
                dir = -Vector2.up;
            _bossSprite.Position += dir * 200f * deltaTime * TimeManager.GlobalSpeedMultiplier;
            if (_bossSprite.IsOutOfView)
            {
                done = true;
                _bossSprite.Position = _startPosition;
            }
            
        }
        else
        {
            dir = (_startPosition - _bossSprite.Position) / 4f;
            _bossSprite.Position += dir * 10f * deltaTime * TimeManager.GlobalSpeedMultiplier;
            if(Vector2.Distance(_startPosition,_bossSprite.Position) < 20)
            {
                done = true;
                _bossSprite.Position = _startPosition;
            }
        }
        
        // On arrival, this raises the arrival callback, runs the one-time hook with FlipX cleared,
        // drops immunity and switches the state to DelayPattern.
        if(done)
        {
            if (_onStartPositionArrival != null)
                _onStartPositionArrival();

            if(!_arrivedOnce)
            {
                OnStartArrivalOnce();
                _arrivedOnce = true;
                _bossSprite.FlipX = false;
            }

            _ownerBoss.Immune = false;
            _patternState = DelayPattern;
        }
    }
}

public class Boss51Pattern22 : BossWavePattern
{
    private float MOVE_SPEED = 10f;
    private float ATTACK_SPEED = 2000f;
    private float BACK_SPEED = 500f;
    private float VERTICAL_SHOOT_INTERVAL = 0.01f;
    private float AIM_SHOOT_INTERVAL = 0.05f;

    /// <summary>
    /// TIME_TO_ATTACK is how long the boss tracks the player's height before charging, WAIT_TIME is
    /// the pause before the charge, and CLAMPING_RESOLUTION is the step in degrees for aimed-shot
    /// angles.
    /// </summary>
    private const float TIME_TO_ATTACK = 4f;
    private const float WAIT_TIME = 0.35f;
    private const float CLAMPING_RESOLUTION = 5f;

    private Timer _moveTimer;
    
    private Timer _verticalShootTimer;
    private Timer _aimShootTimer;

    private float _speed;
    private bool _move;
    private bool _forward;
    private float _waitTimeRemaining;
    private bool _vertical;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            VERTICAL_SHOOT_INTERVAL = 0.15f;
            AIM_SHOOT_INTERVAL = 0.5f;
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            VERTICAL_SHOOT_INTERVAL = 0.05f;
            AIM_SHOOT_INTERVAL = 0.1f;
        }
    }


    private void Start()
    {
        _moveToStartPosSpeed = MOVE_SPEED;
        _startPosition = new Vector2(1000 - _bossSprite.Size.x, 320);

        _moveTimer = new Timer(TIME_TO_ATTACK, delegate
        {
            _move = true;
        });
        _moveTimer.Start();

        // Alternates a spread around up (90) and around down (270), each offset by
        // Random.Range(-45, 45), that is -45 to 44. Each tick also fires a second bullet leftward
        // at 150 to 209 degrees.
        _verticalShootTimer = new Timer(VERTICAL_SHOOT_INTERVAL, delegate
        {
            float angle;
            if (_vertical)
                angle = 90 + UnityEngine.Random.Range(-45, 45);
            else
                angle = 270 + UnityEngine.Random.Range(-45, 45);
            EnemyBullet.Spawn("BossBulletBasic", UnityEngine.Random.Range(58, 60), angle, _bossSprite.Position, UnityEngine.Random.Range(100, 150));
            EnemyBullet.Spawn("BossBulletBasic", UnityEngine.Random.Range(58, 60), UnityEngine.Random.Range(150, 210), _bossSprite.Position, UnityEngine.Random.Range(100, 150));
            _vertical = !_vertical;
        });
        _verticalShootTimer.Start();

        _aimShootTimer = new Timer(AIM_SHOOT_INTERVAL, delegate
        {
            // Falls back to straight left when there is no player.
            Vector2 dirVector = -Vector2.right;
            if(Player.Instance != null)
            {
                dirVector = Player.Position - _bossSprite.Position;
                dirVector.Normalize();
            }

            float aimAngle = Mathf.Atan2(dirVector.y, dirVector.x) * Mathf.Rad2Deg;
            if (aimAngle < 0f)
                aimAngle += 360f;

            // Snaps the angle to a multiple of 5 degrees: 183.7 / 5 = 36.74 rounds to 37, giving
            // 185.
            int angleToShoot = Mathf.RoundToInt(aimAngle / CLAMPING_RESOLUTION);
            aimAngle = angleToShoot * CLAMPING_RESOLUTION;
            EnemyBullet.Spawn("BossBulletBasic", 62, aimAngle, _bossSprite.Position, UnityEngine.Random.Range(200, 250));
        });
        _aimShootTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();
        _move = false;
        _forward = true;
        _waitTimeRemaining = WAIT_TIME;
        _speed = 100f;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // Once _move is set, the boss waits 0.35 s and charges left until x < 200. It then
        // retreats right at 500 while running both shot timers, and hands over once x > 900.
        if(_move)
        {
            if(_waitTimeRemaining > 0)
            {
                _waitTimeRemaining -= deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
            else if(_forward)
            {

                // Speed gains 2000 per scaled second, starting from 100, until it reaches
                // ATTACK_SPEED. The last step can overshoot it, since the check comes before the
                // add.
                if(_speed < ATTACK_SPEED)
                    _speed += ATTACK_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

                _bossSprite.Position += -Vector2.right * _speed * deltaTime * TimeManager.GlobalSpeedMultiplier;


                if (_bossSprite.Position.x < 200)
                    _forward = false;
            }
            else 
            {
                _verticalShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                _aimShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                _bossSprite.Position += Vector2.right * BACK_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

                if (_bossSprite.Position.x > 900)
                    _ownerWave.NextPattern();
            }
        }
        else
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

            if(Player.Instance != null)
            {
                float yDistance = Player.Position.y - _bossSprite.Position.y;
                // Within 5 units of the player's height the boss holds still; otherwise it moves
                // toward that height at 100 units per scaled second.
                if (yDistance > 5f)
                    _bossSprite.Position += new Vector2(0, 100f) * deltaTime * TimeManager.GlobalSpeedMultiplier;
                else if (yDistance < -5f)
                    _bossSprite.Position += new Vector2(0, -100f) * deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
            
        }
    }
}

public class Boss51Pattern31 : BossWavePattern
{
    private const float SPAWN_RADIUS = 650f;
    private const float SHOOT_INTERVAL = 2f;
    private const float ANGLE_STEP = 15f;
    
    private Timer _shootTimer;
    private Timer _circleShootTimer;
    private Timer _laserTimer;
    private bool _cw;

    private bool _laserCw;
    private const float LASER_INTERVAL = 5f;
    private const float LASER_ROTATE_SPEED = 10f;
    private float MOVE_SPEED = 10f;
    private float _angleOffset;

    private Vector2 CENTER = new Vector2(480f, 320f);

    private BossBasicLaser[] _lasers;
    /// <summary>
    /// This is 34 on every difficulty except Normal, which uses 24; Normal also skips the rotating
    /// lasers.
    /// </summary>
    private int BULLET_COUNT = 34;

    private bool _normal;

    protected override void Awake()
    {
        base.Awake();
        _normal = false;
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            _normal = true;
            BULLET_COUNT = 24;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(500, 320); 
        _moveToStartPosSpeed = MOVE_SPEED;

        _lasers = new BossBasicLaser[3];
        for(int j =0;j < _lasers.Length;j++)
        {
            _lasers[j] = BossBasicLaser.LoadInstance("BossBasicLaser");
            _ownerBoss.BossItems.Add(_lasers[j].gameObject);
        }


        // Every 2 s, a ring of BULLET_COUNT Boss51Bullet31 spawns 650 units from CENTER, evenly
        // spread with a random offset. The ring shares one random type (0-4) and speed (5-9), and
        // _cw alternates per ring.
        _shootTimer = new Timer(SHOOT_INTERVAL, delegate
        {
            float angleOfSet = UnityEngine.Random.Range(0, 360);
            float speed = UnityEngine.Random.Range(5, 10);
            int type = UnityEngine.Random.Range(0, 5);
           
            for (int j = 0; j < BULLET_COUNT; ++j)
            {
                // j * 360 / BULLET_COUNT uses integer division, so spacing is truncated: with 34
                // bullets, j = 1 gives 10 and j = 33 gives 349.
                float angle = j *  360 / BULLET_COUNT + angleOfSet;
                Vector2 unitVector = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                Boss51Bullet31.Spawn(type, CENTER + SPAWN_RADIUS * unitVector, angle, speed, _cw);
                 
            }

            _cw = !_cw;
        });
        _shootTimer.Start();

        // A second ring, of basic bullets, fires outward from CENTER at speed 100 on the same 2 s
        // interval.
        _circleShootTimer = new Timer(SHOOT_INTERVAL, delegate
        {
            _angleOffset = UnityEngine.Random.Range(0, 360);
            int type = UnityEngine.Random.Range(0, 5);
            for (int j = 0; j < BULLET_COUNT; ++j)
            {
                float angle = j * 360 / BULLET_COUNT + _angleOffset;
                Vector2 unitVector = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                EnemyBullet.Spawn("BossBulletBasic", type, unitVector, angle, CENTER, 100);
            }
        });
        _circleShootTimer.Start();

        // Spawns three lasers from CENTER, 120 degrees apart, starting at 270 when _laserCw is set
        // and at 90 otherwise.
        _laserTimer = new Timer(LASER_INTERVAL, delegate
        {
            float angle;
            if (_laserCw)
                angle = 270;
            else
                angle = 90;
            for (int j = 0; j < _lasers.Length; j++)
            {
                _lasers[j].Spawn(CENTER, angle + 120 * j, 1200, 1f, LaserColors.Blue);
            }
        });
        _laserTimer.Start();
    }

    /// <summary>
    /// Spawns the magic circle created by Boss51.Initialize, which Boss51 unspawns on wave change;
    /// the lasers are unspawned when the boss dies.
    /// </summary>
    protected override void OnStartArrivalOnce()
    {
        Boss.OnDead += UnspawnLasers;
        (_ownerBoss as Boss51).Circle.Spawn(CENTER, new Vector2(500, 500));
    }

    private void UnspawnLasers()
    {
        for (int j = 0; j < _lasers.Length; j++)
        {
            _lasers[j].Unspawn(); 
        }
        Boss.OnDead -= UnspawnLasers;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _circleShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if (!_normal)
        {
            // Outside Normal, the laser timer only advances while the lasers are off. While they
            // are on, they turn at 10 degrees per scaled second. Once laser 0's Rotation passes
            // 150 (turning clockwise) or 210 (counterclockwise), all three are unspawned and the
            // direction flips, so the next spawn uses the other start angle.
            if (_lasers[0].IsActive)
            {
                for (int j = 0; j < _lasers.Length; j++)
                {
                    if (_laserCw)
                    {
                        _lasers[j].Rotation -= LASER_ROTATE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
                        if (_lasers[0].Rotation < 150f)
                        {
                            for (int z = 0; z < _lasers.Length; z++)
                            {
                                _lasers[z].Unspawn();
                            }
                            _laserCw = !_laserCw;
                        }
                    }
                    else
                    {
                        _lasers[j].Rotation += LASER_ROTATE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
                        if (_lasers[0].Rotation > 210f)
                        {
                            for (int z = 0; z < _lasers.Length; z++)
                            {
                                _lasers[z].Unspawn();
                            }
                            _laserCw = !_laserCw;
                        }
                    }
                }
            }
            else
            {
                _laserTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            }
        }
        
    }
}
