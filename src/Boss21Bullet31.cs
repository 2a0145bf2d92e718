/*
 * Moves a bullet along a ballistic arc. While it is not vortexed, it bends its own direction
 * downward by _gravity each second, keeps its sprite pointed along the path, and unspawns after
 * leaving _liveBound; vortexed motion is left to the base Update.
 */
using UnityEngine;

public class Boss21Bullet31 : EnemyBullet
{
    private float _gravity;

    private void Start()
    {
        // Bounds span x from -100 to 1060 and y from -100 to 1040.
        _liveBound = new Rect(-100f, -100f, 1160f, 1140f);
    }

    public static Boss21Bullet31 Spawn(int bulletFrame, Vector2 direction, float angleDirection, Vector2 position, float speed, float gravity)
    {
        Boss21Bullet31 B = EnemyBullet.Spawn("Boss21Bullet31", bulletFrame, direction, angleDirection, position, speed) as Boss21Bullet31;
        B._gravity = gravity;
        return B;
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();
        m_sprite.Rotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg + 180f;
    }

    protected override void Update()
    {
        float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (!_vortexed)
        {
            // Direction is not renormalised, so gravity changes both the heading and the effective
            // speed.
            m_direction = new Vector2(m_direction.x, m_direction.y - _gravity * deltaTime);
            m_sprite.Rotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg + 180f;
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
