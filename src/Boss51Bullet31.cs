/*
 * Pooled enemy bullet that spirals inward toward a fixed point. Spawn records the bullet's
 * distance from that point and its starting angle. Each frame Update shrinks that radius at a
 * constant rate and turns the angle clockwise or counter-clockwise, placing the sprite on the
 * resulting circle. The bullet unspawns once the radius drops under 10, and while vortexed the
 * base bullet movement takes over.
 */
using UnityEngine;

public class Boss51Bullet31 : EnemyBullet
{
    private bool _cw;
    private float _angle;
    private float _rotateSpeed;
    private float _radius;

    /// <summary>
    /// Fixed point the bullet orbits and closes in on; Spawn measures the starting radius from
    /// here.
    /// </summary>
    private Vector2 CENTER = new Vector2(480, 320);
    /// <summary>
    /// Radius shrink per scaled second; e.g. a bullet spawned 200 away reaches the 10 cutoff after
    /// (200 - 10) / 50 = 3.8 seconds at multiplier 1.
    /// </summary>
    private float TO_CENTER_SPEED = 50f;

    public static Boss51Bullet31 Spawn(int index, Vector2 position, float rotation, float rotateSpeed, bool cw)
    {
        Boss51Bullet31 ret = RGPoolManager.Spawn("Boss51Bullet31") as Boss51Bullet31;
        ret.Position = position;
        ret.Sprite.Sprite.spriteId = index;
        // Direction and speed are zeroed because Update computes position from angle and radius
        // rather than from base movement.
        ret.Direction = Vector2.zero;
        ret.Speed = 0f;

        ret._cw = cw;
        ret._angle = rotation;
        ret._rotateSpeed = rotateSpeed;
        ret._radius = Vector2.Distance(ret.CENTER, position);

        EnemyBullet.AdjustColliderSize(ret);

        return ret;
    }

    void Start()
    {
        _liveBound = new Rect(-500, -500, 1460, 1390);
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();
    }

    protected override void Update()
    {
        if(!_vortexed)
        {
            float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
            _radius -= TO_CENTER_SPEED * deltaTime;

            if(!_cw)
            {
                _angle += _rotateSpeed * deltaTime;
                // Wrapping keeps the angle in 0-360 in either turning direction.
                if(_angle >= 360f)
                {
                    _angle -= 360f;
                }
            }
            else
            {
                _angle -= _rotateSpeed * deltaTime;
                if (_angle < 0)
                {
                    _angle += 360f;
                }
            }

            m_sprite.Position = CENTER + 
                new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad)) * _radius;

            if(_radius < 10f)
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
