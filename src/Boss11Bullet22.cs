/*
 * Turns a bullet toward the player at TURN_SPEED until its heading is close enough, then locks
 * onto the exact target direction. The base Update keeps moving it at unchanged speed, so after
 * locking it flies straight.
 */
using UnityEngine;

public class Boss11Bullet22 : EnemyBullet {
    private const float TURN_SPEED = 15f;

    private Vector2 _targetDirection;
    private bool _onAim;

    protected override void OnCreateObject() {
        base.OnCreateObject();

        // Pooled instances are reused, so the lock flag is reset on every spawn.
        _onAim = false;
    }

    protected override void Update() {
        float delta = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if(!_vortexed) {
            if(!_onAim) {
                if(Player.Instance != null) {
                    // If the player is missing, the bullet keeps steering toward the last stored
                    // target direction. That stored value is not reset between spawns.
                    _targetDirection = Player.Position - m_sprite.Position;
                    _targetDirection.Normalize();
                }

                m_direction += _targetDirection * TURN_SPEED * delta;
                m_direction.Normalize();
                m_sprite.Rotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg;

                // Two unit vectors differ by 0.2 in length when about 11.5° apart, since
                // 2·asin(0.1) ≈ 11.5°. Inside that cone the heading snaps straight to the target.
                if((_targetDirection - m_direction).magnitude < 0.2f) {
                    m_direction = _targetDirection;
                    m_sprite.Rotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg;
                    _onAim = true;
                }
            }
        }

        base.Update();
    }
}
