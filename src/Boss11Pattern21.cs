/*
 * A boss pattern that sprays basic bullets leftward in a wide random cone, then moves the wave to
 * its next pattern when ACTIVE_TIME runs out. The first time the boss reaches this pattern's
 * position, it spawns the magic circle around itself and hooks a wave-change handler that removes
 * the circle.
 */
using System;
using UnityEngine;

public class Boss11Pattern21 : BossWavePattern
{
    private const float SPRAY_ANGLE = 150.0f;
    private const float MINSPEED = 200.0f;

    private Timer _activeTimer;
    private Timer _shootTimer;

    private Boss11 _boss;

    private float ACTIVE_TIME = 3.0f;
    private float MOVE_SPEED = 10.0f;
    private float SHOOT_INTERVAL = 0.01f;
    private float MAXSPEED = 500.0f;

    private Vector2 LAUNCH_OFFSET = new Vector2(-30, 0);

    protected override void Awake () {
        base.Awake();
        // Hard fires every 0.01 s at speeds up to 500; Normal every 0.05 s up to 400; Easy every
        // 0.1 s up to 300.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            SHOOT_INTERVAL = 0.1f;
            MAXSPEED = 300.0f;
        } else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            SHOOT_INTERVAL = 0.05f;
            MAXSPEED = 400.0f;
        }
    }

    private void Start()
    {
        _boss = _ownerBoss as Boss11;
        _startPosition = new Vector2(1060f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;

        _shootTimer = new Timer(
          SHOOT_INTERVAL,
          new Timer.TimerHandler(delegate()
            {
                // Angle of 105–255°, second argument 0 or 1 (Random.Range(0, 2) excludes 2), start
                // point jittered by up to 10 units, speed between MINSPEED and MAXSPEED.
                EnemyBullet.Spawn(
                  "BossBulletBasic",
                  UnityEngine.Random.Range(0, 2),
                  180 + UnityEngine.Random.Range(-75f, 75f),
                  _bossSprite.Position + LAUNCH_OFFSET + new Vector2(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10)),
                  UnityEngine.Random.Range(MINSPEED, MAXSPEED)
                );
            })
        );
        _shootTimer.Start();
        _activeTimer = new Timer(
            ACTIVE_TIME,
            new Timer.TimerHandler(_ownerWave.NextPattern)
        );
        _activeTimer.Start();
    }

    protected override void OnStartArrivalOnce() {
        Boss.OnWaveChange += UnspawnCircle;
         _boss.Circle.Spawn(_bossSprite.Position + new Vector2(-20f, 0), new Vector2(412.5f, 412.5f));
    }

    private void UnspawnCircle() {
        _boss.Circle.Unspawn();
        // Unsubscribes itself, so it runs once per subscription.
        Boss.OnWaveChange -= UnspawnCircle;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }
}
