/*
 * Runs a boss wave pattern as a cycle of phases kept in boolean flags and timers. While _shoot is
 * set, the boss sprays Boss42Bullet31 shots for 5 s. A 0.4 s freeze timer then places a
 * Boss42Vortex31 circle at the player and freezes this pattern's bullets. After 2.5 s the circle
 * becomes a vortex that pulls bullets in while new ones stream from past the edges of a 960 by 640
 * area. After 8 s of suction the vortex explodes, and a 2.5 s wait comes before the next spray.
 * Bullets read OnFreeze, OnSuck and VortexCircle each frame, and a player hit resets the cycle to
 * spraying.
 */
using UnityEngine;


public class Boss42Pattern31 : BossWavePattern
{
    private const float SPRAY_ANGLE = 180f;
    private const float MINSPEED = 200f;

    private Timer _shootTimer;

    private Timer _stopShootTimer;

    private Timer _shootPerimeterTimer;

    private Timer _freezeTimer;

    private Timer _vortexTimer;

    private Timer _waveWaitTimer;

    private Timer _suckTimer;

    private Boss42Vortex31 _vortexCircle;

    private Boss42VortexExplosion31 _explo;

    private bool _waitWave;

    private bool _waitVortex;

    private bool _shoot;

    private bool _onSuck;

    private bool _onFreeze;

    private int _perimeterCount;

    /// <summary>
    /// Only Normal difficulty changes the shoot intervals and top speed in Awake; every other
    /// difficulty keeps these values.
    /// </summary>
    private float FREEZE_TIME = 0.4f;
    private float VORTEX_TIME = 2.5f;
    private float MOVE_SPEED = 10f;
    private float SHOOT_INTERVAL = 0.01f;
    private float MAXSPEED = 500f;
    /// <summary>
    /// Shots leave from 30 units left of the boss centre, plus up to 10 units of random jitter on
    /// each axis.
    /// </summary>
    private UnityEngine.Vector2 LAUNCH_OFFSET = new UnityEngine.Vector2(-30f, 0f);
    private float PERIMETER_SHOOT_INTERVAL = 0.025f;

    public Boss42Pattern31()
    {
    }

    public Boss42Vortex31 VortexCircle
    {
        get
        {
            return _vortexCircle;
        }
    }

    public bool OnSuck
    {
        get
        {
            return _onSuck;
        }
    }

    public bool OnFreeze
    {
        get
        {
            return _onFreeze;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.06f;
            MAXSPEED = 400f;
            PERIMETER_SHOOT_INTERVAL = 0.1f;
        }
    }

