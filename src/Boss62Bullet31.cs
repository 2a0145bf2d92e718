/*
 * Large non-destructable boss bullet that flies straight until it comes within 1 unit of any edge
 * of the 960×640 field. It then bursts: it spawns a Boss61Bullet512 and a pair of Boss62Bullet311
 * heading back inward along the axis it hit, and unspawns.
 */
using UnityEngine;

public class Boss62Bullet31 : EnemyBullet {
	
	private void Start() {
        _vortexable = false;
        m_destructable = false;
        m_sprite.Depth -= 1;
        m_sprite.Size *= 2f;
    }

    protected override void OnCreateObject() {
        base.OnCreateObject();
    }

    protected override void Update() {
        float dt = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
        m_sprite.Position += m_direction * m_speed * dt;

        // Edges are tested in the order left, right, bottom, top, so a corner hit only triggers
        // the first matching branch.
        if (m_sprite.Position.x < 1f) {
            EnemyBullet.Spawn("Boss61Bullet512", 7, Vector2.zero, 0f, m_sprite.Position, 0f);
            // The two bullets in the pair share position and direction and differ only in the
            // false/true flag.
            Boss62Bullet311.Spawn(m_sprite.Position, Vector2.right, false);
            Boss62Bullet311.Spawn(m_sprite.Position, Vector2.right, true);
            Unspawn();
        }
        else if (m_sprite.Position.x > 960f-1f) {
            EnemyBullet.Spawn("Boss61Bullet512", 7, Vector2.zero, 0f, m_sprite.Position, 0f);
            Boss62Bullet311.Spawn(m_sprite.Position, -Vector2.right, false);
            Boss62Bullet311.Spawn(m_sprite.Position, -Vector2.right, true);
            Unspawn();
        }
        else if (m_sprite.Position.y < 1f) {
            EnemyBullet.Spawn("Boss61Bullet512", 7, Vector2.zero, 0f, m_sprite.Position, 0f);
            Boss62Bullet311.Spawn(m_sprite.Position, Vector2.up, false);
            Boss62Bullet311.Spawn(m_sprite.Position, Vector2.up, true);
            Unspawn();
        }
        else if (m_sprite.Position.y > 640f-1f) {
            EnemyBullet.Spawn("Boss61Bullet512", 7, Vector2.zero, 0f, m_sprite.Position, 0f);
            Boss62Bullet311.Spawn(m_sprite.Position, -Vector2.up, false);
            Boss62Bullet311.Spawn(m_sprite.Position, -Vector2.up, true);
            Unspawn();
        }
    }
}
