/*
 * Animates the vortex used by Boss42Pattern31 through a one-slot StateMachine run each frame with
 * scaled time. SpawnCircle fades in and shrinks a glowing circle, which then pulses. SpawnVortex
 * collapses the circle and grows the flower and petal sprites. SpawnExplosion collapses those
 * sprites, flashes the screen, clears bullets, fires a random burst and starts the explosion
 * effect. Unspawn picks a fade-out for whichever of circle or vortex is showing, using the
 * _onCircle and _onVortex flags that the spawn calls keep.
 */
using UnityEngine;


public class Boss42Vortex31 : MonoBehaviour
{
    private UnitySpriteController m_sprite;

    public UnitySpriteController NoGlow;

    public UnitySpriteController Glow;

    public UnitySpriteController Flower;

    public UnitySpriteController Petals;

    private Transform m_cachedTransform;

    private GameObject _go;

    private StateMachine _state;

    private UnityEngine.Vector2 _circleTargetSize;

    private UnityEngine.Vector2 _flowerTargetSize;

    private UnityEngine.Vector2 _petalsTargetSize;

    private Timer _activeTimer;

    private UnityEngine.Vector3 m_position = UnityEngine.Vector3.zero;

    private bool _onCircle;

    private bool _onVortex;

    /// <summary>
    /// Default burst values. Awake halves the burst to 15 and lowers both speeds by 50 on Normal.
    /// </summary>
    private int BULLET_COUNT = 30;

    private float MAX_SPEED = 350f;

    private float MIN_SPEED = 250f;

    private float MIN_ALPHA = 0.25f;
    private float MAX_ALPHA = 1f;
    private float SPEED = 2f;

    private float _alpha;

    private bool _isForward = true;

    private Boss42VortexExplosion31 _explo;

    public GameObject GO
    {
        get
        {
            return _go;
        }
    }

    /// <summary>
    /// Only x and y change; the setter keeps the transform's current z.
    /// </summary>
    public Vector2 Position
    {
        get
        {
            return m_cachedTransform.localPosition;
        }
        set
        {
            m_position.x = value.x;
            m_position.y = value.y;
            m_position.z = m_cachedTransform.localPosition.z;
            m_cachedTransform.localPosition = m_position;
        }
    }

