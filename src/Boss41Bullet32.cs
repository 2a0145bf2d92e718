/*
 * A pooled falling drop that Spawn sets up heading straight down. Each update replaces its
 * horizontal direction with the pattern's wind value and lets gravity bend its vertical component
 * downward. When it falls below y -10, it bursts into two small bullets if it landed between x 0
 * and 960, then unspawns. While vortexed, the base bullet update takes over instead.
 */
using UnityEngine;

public class Boss41Bullet32 : EnemyBullet
{
    const float GRAVITY = 2.0f;
    const int SPLASH_COUNT = 2;
    Boss41Pattern32 _pattern;

    public static Boss41Bullet32 Spawn(Vector2 position, Boss41Pattern32 pattern)
    {
        Boss41Bullet32 bullet = RGPoolManager.Spawn("Boss41Bullet32") as Boss41Bullet32;
        bullet.Position = position;
        bullet.Sprite.Sprite.spriteId = 60;
        bullet.Direction = new Vector2(0, -1);
        bullet.Sprite.Rotation = 90;
        bullet.Speed = 50;
        bullet._pattern = pattern;

        EnemyBullet.AdjustColliderSize(bullet);

        return bullet;
    }

    void Start()
    {
        _liveBound = new Rect(-1500, -100, 1960, 840);
    }

    protected override void OnCreateObject ()
    {
        base.OnCreateObject ();
    }

    protected override void Update()
    {
        if (_vortexed == false)
        {
            float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

            m_direction.x = _pattern.WindDirection;
            // Gravity builds up on the direction vector, not the position, so the fall speeds up
            // over time. With speed 50, after one second direction.y is -1 - 2 = -3, so the drop
            // moves 150 units per second downward.
            m_direction.y -= GRAVITY * deltaTime;

            // Adds 180 degrees to the heading angle. Straight down (0,-1) gives -90 + 180 = 90,
            // which matches the rotation set in Spawn.
            m_sprite.Rotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg + 180;
            m_sprite.Position += m_direction * m_speed * deltaTime;

            if (m_sprite.Position.y < -10)
            {
                if (m_sprite.Position.x > 0 && m_sprite.Position.x < 960)
                {
                    for (int i = 0; i < SPLASH_COUNT; ++i)
                    {
                        Boss21Bullet31.Spawn(60, new Vector2(Random.Range(-3f, 3f), Random.Range(5f, 0.5f)), 0, m_sprite.Position, Random.Range(50, 100), 5);
                    }
                }

                Unspawn();
            }
        }
        else
            base.Update();
    }
}
