/*
 * A concrete boss that slides in from the right, runs its BossWave children, and plays a timed
 * explosion sequence when it dies. Awake builds the death-explosion timer and hooks wave changes
 * to hide the magic circle. Initialize, called from the base Awake, loads that circle and preloads
 * bullet pools sized by difficulty. Start sets the sprite, places it to the right and preloads the
 * explosion effects that Dead spawns.
 */
using UnityEngine;

public class Boss11 : Boss
{
    private const float TO_SCENE_SPEED = 10.0f;

    private Vector2 _toScenePosition;
    private Timer _explosionTimer;
    private YaksaMagicCircle _circle;
    /// <summary>
    /// Seconds of explosions between death and the sprite vanishing.
    /// </summary>
    private float _timeBeforeVanish = 2.0f;

    public YaksaMagicCircle Circle
    {
        get { return _circle; }
    }

    #region MonoBehaviour Overrides

    protected override void Awake()
    {
        base.Awake();

        // Every 0.125 s during death, plays a sound and spawns an explosion at a random point
        // inside the sprite's bounds. Random.Range(-w, w) / 2 spans -w/2 to w/2.
        _explosionTimer = new Timer(0.125f, delegate
        {
            RGSoundManager.PlaySFX("MonsterDie3");
            (RGPoolManager.Spawn("BossDeathExploFX") as BossDeathExploFX).Initialize(
                _sprite.Position + new Vector2(Random.Range(-_sprite.Size.x, _sprite.Size.x) / 2.0f,
                                               Random.Range(-_sprite.Size.y, _sprite.Size.y) / 2.0f)
            );
        });
        _explosionTimer.Start();

        // The base Awake has already set the static instance to this boss, so the handler attaches
        // to it; the circle is hidden at every wave change.
        Boss.OnWaveChange += delegate
        {
            _circle.Unspawn();
        };
    }

    protected override void Start()
    {
        ActiveEnemies.Add(this);
        RGSoundManager.PlaySFXOneShot("Effect/RoarHarmony");
        _sprite.Sprite.SetSprite(
            tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(
                "PocongSpriteCollection"
            ), 0);
        _sprite.SpriteAnimator.Library = Resources.Load<tk2dSpriteAnimation>(
            "Prefabs/GamePlay/Animations/PocongSpriteAnimation"
        );
        // Starts one sprite width to the right of x = 960 and stops one width to the left of it.
        _sprite.Position = new Vector2(960.0f + _sprite.Size.x, 320.0f);
        _toScenePosition = new Vector2(960.0f - _sprite.Size.x, 320.0f);

        RGPoolManager.CreatePool("BossDeathExploFX", "Prefabs/GamePlay/Effect/BossDeathExplosion");
        // Seven explosion effects are preloaded for the death sequence.
        RGPoolManager.Preload("BossDeathExploFX", 7);
    }

    #endregion

    #region Overrides

    protected override void ToScene(float deltaTime)
    {
        // Each frame covers a quarter of the remaining offset times speed and time, so the boss
        // slows as it nears the target. For example, 100 units left with a step of 0.02 and
        // multiplier 1 moves 100 / 4 × 10 × 0.02 = 5 units.
        Vector2 normalizedVector = (_toScenePosition - _sprite.Position) / 4;
        _sprite.Position += normalizedVector * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (Vector2.Distance(_toScenePosition, _sprite.Position) <= 5.0f)
        {
            // Within 5 units the entry ends: state updates stop, then OnFinishToScene is raised.
            _bossState = null;

            if (Boss.OnFinishToScene != null)
            {
                Boss.OnFinishToScene();
            }
        }
    }

    protected override void Dead(float deltaTime)
    {
        // Explosions run only during the countdown. Crossing zero plays the final crash once,
        // hides the sprite and stops gameplay.
        if (_timeBeforeVanish > 0) {
            _timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;
            if (_timeBeforeVanish <= 0) {
                RGSoundManager.PlaySFXOneShot("Effect/BigCrash");
                RGSoundManager.PlaySFXOneShot("Roar");
                (RGPoolManager.Spawn("EnemyDeathFX") as EnemyDeathFX).Initialize(_sprite.Position, _sprite.Size * 2);
                _sprite.Visible = false;
                HUDManager.EndGameFadeOutScreen();
                GameManager.IsGameplayRunning = false;
            }

            _explosionTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        // The body keeps drifting down and to the right every frame, even after it vanishes.
        _sprite.Position += new Vector2(1, -1) * 25 * deltaTime * TimeManager.GlobalSpeedMultiplier;
    }

    protected override void Initialize()
    {
        // The circle is tracked in BossItems; Boss11Pattern21 spawns it.
        _circle = (Instantiate(Resources.Load("Prefabs/GamePlay/Effect/BossYaksaMagicCircle")) as GameObject).GetComponent<YaksaMagicCircle>();
        _bossItems.Add(_circle.gameObject);
        // Pool sizes depend on difficulty. Boss11Bullet13 is preloaded only on Hard, the one
        // difficulty where Boss11Pattern13 fires.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            CreateBossBullet("BossBulletBasic", 35);
            CreateBossBullet("Boss11Bullet12", 10);
            CreateBossBullet("Boss11Bullet22", 6);
        } else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            CreateBossBullet("BossBulletBasic", 60);
            CreateBossBullet("Boss11Bullet12", 15);
            CreateBossBullet("Boss11Bullet22", 10);
            CreateBossBullet("Boss11Bullet31", 5);
            CreateBossBullet("Boss11Bullet32", 2);
        } else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard) {
            CreateBossBullet("BossBulletBasic", 150);
            CreateBossBullet("Boss11Bullet12", 20);
            CreateBossBullet("Boss11Bullet13", 40);
            CreateBossBullet("Boss11Bullet22", 15);
            CreateBossBullet("Boss11Bullet31", 10);
            CreateBossBullet("Boss11Bullet32", 3);
        }
    }

    #endregion
}
