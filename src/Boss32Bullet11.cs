/*
 * A boss projectile moves left along a sine wave around YPos and grows from 10 to 150 units in
 * size. On difficulties other than Easy, it also drops a trail of basic bullets and records them
 * in a list. Once it leaves its live bounds it stops moving. Its aim timer then walks back through
 * that list from newest to oldest, turning each still-active bullet toward the player at a fixed
 * speed, and unspawns the projectile when the count reaches zero. On Easy it drops no trail and
 * unspawns as soon as it leaves bounds. OnCreateObject and OnDestroyObject undo each other's depth
 * and size changes for pooled reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss32Bullet11 : EnemyBullet
{
    const float AIM_INTERVAL = 0.035f;
    const float AIM_SPEED = 350f;

    /// <summary>
    /// Awake raises this to 0.15 on Normal; on Easy the spawn timer is never updated at all.
    /// </summary>
    float BULLET_SPAWN_INTERVAL = 0.05f;
    float ANGLE_SPEED = 360f;
    float AMPLITUDE = 45f;

    public float YPos
    {
        get
        {
            return _yPos;
        }
        set
        {
            _yPos = value;
        }
    }

    float _yPos;

    float _waveAngle;
    Vector2 _lastPosition;

    Timer _bulletSpawnTimer;
    /// <summary>
    /// The list holds trail bullets in spawn order; _bulletCounter stays one past the newest bullet
    /// not yet aimed.
    /// </summary>
    List<EnemyBullet> _bullets;
    Timer _aimTimer;
    int _bulletCounter;

    bool _easy;

    protected override void Awake()
    {
        base.Awake();

        _easy = false;

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            _easy = true;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_SPAWN_INTERVAL = 0.15f;
        }
    }

    void Start()
    {
        _vortexable = false;
        m_destructable = false;

        _bullets = new List<EnemyBullet>();

        // The heading comes from the frame-to-frame movement computed in Update, so each dropped
        // bullet follows the wave's tangent.
        _bulletSpawnTimer = new Timer(BULLET_SPAWN_INTERVAL, delegate 
        {
            float angle = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg;
            _bullets.Add(EnemyBullet.Spawn( "BossBulletBasic", 15, m_direction, angle, m_sprite.Position, 0f));
            _bulletCounter++;
        });
        _bulletSpawnTimer.Start();

        _aimTimer = new Timer(AIM_INTERVAL, delegate
        {
            // The counter is decremented before indexing. With three bullets spawned it starts at
            // 3, so ticks aim indices 2, 1 and 0, and the third tick reaches zero and unspawns. A
            // pooled bullet that is now inactive is skipped but still counted.
            _bulletCounter--;
            EnemyBullet bullet = _bullets[_bulletCounter];
            if (bullet != null && bullet.GO.activeInHierarchy)
            {
                Vector2 direction = Player.Position - bullet.Position;
                direction.Normalize();
                bullet.Direction = direction;
                bullet.Speed = AIM_SPEED;
                bullet.Sprite.Rotation = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            }

            if(_bulletCounter <= 0)
            {
                Unspawn();
            }
        });
        _aimTimer.Start();
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();

        m_sprite.Depth -= 1;
        _bulletCounter = 0;

        // The integer overload excludes the upper bound, giving an amplitude of 45 to 59.
        AMPLITUDE = Random.Range(45, 60);

        m_sprite.Size = new Vector2(10f, 10f);
    }

    protected override void OnDestroyObject()
    {
        base.OnDestroyObject();

        m_sprite.Depth += 1;
        _bullets.Clear();

        m_sprite.Size = new Vector2(150f, 150f);
    }

    protected override void Update()
    {
        float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
        // Outside the live rect the wave motion stops: the projectile stays put while the aim
        // timer (non-Easy) runs.
        if (!_liveBound.Contains(m_sprite.Position))
        {
            if (!_easy)
            {
                _aimTimer.Update(deltaTime);
            }
            else
            {
                Unspawn();
            }

            return;
        }

        if(m_sprite.Size.x < 150f)
        {
            // Size grows by 300 units per second, so from 10 it passes 150 after about 0.47 s. The
            // check comes before the add, so the last frame can overshoot slightly.
            m_sprite.Size += new Vector2(150f, 150f) * deltaTime * 2f;
        }

        _waveAngle += ANGLE_SPEED * deltaTime;
        if(_waveAngle > 360f)
        {
            _waveAngle -= 360f;
        }

        // x slides left at m_speed. y is set absolutely rather than incrementally: _yPos plus a
        // sine offset of up to AMPLITUDE.
        m_sprite.Position = new Vector2(m_sprite.Position.x - m_speed * deltaTime, _yPos + Mathf.Sin(_waveAngle * Mathf.Deg2Rad) * AMPLITUDE);
        // This is the raw displacement over one frame, not normalized. It feeds the trail bullets'
        // direction and angle.
        m_direction = m_sprite.Position - _lastPosition;
        _lastPosition = m_sprite.Position;

        if (!_easy)
        {
            _bulletSpawnTimer.Update(deltaTime);
        }
    }
}
