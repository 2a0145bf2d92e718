/*
 * Boss bullet that grows in, brakes to a halt, then re-aims at the player and flies on at a
 * difficulty-dependent speed, leaving small trail bullets behind it. Awake sets the difficulty
 * values that Start needs to build the trail timer. OnCreateObject resets the braking and trail
 * state each time the bullet is created.
 */
using UnityEngine;

public class Boss62Bullet11 : EnemyBullet {
    private const float SLOW_RATE = 1200f;

    private Timer _trailTimer;
    private bool _slowing;
    private int _trailIndex;
    private float _trailAngle;

    private float AIM_SPEED = 500f;
    private float TRAIL_INTERVAL = 0.1f;

    protected override void Awake() {
        base.Awake();
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            TRAIL_INTERVAL = 0.75f;
            AIM_SPEED = 300f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            AIM_SPEED = 400f;
            TRAIL_INTERVAL = 0.25f;
        }
    }

    private void Start() {
        _vortexable = false;
        m_sprite.Depth += 1;
        // Each tick drops one basic bullet behind this one, with ±30° spread, up to 15 units of
        // position jitter and speed 100.
        _trailTimer = new Timer(TRAIL_INTERVAL, () => {
            EnemyBullet.Spawn("BossBulletBasic", _trailIndex, _trailAngle + Random.Range(-30, 30), m_sprite.Position + new Vector2(Random.Range(-15, 15), Random.Range(-15, 15)), 100f);
        });
        _trailTimer.Start();
    }

    protected override void OnCreateObject() {
        base.OnCreateObject();
        _slowing = true;
        m_sprite.Size = Vector2.one;

        // Sprite ids 5 and 8 pick trail variants 0 and 1; any other id keeps the previous
        // _trailIndex.
        if (m_sprite.Sprite.spriteId == 5) {
            _trailIndex = 0;
        }
        else if (m_sprite.Sprite.spriteId == 8) {
            _trailIndex = 1;
        }

        // Subtracting 180° aims the trail backward: flying right (0°) gives -180°.
        _trailAngle = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg - 180f;
    }

    protected override void Update() {
        float dt = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        _trailTimer.Update(dt);

        if (m_sprite.Size.x < 150f) {
            m_sprite.Size += new Vector2(150f, 150f) * 2f * dt;
        }
        
        if (_slowing) {
            m_speed -= SLOW_RATE * dt;
            // For example, a bullet launched at 600 stops after 0.5 s. With no player, the speed
            // is reset but _slowing stays set, so the bullet brakes again and retries the aim.
            if (m_speed <= 0f) {
                m_speed = AIM_SPEED;
                if (Player.Instance != null) {
                    m_direction = Player.Position - m_sprite.Position;
                    m_direction.Normalize();
                    _trailAngle = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg - 180f;
                    _slowing = false;
                }
            }
        }
        
        m_sprite.Position += m_direction * m_speed * dt;
        if (!_liveBound.Contains(m_sprite.Position)) {
            Unspawn();
        }
    }
}
