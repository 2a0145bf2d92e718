/*
 * A pooled, indestructible bullet that orbits a given center in a chosen direction while drifting
 * slowly outward. It fires basic bullets on a timer, but only while inside its live bounds. Each
 * frame, Update blends a tangent-plus-outward steering vector into the direction and sets the
 * sprite rotation from it. It then calls base.Update last.
 */
using UnityEngine;

// Array52, 3, 1
// Bullet diputer dan nembak basic bullet
public class Boss52Bullet31 : EnemyBullet
{
    private float SHOOT_INTERVAL = 0.25f;       // Tiap brp sec nembak
    private float SPEED = 200f;                 // Speed
    private float OUT_FORCE = 0.25f;            // Ke luar force
    private float FORCE = 100;                  // Putar Force

    // Perhitungan
    private Vector2 _center;        // Avg center nya
    /// <summary>
    /// Chosen in Spawn. True picks the tangent rotated -90 degrees from the vector toward the
    /// center.
    /// </summary>
    private bool _cw;               // Clock Wise
    private Vector2 _normalVector;  // Vector normal ke center
    private Vector2 _forceVector;   // Vector direction
    private Vector2 _centripetal;   // Vector Ke luar sprite

    // Tembak
    private Timer _shootTimer;

    // Spawn
    public static Boss52Bullet31 Spawn(Vector2 center, Vector2 position, Vector2 direction, bool cw)
    {
        Boss52Bullet31 newBullet = RGPoolManager.Spawn("Boss52Bullet31") as Boss52Bullet31;
        newBullet.Position = position;
        newBullet.Sprite.Sprite.spriteId = 23;
        newBullet.Direction = direction;
        newBullet.Speed = newBullet.SPEED;
        newBullet._cw = cw;
        newBullet._center = center;
        AdjustColliderSize(newBullet);
        return newBullet;
    }

    protected override void Awake()
    {
        base.Awake();
        // Normal slows the fire rate to one shot every 0.5 s. Easy and Hard keep 0.25 s.
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.5f;
        }
    }

    private void Start () 
	{
        _vortexable = false;
        m_destructable = false;

        // The bounds are widened so the timer keeps firing while the bullet is slightly outside
        // the view. Firing stops outside this rect.
        _liveBound = new Rect(-100, -250, 1250, 1200);

        m_sprite.Depth -= 1;

        // Each shot is a basic bullet with frame 63 at speed 100, fired from the current sprite
        // position using the current sprite rotation.
        _shootTimer = new Timer(SHOOT_INTERVAL, delegate ()
        {
            EnemyBullet.Spawn
                        ("BossBulletBasic", 63, m_sprite.Rotation, m_sprite.Position, 100f);
        });
        _shootTimer.Start();
    }

    protected override void OnCreateObject() 
    {
        base.OnCreateObject();
    }

    // Update aja
    protected override void Update() 
    {
        float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        // The unit vector from the bullet toward the center. It is recomputed every frame, so the
        // orbit follows _center as it moves along.
        _normalVector = _center - m_sprite.Position;
        _normalVector.Normalize();

        if (_cw)
        {
            _centripetal = new Vector2(_normalVector.y, -_normalVector.x);
        }
        else
        {
            _centripetal = new Vector2(-_normalVector.y, _normalVector.x);
        }
        
        // Adds a quarter-length push away from the center to the tangent, so the path spirals
        // outward instead of closing into a circle.
        _centripetal += (-_normalVector * OUT_FORCE);
        // Scaling by FORCE (100) makes the steering dominate within a few frames. Normalising
        // afterwards keeps the direction at unit length, so speed stays at SPEED.
        m_direction += _centripetal * deltaTime * FORCE;
        m_direction.Normalize();

        // The extra 180 degrees faces the sprite opposite to its travel direction. The fired
        // bullets use this rotation.
        m_sprite.Rotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg + 180;
        if (_liveBound.Contains(m_sprite.Position))
        {
            _shootTimer.Update(deltaTime);
        }

        // base.Update runs after the direction has been steered for this frame.
        base.Update();
    }
}
