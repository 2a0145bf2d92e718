/*
 * Moves an enemy bullet along a curving path. Each frame Update advances a heading angle by a
 * fixed turn rate and rebuilds the unit direction from that angle. It then moves the sprite itself
 * rather than through the base update, and unspawns the bullet once it leaves its live bounds. A
 * vortexed bullet falls back to the base EnemyBullet update instead.
 */
using UnityEngine;


public class Boss42Bullet22 : EnemyBullet
{
    /// <summary>
    /// Turn rate in degrees per second. At 45 a full circle takes 8 s, so a bullet at speed 400
    /// covers a 3200-unit loop, about 509 units in radius.
    /// </summary>
    private const float TURN_FORCE = 45f;
    private bool _turnLeft;
    private float _angle;

    public Boss42Bullet22()
    {
    }

    public static Boss42Bullet22 Spawn(int index, UnityEngine.Vector2 position, float rotation, float speed, bool turnLeft)
    {
        Boss42Bullet22 b = RGPoolManager.Spawn("Boss42Bullet22") as Boss42Bullet22;
        b.Position = position;
        b.Sprite.Sprite.spriteId = index;
        // Direction is zeroed because Update rebuilds it from _angle on every frame.
        b.Direction = UnityEngine.Vector2.zero;
        b.Sprite.Rotation = rotation + 180f;
        b.Speed = speed;
        b._turnLeft = turnLeft;
        // _angle holds the heading in degrees, while the sprite rotation is kept 180 degrees ahead
        // of it, here and in Update.
        b._angle = rotation;
        AdjustColliderSize(b);
        return b;
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();
    }

    protected override void Update()
    {
        if (!_vortexed)
        {
            float num = UnityEngine.Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
            if (!_turnLeft)
            {
                // _angle stays within [0, 360). Whichever way it turns, it wraps once it crosses
                // an end of the range, so it never grows without bound.
                _angle += TURN_FORCE * num;
                if (_angle >= 360f)
                {
                    _angle -= 360f;
                }
            }
            else
            {
                _angle -= TURN_FORCE * num;
                if (_angle < 0f)
                {
                    _angle += 360f;
                }
            }
            m_direction = new UnityEngine.Vector2(UnityEngine.Mathf.Cos(_angle * 0.017453292f),
                UnityEngine.Mathf.Sin(_angle * 0.017453292f));
            m_sprite.Rotation = _angle + 180f;
            m_sprite.Position += m_direction * m_speed * num;
            if (!_liveBound.Contains(m_sprite.Position))
            {
                Unspawn();
                return;
            }
        }
        else
        {
            base.Update();
        }
    }
}
