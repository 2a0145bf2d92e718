/*
 * Boss bullet that flies straight while growing from 1 to 300 units at 900 units/s, which takes
 * about a third of a second. It unspawns once it leaves a live area padded 200 units around a
 * 960×640 field.
 */
using UnityEngine;

public class Boss62Bullet21 : EnemyBullet {
	
	private void Start() {
        _vortexable = false;
        m_sprite.Depth += 1;
        _liveBound = new Rect(-200f, -200f, 1920f / 2f + 400f, 1280f / 2f + 400f);
    }

    protected override void OnCreateObject() {
        base.OnCreateObject();
        m_sprite.Size = Vector2.one;
    }

    protected override void Update() {
        float dt = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (m_sprite.Size.x < 300f) {
            m_sprite.Size += new Vector2(300f, 300f) * 3f * dt;
        }

        m_sprite.Position += m_direction * m_speed * dt;
        if (!_liveBound.Contains(m_sprite.Position)) {
            Unspawn();
        }
    }
}
