/*
 * Drives the explosion left after the vortex bursts. Spawn places it and lets it grow, and its
 * collider hits the player on contact. After 2 s of growth, or when Unspawn is called, it shrinks
 * and then deactivates. Awake wires the collider callback and Start builds the growth timer.
 */
using UnityEngine;


public class Boss42VortexExplosion31 : MonoBehaviour
{
    private GameObject _go;

    private UnitySpriteController _sprite;

    protected AFCollider _collider;

    private UnityEngine.Vector2 _targetSize;

    private Timer _activeTimer;

    private bool _grow;

    public GameObject GO
    {
        get
        {
            return _go;
        }
    }

    private void Awake()
    {
        _grow = true;
        _go = gameObject;
        _sprite = GetComponent<UnitySpriteController>();
        _collider = GetComponentInChildren<AFCollider>();
        _collider.Owner = this;
        _collider.onEnter = collide;
        TimeManager.RegisterPausedComponent(this);
    }

    private void Start()
    {
        _targetSize = new UnityEngine.Vector2(500f, 500f);
        // The timer advances only during growth. The explosion therefore stays at full size for
        // the rest of those 2 s before shrinking.
        _activeTimer = new Timer(2f, delegate ()
        {
            _grow = false;
        });
        _activeTimer.Start();
    }

    public void Spawn(UnityEngine.Vector2 position)
    {
        _go.SetActive(true);
        _grow = true;
        _sprite.Position = position;
        _sprite.Scale = UnityEngine.Vector2.one;
    }

    public void Unspawn()
    {
        _grow = false;
    }

    private void Update()
    {
        float deltaTime = UnityEngine.Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
        if (_grow)
        {
            if (_sprite.Scale.x < _targetSize.x)
            {
                // Grows 2000 per second, reaching 500 in about a quarter second. The shrink uses
                // the same rate and deactivates the object once the scale reaches 10 or less.
                _sprite.Scale += _targetSize * deltaTime * 4f;
            }
            _activeTimer.Update(deltaTime);
            return;
        }
        else
        {
            if (_sprite.Scale.x > 10f)
            {
                _sprite.Scale -= _targetSize * deltaTime * 4f;
                return;
            }
            else
            {
                _go.SetActive(false);
            }
        }
    }

    public virtual void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
    {
        // Only objects tagged Player register a hit; other colliders are ignored.
        if (collisionObject.tag == "Player")
        {
            Player.Hit();
        }
    }
}
