/*
 * A boss pattern that fires a fast stream of Boss11Bullet12 bullets once the boss is in position,
 * alternating between upper-right and lower-right angles on each shot. A timer built in Start
 * calls shoot every 0.05 s as UpdatePattern advances it. The count reset in Initialize decides
 * when the wave moves on.
 */
using System;
using UnityEngine;

public class Boss11Pattern12 : BossWavePattern
{
    private const float SHOOT_INTERVAL = 0.05f;

    private int _bulletToShoot;

    private Timer _shootTimer;

    private float MOVE_SPEED = 10.0f;
    private int BULLET_TO_SHOOT = 15;
    private float BULLET_SPEED = 1000;

    private bool _launchUp;

    protected override void Awake() {
        base.Awake();
        // Hard fires 15 per run, Normal 10, Easy 6.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            BULLET_TO_SHOOT = 6;
        } else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            BULLET_TO_SHOOT = 10;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(960f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;
        _shootTimer = new Timer(
            SHOOT_INTERVAL,
            new Timer.TimerHandler(shoot)
        );
        _shootTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();
        _bulletToShoot = BULLET_TO_SHOOT;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }

    private void shoot()
    {
        if (_bulletToShoot <= 0)
        {
            // Out of bullets: the wave switches to its next pattern and stops calling this one's
            // update.
            _ownerWave.NextPattern();
        }

        Vector2 shootDirection;
        float angleDirection = 0;
        if (_launchUp) {
            // Random.Range with int arguments excludes the maximum, so up-shots span 0–89° and
            // down-shots 270–359°.
            angleDirection = 45 + UnityEngine.Random.Range(-45, 45);
        } else {
            angleDirection = 315 + UnityEngine.Random.Range(-45, 45);
        }

        shootDirection = new Vector2(Mathf.Cos(angleDirection * Mathf.Deg2Rad), Mathf.Sin(angleDirection * Mathf.Deg2Rad));

        EnemyBullet.Spawn(
          "Boss11Bullet12",
          54,
          shootDirection,
          angleDirection,
          _bossSprite.Position,
          BULLET_SPEED
        );

        _launchUp = !_launchUp;
        _bulletToShoot--;
    }
}
