/*
 * Controls a glowing circle through a one-slot StateMachine that Update runs each frame with
 * scaled time. Spawn makes the circle shrink in from double size while fading in, then its glow
 * pulses. If the active timer set by Spawn elapses during the pulse, the circle shrinks to a point
 * and bursts into a ring of bullets whose count and speed depend on difficulty. UnspawnByFade
 * instead fades and enlarges the circle until it is transparent, then deactivates it without
 * firing.
 */
using UnityEngine;


public class Boss42Circle11 : MonoBehaviour
{
    private UnitySpriteController m_sprite;

    public UnitySpriteController Glow;

    private GameObject _go;

    private StateMachine _state;

    private UnityEngine.Vector2 _targetSize;

    private Timer _activeTimer;

    private float MIN_ALPHA = 0.25f;
    private float MAX_ALPHA = 1f;
    private float SPEED = 2f;

    /// <summary>
    /// Hard-difficulty defaults. Awake lowers them to 3 bullets at speed 250 on Easy and 8 at 300
    /// on Normal.
    /// </summary>
    private int BULLET_SPEED = 400;
    private int BULLET_COUNT = 16;

    private float _alpha;

    private bool _isForward = true;

    public Boss42Circle11()
    {
    }

    public GameObject GO
    {
        get
        {
            return _go;
        }
    }

    private void Awake()
    {
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            BULLET_SPEED = 250;
            BULLET_COUNT = 3;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_SPEED = 300;
            BULLET_COUNT = 8;
        }
        _go = gameObject;
        m_sprite = GetComponent<UnitySpriteController>();
        _targetSize = UnityEngine.Vector2.one * 250f;
        // Spawn sets TimeInterval to the caller's active time. The timer advances only inside
        // Glowing, so the countdown begins after the spawn-in finishes.
        _activeTimer = new Timer(999f, delegate ()
        {
            _state = new StateMachine(UnspawningExplode);
        });
        _activeTimer.Start();
        TimeManager.RegisterPausedComponent(this);
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (_state != null)
        {
            _state.Invoke(UnityEngine.Time.deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void Spawning(float deltaTime)
    {
        if (m_sprite.Alpha < 1f)
        {
            m_sprite.Alpha += deltaTime * 3f;
            Glow.Alpha = m_sprite.Alpha;
        }
        // Scale starts at 500 (twice _targetSize) and drops 500 per second. About 0.5 s later it
        // is within 10 of 250, and the state switches to Glowing.
        m_sprite.Scale -= _targetSize * deltaTime * 2f;
        if (m_sprite.Scale.x - _targetSize.x < 10f)
        {
            m_sprite.Scale = _targetSize;
            _state = new StateMachine(Glowing);
        }
    }

    private void Unspawning(float deltaTime)
    {
        if (m_sprite.Alpha > 0f)
        {
            m_sprite.Alpha -= deltaTime * 2f;
            Glow.Alpha = m_sprite.Alpha;
        }
        m_sprite.Scale += _targetSize * deltaTime * 2f;
        // Deactivates only once both sprites are transparent. At 2 alpha per second that takes at
        // most half a second from full opacity.
        if (m_sprite.Alpha <= 0f && Glow.Alpha <= 0f)
        {
            _go.SetActive(false);
        }
    }

    private void UnspawningExplode(float deltaTime)
    {
        m_sprite.Scale -= _targetSize * deltaTime * 2f;
        if (m_sprite.Scale.x < 10f)
        {
            // A random start angle rotates the whole ring. The step uses integer division, so with
            // 16 bullets the shots fall at 0, 22, 45, 67 degrees and so on, plus the offset.
            float num = UnityEngine.Random.Range(0, 360);
            UnityEngine.Vector2 rhs = UnityEngine.Vector2.zero;
            float rotation = 0f;
            for (int i = 0; i < BULLET_COUNT; i++)
            {
                rotation = (float)(i * 360 / BULLET_COUNT) + num;
                rhs = new UnityEngine.Vector2(UnityEngine.Mathf.Cos(rotation * 0.017453292f), UnityEngine.Mathf.Sin(rotation * 0.017453292f));
                EnemyBullet.Spawn("BossBulletBasic", 47, rhs, rotation, m_sprite.Position, BULLET_SPEED);
            }
            _go.SetActive(false);
        }
    }

    private void Glowing(float deltaTime)
    {
        _activeTimer.Update(deltaTime);
        if (_isForward)
        {
            _alpha += SPEED * deltaTime;
            if (_alpha > MAX_ALPHA)
            {
                // Reflects overshoot back into range, so an alpha of 1.05 becomes 0.95 and the
                // pulse turns downward. The lower bound works the same way, giving a triangle wave
                // between 0.25 and 1 at 2 per second.
                _alpha = MAX_ALPHA - UnityEngine.Mathf.Abs(_alpha - MAX_ALPHA);
                _isForward = false;
            }
        }
        else
        {
            _alpha -= SPEED * deltaTime;
            if (_alpha < MIN_ALPHA)
            {
                _alpha = MIN_ALPHA + UnityEngine.Mathf.Abs(_alpha - MIN_ALPHA);
                _isForward = true;
            }
        }
        Glow.Alpha = _alpha;
    }

    public Boss42Circle11 Spawn(UnityEngine.Vector2 position, float activeTime)
    {
        _go.SetActive(true);
        m_sprite.Position = position;
        m_sprite.Alpha = 0f;
        Glow.Alpha = 0f;
        m_sprite.Scale = _targetSize * 2f;
        _activeTimer.TimeInterval = activeTime;
        _state = new StateMachine(Spawning);
        return this;
    }

    public void UnspawnByFade()
    {
        _state = new StateMachine(Unspawning);
    }
}
