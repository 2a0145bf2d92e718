/*
 * A boss wave pattern rains basic bullets from the right edge at random heights while two claws
 * glide to random points and fire lasers at the player. On start, both claws fire lasers straight
 * left and a 3 s wait begins. Each cycle then runs MoveClaws to pick targets, eases the claws
 * toward them in UpdatePattern (turning to face the player), and fires a laser along each claw's
 * aim. WaitToNextShoot adds a second MOVE_INTERVAL wait before the next MoveClaws. After
 * SHOOT_COUNT moves it advances the wave and clears the lasers; ClearLasers does the same on a
 * boss wave change.
 */
using UnityEngine;

public class Boss32Pattern21 : BossWavePattern32
{
    const float MOVE_SPEED = 10f;
    const float MOVE_INTERVAL = 1.5f;

    /// <summary>
    /// Awake overrides these per difficulty: Easy moves more slowly, moves fewer times and fires
    /// sparser, slower bullets.
    /// </summary>
    float MOVE_DURATION = 0.5f;
    float SHOOT_INTERVAL = 0.1f;
    float MIN_BULLET_SPEED = 150f;
    float MAX_BULLET_SPEED = 250f;

    Vector2 LASER_OFFSET = new Vector2(-75f, 0);

    int SHOOT_COUNT = 5;

    Timer _shootTimer;
    Timer _waitTimer;

    float _easePercentage;

    Vector2[] _currentPositions;
    Vector2[] _currentTargets;
    Vector2[] _directions;

