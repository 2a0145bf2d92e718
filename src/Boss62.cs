/*
 * Runs a boss that slides in from the right edge, carries a main magic circle plus ten spare
 * circles and a crack effect, and plays a timed death sequence. Initialize creates these objects,
 * adds them to _bossItems, and sizes the bullet pools for the current difficulty. Awake subscribes
 * handlers to the static Boss.OnWaveChange and Boss.OnDead events, and those handlers use _circle,
 * _circles and _crack, so Initialize must have run before either event fires. Start places the
 * sprite off-screen, ToScene eases it in, and Dead counts down _timeBeforeVanish while spawning
 * explosions, then stops gameplay and fades the sprite out.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class Boss62 : Boss
{ 
    /// <summary>
    /// ToScene multiplies this by a quarter of the remaining distance, so each frame the boss moves
    /// 2.5 × remaining distance × scaled deltaTime.
    /// </summary>
    private const float TO_SCENE_SPEED = 10f;

    private Vector2 _toScenePosition;
    /// <summary>
    /// Only Dead advances this timer, and only while _timeBeforeVanish is positive.
    /// </summary>
    private Timer _explosionTimer;
    /// <summary>
    /// Hidden in Initialize, made visible and placed by the OnDead handler, then stepped one frame
    /// at a time in Dead.
    /// </summary>
    private SpriteControllerTK2D _crack;
    /// <summary>
    /// Seconds of scaled time between death and the end of gameplay.
    /// </summary>
    private float _timeBeforeVanish = 2f;
    /// <summary>
    /// Starts at 0, so the crack advances a frame on the first dead update.
    /// </summary>
    private float _animationFrameTimeRemaining;
    /// <summary>
    /// Spawned by patterns 11, 21 and 31, and kept beside the boss by InvokingWave.
    /// </summary>
    private YaksaMagicCircle _circle;
    /// <summary>
    /// Boss62Pattern12 uses index 0 of this array.
    /// </summary>
    private YaksaMagicCircle[] _circles;

    public YaksaMagicCircle Circle
    {
        get { return _circle; }
    }
    public YaksaMagicCircle[] Circles
    {
        get { return _circles; }
    }

    protected override void Awake()
    {
        base.Awake();

        Boss.OnWaveChange += () =>
        {
            _circle.Unspawn();
        };

        // Picks a random point inside the sprite's bounds: Range(-size, size)/2 gives an offset of
        // ±half the size. For a 200×100 sprite, x varies by ±100 and y by ±50.
        _explosionTimer = new Timer(0.125f, () =>
        {
            RGSoundManager.PlaySFX("MonsterDie3");
            ((BossDeathExploFX)RGPoolManager.Spawn("BossDeathExploFX")).Initialize(_sprite.Position + new Vector2(UnityEngine.Random.Range(-_sprite .Size.x, _sprite.Size.x) / 2, UnityEngine.Random.Range(-_sprite.Size.y, _sprite.Size.y) / 2));
        });
        _explosionTimer.Start();

        // The main circle is always unspawned, but spare circles are unspawned only if they are
        // active. The crack is placed 75 right and 10 up from the sprite.
        Boss.OnDead += () =>
        {
            _circle.Unspawn();
            foreach (YaksaMagicCircle circle in _circles)
            {
                if (circle.Active) circle.Unspawn();
            }

            RGSoundManager.PlaySFXOneShot("Effect/BigCrash");
            _crack.CachedGameObject.SetActive(true);
            _crack.Position = _sprite.Position + new Vector2(75, 10);
        };
    }

	protected override void Start()
	{
        Enemy.ActiveEnemies.Add(this);
        RGSoundManager.PlaySFXOneShot("Effect/RoarHarmony");

        // The sprite starts one width to the right of x=960 and stops one width to the left of it.
        // For a width of 300, it starts at 1260 and targets 660.
        _sprite.Position = new Vector2(960 + _sprite.Size.x, 320);
        _toScenePosition = new Vector2(960 - _sprite.Size.x, 320);

        // Seven explosion instances match the burst spawned during the death countdown. One
        // EnemyDeathFX covers the single final blast.
        RGPoolManager.CreatePool("BossDeathExploFX", "Prefabs/GamePlay/Effect/BossDeathExplosion");
        RGPoolManager.Preload("BossDeathExploFX", 7);
        RGPoolManager.Preload("EnemyDeathFX", 1);
    }

    protected override void ToScene(float deltaTime)
    {
        // The boss moves a fixed fraction of the remaining distance, so it slows down as it nears
        // the target. With 600 units left and a deltaTime of 0.016, the step is 600/4 × 10 × 0.016
        // = 24 units.
        Vector2 _toScene = (_toScenePosition - _sprite.Position) / 4;
        _sprite.Position += _toScene * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

        // The position is not snapped to the target, so the boss stops up to 5 units short of it.
        // Clearing _bossState ends the entry.
        if (Vector2.Distance(_toScenePosition, _sprite.Position) <= 5)
        {
            _bossState = null;
            if(Boss.OnFinishToScene != null) Boss.OnFinishToScene();
        }
    }

    protected override void InvokingWave(float deltaTime)
    {
        base.InvokingWave(deltaTime);
        // Runs after the base update so the circle follows this frame's boss position, 15 units to
        // its left.
        _circle.Sprite.Position = _sprite.Position + new Vector2(-15, 0);
    }

    protected override void Dead(float deltaTime)
    {
        if (_timeBeforeVanish > 0)
        {
            _timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;

            // This branch runs only on the frame the countdown crosses zero. Afterwards the outer
            // check fails, so the sounds, the final effect and the game stop happen once.
            if (_timeBeforeVanish <= 0)
            {
                RGSoundManager.PlaySFXOneShot("Effect/BigCrash");
                RGSoundManager.PlaySFXOneShot("Roar");

                ((EnemyDeathFX)RGPoolManager.Spawn("EnemyDeathFX")).Initialize(_sprite.Position, _sprite.Size * 2);

                HUDManager.EndGameFadeOutScreen();

                GameManager.IsGameplayRunning = false;
            }

            // This still runs on the frame the countdown reaches zero, and never after that.
            _explosionTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);           
        }

        if (_isDead)
        {
            // While dead, the boss drifts right at 30 units per second of scaled time.
            _sprite.Position += new Vector2(1,0)*30* deltaTime * TimeManager.GlobalSpeedMultiplier;

            // The crack advances through sprite ids until it reaches 5, one frame every 0.05 s of
            // unscaled deltaTime.
            if (_crack.Sprite.spriteId < 5)
            {
                _animationFrameTimeRemaining -= deltaTime;
                if (_animationFrameTimeRemaining <= 0)
                {
                    _animationFrameTimeRemaining = 0.05f;
                    _crack.Sprite.spriteId++;
                }
            }
        }

        // This starts once gameplay has stopped. A fully opaque sprite reaches alpha 0 in about
        // 0.67 s of scaled time.
        if (!GameManager.IsGameplayRunning && _sprite.Alpha > 0)
        {
            _sprite.Alpha -= deltaTime * TimeManager.GlobalSpeedMultiplier * 1.5f;
        }
    }

    protected override void Initialize()
    {
        // Every circle and the crack are added to _bossItems alongside the boss.
        _circle = ((GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Effect/BossYaksaMagicCircle"))).GetComponent<YaksaMagicCircle>();
        _bossItems.Add(_circle.gameObject);

        _circles = new YaksaMagicCircle[10];
        for(int i=0; i< _circles.Length; i ++)
        {
            _circles[i] = ((GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Effect/BossYaksaMagicCircle"))).GetComponent<YaksaMagicCircle>();
            _bossItems.Add(_circles[i].gameObject);
        }

        _crack = ((GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Effect/Crack"))).GetComponent<SpriteControllerTK2D>();
        // The crack is scaled up 7×, placed at depth -180 and hidden until the OnDead handler
        // shows it.
        _crack.Size *= 7;
        _crack.Depth = -180;
        _crack.CachedGameObject.SetActive(false);
        _bossItems.Add(_crack.gameObject);

        // Pool sizes grow with difficulty. Normal adds the 41/411 pools, and Hard also adds 51/511
        // and enlarges BossBulletBasic, 312 and 32. Any other difficulty creates no pools.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            Boss.CreateBossBullet("BossBulletBasic", 30);

            Boss.CreateBossBullet("Boss62Bullet11", 10);
            Boss.CreateBossBullet("Boss62Bullet12", 15);

            Boss.CreateBossBullet("Boss62Bullet21", 20);
            Boss.CreateBossBullet("Boss62Bullet22", 4);

            Boss.CreateBossBullet("Boss62Bullet31", 5);
            Boss.CreateBossBullet("Boss62Bullet311", 10);
            Boss.CreateBossBullet("Boss62Bullet312", 50);
            Boss.CreateBossBullet("Boss61Bullet512", 5);
            Boss.CreateBossBullet("Boss62Bullet32", 20);

        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            Boss.CreateBossBullet("BossBulletBasic", 65);

            Boss.CreateBossBullet("Boss62Bullet11", 10);
            Boss.CreateBossBullet("Boss62Bullet12", 15);

            Boss.CreateBossBullet("Boss62Bullet21", 20);
            Boss.CreateBossBullet("Boss62Bullet22", 4);

            Boss.CreateBossBullet("Boss62Bullet31", 5);
            Boss.CreateBossBullet("Boss62Bullet311", 10);
            Boss.CreateBossBullet("Boss62Bullet312", 80);
            Boss.CreateBossBullet("Boss61Bullet512", 5);
            Boss.CreateBossBullet("Boss62Bullet32", 35);

            Boss.CreateBossBullet("Boss62Bullet41", 2);
            Boss.CreateBossBullet("Boss62Bullet411", 6);
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard)
        {
            Boss.CreateBossBullet("BossBulletBasic", 225);

             Boss.CreateBossBullet("Boss62Bullet11", 10);
            Boss.CreateBossBullet("Boss62Bullet12", 15);

            Boss.CreateBossBullet("Boss62Bullet21", 20);
            Boss.CreateBossBullet("Boss62Bullet22", 4);

            Boss.CreateBossBullet("Boss62Bullet31", 5);
            Boss.CreateBossBullet("Boss62Bullet311", 10);
            Boss.CreateBossBullet("Boss62Bullet312", 160);
            Boss.CreateBossBullet("Boss61Bullet512", 5);
            Boss.CreateBossBullet("Boss62Bullet32", 65);

            Boss.CreateBossBullet("Boss62Bullet41", 2);
            Boss.CreateBossBullet("Boss62Bullet411", 6);

            Boss.CreateBossBullet("Boss62Bullet51", 5);
            Boss.CreateBossBullet("Boss62Bullet511", 65);
        }
    }
}
