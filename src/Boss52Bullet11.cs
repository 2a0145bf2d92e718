/*
 * Pooled bullet that moves along y at its spawn speed while swaying sideways on a sine wave around
 * its spawn x. Each frame it turns its sprite from the offset since the last frame. It unspawns
 * above y 650, and while vortexed the base movement is used instead.
 */
using UnityEngine;

public class Boss52Bullet11 : EnemyBullet 
{
    float _xPosition;
    float _angleSpeed;
    float _angle;
    float _amplitude;

    Vector2 _lastPosition;

    public static Boss52Bullet11 Spawn(Vector2 position, float speed)
    {
        Boss52Bullet11 ret = RGPoolManager.Spawn("Boss52Bullet11") as Boss52Bullet11;
        ret.Position = position;
        ret.Sprite.Sprite.spriteId = 63;
        ret.Direction = new Vector2(0, -1f);
        ret.Sprite.Rotation = 270;
        ret.Speed = speed;
        ret._lastPosition = position;
        ret._xPosition = position.x;

        EnemyBullet.AdjustColliderSize(ret);

        return ret;
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();
        // Sway rate and width are drawn here rather than in Spawn, so Spawn leaves them unchanged.
        _angleSpeed = UnityEngine.Random.Range(60, 135);
        _amplitude = UnityEngine.Random.Range(10, 20);
    }

    #region Update Methods
    protected override void Update()
    {
        if (!_vortexed)
        {
            float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

            _angle += _angleSpeed * deltaTime;

            if (_angle > 360f)
            {
                _angle -= 360f;
            }

            // x is spawn x plus sin(angle) * amplitude, so with amplitude 15 the bullet stays
            // within 15 of its spawn x; y grows by speed times scaled delta.
            m_sprite.Position = new Vector2(_xPosition + (Mathf.Sin(_angle * Mathf.Deg2Rad) * _amplitude), m_sprite.Position.y + m_speed * deltaTime);

            Vector2 diff = m_sprite.Position - _lastPosition;

            m_sprite.Rotation = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg + 180;

            // The stored position feeds next frame's heading.
            _lastPosition = m_sprite.Position;

            if (m_sprite.Position.y > 650)
            {
                Unspawn();
            }
        }
        else
        {
            base.Update();
        }
    }
    #endregion
}