    int _shootCount;
    bool _waiting;
    BossBasicLaser[] _lasers;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) 
        {
            MOVE_DURATION = 2f;
            SHOOT_COUNT = 3;
            SHOOT_INTERVAL = 1.25f;
            MAX_BULLET_SPEED = 175f;
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            MOVE_DURATION = 1f;
            SHOOT_INTERVAL = 0.25f;
            MAX_BULLET_SPEED = 175f;
        }
    }

    void Start () 
	{
        // The boss sits its own width left of x 940 at y 320, with the claws 200 units above and
        // below.
        _startPosition = new Vector2(940f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;

        _clawStartPositions[0] = _startPosition + new Vector2(0f, 200f);
        _clawStartPositions[1] = _startPosition + new Vector2(0f, -200f);

        _lasers = new BossBasicLaser[2];
        _lasers[0] = _boss.Lasers[0];
        _lasers[1] = _boss.Lasers[1];

        _currentPositions = new Vector2[2];
        _currentTargets = new Vector2[2];
        _directions = new Vector2[2];

        _shootTimer = new Timer(SHOOT_INTERVAL, delegate
        {
            // The integer overload gives a spawn height of 20 to 619; speed is a float range.
            EnemyBullet.Spawn("BossBulletBasic", 26, -Vector2.right, 180f, new Vector2(980f, Random.Range(20, 620)), Random.Range(MIN_BULLET_SPEED, MAX_BULLET_SPEED));
        });
        _shootTimer.Start();

        _onStartPattern = delegate
        {
            _lasers[0].Spawn(_boss.Claws[0].Position + LASER_OFFSET, 180f, 1250f, 0.5f, LaserColors.Green, 0.5f);
            _lasers[1].Spawn(_boss.Claws[1].Position + LASER_OFFSET, 180f, 1250f, 0.5f, LaserColors.Green, 0.5f);

            // MoveClaws shortens the interval to MOVE_INTERVAL, so this restores 3 s to hold the
            // opening lasers before the first move.
            _waitTimer.TimeInterval = 3f;
        };

        _waitTimer = new Timer(3f, MoveClaws);
        _waitTimer.Start();
    }

    protected override void OnStartArrivalOnce()
    {
        // The subscription clears the lasers if the boss changes wave mid-pattern; ClearLasers
        // unsubscribes itself so it runs once.
        Boss.OnWaveChange += ClearLasers;
        (_ownerBoss as Boss32).Circle.Spawn(_bossSprite.Position, new Vector2(400f, 400f));
    }

    void ClearLasers()
    {
        _lasers[0].Unspawn();
        _lasers[1].Unspawn();
        _boss.Claws[0].Rotation = 0f;
        _boss.Claws[1].Rotation = 0f;
        Boss.OnWaveChange -= ClearLasers;
    }

    public override void Initialize()
    {
        base.Initialize();

        _easePercentage = 0f;
        _waiting = true;
        
        // A previous run may have left WaitToNextShoot assigned, so the first firing is reset to
        // MoveClaws.
        _waitTimer.Fire = MoveClaws;
        _shootCount = 0;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if (_waiting)
        {
            _waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        else
        {
            if (_easePercentage < 1f)
            {
                // Progress rises by deltaTime / MOVE_DURATION. With 0.5 s at speed multiplier 1,
                // it reaches 1 after half a second, about 30 frames at 60 fps.
                _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;
                float percentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
                for (int i = 0; i < 2; i++)
                {
                    // Interpolation runs from the positions captured in MoveClaws, not the current
                    // ones, so the sine ease-out curve holds.
                    float xPos = MathHelper.Lerp(_currentPositions[i].x, _currentTargets[i].x, percentage);
                    float yPos = MathHelper.Lerp(_currentPositions[i].y, _currentTargets[i].y, percentage);
                    _boss.Claws[i].Position = new Vector2(xPos, yPos);

                    if (Player.Instance != null)
                    {
                        // _directions persists, so without a player the lasers use the last aim
                        // computed.
                        _directions[i] = Player.Position - _boss.Claws[i].Position;
                        _directions[i].Normalize();
                        _boss.Claws[i].Rotation = Mathf.Atan2(_directions[i].y, _directions[i].x) * Mathf.Rad2Deg + 180f;
                    }
                }
            }
            else
            {
                // The laser starts 75 units ahead of the claw along its aim. The claw's rotation
                // carries +180, so subtracting it restores the firing angle.
                _lasers[0].Spawn(_boss.Claws[0].Position + 75f * _directions[0], _boss.Claws[0].Rotation - 180f, 1250f, 0.1f, LaserColors.Green,1f);
                _lasers[1].Spawn(_boss.Claws[1].Position + 75f * _directions[1], _boss.Claws[1].Rotation - 180f, 1250f, 0.1f, LaserColors.Green,1f);
                // Waiting again lets _waitTimer run, now set to WaitToNextShoot.
                _waiting = true;
            }
        }
    }

    void MoveClaws()
    {
        _waitTimer.TimeInterval = MOVE_INTERVAL;

        _currentPositions[0] = _boss.Claws[0].Position;
        _currentPositions[1] = _boss.Claws[1].Position;
        // Targets fall in x 500 to 899. The upper claw takes y 350 to 599 and the lower y 0 to
        // 309, keeping the claws in separate bands.
        _currentTargets[0] = new Vector2(Random.Range(500, 900), Random.Range(350, 600));
        _currentTargets[1] = new Vector2(Random.Range(500, 900), Random.Range(0, 310));
        
        _waitTimer.Fire = WaitToNextShoot;
        _waiting = false;

        _shootCount++;

        // The check follows the increment, so with SHOOT_COUNT 5 the fifth MoveClaws call hands
        // off to the next pattern and clears the lasers.
        if(_shootCount == SHOOT_COUNT)
        {
            _ownerWave.NextPattern();
            _lasers[0].Unspawn();
            _lasers[1].Unspawn();
            _boss.Claws[0].Rotation = 0f;
            _boss.Claws[1].Rotation = 0f;
        }
    }

    void WaitToNextShoot()
    {
        // Resetting easing here prepares the next MoveClaws movement.
        _easePercentage = 0f;
        _waitTimer.Fire = MoveClaws;
        _waiting = true;
    }
}
