/*
 * Fires a bullet that curves toward the player while it brakes. When its speed reaches zero it
 * points straight at the player and relaunches at AIM_SPEED. It aims only once per spawn, and the
 * base Update then moves it along the new direction. While the bullet is vortexed, all of the
 * steering is skipped.
 */
using UnityEngine;

public class Boss11Bullet12 : EnemyBullet {
    private const float SLOW_RATE = 2000f;
    private const float TURN_SPEED = 5f;

    /// <summary>
    /// Default relaunch speed, used on difficulties other than Easy and Normal; Awake lowers it to
    /// 350 on Easy and 500 on Normal. It is an instance field, so each bullet picks its value when
    /// it is created.
    /// </summary>
    private float AIM_SPEED = 750f;

    private bool _onAim;

    protected override void Awake() {
        base.Awake();

        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            AIM_SPEED = 350f;
        } else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            AIM_SPEED = 500f;
        }
    }

    protected override void OnCreateObject() {
        base.OnCreateObject();

        // Pooled bullets are reused, so the aim flag must be cleared on every spawn; otherwise a
        // recycled bullet would fly straight without steering.
        _onAim = false;
    }

    protected override void Update() {
        float delta = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if(!_vortexed) {
            if(!_onAim) {
                if(Player.Instance != null) {
                    Vector2 targetDirection = Player.Position - m_sprite.Position;
                    targetDirection.Normalize();

                    // Adds a share of the target direction each frame, then renormalises. For
                    // example, at delta 0.016 the pull is 5 × 0.016 = 0.08 of a unit vector, so
                    // the turn is gradual.
                    m_direction += targetDirection * TURN_SPEED * delta;
                    m_direction.Normalize();

                    m_sprite.Rotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg;

                    // Only a bullet with positive speed can reach the relaunch. At SLOW_RATE 2000,
                    // a bullet spawned at speed 400 stops and relaunches after 0.2 s.
                    if(m_speed > 0f) {
                        m_speed -= SLOW_RATE * delta;
                        m_speed = Mathf.Max(0f, m_speed);

                        if(m_speed == 0f) {
                            m_direction = targetDirection;
                            m_sprite.Rotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg;
                            m_speed = AIM_SPEED;
                            _onAim = true;
                        }
                    }
                }
            }
        }

        base.Update();
    }
}
