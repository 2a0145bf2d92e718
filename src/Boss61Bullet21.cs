/*
 * Drives an aimed boss bullet that slows from its spawn speed to a stop, then, once a player
 * exists, turns toward the player and travels at a fixed lower speed. Fade lets the spawning
 * pattern retire it early.
 */
using UnityEngine;

public class Boss61Bullet21 : EnemyBullet
{
    private const float SLOW_RATE = 75;
    private const float AIM_SPEED = 75;

    private bool _slowing;
    private bool _fading;

    private void Start()
    {
        // This runs once per component, while OnCreateObject runs on every spawn, so the depth
        // shift is applied only once.
        m_sprite.Depth--;
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();
        // These are reset on every spawn so that a reused bullet decelerates again and is fully
        // visible and collidable.
        _slowing = true;

        m_sprite.Alpha = 1;
        _fading = false;
        _colliderz.Coll.enabled = true;
    }

    public void Fade()
    {
        _fading = true;
        _colliderz.Coll.enabled = false;
    }

    protected override void Update()
    {
        if (_vortexed == false)
        {
            float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

            // Alpha drops by 2 per second, so starting from 1 the bullet unspawns about half a
            // second after Fade. It keeps moving during the fade.
            if (_fading)
            {
                if (m_sprite.Alpha > 0)
                    m_sprite.Alpha -= deltaTime * 2;
                else
                    Unspawn();
            }

            if (_slowing)
            {
                m_speed -= SLOW_RATE * deltaTime;

                // A bullet spawned at 300, as Boss61Pattern21 does, reaches zero after 4 seconds
                // (300 / 75). With no player, the speed resets to 75 and _slowing stays true, so
                // deceleration repeats until a player is found.
                if (m_speed <= 0)
                {
                    m_speed = AIM_SPEED;

                    if (Player.Instance != null)
                    {
                        Vector2 dir = Player.Position - m_sprite.Position;
                        dir.Normalize();
                        m_direction = dir;
                        m_sprite.Sprite.spriteId = 18;
                        m_sprite.Rotation = (Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg + 180);
                        _slowing = false;
                    }
                }
            }

            m_sprite.Position += m_direction * m_speed * deltaTime;

            if (!_liveBound.Contains(m_sprite.Position))
            {
                Unspawn();
            }
        }
        else
        {
            // While vortexed, movement is left entirely to the base class.
            base.Update();
        }
    }
}
