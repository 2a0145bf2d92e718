/*
 * Runs one boss attack phase of fixed length. It fires a rotating ring of plain bullets and a
 * counter-rotating ring of aimed Boss61Bullet21 bullets, and ends on a 12 second timer. Awake
 * picks counts and intervals from the difficulty before Start builds the timers from them, so that
 * order matters. Aimed bullets are tracked in _bullets and leave it through their OnDestroy
 * callback. When the active timer fires, every tracked bullet is told to fade and the owning wave
 * moves to its next pattern.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss61Pattern21 : BossWavePattern
{
    #region Constants

    private const float ACTIVE_TIME = 12;
    private const int BULLET_SPEED = 150;

    private const int AIM_BULLET_SPEED = 300;

    #endregion Constants

    #region Fields

    private Timer _activeTimer;
    private Timer _shootTimer;
    private Timer _shootAimTimer;

    private float _angleOffset;
    private float _angle;

    private float _aimAngleOffset;
    private float _aimAngle;

    private List<Boss61Bullet21> _bullets;

    /// <summary>
    /// These are not const because Awake overwrites them for Easy and Normal. Any other difficulty
    /// keeps these values.
    /// </summary>
    private float MOVE_SPEED = 10;
    private float SHOOT_INTERVAL = 0.5f;
    private float SHOOT_AIM_INTERVAL = 0.35f;
    private int BULLET_COUNT = 7;
    private int AIM_BULLET_COUNT = 5;
    private float ANGLE_OFFSET_STEP = 15;
    private float AIM_ANGLE_OFFSET_STEP = 25;

    #endregion Fields

    #region Methods

    protected override void Awake()
    {
        base.Awake();
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 2;
            SHOOT_AIM_INTERVAL = 1;
            BULLET_COUNT = 4;
            AIM_BULLET_COUNT = 3;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 1;
            SHOOT_AIM_INTERVAL = 0.5f;
            BULLET_COUNT = 5;
            AIM_BULLET_COUNT = 4;
        }
    }

    // Use this for initialization
    void Start()
    {
        _startPosition = new Vector2(900 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        _bullets = new List<Boss61Bullet21>();

        _shootTimer = new Timer(
            SHOOT_INTERVAL,
            delegate ()
            {
                // The offset grows 15 degrees per volley and is wrapped into [0, 360).
                _angleOffset += ANGLE_OFFSET_STEP;

                if (_angleOffset >= 360)
                {
                    _angleOffset -= 360;
                }

                for (int i = 0; i < BULLET_COUNT; i++)
                {
                    // i * 360 / BULLET_COUNT uses integer division, so with 7 bullets the spacing
                    // is 0, 51, 102, 154, ... degrees before the offset is added.
                    _angle = i * 360 / BULLET_COUNT + _angleOffset;

                    Vector2 direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));

                    EnemyBullet.Spawn(
                        "BossBulletBasic",
                        23,
                        direction, _angle,
                        _bossSprite.Position + direction * 80,
                        BULLET_SPEED);
                }
            });
        _shootTimer.Start();

        _shootAimTimer = new Timer(SHOOT_AIM_INTERVAL,
            delegate ()
            {
                // Aimed volleys rotate the opposite way, and this wrap keeps their offset in (0,
                // 360].
                _aimAngleOffset -= AIM_ANGLE_OFFSET_STEP;

                if (_aimAngleOffset <= 0)
                {
                    _aimAngleOffset += 360;
                }

                for (int i = 0; i < AIM_BULLET_COUNT; i++)
                {
                    _aimAngle = i * 360 / AIM_BULLET_COUNT + _aimAngleOffset;

                    Vector2 direction = new Vector2(Mathf.Cos(_aimAngle * Mathf.Deg2Rad), Mathf.Sin(_aimAngle * Mathf.Deg2Rad));

                    Boss61Bullet21 bul =
                        EnemyBullet.Spawn(
                        "Boss61Bullet21",
                        15,
                        direction, _aimAngle,
                        _bossSprite.Position + direction * 40,
                        AIM_BULLET_SPEED) as Boss61Bullet21;

                    // RemoveFromList, wired through OnDestroy, drops bullets as they go, so the
                    // fade loop reaches only bullets still listed.
                    _bullets.Add(bul);

                    bul.OnDestroy = RemoveFromList;
                }
            });
        _shootAimTimer.Start();

        _activeTimer = new Timer(
            ACTIVE_TIME,
            delegate ()
            {
                // Fade only sets flags and disables the collider, so no bullet leaves the list
                // while this loop walks it.
                for (int i = 0; i < _bullets.Count; i++)
                {
                    _bullets[i].Fade();
                }

                _ownerWave.NextPattern();
            });
        _activeTimer.Start();
    }

    private void RemoveFromList(EnemyBullet bul)
    {
        // The cast yields null for any other bullet type, and then nothing is removed.
        _bullets.Remove(bul as Boss61Bullet21);
    }

    protected override void OnStartArrivalOnce()
    {
        (_ownerBoss as Boss61).Circle.Spawn(_bossSprite.Position + new Vector2(10, 0), new Vector2(400, 400));
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // All three timers take the same scaled delta, so a change in global speed stretches or
        // shrinks the whole phase, including its 12 second length.
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootAimTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }
    #endregion Methods
}
