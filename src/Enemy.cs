using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Base of every enemy and boss: caches its sprite and collider, holds health and the spawn
/// invincibility time, and hurts the player on contact. Subclasses add themselves to
/// ActiveEnemies when they really enter play, never in Awake, so pool templates stay out of it.
/// </summary>
public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Enemies currently in play, for targeting and area damage.
    /// </summary>
    public static List<Enemy> ActiveEnemies = new List<Enemy>();

    protected GameObject _go;
    protected SpriteControllerTK2D _sprite;
    protected AFCollider _colliderz;

    // Serialized so pool copies instantiated from a configured template keep the values.
    [SerializeField]
    protected int _health;
    [SerializeField]
    protected float _invisibleTime;

    protected bool _isDead;
    protected float _invisibleTimeRemaining;

    #region Properties

    public GameObject GO
    {
        get { return _go; }
    }

    public SpriteControllerTK2D Sprite
    {
        get { return _sprite; }
    }

    public AFCollider AFcollider
    {
        get { return _colliderz; }
    }

    public bool IsDead
    {
        get { return _isDead; }
    }

    /// <summary>
    /// True once the spawn invincibility has run out, while alive.
    /// </summary>
    public bool IsVulnerable
    {
        get { return _invisibleTimeRemaining <= 0f && !_isDead; }
    }

    /// <summary>
    /// Position of the sprite, or of the transform when there is no sprite controller.
    /// </summary>
    public Vector2 Position
    {
        get
        {
            if (_sprite != null)
            {
                return _sprite.Position;
            }
            return (Vector2)transform.position;
        }
    }

    public Vector2 Size
    {
        get { return _sprite.Size; }
    }

    public int Health
    {
        get { return _health; }
        set { _health = value; }
    }

    /// <summary>
    /// Seconds of invincibility after each spawn.
    /// </summary>
    public float InvisibleTime
    {
        get { return _invisibleTime; }
        set { _invisibleTime = value; }
    }

    #endregion

    #region MonoBehaviour Overrides

    protected virtual void Awake()
    {
        _go = gameObject;
        _sprite = GetComponent<SpriteControllerTK2D>();
        _colliderz = GetComponentInChildren<AFCollider>();

        if (_colliderz != null)
        {
            _colliderz.Owner = this;
            _colliderz.onEnter = collide;
        }

        TimeManager.RegisterPausedComponent(this);
        // Read from the object, not the sprite controller, which may not have woken yet.
        TimeManager.RegisterPausedAnimation(GetComponent<tk2dSpriteAnimator>());
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Counts the invincibility down with game time, so it slows and pauses with play.
    /// </summary>
    protected virtual void Update()
    {
        if (_invisibleTimeRemaining > 0f)
        {
            _invisibleTimeRemaining -= Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
        }
    }

    #endregion

    #region Handling

    /// <summary>
    /// Each kind of enemy takes damage its own way (Boss, Minion, Boss31Entity, Boss32Claw).
    /// </summary>
    public virtual void Damaged(int amount)
    {
    }

    public virtual int GetHealth()
    {
        return _health;
    }

    /// <summary>
    /// Fits the box collider to the sprite bounds, a bit smaller than the art like the bullets'
    /// hit boxes, so near misses don't count.
    /// </summary>
    public void AdjustCollider()
    {
        if (_colliderz == null || _sprite == null || _sprite.Sprite == null)
        {
            return;
        }

        BoxCollider box = _colliderz.Coll as BoxCollider;
        if (box == null)
        {
            return;
        }

        Bounds bounds = _sprite.Sprite.GetBounds();
        box.size = new Vector3(bounds.size.x * 0.67f, bounds.size.y * 0.55f, box.size.z);
    }

    /// <summary>
    /// Contact with the player costs the player a hit.
    /// </summary>
    protected virtual void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
    {
        if (collisionObject != null && collisionObject.tag == "Player")
        {
            Player.Hit();
        }
    }

    #endregion
}
