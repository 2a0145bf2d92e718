/*
 * Slows a fired boss bullet to a stop, holds it briefly, then sends it toward the player and
 * releases a short burst of basic bullets along the same line. Update runs as a one-way sequence
 * gated by _afterShoot and _aimed, which OnCreateObject resets so a reused bullet starts the
 * sequence over.
 */
using UnityEngine;

public class Boss21Bullet21 : EnemyBullet
{
    private const float SLOW_RATE = 2000f;
    private const float AIM_WAIT_TIME = 0.5f;
    private const float BURST_DECAY_RATIO = 0.75f;

    private bool _afterShoot;
    private bool _aimed;
    private float _aimWaitTimeRemaining;

    private float AIM_SPEED = 400f;
    private int BURST_COUNT = 3;
    private float BURST_SPEED = 400f;

    protected override void Awake()
    {
        base.Awake();

        // On Normal the burst drops to two bullets and both speeds fall to 300; other difficulties
        // keep three bullets at 400.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BURST_COUNT = 2;
            BURST_SPEED = 300f;
            AIM_SPEED = 300f;
        }
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();

        _vortexable = false;
        _aimWaitTimeRemaining = AIM_WAIT_TIME;
        _afterShoot = false;
        _aimed = false;
    }

    protected override void Update()
    {
        float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (!_afterShoot && Player.Instance != null)
        {
            // Deceleration runs at SLOW_RATE per second, so a bullet fired at 500 stops after 0.25
            // s. Clamping to exactly zero is what lets the equality test below succeed.
            if (m_speed > 0f)
            {
                m_speed -= SLOW_RATE * deltaTime;
                m_speed = Mathf.Max(0f, m_speed);
            }

            if(m_speed == 0f)
            {
                _afterShoot = true;
                _vortexable = true;
            }
        }
        else if(!_aimed)
        {
            _aimWaitTimeRemaining -= deltaTime;

            if(_aimWaitTimeRemaining <= 0f)
            {
                m_speed = AIM_SPEED;
                _aimed = true;

                Vector2 direction = Player.Position - m_sprite.Position;
                direction.Normalize();
                m_direction = direction;
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                float speed = BURST_SPEED;

                // Each burst bullet is 0.75 times as fast as the one before: 400, 300, 225 by
                // default.
                for (int i = 0; i < BURST_COUNT; ++i)
                {
                    EnemyBullet.Spawn("BossBulletBasic", 17, direction, angle, m_sprite.Position, speed);
                    speed *= BURST_DECAY_RATIO;
                }
            }
        }

        base.Update();
    }
}