    private void Awake()
    {
        m_cachedTransform = transform;
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_COUNT = 15;
            MAX_SPEED = 300f;
            MIN_SPEED = 200f;
        }
        _go = gameObject;
        _circleTargetSize = new UnityEngine.Vector2(350f, 350f);
        _flowerTargetSize = new UnityEngine.Vector2(300f, 300f);
        _petalsTargetSize = new UnityEngine.Vector2(300f, 300f);
        TimeManager.RegisterPausedComponent(this);
    }

    private void Start()
    {
        Flower.CachedGameObject.SetActive(false);
        Petals.CachedGameObject.SetActive(false);
    }

    private void Update()
    {
        if (_state != null)
        {
            _state.Invoke(UnityEngine.Time.deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    public Boss42Vortex31 SpawnCircle(UnityEngine.Vector2 position)
    {
        _go.SetActive(true);
        Position = position;
        NoGlow.Alpha = 0f;
        Glow.Alpha = 0f;
        // The circle starts at twice its target, 700, so SpawningCircle can shrink it in.
        NoGlow.Scale = _circleTargetSize * 2f;
        Flower.CachedGameObject.SetActive(false);
        Petals.CachedGameObject.SetActive(false);
        NoGlow.CachedGameObject.SetActive(true);
        Glow.CachedGameObject.SetActive(true);
        _onCircle = true;
        _onVortex = false;
        _state = new StateMachine(SpawningCircle);
        return this;
    }

    public void SpawnVortex()
    {
        Flower.CachedGameObject.SetActive(true);
        Petals.CachedGameObject.SetActive(true);
        Flower.Scale = UnityEngine.Vector2.one;
        Petals.Scale = UnityEngine.Vector2.one;
        _onCircle = false;
        _onVortex = true;
        // Flower and petals start at scale 1 and only begin growing after UnspawningCircleToVortex
        // has collapsed the circle.
        _state = new StateMachine(UnspawningCircleToVortex);
    }

    public void SpawnExplosion(Boss42VortexExplosion31 explo)
    {
        _explo = explo;
        _state = new StateMachine(SpawningExplosion);
    }

    public void Unspawn()
    {
        // When neither flag is set, nothing changes, so calling Unspawn after the explosion leaves
        // the object as it is.
        if (_onCircle)
        {
            _state = new StateMachine(UnspawningCircle);
            return;
        }
        else
        {
            if (_onVortex)
            {
                _state = new StateMachine(UnspawningVortex);
            }
        }
    }

    private void SpawningCircle(float deltaTime)
    {
        if (NoGlow.Alpha < 1f)
        {
            NoGlow.Alpha += deltaTime * 4f;
            Glow.Alpha = NoGlow.Alpha;
        }
        // Shrinks 700 per second from 700 while alpha rises 4 per second. About 0.49 s later it is
        // within 10 of 350, snaps to size and starts the glow pulse.
        NoGlow.Scale -= _circleTargetSize * deltaTime * 2f;
        if (NoGlow.Scale.x - _circleTargetSize.x < 10f)
        {
            NoGlow.Scale = _circleTargetSize;
            _state = new StateMachine(Glowing);
        }
    }

    private void UnspawningCircleToVortex(float deltaTime)
    {
        NoGlow.Scale -= _circleTargetSize * deltaTime * 2f;
        // Collapses the circle at 700 per second. Below 10, it hides both circle sprites so only
        // the vortex remains.
        if (NoGlow.Scale.x < 10f)
        {
            NoGlow.CachedGameObject.SetActive(false);
            Glow.CachedGameObject.SetActive(false);
            _state = new StateMachine(SpawningVortex);
        }
    }

    private void SpawningVortex(float deltaTime)
    {
        if (Flower.Scale.x < _flowerTargetSize.x)
        {
            // Each sprite grows 600 per second, about half a second from 1 to 300. Once both are
            // within 10 of target the state clears, leaving the vortex still.
            Flower.Scale += _flowerTargetSize * deltaTime * 2f;
        }
        if (Petals.Scale.x < _petalsTargetSize.x)
        {
            Petals.Scale += _petalsTargetSize * deltaTime * 2f;
        }
        if (UnityEngine.Vector2.Distance(Flower.Scale, _flowerTargetSize) < 10f && UnityEngine.Vector2.Distance(Petals.Scale, _petalsTargetSize) < 10f)
        {
            Flower.Scale = _flowerTargetSize;
            Petals.Scale = _petalsTargetSize;
            _state = null;
        }
    }

    private void SpawningExplosion(float deltaTime)
    {
        if (Flower.Scale.x > 5f)
        {
            Flower.Scale -= _flowerTargetSize * deltaTime * 2f;
        }
        if (Petals.Scale.x > 5f)
        {
            Petals.Scale -= _petalsTargetSize * deltaTime * 2f;
        }
        // Once both sprites are below 10, everything happens in one frame. The screen flashes,
        // EnemyBullet.ClearBullets is called, and BULLET_COUNT shots leave the centre at random
        // angles and speeds. The explosion effect then starts at the same place.
        if (Flower.Scale.x < 10f && Petals.Scale.x < 10f)
        {
            Flower.CachedGameObject.SetActive(false);
            Petals.CachedGameObject.SetActive(false);
            ScreenFlash.Flash();
            EnemyBullet.ClearBullets(true);
            for (int i = 0; i < BULLET_COUNT; i++)
            {
                EnemyBullet.Spawn("BossBulletBasic", UnityEngine.Random.Range(45, 50), UnityEngine.Random.Range(0, 360), Position, UnityEngine.Random.Range(MIN_SPEED, MAX_SPEED));
            }
            _explo.Spawn(Position);
            // Clearing _onVortex makes a later Unspawn do nothing.
            _onVortex = false;
            _state = null;
            _go.SetActive(false);
        }
    }

    private void UnspawningCircle(float deltaTime)
    {
        if (NoGlow.Alpha > 0f)
        {
            NoGlow.Alpha -= deltaTime * 2f;
            Glow.Alpha = NoGlow.Alpha;
        }
        NoGlow.Scale += _circleTargetSize * deltaTime * 2f;
        // Grows 700 per second while fading 2 per second, and deactivates once both sprites are
        // transparent.
        if (NoGlow.Alpha <= 0f && Glow.Alpha <= 0f)
        {
            _go.SetActive(false);
        }
    }

    private void UnspawningVortex(float deltaTime)
    {
        if (Flower.Scale.x > 5f)
        {
            Flower.Scale -= _flowerTargetSize * deltaTime * 2f;
        }
        if (Petals.Scale.x > 5f)
        {
            Petals.Scale -= _petalsTargetSize * deltaTime * 2f;
        }
        if (Flower.Scale.x < 10f && Petals.Scale.x < 10f)
        {
            _go.SetActive(false);
        }
    }

    private void Glowing(float deltaTime)
    {
        if (_isForward)
        {
            _alpha += SPEED * deltaTime;
            if (_alpha > MAX_ALPHA)
            {
                // Reflects overshoot, so 1.05 becomes 0.95, keeping the pulse between 0.25 and 1.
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
}
