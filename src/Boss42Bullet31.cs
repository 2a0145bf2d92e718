/*
 * Drives a bullet whose motion follows the state of the Boss42Pattern31 that spawned it. While the
 * pattern freezes, the bullet holds still. While the pattern sucks, the bullet is slowed and
 * steered in a spiral toward the vortex circle, and is removed near its centre. Otherwise it moves
 * through the base EnemyBullet update.
 */
using UnityEngine;


public class Boss42Bullet31 : EnemyBullet
{
    private Boss42Pattern31 _pattern;

    private float IN_FORCE = 0.5f;
    private float FORCE = 10f;

    public Boss42Bullet31()
    {
    }

    private void Start()
    {
        // Live area runs from -100 to 1060 in x and from -100 to 740 in y. Perimeter shots the
        // pattern spawns at -20, 980 or 660 therefore start inside it.
        _liveBound = new UnityEngine.Rect(-100f, -100f, 1160f, 840f);
    }

    public static Boss42Bullet31 Spawn(int index, float angle, UnityEngine.Vector2 position, float speed, Boss42Pattern31 pattern)
    {
        Boss42Bullet31 b = RGPoolManager.Spawn("Boss42Bullet31") as Boss42Bullet31;
        b.Position = position;
        b.Sprite.Sprite.spriteId = index;
        b.AngleDirection = angle;
        b.Sprite.Rotation = angle + 180f;
        b.Speed = speed;
        b._pattern = pattern;
        AdjustColliderSize(b);
        return b;
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();
    }

    protected override void Update()
    {
        float deltaTime = UnityEngine.Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
        if (!_vortexed)
        {
            // Skipping base.Update while frozen keeps the bullet in place.
            if (!_pattern.OnFreeze)
            {
                if (_pattern.OnSuck)
                {
                    m_speed = 100f;

                    UnityEngine.Vector2 normalized = (_pattern.VortexCircle.Position - m_sprite.Position).normalized;
                    // The steering target is the tangent (the inward vector turned 90 degrees)
                    // plus half the inward pull. Adding it at FORCE per second and renormalizing
                    // bends the heading into an inward spiral.
                    UnityEngine.Vector2 a = new UnityEngine.Vector2(-normalized.y, normalized.x);
                    a += normalized * IN_FORCE;
                    m_direction += a * deltaTime * FORCE;
                    m_direction.Normalize();

                    m_sprite.Rotation = UnityEngine.Mathf.Atan2(m_direction.y, m_direction.x) * 57.29578f + 180f;
                    base.Update();
                    // Within 30 units of the vortex centre the bullet counts as swallowed and is
                    // unspawned.
                    if (UnityEngine.Vector2.Distance(_pattern.VortexCircle.Position, m_sprite.Position) < 30f)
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
            return;
        }
        else
        {
            base.Update();
        }
    }
}
