/*
 * Moves a boss minion in a straight line at a set speed. It fires one bullet once its position has
 * x below 960 and y below 640. Each reuse from the pool picks one of five looks at random and
 * resets health and the shot. The minion unspawns after passing x -100 or y 740.
 */
using UnityEngine;


public class Boss42Spawn : BossMinion
{
    private Timer _shootTimer;

    private bool _shoot;

    private UnityEngine.Vector2 _direction = -UnityEngine.Vector2.right;

    private float _speed = 100f;

    public Boss42Spawn()
    {
    }

    public UnityEngine.Vector2 Direction
    {
        get
        {
            return _direction;
        }
        set
        {
            _direction = value;
        }
    }

    public float Speed
    {
        get
        {
            return _speed;
        }
        set
        {
            _speed = value;
        }
    }

    public float TimeToShoot
    {
        get
        {
            return _shootTimer.TimeInterval;
        }
        set
        {
            _shootTimer.TimeInterval = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The interval is 99 s unless TimeToShoot sets another. Setting _shoot stops the timer
        // from advancing, so each spawn fires at most once.
        _shootTimer = new Timer(99f, delegate ()
        {
            EnemyBullet.Spawn("BossBulletBasic", 46, 225f, _sprite.Position, UnityEngine.Random.Range(200, 300));
            _shoot = true;
        });
        _shootTimer.Start();
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();
        _shoot = false;
        _health = 1000;
        // Integer Random.Range excludes 5, so the index covers all five keys of the array.
        int num = UnityEngine.Random.Range(0, 5);
        string[] array = new string[] { "sphere", "apparation", "jelangkung", "keblakmini", "banaspati" };
        _sprite.Sprite.SetSprite(Boss42.MinionSpriteCollections[array[num]], 0);
        _sprite.SpriteAnimator.Library = Boss42.MinionSpriteAnimations[array[num]];
    }

    protected override void Update()
    {
        float deltaTime = UnityEngine.Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
        _sprite.Position += _direction * deltaTime * _speed;
        if (!_shoot && _sprite.Position.x < 960f && _sprite.Position.y < 640f)
        {
            // deltaTime is already scaled by the global multiplier, so it goes straight to the
            // timer.
            _shootTimer.Update(deltaTime);
        }
        if (_sprite.Position.x < -100f || _sprite.Position.y > 740f)
        {
            RGPoolManager.Unspawn(m_pooler);
        }
    }
}
