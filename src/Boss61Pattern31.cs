/*
 * Runs a boss phase that cycles between a spinning three-way bullet spiral and a burst. In each
 * cycle, rings of big Boss61Bullet31 bullets are released, and after an expand stage the boss
 * clears the screen and fires a fast fan toward the player. Flags drive the cycle: _expand chooses
 * between the 25 second expand timer and the explode timer, and _onExplosion chooses between the
 * spiral timer and the 1.5 second meteor timer. The meteor timer restarts the cycle through
 * ShootBigBalls, which also flips _cw and so reverses the ring spin and the spiral direction each
 * cycle.
 */
using UnityEngine;

public class Boss61Pattern31 : BossWavePattern
{
    #region Constants

    private const float MOVE_SPEED = 10;

    private const int BULLET_COUNT = 3;

    #endregion Constants

    #region Fields

    private Timer _shootTimer;
    private Timer _meteorTimer;
    private Timer _expandTimer;

    private Timer _explodeTimer;

    private float _angleOffset;
    private float _angle;

    private bool _cw;
    private bool _onExplosion;
    private bool _expand;

    private float SHOOT_INTERVAL = 0.05f;
    private int BULLET_SPEED = 250;
    private float ANGLE_OFFSET_STEP = 7;

    private float HIGH_BULLET_SPEED = 500;

    #endregion Fields

    #region Methods
    /// <summary>
    /// Exposes the expand stage to outside code; the big bullets are given this pattern when they
    /// spawn.
    /// </summary>
    public bool Expand
    {
        get { return _expand; }
    }

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            HIGH_BULLET_SPEED = 300;
            BULLET_SPEED = 200;
            ANGLE_OFFSET_STEP = 21;
            SHOOT_INTERVAL = 0.45f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            HIGH_BULLET_SPEED = 400;
            BULLET_SPEED = 225;
            ANGLE_OFFSET_STEP = 11;
            SHOOT_INTERVAL = 0.25f;
        }
    }

    // Use this for initialization
    void Start()
    {
        _startPosition = new Vector2(950 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        _shootTimer = new Timer(
            SHOOT_INTERVAL,
            delegate ()
            {
                if (_cw)
                {
                    // Per volley the offset moves by ANGLE_OFFSET_STEP degrees (7 by default), in
                    // the direction set by _cw, and is wrapped into [0, 360].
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
                    // 360 / BULLET_COUNT is 120, so each volley is three bullets 120 degrees
                    // apart.
                    _angle = i * (360 / BULLET_COUNT) + _angleOffset;

                    Vector2 direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));

                    EnemyBullet.Spawn(
                        "BossBulletBasic",
                        70,
                        direction, _angle,
                        _bossSprite.Position + direction * 50,
                        BULLET_SPEED);
                }
            });
        _shootTimer.Start();

        _expandTimer = new Timer(
            25,
            delegate ()
            {
                // Ending the expand stage lets UpdatePattern start counting the explode timer.
                _expand = false;
            });

        _expandTimer.Start();

        // The explode delay uses MOVE_SPEED's value, which is 10 seconds.
        _explodeTimer = new Timer(
            MOVE_SPEED,
            delegate ()
            {
                // Setting this stops the spiral and starts the meteor timer, which restarts the
                // cycle 1.5 s later.
                _onExplosion = true;

                // Existing enemy bullets are cleared and the screen flashes before the fan is
                // fired.
                EnemyBullet.ClearBullets(true);
                ScreenFlash.Flash();

                Vector2 direction;
                if (Player.Instance != null)
                {
                    direction = Player.Position - _bossSprite.Position;
                }
                else
                {
                    direction = -Vector2.right;
                }
                // 57.29578 converts radians to degrees. The integer Random.Range adds between -15
                // and 14 degrees of spread.
                float baseAngle = Mathf.Atan2(direction.y, direction.x) * 57.29578f + UnityEngine.Random.Range(-15, 15);

                EnemyBullet.Spawn("Boss61Bullet221", 23,
                    baseAngle,
                    _bossSprite.Position, HIGH_BULLET_SPEED);

                // With i = 0 both spawns repeat baseAngle, so the fan covers seven directions 15
                // degrees apart, from baseAngle - 30 to baseAngle + 30, with three bullets on the
                // centre line.
                for (int i = 0; i < 3; i++)
                {
                    float angle = baseAngle + 15 * i;

                    EnemyBullet.Spawn("Boss61Bullet221", 23,
                        angle,
                        _bossSprite.Position, HIGH_BULLET_SPEED);

                    angle = baseAngle - 15 * i;

                    EnemyBullet.Spawn("Boss61Bullet221", 23,
                        angle,
                        _bossSprite.Position, HIGH_BULLET_SPEED);
                }
            });

        _explodeTimer.Start();

        _meteorTimer = new Timer(1.5f, ShootBigBalls);
        _meteorTimer.Start();
    }

    protected override void OnStartArrivalOnce()
    {
        // The first set of big rings is fired on arrival, together with the circle effect placed
        // 10 px to the right.
        ShootBigBalls();
        (_ownerBoss as Boss61).Circle.Spawn(_bossSprite.Position + new Vector2(MOVE_SPEED, 0), new Vector2(400, 400));
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // The spiral and meteor timers never advance in the same frame; _onExplosion picks one of
        // them.
        if (!_onExplosion)
        {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        else
        {
            _meteorTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        if (_expand)
        {
            _expandTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        else
        {
            _explodeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void ShootBigBalls()
    {
        _onExplosion = false;
        _expand = true;
        // Both intervals are reset here so that each cycle waits the full 25 s and 10 s again.
        _expandTimer.TimeInterval = 25;

        _explodeTimer.TimeInterval = MOVE_SPEED;

        for (int i = 0; i < 5; i++)
        {
            // Five big bullets 72 degrees apart are spawned, then six 60 degrees apart with the
            // opposite spin flag.
            float angle = i * 360 / 5;

            Boss61Bullet31.Spawn(_bossSprite.Position, _bossSprite.Position, angle, 25, 300, _cw, this);
        }

        for (int i = 0; i < 6; i++)
        {
            float angle = i * 360 / 6;

            Boss61Bullet31.Spawn(_bossSprite.Position, _bossSprite.Position, angle, MOVE_SPEED, 600, !_cw, this);
        }

        _cw = !_cw;
    }

    #endregion Methods
}
