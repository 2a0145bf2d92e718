/*
 * Keeps a random scatter of objects drifting across a band SpreadHeight tall, each at its own
 * random speed. Start builds a pool from the child sprites plus copies of each, hides them and
 * places InitialObjectCount of them at random points. It then disables the component, which hides
 * those objects until the component is enabled again. While enabled, Update spawns a pool sprite
 * just past the edge at random intervals and moves each object in view by its speed. Objects that
 * have crossed the opposite edge go back to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpreadLayer : MonoBehaviour
{
    public LayerControlEvent[] ActiveWorldEvents;
    public float SpreadHeight = 640;
    public int InitialObjectCount;
    public float MinSpawnTime = 0.5f;
    public float MaxSpawnTime = 1.0f;
    public float MinObjSpeed = 50;
    public float MaxObjSpeed = 100;

    // Per object sprite
    static int MAX_PER_OBJECTS = 2;

    /// <summary>
    /// Pairs a sprite with the speed drawn for it at spawn.
    /// </summary>
    public struct SpreadObject
    {
        public float Speed;
        public SpriteControllerTK2D Sprite;
    }

    private bool _started;
    private bool _flip = false;
    private float _spawnTimeRemaining = 0;
    private List<SpreadObject> _objectsInView;
    private List<SpriteControllerTK2D> _pool;

    // Use this for initialization
    private void Start()
    {
        foreach (LayerControlEvent layerEvent in ActiveWorldEvents)
        {
            WorldControl.AddLayerEvent(this, layerEvent);
        }
        
        _pool = new List<SpriteControllerTK2D>();
        
        int fillCount = MAX_PER_OBJECTS - 1;

        {
            // The child array is taken before any copy exists, so copies are never copied again;
            // three child sprites give a pool of six.
            foreach (SpriteControllerTK2D sprite in this.GetComponentsInChildren<SpriteControllerTK2D>())
            {
                _pool.Add(sprite);
                for (int i = 0; i < fillCount; i++) {
                    GameObject filler = new GameObject();
                    filler.AddComponent<tk2dSprite>();
                    SpriteControllerTK2D filled = filler.AddComponent<SpriteControllerTK2D>();
                    _pool.Add(filled);
                    // The copy shows the same sprite from the same collection and takes the
                    // original's scale, position, depth, alpha and colour.
                    filled.Sprite.SetSprite(sprite.Sprite.Collection, sprite.Sprite.spriteId);

                    filled.name = sprite.name;
                    filled.CachedTransform.parent = this.transform;
                    filled.Scale = sprite.Scale;
                    filled.Position = sprite.Position;
                    filled.Depth = sprite.Depth;
                    filled.Alpha = sprite.Alpha;
                    filled.Colors = sprite.Colors;
                }
            }
        }

        
        foreach (SpriteControllerTK2D sprite in _pool)
        {
            sprite.CachedGameObject.SetActive(false);
        }

        // for negative speed
        if (MinObjSpeed < 0 && MaxObjSpeed < 0) {
            _flip = true;
        }

        _spawnTimeRemaining = Random.Range(MinSpawnTime, MaxSpawnTime);
        _objectsInView = new List<SpreadObject>();
        for (int i = 0; i < InitialObjectCount; ++i)
        {
            // Initial objects get an x from 0 to 959, since the int overload of Random.Range
            // excludes its maximum.
            Spawn(true);
        }

        this.enabled = false;
    }

    private void OnEnable()
    {
        _started = true;

        // Start's enabled = false hides these objects; enabling shows them again.
        if (this._objectsInView != null) {
            foreach (var objInView in this._objectsInView) {
                objInView.Sprite.CachedGameObject.SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
        _started = false;

        if (this._objectsInView != null) {
            foreach (var objInView in this._objectsInView) {
                objInView.Sprite.CachedGameObject.SetActive(false);
            }
        }
    }

    private void Update()
    {
        if (TimeManager.IsGlobalPause) { return; }

        if (_started)
        {
            float dt = Time.deltaTime;
            _spawnTimeRemaining -= dt * WorldControl.WorldSpeed() * TimeManager.GlobalSpeedMultiplier;

            if (_spawnTimeRemaining <= 0)
            {
                Spawn(false);
                _spawnTimeRemaining = Random.Range(MinSpawnTime, MaxSpawnTime);
            }

            for (int i = _objectsInView.Count - 1; i >= 0; --i)
            {
                SpreadObject objInView = _objectsInView[i];
                SpriteControllerTK2D sprite = objInView.Sprite;
                float objectSpeed = objInView.Speed;

                sprite.Position = new Vector2(
                    sprite.Position.x - objectSpeed * dt * WorldControl.WorldSpeed() * TimeManager.GlobalSpeedMultiplier,
                    sprite.Position.y);

                // Right-to-left objects leave at x at or below minus width minus 5; flipped
                // objects leave at 965 plus width.
                if((!_flip && sprite.Position.x <= -sprite.Sprite.GetUntrimmedBounds().size.x - 5) ||
                    (_flip && sprite.Position.x >= 965 + sprite.Sprite.GetUntrimmedBounds().size.x))
                {
                    sprite.CachedGameObject.SetActive(false);
                    
                    _objectsInView.Remove(objInView);
                    _pool.Add(sprite);
                }
            }
        }
    }
        
    private void Spawn(bool initialize)
    {
        if (_pool.Count < 1) {
            return;
        }

        // Any pooled sprite may be picked, so originals and copies come out in no fixed order.
        SpriteControllerTK2D sprite = _pool[Random.Range(0, _pool.Count)];
        
        sprite.CachedGameObject.SetActive(true);

        _pool.Remove(sprite);

        if(initialize)
        {
            sprite.Position = new Vector2(Random.Range(0, 960), Random.Range(-SpreadHeight / 2, SpreadHeight / 2));
        }
        else
        {
            // New objects start just beyond the edge they enter from: a 100-wide sprite starts at
            // x 1015, or -55 when flipped.
            float x = _flip ? -sprite.Sprite.GetUntrimmedBounds().size.x / 2 - 5 : 960 + sprite.Sprite.GetUntrimmedBounds().size.x / 2 + 5;
            sprite.Position = new Vector2(x, Random.Range(-SpreadHeight / 2, SpreadHeight / 2));
        }

        SpreadObject obj = new SpreadObject();
        obj.Sprite = sprite;
        // The float overload of Random.Range includes both bounds.
        obj.Speed = Random.Range(MinObjSpeed, MaxObjSpeed);

        _objectsInView.Add(obj);
    }
}
