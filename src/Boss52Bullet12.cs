/*
 * A pooled, stationary bullet that runs a timed sequence: it grows to a small size, then to full
 * size while its collider turns on, shakes harder and harder, then shrinks and bursts into a ring
 * of basic bullets before returning to the pool. Two timers, _growTimer and _explodeTimer, trigger
 * the stage changes through the _startGrow and _shrink flags. Update reads those flags every
 * frame. Difficulty sets the burst's bullet speed and count in Awake. OnCreateObject and
 * OnDestroyObject undo each other's sprite changes so the pooled object can be reused.
 */
using UnityEngine;

// Array 52, 1
// Bullet Twelve, 12 structure that shrink and then explode and shoots little bullets
public class Boss52Bullet12 : EnemyBullet
{
    // ini bkin variable biar bisa diganti sesuai difficulty.
    private float BULLET_SPEED = 250.0f;
    private int BULLET_COUNT = 14;

    /// <summary>
    /// Upper limit of the jitter radius. _shakeMagnitude rises 2 units per second, so it reaches 5
    /// about 2.5 s after the big stage starts, and only then does _explodeTimer begin counting.
    /// </summary>
    private const float MAX_SHAKE_MAGNITUDE = 5f;

    // Waktu meledak
    private const float EXPLODE_TIME = 1.5f;

    private Timer _explodeTimer;    // Timer Kapan bakal meledak
    private Timer _growTimer;       // Timer gede lagi, delay dikit biar bullet yg kecil kelar ledakannya
    /// <summary>
    /// Fixed anchor that the jitter is applied around. It is set once in Spawn, and Speed and
    /// Direction are zero, so the bullet stays in place.
    /// </summary>
    private Vector2 _centerPosition;

    //Magnitude shake dr sprite, random + tambah sampe maksimum
    private float _shakeMagnitude;

    private bool _shrink;
    private bool _startGrow;

    protected override void Awake()
    {
        base.Awake();
        // The field initialisers hold the Hard values (250 speed, 14 bullets). Only Easy and
        // Normal overwrite them here.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            BULLET_SPEED = 150.0f;
            BULLET_COUNT = 5;
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_SPEED = 200.0f;
            BULLET_COUNT = 8;
        }
    }

    private void Start () 
	{
        _vortexable = false;
        // Both timers last EXPLODE_TIME, but they advance in different stages. _growTimer ticks
        // only during the small stage, and _explodeTimer only after the shake is at its maximum.
        // The order is: small stage, 1.5 s, big stage, shake ramp, 1.5 s, shrink and burst.
        _explodeTimer = new Timer(EXPLODE_TIME ,delegate()
        {
            _shrink = true;
        });
        _explodeTimer.Start();
        _growTimer = new Timer(EXPLODE_TIME, delegate()
        {
            // OnCreateObject turns the collider off, so the bullet can only hit from the big stage
            // onward.
            _colliderz.Coll.enabled = true;
            _startGrow = true;
        });
        _growTimer.Start();
    }

    public static Boss52Bullet12 Spawn(int index, Vector2 position)
    {
        Boss52Bullet12 newBullet = RGPoolManager.Spawn("Boss52Bullet12") as Boss52Bullet12;
        newBullet.Position = position;
        newBullet.Sprite.Sprite.spriteId = index;
        newBullet.Direction = Vector2.zero;
        newBullet.Speed = 0.0f;
        newBullet._centerPosition = position;
        AdjustColliderSize(newBullet);
        return newBullet;
    }

    // Tiap kali spawn, dia reset stat dulu.
    protected override void OnCreateObject()
    {
        base.OnCreateObject();
        // Depth drops by 3 here and rises by 3 in OnDestroyObject, so a spawn and unspawn pair
        // leaves the pooled sprite's depth unchanged. Size likewise starts at 1 and is put back to
        // 150.
        m_sprite.Depth -= 3;
        m_sprite.Size = new Vector2(1,1);
        _startGrow = false;
        _shrink = false;
        _colliderz.Coll.enabled = false;
        _shakeMagnitude = 0f;
    }
    
    protected override void OnDestroyObject()
    {
        base.OnDestroyObject();
        m_sprite.Depth += 3;
        m_sprite.Size = new Vector2(150, 150);
    }

    protected override void Update ()
    {
        float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (!_shrink)
        {
            if (!_startGrow)
            {
                // In the small stage the sprite grows 50 units per second toward 25. Starting from
                // 1, that takes about 0.48 s. The check comes before the add, so the last step can
                // overshoot slightly.
                if (m_sprite.Size.x < 25)
                {
                    m_sprite.Size += new Vector2(25, 25) * deltaTime * 2.0f;
                }
                _growTimer.Update(deltaTime);
            } 
            else 
            {
                // The big stage grows 300 units per second, so going from 25 to 150 takes roughly
                // 0.42 s.
                if (m_sprite.Size.x < 150)
                {
                    m_sprite.Size += new Vector2(150, 150) * deltaTime * 2.0f;
                }
            }
        }
        else
        {
            if (m_sprite.Size.x > 10)
            {
                m_sprite.Size -= new Vector2(150, 150) * deltaTime * 2.0f;
            }
            else
            {
                int startAngle = Random.Range(0, 360);
                float angle = 0;
                for (int i = 0; i < BULLET_COUNT; ++i)
                {
                    // i*360/BULLET_COUNT uses integer division, so the spacing is truncated. With
                    // 14 bullets the offsets are 0, 25, 51, 77 and so on, all shifted by the
                    // random start angle.
                    angle = (i*360 / BULLET_COUNT) + startAngle;
                    EnemyBullet.Spawn
                        ("BossBulletBasic", 64, new Vector2(Mathf.Cos(angle* Mathf.Deg2Rad), Mathf.Sin(angle* Mathf.Deg2Rad)), angle, m_sprite.Position, BULLET_SPEED);
                }
                Unspawn();
            }
        }

        // Once _startGrow is set, this block also runs during the shrink, so the jitter keeps
        // going until the burst.
        if (_startGrow)
        {
            if (_shakeMagnitude < MAX_SHAKE_MAGNITUDE)
            {
                _shakeMagnitude += deltaTime*2.0f;
            }
            else
            {
                _explodeTimer.Update(deltaTime);
            }
        }
        // The position is rebuilt from the fixed center each frame instead of being added to, so
        // the jitter cannot drift. With a magnitude of 0 the sprite sits exactly on the center.
        m_sprite.Position = _centerPosition + new Vector2(Random.Range(-_shakeMagnitude, _shakeMagnitude), Random.Range(-_shakeMagnitude, _shakeMagnitude));
    }
}
