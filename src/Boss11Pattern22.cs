/*
 * A boss pattern that waits one second at its position, then fires pairs of Boss11Bullet22 bullets
 * for ACTIVE_TIME before moving the wave to its next pattern. In each pair, one bullet is aimed
 * into the upper-right quarter and one into the lower-right. Both timers are built in Start and
 * advanced only by UpdatePattern.
 */
using System;
using UnityEngine;

public class Boss11Pattern22 : BossWavePattern
{
    private Timer _activeTimer;
    private Timer _shootTimer;

    private float ACTIVE_TIME = 0.5f;
    private float MOVE_SPEED = 10.0f;
    private float BULLET_SPEED = 750.0f;
    private float SHOOT_INTERVAL = 0.1f;

    private float _angleDirection;
    private Vector2 _direction;

    protected override void Awake() {
        base.Awake();
        // Hard fires at speed 750 every 0.1 s; Normal at 500 every 0.15 s; Easy at 300 every 0.25
        // s.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            BULLET_SPEED = 300.0f;
            SHOOT_INTERVAL = 0.25f;
        } else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            BULLET_SPEED = 500.0f;
            SHOOT_INTERVAL = 0.15f;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(1060f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;
        this.StartPatternDelayTime = 1;
        _shootTimer = new Timer(
            SHOOT_INTERVAL,
            new Timer.TimerHandler(delegate()
              {
                  // 0–89°; the second shot uses 270–359°.
                  _angleDirection = 45 + UnityEngine.Random.Range(-45, 45);
                  _direction = new Vector2(Mathf.Cos(_angleDirection * Mathf.Deg2Rad), Mathf.Sin(_angleDirection * Mathf.Deg2Rad));

                  EnemyBullet.Spawn(
                    "Boss11Bullet22",
                    50,
                    _direction,
                    _angleDirection,
                    _bossSprite.Position,
                    BULLET_SPEED
                  );

                  _angleDirection = 315 + UnityEngine.Random.Range(-45, 45);
                  _direction = new Vector2(Mathf.Cos(_angleDirection * Mathf.Deg2Rad), Mathf.Sin(_angleDirection * Mathf.Deg2Rad));
                  EnemyBullet.Spawn(
                    "Boss11Bullet22",
                    54,
                    _direction,
                    _angleDirection,
                    _bossSprite.Position,
                    BULLET_SPEED
                  );
              })
        );
        _shootTimer.Start();

        // Counts only pattern updates, so the one-second delay before firing doesn't count toward
        // ACTIVE_TIME.
        _activeTimer = new Timer(
            ACTIVE_TIME,
            new Timer.TimerHandler(_ownerWave.NextPattern)
        );
        _activeTimer.Start();
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }
}