    private void Start()
    {
        // Places the boss so that its sprite width ends at x 1100, at height 320.
        _startPosition = new UnityEngine.Vector2(1100f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;

        _shootTimer = new Timer(SHOOT_INTERVAL, delegate ()
        {
            // SPRAY_ANGLE plus or minus 90 spans a half circle centred on 180 degrees. Speeds are
            // random between MINSPEED and MAXSPEED.
            Boss42Bullet31.Spawn(UnityEngine.Random.Range(45, 50), Boss42Pattern31.SPRAY_ANGLE + UnityEngine.Random.Range(-90f, 90f), _bossSprite.Position + LAUNCH_OFFSET + new UnityEngine.Vector2(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10)), UnityEngine.Random.Range(MINSPEED, MAXSPEED), this);
        });
        _shootTimer.Start();

        _shootPerimeterTimer = new Timer(PERIMETER_SHOOT_INTERVAL, delegate ()
        {
            UnityEngine.Vector2 position = UnityEngine.Vector2.zero;
            // The counter cycles the spawn edge: 0 at y 660, 1 at y -20, 2 at x 980 and 3 at x
            // -20. The other coordinate is random within 0 to 960 or 0 to 640.
            int num = _perimeterCount % 4;
            float rotation = 0f;
            if (num == 0)
            {
                position = new UnityEngine.Vector2(UnityEngine.Random.Range(0, 960), 660f);
                rotation = 0f;
            }
            else if (num == 1)
            {
                position = new UnityEngine.Vector2(UnityEngine.Random.Range(0, 960), -20f);
                rotation = Boss42Pattern31.SPRAY_ANGLE;
            }
            else if (num == 2)
            {
                position = new UnityEngine.Vector2(980f, UnityEngine.Random.Range(0, 640));
                rotation = 270f;
            }
            else if (num == 3)
            {
                position = new UnityEngine.Vector2(-20f, UnityEngine.Random.Range(0, 640));
                rotation = 90f;
            }
            Boss42Bullet31.Spawn(UnityEngine.Random.Range(45, 50), rotation, position, UnityEngine.Random.Range(MINSPEED, MAXSPEED), this);
            _perimeterCount++;
        });
        _shootPerimeterTimer.Start();

        _waitVortex = false;
        _shoot = true;
        _onSuck = false;
        _onFreeze = false;
        _waitWave = false;
        _freezeTimer = new Timer(FREEZE_TIME, delegate ()
        {
            // The circle goes where the player stands at this moment. _waitVortex then hands the
            // next frames to the vortex timer.
            _vortexCircle.SpawnCircle(Player.Position);
            _onFreeze = true;
            _shoot = false;
            _waitVortex = true;
        });
        _freezeTimer.Start();

        _vortexTimer = new Timer(VORTEX_TIME, delegate ()
        {
            _onFreeze = false;
            _onSuck = true;
            _vortexCircle.SpawnVortex();
        });
        _vortexTimer.Start();

        _waveWaitTimer = new Timer(2.5f, delegate ()
        {
            _waitWave = false;
        });
        _waveWaitTimer.Start();

        // After 8 s of suction the explosion starts. _waitWave then holds the pattern for 2.5 s,
        // and because _shoot is already true, spraying resumes right after.
        _suckTimer = new Timer(8f, delegate ()
        {
            _vortexCircle.SpawnExplosion(_explo);
            _shoot = true;
            _waitWave = true;
            _onSuck = false;
            _waitVortex = false;
        });
        _suckTimer.Start();

        _stopShootTimer = new Timer(5f, delegate ()
        {
            _shoot = false;
        });
        _stopShootTimer.Start();

        // Vortex and explosion are created once in Start, kept inactive, and added to the boss's
        // BossItems list.
        _vortexCircle = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/KhaulaVortexCircle"))).GetComponent<Boss42Vortex31>();
        _vortexCircle.GO.SetActive(false);
        _ownerBoss.BossItems.Add(_vortexCircle.GO);

        _explo = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/BossBullet/Boss42VortexExplosion31"))).GetComponent<Boss42VortexExplosion31>();
        _explo.GO.SetActive(false);
        _ownerBoss.BossItems.Add(_explo.GO);
    }

    protected override void OnStartArrivalOnce()
    {
        (_ownerBoss as Boss42).Circle.Spawn(_bossSprite.Position, new UnityEngine.Vector2(400f, 400f));
        // UnspawnItemsDead removes both subscriptions, including its own.
        Player.OnHit += new HitDelegate(UnspawnItemsHit);
        Boss.OnDead += new BossDelegate(UnspawnItemsDead);
    }

    private void UnspawnItemsHit()
    {
        _vortexCircle.Unspawn();
        _explo.Unspawn();

        // Returns the flags to the opening spray phase, as in Start, and reassigns each timer
        // interval from the same constants.
        _waitVortex = false;
        _shoot = true;
        _onSuck = false;
        _onFreeze = false;
        _waitWave = false;
        _freezeTimer.TimeInterval = FREEZE_TIME;
        _vortexTimer.TimeInterval = VORTEX_TIME;
        _waveWaitTimer.TimeInterval = 2.5f;
        _suckTimer.TimeInterval = 8f;
        _stopShootTimer.TimeInterval = 5f;
    }

    private void UnspawnItemsDead()
    {
        _vortexCircle.Unspawn();
        _explo.Unspawn();
        Player.OnHit -= new HitDelegate(UnspawnItemsHit);
        Boss.OnDead -= new BossDelegate(UnspawnItemsDead);
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // Flags are checked in priority order: suction, then the post-explosion wait, then
        // spraying, then the vortex wait, and last the freeze countdown. Only the timers of the
        // active phase advance, so each phase lasts its timer's length in scaled time.
        if (!_onSuck)
        {
            if (!_waitWave)
            {
                if (_shoot)
                {
                    _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                    _stopShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                    return;
                }
                if (_waitVortex)
                {
                    _vortexTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                    return;
                }
                _freezeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                return;
            }
            else
            {
                _waveWaitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                return;
            }
        }
        else
        {
            _shootPerimeterTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            _suckTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }
}
