/*
 * Sends the child sprites of a layer across one at a time at random intervals, reusing them from a
 * pool. Start hides all children in a waiting list, draws the first interval and disables the
 * component. While the component is enabled, Update spawns a sprite when the interval runs out and
 * moves the active sprites left. Sprites that have left the area go back to the waiting list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomLayer : MonoBehaviour {

    public LayerControlEvent[] ActiveWorldEvents;
    /// <summary>
    /// Replaced in Start by the layer's speed from WorldControl unless that speed is NO_SPEED.
    /// </summary>
    [HideInInspector]
    public float Speed = 100;
    public float MaxSpawnTime = 2.5f;
    public float MinSpawnTime = 0.5f;

    /// <summary>
    /// Counts down in time scaled by world speed and GlobalSpeedMultiplier, so a slower world
    /// spawns less often.
    /// </summary>
    private float _spawnTimeRemaining = 0;

    private bool _started;

    //Pooler
    private List<SpriteControllerTK2D> _waitPool;
    private List<SpriteControllerTK2D> _activePool;

    /// <summary>
    /// Makes the first enabled Update spawn at once instead of waiting a full interval.
    /// </summary>
    private bool _firstSpawn = false;

    // Use this for initialization
    private void Start () {

        foreach (LayerControlEvent layerEvent in ActiveWorldEvents) {
            WorldControl.AddLayerEvent(this, layerEvent);
        }

        Transform layerGameObject = this.transform.parent;
        if (layerGameObject != null && layerGameObject.name.Contains("Layer")) {
            int depth = int.Parse(layerGameObject.name.Substring(5)) - 1;
            float layerSpeed = WorldControl.LayerSpeed(depth);
            if (layerSpeed != WorldControl.NO_SPEED) {
                Speed = layerSpeed;
            }
        }

        _waitPool = new List<SpriteControllerTK2D>();
        _activePool = new List<SpriteControllerTK2D>();

        Transform transform = this.transform;

        for (int i = 0; i < transform.childCount; ++i) {
            SpriteControllerTK2D sprite = transform.GetChild(i).GetComponent<SpriteControllerTK2D>();
            // Every direct child must carry a SpriteControllerTK2D, since the GetComponent result
            // is used unchecked.
            sprite.CachedGameObject.SetActive(false);
            _waitPool.Add(sprite);
        }

        _spawnTimeRemaining = Random.Range(MinSpawnTime, MaxSpawnTime);

        this.enabled = false;
    }

    private void OnEnable()
    {
        _started = true;

        // Null until Start has run, and OnEnable can run first.
        if (this._activePool != null) {
            foreach (var sprite in this._activePool) {
                // Unoptimizable enable/disable of sprites!!!
                sprite.CachedGameObject.SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
        _started = false;

        if (this._activePool != null) {
            foreach (var sprite in this._activePool) {
                if (sprite != null) {
                    // Hidden sprites stay in the active list at x -200; once the component is
                    // enabled again, the next Update returns any sprite about 200 wide or narrower
                    // to the pool.
                    sprite.Position = new Vector2(-200, sprite.Position.y);
                    // Unoptimizable enable/disable of sprites!!!
                    sprite.CachedGameObject.SetActive(false);
                }
            }
        }
    }

    private void Update()
    {
        if (TimeManager.IsGlobalPause) { return; }

        if(_started)
        {
            float dt = Time.deltaTime;
            if (!_firstSpawn)
            {
                Spawn();
                _firstSpawn = true;
            }
            _spawnTimeRemaining -= dt * WorldControl.WorldSpeed() * TimeManager.GlobalSpeedMultiplier;

            if(_spawnTimeRemaining <= 0)
            {
                Spawn();
                _spawnTimeRemaining = Random.Range(MinSpawnTime, MaxSpawnTime);
            }

            // Walking the list backwards keeps Remove from shifting entries not yet visited.
            for (int i = _activePool.Count - 1; i >= 0; --i) {
                SpriteControllerTK2D sprite = _activePool[i];
                sprite.Position -= new Vector2(dt * Speed * WorldControl.WorldSpeed() * TimeManager.GlobalSpeedMultiplier, 0);
                
                // A sprite is recycled once its x drops below minus its width; a 100-wide sprite
                // goes at x below -100.
                if(sprite.Position.x < -sprite.Sprite.GetBounds().size.x)
                {
                    // Those GameObject.SetActive should be more optimized!!!
                    sprite.CachedGameObject.SetActive(false);
                    _activePool.Remove(sprite);
                    _waitPool.Add(sprite);
                }
            }
        }
    }

    private void Spawn()
    {
        // With no waiting sprite nothing spawns, but Update still draws a new interval.
        if (_waitPool.Count > 0) {
            SpriteControllerTK2D sprite = _waitPool[0];
            sprite.CachedGameObject.SetActive(true);
            // Takes the oldest waiting sprite and places it at x 960 plus half its width, keeping
            // its y; a 100-wide sprite starts at 1010.
            sprite.Position = new Vector2(960 + sprite.Sprite.GetBounds().size.x / 2, sprite.Position.y);

            _activePool.Add(sprite);
            _waitPool.Remove(sprite);
        }
    }
}
