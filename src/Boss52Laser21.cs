/*
 * A laser variant that can drop a line of basic bullets along its length and has a fast, 0.1 s
 * fade out. ShootBullet places bullets at fixed steps along the beam, all sent off to one side.
 * Deactivation is a two-step state machine: DeactivateLaser thins and fades the beam, then
 * switches to DeactivateOrb. DeactivateOrb shrinks and fades the orb, then deactivates the
 * GameObject.
 */
using UnityEngine;

// Array52, 2, 1
// Laser+Bullet bisa wave 2 lg.
public class Boss52Laser21 : BossBasicLaser
{
    private const float SPAWN_DISTANCE_STEP = 150.0f;   // Jarak spawn bullet
    
    private float BULLET_SPEED = 150;                   // Speed bullet

    private float _spawnDistance;                       // Jarak bullet lg
    private int _bulletFrame;

    // nembak ini
    public void ShootBullet(bool cw)
    {
        // Unit vector along the beam. The normal is the beam rotated by +90 degrees when cw is
        // true, or -90 degrees otherwise.
        Vector2 direction = new Vector2(Mathf.Cos(Rotation * Mathf.Deg2Rad), Mathf.Sin(Rotation * Mathf.Deg2Rad));
        Vector2 normal;
        if (cw)
        {
            normal = new Vector2(Mathf.Cos((Rotation + 90) * Mathf.Deg2Rad), Mathf.Sin((Rotation + 90) * Mathf.Deg2Rad));
        }
        else
        {
            normal = new Vector2(Mathf.Cos((Rotation - 90) * Mathf.Deg2Rad), Mathf.Sin((Rotation - 90) * Mathf.Deg2Rad)); 
        }

        // The normal's angle in degrees, passed as each bullet's rotation so the sprite faces its
        // travel direction.
        float normalVector = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg;
        _spawnDistance = 100 + Random.Range(0, 30);
        // Bullets are placed from 100 to 129 units out, then every 150 units while still within
        // LaserSize.x. For example, with a length of 600 and a start of 110, bullets appear at
        // 110, 260, 410 and 560. A beam shorter than the start distance yields none.
        while (_spawnDistance < LaserSize.x)
        {
            EnemyBullet.Spawn
                        ("BossBulletBasic", 64, normal, normalVector, Position + (direction*_spawnDistance), BULLET_SPEED);
            _spawnDistance += SPAWN_DISTANCE_STEP;
        }

    }
    
    // Ini biar dia deactivate langsung-nya halus
    protected override void OnCreateObject()
    {
        // With 0.1 s durations, each deactivation step finishes in about 0.1 s of the delta passed
        // in.
        _activateDuration = 0.1f;
        _deactivateDuration = 0.1f;
    }

    // Animasi matiin laser
    protected override void DeactivateLaser(float deltaTime)
    {
        if (_easePercentage < 1)
        {
            // Progress advances deltaTime/0.1 per call. The width eases from its current value to
            // 1 with a sine ease-out, while the alpha fades linearly.
            _easePercentage += deltaTime / _deactivateDuration;
            float easePercentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float singleLaserY = MathHelper.Lerp(_currentLaserWidth, 1.0f, easePercentage);
            LaserSize = new Vector2(LaserSize.x, singleLaserY);

            easePercentage = Easing.EaseOut(_easePercentage, EasingType.Linear);
            float singleLaserAlpha = MathHelper.Lerp(1.0f, 0.0f, easePercentage);
            LaserBullet.Alpha = singleLaserAlpha;
        }
        else
        {
            // _easePercentage is reset before switching, because DeactivateOrb reuses it for its
            // own 0 to 1 progress.
            _easePercentage = 0;
            _laserState = new StateMachine(this.DeactivateOrb);
        }
    }

    // Animasi matiin laser orb
    protected override void DeactivateOrb(float deltaTime)
    {
        if (_easePercentage < 1)
        {
            _easePercentage += deltaTime / _deactivateDuration;
            float easePercentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float singleScaleOrb = MathHelper.Lerp(_currentOrbWidth, 0.02f, easePercentage);
            LaserOrb.Scale = new Vector2(singleScaleOrb, singleScaleOrb);

            easePercentage = Easing.EaseOut(_easePercentage, EasingType.Linear);
            float singleLaserAlpha = MathHelper.Lerp(1.0f, 0.0f, easePercentage);

            LaserOrb.Alpha = singleLaserAlpha;
        }
        else
        {
            // Clearing the state stops further deactivation steps. OnDestroyObject then runs
            // before the GameObject is disabled.
            _laserState = null;
            OnDestroyObject();
            m_cachedGameobject.SetActive(false);
        }
    }
}
