/*
 * Boss class that builds its scene objects and bullet pools, slides in from the right, and plays a
 * timed death sequence. Initialize creates a magic circle and three hidden cracks. It loads sprite
 * collections and animations for five minion types, keyed by name, and sizes the Boss12Spawn and
 * bullet pools by difficulty. Those minion tables are exposed through static properties that read
 * the current boss instance. On death, the boss drifts down and right, spawns explosions every
 * 0.125 s, and after 2 s fades the screen and stops gameplay.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss12 : Boss {
    private const float TO_SCENE_SPEED = 10f;

    public YaksaMagicCircle Circle { get { return _circle; } }
    public SpriteControllerTK2D[] Cracks { get { return _cracks; } }
    /// <summary>
    /// These static properties work only while the current Boss instance is a Boss12. Otherwise the
    /// `as` cast yields null and the member access throws.
    /// </summary>
    public static Dictionary<string, tk2dSpriteCollectionData> MinionSpriteCollections { get { return (Boss.m_instance as Boss12).m_minionSpriteCollections; } }
    public static Dictionary<string, tk2dSpriteAnimation> MinionSpriteAnimations { get { return (Boss.m_instance as Boss12).m_minionSpriteAnimations; } }
    
    private Vector2 _toScenePosition;
    private Timer _explosionTimer;
    private YaksaMagicCircle _circle;
    private SpriteControllerTK2D[] _cracks;
    private Dictionary<string, tk2dSpriteCollectionData> m_minionSpriteCollections;
    private Dictionary<string, tk2dSpriteAnimation> m_minionSpriteAnimations;
    private float _timeBeforeVanish = 2;

    protected override void Awake() {
        base.Awake();

        // The explosion timer starts here but is only advanced in Dead, so explosions appear only
        // during the death sequence. Each explosion lands at a random point within half the
        // sprite's size of its centre.
        _explosionTimer = new Timer(0.125f, () => {
            RGSoundManager.PlaySFX("MonsterDie3");

            BossDeathExploFX explosion = RGPoolManager.Spawn("BossDeathExploFX") as BossDeathExploFX;
            explosion.Initialize(_sprite.Position + new Vector2(Random.Range(-_sprite.Size.x, _sprite.Size.x) / 2, Random.Range(-_sprite.Size.y, _sprite.Size.y) / 2));
        });
        _explosionTimer.Start();

        // Subscribes to the static Boss.OnDead event. The lambda captures this instance, so it
        // uses this boss's circle and sprite.
        Boss.OnDead += () =>
        {
            _circle.Unspawn();

            RGSoundManager.PlaySFXOneShot("Effect/BigCrash");
            RGSoundManager.PlaySFXOneShot("Roar");
            EnemyDeathFX fx = RGPoolManager.Spawn("EnemyDeathFX") as EnemyDeathFX;
            fx.Initialize(_sprite.Position, _sprite.Size * 2f);
        };
    }

    protected override void Start() {
        Enemy.ActiveEnemies.Add(this);
        RGSoundManager.PlaySFXOneShot("Effect/RoarHarmony");

        // The boss starts one sprite width right of x 960 and slides to one sprite width left of
        // it, at height 320.
        _sprite.Position = new Vector2(960f + _sprite.Size.x, 320f);
        _toScenePosition = new Vector2(960f - _sprite.Size.x, 320f);

        RGPoolManager.CreatePool("BossDeathExploFX", "Prefabs/GamePlay/Effect/BossDeathExplosion");
        RGPoolManager.Preload("BossDeathExploFX", 7);
    }

    protected override void ToScene(float deltaTime) {
        // Moves a fixed share of the remaining gap each frame, so the boss eases to a stop. At 60
        // fps that share is about 10 × 0.0167 / 4 ≈ 4%. Once within 5 units, the state is cleared
        // and OnFinishToScene fires.
        Vector2 offset = (_toScenePosition - _sprite.Position) / 4;
        _sprite.Position += offset * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

        if(Vector2.Distance(_toScenePosition, _sprite.Position) <= 5) {
            _bossState = null;

            if(OnFinishToScene != null) {
                OnFinishToScene();
            }
        }
    }

    protected override void Dead(float deltaTime) {
        // Counts down 2 s of scaled time. The guard stops further countdown, so the fade and the
        // gameplay stop happen only once.
        if(_timeBeforeVanish > 0) {
            _timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;

            if(_timeBeforeVanish <= 0) {
                HUDManager.EndGameFadeOutScreen();
                GameManager.IsGameplayRunning = false;
            }
        }

        _explosionTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if(_isDead) {
            // While dead, the boss drifts 25 units per second on each axis.
            _sprite.Position += new Vector2(1, -1) * 25f * deltaTime * TimeManager.GlobalSpeedMultiplier;
        }
    }

    protected override void Initialize() {
        // The circle and cracks go into _bossItems alongside the boss. The cracks start fully
        // transparent.
        _circle = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/BossYaksaMagicCircle"))).GetComponent<YaksaMagicCircle>();
        _bossItems.Add(_circle.gameObject);

        _cracks = new SpriteControllerTK2D[3];

        for(int i = 0; i < 3; i++) {
            _cracks[i] = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/Crack"))).GetComponent<SpriteControllerTK2D>();
            _cracks[i].Alpha = 0;
            _bossItems.Add(_cracks[i].gameObject);
        }

        m_minionSpriteCollections = new Dictionary<string, tk2dSpriteCollectionData>();
        m_minionSpriteAnimations = new Dictionary<string, tk2dSpriteAnimation>();

        // Each name keys both dictionaries, and Dictionary.Add throws on a duplicate key. Each
        // collection resource is named as the name plus "SpriteCollection".
        string[] minionNames = new string[] { "sphere", "apparation", "jelangkung", "keblakmini", "banaspati" };

        foreach(string name in minionNames)
        {
            m_minionSpriteCollections.Add(name, tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(name + "SpriteCollection"));
            m_minionSpriteAnimations.Add(name, Resources.Load<tk2dSpriteAnimation>("Prefabs/GamePlay/Animations/" + name + "SpriteAnimation"));
        }

        // The instantiated Boss12Spawn object serves as the template for its pool.
        GameObject boss12Spawn = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BossBullet/Boss12Spawn"));
        RGPoolManager.CreatePool("Boss12Spawn", boss12Spawn);

        // Pool sizes grow with difficulty. A difficulty other than these three gets none of these
        // pools.
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            Boss.CreateBossBullet("BossBulletBasic", 40);

            Boss.CreateBossBullet("Boss11Bullet12", 5);

            RGPoolManager.Preload("Boss12Spawn", 25);
        } else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            Boss.CreateBossBullet("BossBulletBasic", 55);

            Boss.CreateBossBullet("Boss11Bullet12", 8);

            RGPoolManager.Preload("Boss12Spawn", 32);
        } else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard) {
            Boss.CreateBossBullet("BossBulletBasic", 120);

            Boss.CreateBossBullet("Boss11Bullet12", 12);

            RGPoolManager.Preload("Boss12Spawn", 55);
        }
    }

    protected override void Clean() {
        RGPoolManager.RemovePool("Pickup");
        RGPoolManager.RemovePool("Laser");
        RGPoolManager.RemovePool("BulletBasic");
        RGPoolManager.RemovePool("BulletSlowAndSeek");
        RGPoolManager.RemovePool("BulletTimedSeek");
        RGPoolManager.RemovePool("EnemyShieldFX");
        RGPoolManager.RemovePool("WarpEffect");
        RGPoolManager.RemovePool("SprayPortal");
    }
}
