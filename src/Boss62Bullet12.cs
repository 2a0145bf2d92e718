/*
 * Boss bullet that grows in with its collider off, then decelerates at 300 units/s through zero so
 * that it reverses direction. It only starts leaving trail bullets once it is moving backward.
 * Start widens the live area to 300 units beyond a 960×640 field, so reversing bullets are not
 * culled early.
 */
using UnityEngine;

public class Boss62Bullet12 : EnemyBullet {
    private const float ACCEL_RATE = 300f;

    private Timer _trailTimer;
    private bool _slowing;
    private int _trailIndex;
    private float _trailAngle;

    private float TRAIL_INTERVAL = 0.15f;

    protected override void Awake() {
        base.Awake();
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            TRAIL_INTERVAL = 0.75f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            TRAIL_INTERVAL = 0.35f;
        }
    }

    private void Start() {
        _vortexable = false;
        m_sprite.Depth += 1;
        // The live area spans -300..1260 horizontally and -300..940 vertically.
        _liveBound = new Rect(-300f, -300f, 1920f / 2f + 600f, 1280f / 2f + 600f );
        _trailTimer = new Timer(TRAIL_INTERVAL, () => {
            EnemyBullet.Spawn("BossBulletBasic", _trailIndex, _trailAngle + Random.Range(-30, 30), m_sprite.Position + new Vector2(Random.Range(-15, 15), Random.Range(-15, 15)), 100f);
        });
        _trailTimer.Start();
    }

    protected override void OnCreateObject() {
        base.OnCreateObject();
        m_sprite.Size = Vector2.one;
        // Update turns the collider back on once the size reaches 150, so it stays off until the
        // bullet is fully grown.
        _colliderz.Coll.enabled = false;

        if (m_sprite.Sprite.spriteId == 5) {
            _trailIndex = 0;
        }
        else if (m_sprite.Sprite.spriteId == 8) {
            _trailIndex = 1;
        }

        _trailAngle = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg - 180f;
    }

    protected override void Update() {
        float dt = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (m_sprite.Size.x < 150f) {
            m_sprite.Size += new Vector2(150f, 150f) * 2f * dt;
            if (m_sprite.Size.x >= 150f) {
                _colliderz.Coll.enabled = true;
            }
        }
        
        m_speed -= ACCEL_RATE * dt;
        // Negative speed moves the bullet against m_direction; for example, a bullet launched at
        // 300 turns after 1 s and only then starts its trail.
        if (m_speed < 0f) {
            _trailTimer.Update(dt);
        }

        m_sprite.Position += m_direction * m_speed * dt;
        if (!_liveBound.Contains(m_sprite.Position)) {
            Unspawn();
        }
    }
}
