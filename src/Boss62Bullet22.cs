/*
 * Non-destructable boss bullet that flies straight, sprays a dense trail of basic bullets behind
 * it and fires short purple lasers sideways, alternating left and right. The owning
 * Boss62Pattern22 must be assigned through Pattern before the first laser tick, because the laser
 * timer takes its lasers from it.
 */
using UnityEngine;

public class Boss62Bullet22 : EnemyBullet {
    private Boss62Pattern22 _pattern;
    private Timer _trailTimer;
    private Timer _laserTimer;
    private float _trailAngle;
    private bool _flip;

    /// <summary>
    /// These are the hardest settings; Awake slows both timers on Easy and Normal.
    /// </summary>
    private float TRAIL_INTERVAL = 0.01f;
    private float LASER_INTERVAL = 0.15f;

    public Boss62Pattern22 Pattern {
        get { return _pattern; }
        set { _pattern = value; }
    }

    protected override void Awake() {
        base.Awake();
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            TRAIL_INTERVAL = 0.35f;
            LASER_INTERVAL = 0.75f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            TRAIL_INTERVAL = 0.05f;
            LASER_INTERVAL = 0.3f;
        }
    }

    private void Start() {
        m_destructable = false;
        _vortexable = false;
        m_sprite.Depth -= 1;
        _trailTimer = new Timer(TRAIL_INTERVAL, () => {
            // Trail bullets use variant 3, with ±60° spread and a random integer speed from 100 to
            // 199.
            EnemyBullet.Spawn("BossBulletBasic", 3, _trailAngle + Random.Range(-60, 60), m_sprite.Position + new Vector2(Random.Range(-15, 15), Random.Range(-15, 15)), Random.Range(100, 200));
        });
        _trailTimer.Start();
        _laserTimer = new Timer(LASER_INTERVAL, () => {
            BossBasicLaser laser = _pattern.GetLaser();
            float angle;
            // _trailAngle points backward, so ±90° from it is perpendicular to the flight path;
            // _flip swaps sides on each shot, with ±15° jitter.
            if (_flip) {
                angle = _trailAngle + 90f + Random.Range(-15, 15);
            }
            else {
                angle = _trailAngle - 90f + Random.Range(-15, 15);
            }
            laser.Spawn(m_sprite.Position, angle, 1111f, 0.25f, LaserColors.Purple, 1f);
            _flip = !_flip;
        });
        _laserTimer.Start();
    }

    protected override void OnCreateObject() {
        base.OnCreateObject();
        m_sprite.Size = Vector2.one;

        // The angle is computed once per creation, so the trail and laser angles follow the launch
        // direction.
        _trailAngle = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg - 180f;
    }

    protected override void Update() {
        float dt = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        _trailTimer.Update(dt);
        _laserTimer.Update(dt);

        if (m_sprite.Size.x < 150f) {
            m_sprite.Size += new Vector2(150f, 150f) * 2f * dt;
        }
        m_sprite.Position += m_direction * m_speed * dt;
        if (!_liveBound.Contains(m_sprite.Position)) {
            Unspawn();
        }
    }
}
