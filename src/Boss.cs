/*
 * Runs a single multi-wave boss fight. Awake stores the one live boss in a static slot; the static
 * properties, SpawnBoss and StartBattle all read that slot, so they need a boss in the scene and
 * would throw once OnDestroy clears it. Control runs from SpawnBoss (entry movement through
 * ToScene) to StartBattle, which hands each frame to the current BossWave. Damage drains the
 * current wave's health. At zero, damaged either loads the next wave or calls die. Per-frame work
 * goes through the _bossState delegate, which is switched between ToScene, InvokingWave and Dead.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Boss : Enemy
{
    protected static Boss m_instance;

    /// <summary>
    /// Health of the current wave only, not the total across waves; damaged reloads it from each
    /// new wave.
    /// </summary>
    public static int BossHealth {
        get { return m_instance._health; }
    }

    /// <summary>
    /// Fraction of the current wave's health left, e.g. 250 of 1000 gives 0.25. Both ints are cast
    /// so the division is not integer division.
    /// </summary>
    public static float HealthPercentage {
        get { return (float)m_instance._health / (float)m_instance._maxHealth; }
    }

    public static string BossName {
        get { return m_instance.m_bossName; }
    }

    public List<GameObject> BossItems {
        get { return m_instance._bossItems; }
    }

    /// <summary>
    /// An instance property that still reads and writes the static instance's flag. Patterns clear
    /// it when they reach their start position.
    /// </summary>
    public bool Immune {
        get { return m_instance.m_immune; }
        set { m_instance.m_immune = value; }
    }

    public static BossDelegate OnFinishToScene {
        get { return m_instance._onFinishToScene; }
        set { m_instance._onFinishToScene = value; }
    }

    /// <summary>
    /// Raised from damaged each time a wave's health reaches zero, before the next wave is loaded
    /// or the boss dies.
    /// </summary>
    public static BossDelegate OnWaveChange {
        get { return m_instance._onWaveChange; }
        set { m_instance._onWaveChange = value; }
    }

    public static BossDelegate OnDead {
        get { return m_instance._onDead; }
        set { m_instance._onDead = value; }
    }

    public string m_bossName;
    protected List<GameObject> _bossItems;
    protected bool m_immune;
    private BossDelegate _onFinishToScene;
    private BossDelegate _onWaveChange;
    private BossDelegate _onDead;

    protected StateMachine _bossState;
    protected BossWave[] _bossWaves;
    /// <summary>
    /// Index into _bossWaves. It starts at 0 and only increases; a value equal to _maxWave means
    /// every wave is cleared.
    /// </summary>
    protected int _currentWaveIndex;
    protected BossWaveUpdate _waveUpdate;
    protected int _maxHealth;
    protected int _maxWave;
    /// <summary>
    /// Guards SpawnBoss so that repeated calls do nothing.
    /// </summary>
    private bool m_isSpawned;

    #region MonoBehaviour Overrides

    protected override void Awake()
    {
        base.Awake();
        // Static slot set here; every static accessor goes through it.
        m_instance = this;

        _bossItems = new List<GameObject>();
        // Wave order is child order. Health starts from the first wave, so at least one BossWave
        // child is required.
        _bossWaves = GetComponentsInChildren<BossWave>();
        _health = _bossWaves[_currentWaveIndex].Health;
        _maxHealth = _health;
        m_immune = true;
        // Hidden until SpawnBoss activates it.
        _go.SetActive(false);
        _maxWave = _bossWaves.Length;

        // Subclass setup runs last, after _bossItems and the waves exist.
        Initialize();
    }

    void OnDestroy() {
        m_instance = null;
    }

    protected virtual void Initialize()
    {
    }

    protected override void Update()
    {
        // Boss state methods receive time already scaled by the global speed multiplier.
        float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (_bossState != null)
        {
            _bossState(deltaTime);
        }
    }

    #endregion

    #region Handling

    public static void SpawnBoss()
    {
        if (!m_instance.m_isSpawned) {
            CleanPool();
            m_instance._go.SetActive(true);
            // Starts the entry movement; the subclass's ToScene decides when it ends.
            m_instance._bossState = new StateMachine(m_instance.ToScene);
            m_instance.m_isSpawned = true;
        }
    }

    public static void StartBattle()
    {
        HUDManager.ShowBossHealthBar();
        WorldControl.NextEvent();

        // From here each frame calls InvokingWave, which forwards to the first wave's Wave method;
        // NextPattern starts that wave's first pattern.
        m_instance._bossState = new StateMachine(m_instance.InvokingWave);
        m_instance._waveUpdate = new BossWaveUpdate(m_instance._bossWaves[0].Wave);
        m_instance._bossWaves[0].NextPattern();
    }

    protected static void CreateBossBullet(string name, int quantity)
    {
        // Loads the prefab by name from the BossBullet resources folder, registers a pool under
        // the same name and preloads quantity copies.
        GameObject bulletPrefab = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BossBullet/" + name));
        RGPoolManager.CreatePool(name, bulletPrefab);
        RGPoolManager.Preload(name, quantity);
    }

    /// <summary>
    /// Wave enemies still in play keep firing and dropping pickups, so their pools stay until the
    /// next level load.
    /// </summary>
    public static void CleanPool()
    {
        if (!Enemy.ActiveEnemies.Exists(e => e is WaveMinion))
            m_instance.Clean();
    }

    /// <summary>
    /// Subclasses may override this to drop other pools.
    /// </summary>
    protected virtual void Clean()
    {
        RGPoolManager.RemovePool("Pickup");
        RGPoolManager.RemovePool("Laser");
        RGPoolManager.RemovePool("BulletBasic");
        RGPoolManager.RemovePool("BulletSlowAndSeek");
        RGPoolManager.RemovePool("BulletTimedSeek");
        RGPoolManager.RemovePool("EnemyShieldFX");
        RGPoolManager.RemovePool("WarpEffect");
        RGPoolManager.RemovePool("SprayPortal");
    }

    protected virtual void ToScene(float deltaTime) { }

    protected virtual void InvokingWave(float deltaTime)
    {
        if (_waveUpdate != null)
        {
            _waveUpdate(deltaTime);
        }
    }

    protected virtual void Dead(float deltaTime) { }

    #endregion

    #region Overrides

    public override void Damaged(int amount)
    {
        // Hits on an inactive, off-screen, immune or already dead boss are ignored. Immunity is
        // set between waves until the next pattern reaches its position.
        if (_go.activeInHierarchy)
        {
            if (_sprite.IsOutOfView || m_immune || _isDead)
            {
                return;
            }
            StartCoroutine(damaged(amount));
        }
    }

    protected virtual IEnumerator damaged(int amount)
    {
        // Health before the hit, used for the kill bonus.
        int _healthBuffer = _health;

        _health -= amount;
        // Clamped so the bar never goes negative, e.g. 40 health hit for 50 becomes 0.
        _health = Mathf.Max(_health, 0);

        HUDManager.SetBossHealth((float)_health / (float)_maxHealth);

        if (_health <= 0 && !_isDead)
        {
            // The kill bonus is the health that was left, e.g. 40 × 20 = 800, on top of the
            // per-hit score added below.
            ScoreManager.AddScore(_healthBuffer * 20);
            ScreenFlash.Flash();
            EnemyBullet.ClearBullets(true);

            // Moves to the next wave; a value equal to _maxWave means no waves are left.
            _currentWaveIndex++;

            if (_onWaveChange != null) {
                _onWaveChange();
            }

            if (_currentWaveIndex < _maxWave)
            {
                _health = _bossWaves[_currentWaveIndex].Health;
                // The next wave ends the fight here instead of playing when its Wave_Rank is under
                // 3 on Easy or under 2 on Normal; Hard plays every wave. With the default rank of
                // 3, a wave plays on every difficulty.
                if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy && _bossWaves[_currentWaveIndex].Wave_Rank < 3 ||
                    SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal && _bossWaves[_currentWaveIndex].Wave_Rank < 2) {
                    die();
                    yield break;
                }
                // The new wave's health becomes the bar's full value.
                _maxHealth = _health;

                HUDManager.SetBossHealth(1.0f);

                _waveUpdate = new BossWaveUpdate(_bossWaves[_currentWaveIndex].Wave);
                _bossWaves[_currentWaveIndex].NextPattern();

                // Immune until the next pattern reaches its start position and clears the flag.
                m_immune = true;

                WorldControl.NextEvent();
            }
            else
            {
                die();
                // After die, control continues below, so the final hit still scores and flashes.
                yield return null;
            }
        }

        // Every accepted hit scores 20 per point of damage and flashes the sprite red for 0.05 s.
        ScoreManager.AddScore(amount * 20);
        _sprite.Colors = Color.red;
        yield return new WaitForSeconds(0.05f);
        _sprite.Colors = Color.white;
    }

    protected void die() {
        ScreenFlash.Flash();
        EnemyBullet.ClearBullets(true);
        _isDead = true;
        // Switches per-frame work to the subclass's Dead; _isDead blocks any further damage.
        _bossState = new StateMachine(Dead);
        HUDManager.SetHUDVisibility(false);
        // Disables the collider so no more hits register.
        _colliderz.Coll.enabled = false;
        if (_onDead != null) {
            _onDead();
        }
    }

    #endregion
}
