/*
 * A pooled bullet is launched upward with a chosen sprite frame and speed, then pulled down by
 * constant gravity along an arc. It unspawns once it leaves a rect extending 500 units beyond the
 * origin. While vortexed, base behaviour takes over.
 */
using UnityEngine;

public class Boss32Bullet12 : EnemyBullet 
{
    const float GRAVITY = 0.5f;

	void Start () 
	{
        _liveBound = new Rect(-500f, -500f, 1560f, 1340f);
	}

    public static Boss32Bullet12 Spawn(int index, Vector2 position, float speed)
    {
        Boss32Bullet12 bullet = RGPoolManager.Spawn("Boss32Bullet12") as Boss32Bullet12;
        bullet.Position = position;
        bullet.Sprite.Sprite.spriteId = index;
        bullet.Direction = Vector2.up;
        bullet.Speed = speed;
        AdjustColliderSize(bullet);

        return bullet;
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();
    }

    protected override void Update()
    {
        if (!_vortexed)
        {
            float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
            // Gravity bends the direction vector itself. Because position adds direction × speed,
            // the effective downward acceleration is 0.5 × speed per second squared.
            m_direction = new Vector2(m_direction.x, m_direction.y - GRAVITY * deltaTime);
            m_sprite.Position += m_direction * m_speed * deltaTime;

            if (!_liveBound.Contains(m_sprite.Position))
            {
                Unspawn();
            }
        }
        else
        {
            base.Update();
        }
    }
}
