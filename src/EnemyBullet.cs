/*
 * Pooled enemy bullets: the static Spawn methods take an instance from RGPoolManager and set its
 * heading, speed, position, sprite frame and collider size. The pool's spawn and unspawn callbacks
 * add and remove the bullet in a static list of active bullets, which ClearBullets walks to remove
 * them in bulk. Each frame, Update moves the bullet along its direction and returns it to the pool
 * once it leaves its live bounds. Touching the player calls Player.Hit and, for destructable
 * bullets, returns the bullet as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    
    /// <summary>
    /// Kept by OnCreateObject and OnDestroyObject; it can hold destroyed or inactive entries, which
    /// ClearBullets prunes.
    /// </summary>
    private static List<EnemyBullet> ActiveBullets = new List<EnemyBullet> ();
    
    public static EnemyBullet Spawn (string bulletName, int bulletFrame, Vector2 direction, float angleDirection, Vector2 position, float speed) 
    {
        EnemyBullet bul = RGPoolManager.Spawn (bulletName) as EnemyBullet;
        // Here the direction vector sets the movement, while angleDirection only sets the sprite's
        // rotation.
        bul.Direction = direction;
        bul.Speed = speed;
        bul.Position = position;
        bul.m_sprite.Rotation = angleDirection + 180;
        bul.m_sprite.Sprite.spriteId = bulletFrame;
        
        EnemyBullet.AdjustColliderSize(bul);
        
        return bul;
    }
    
    public static EnemyBullet Spawn (string bulletName, int bulletFrame, float angleDirection, Vector2 position, float speed) 
    {
        EnemyBullet bul = RGPoolManager.Spawn (bulletName) as EnemyBullet;
        bul.AngleDirection = angleDirection;
        bul.Speed = speed;
        bul.Position = position;
        bul.m_sprite.Rotation = angleDirection + 180;
        bul.m_sprite.Sprite.spriteId = bulletFrame;
        
        EnemyBullet.AdjustColliderSize(bul);
        
        return bul;
    }
    
    public static void AdjustColliderSize (EnemyBullet bul)
    {
        BoxCollider collider = bul._colliderz.Coll as BoxCollider;
        // The box is 67% of the sprite's width and 55% of its height; a 30 by 20 sprite gets a
        // 20.1 by 11 box.
        collider.size = new Vector3 (bul.m_sprite.Sprite.GetBounds().size.x * 0.67f, bul.m_sprite.Sprite.GetBounds().size.y * 0.55f, collider.size.z);
    }
    
    public static void ClearBullets (bool clearDestructable) 
    {
        for (int i = ActiveBullets.Count - 1; i >= 0; i--)
        {
            EnemyBullet bul = ActiveBullets[i];
            
            // Entries that were destroyed or are no longer showing are dropped without being
            // unspawned.
            if (bul == null || bul.Sprite.CachedGameObject == null || !bul.Sprite.CachedGameObject.activeInHierarchy)
            {
                ActiveBullets.RemoveAt(i);
                continue;
            }
            
            // With clearDestructable false, only bullets marked destructable are removed; the rest
            // stay active and in the list, for the next clear.
            if (clearDestructable)
                bul.Unspawn();
            else if(bul.m_destructable)
                bul.Unspawn();
        }
    }
    
    protected AFCollider _colliderz;
    public AFCollider Colliderz { get { return _colliderz; } }
    
    protected RGPooledObject m_pooler;
    protected SpriteControllerTK2D m_sprite;
    protected Renderer m_renderer;
    
    /// <summary>
    /// Destructable bullets vanish on contact and on a partial clear; the others survive both.
    /// </summary>
    protected bool m_destructable = true;
    
    public SpriteControllerTK2D Sprite
    {
        get { return m_sprite; }
        set { m_sprite = value; }
    }
    protected GameObject _go;
    public GameObject GO
    {
        get { return _go; }
        set { _go = value; }
    }
    
    protected bool _vortexable = true;
    protected bool _vortexed = false;
    protected bool _timeBulleted = true;
    
    public bool Vortexable
    {
        get { return _vortexable; }
        set { _vortexable = value; }
    }
    
    public bool Vortexed
    {
        get { return _vortexed; }
        set { _vortexed = value; }
    }
    
    public bool TimeBulleted
    {
        get { return _timeBulleted; }
        set { _timeBulleted = value; }
    }
    
    /// <summary>
    /// Movement per second is m_direction times this value, so it equals Speed only for a
    /// unit-length direction.
    /// </summary>
    protected float m_speed = 250;
    public float Speed
    {
        get { return m_speed; }
        set { m_speed = value; }
    }
    
    protected Vector2 m_direction = Vector2.zero;
    public Vector2 Direction
    {   
        get { return m_direction; }
        set { m_direction = value; }
    }
    
    protected Rect _liveBound;
    public Rect LiveBound 
    {
        get { return _liveBound; }
        set { _liveBound = value; }
    }
    
    public float AngleDirection
    {
        // Converts degrees to a unit vector: 90 gives (0, 1) and 180 gives (-1, 0).
        set { m_direction =  new Vector2 (Mathf.Cos(value * Mathf.Deg2Rad), Mathf.Sin(value * Mathf.Deg2Rad)); }
    }
    
    public Vector2 Position
    {
        get { return m_sprite.Position; }
        set { m_sprite.Position = value; }
    }
    
    private BulletDelegate _onDestroy;
    public BulletDelegate OnDestroy 
    { 
        get { return _onDestroy; }
        set { _onDestroy = value; }
    }
    
    protected virtual void Awake()
    {
        m_renderer = renderer;
        _go = gameObject;
        m_pooler = RGPoolManager.RegisterPoolObject(this);
        m_pooler.OnSpawnObject = OnCreateObject;
        m_pooler.OnUnspawnObject = OnDestroyObject;
        
        m_sprite = GetComponent<SpriteControllerTK2D>();
        _colliderz = GetComponentInChildren<AFCollider>();
        _colliderz.Owner = this;
        _colliderz.onEnter = collide;
        // Covers x from -100 to 1060 and y from -100 to 740; leaving it unspawns the bullet.
        _liveBound = new Rect (-100, -100, 1160, 840);
        
        TimeManager.RegisterPausedComponent(this);
    }
    
    protected virtual void OnCreateObject()
    {
        ActiveBullets.Add (this);
        _vortexed = false;
    }
    
    protected virtual void OnDestroyObject()
    {
        ActiveBullets.Remove(this);
        
        if(_onDestroy != null)
        {
            _onDestroy(this);
        }
    }
    
    protected virtual void Update ()
    {
        //Update Position
        if (_timeBulleted)
            m_sprite.Position += m_direction * m_speed * Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
        else
            m_sprite.Position += m_direction * m_speed * Time.deltaTime;
        
        
        //Check live bound
        if (!_liveBound.Contains(m_sprite.Position))
        {
            Unspawn();
        }
        
    }
    
    public void Unspawn ()
    {
        RGPoolManager.Unspawn(m_pooler);
    }
    
    private void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
    {
        if (collisionObject.tag == "Player")
        {
            Player.Hit();
        }
        
        // Vortex contacts never remove the bullet; owner is this bullet, as set in Awake.
        if (collisionObject.tag != "Vortex" && (owner as EnemyBullet).m_destructable)
            Unspawn();
    }
    
}
