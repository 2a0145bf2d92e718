/*
 * Runs one boss's entrance, death sequence and per-difficulty setup on top of the Boss base class.
 * Start places the sprite one width to the right of x=960, and ToScene eases it in until it is
 * within 5 units of the target, then clears _bossState and raises OnFinishToScene. Initialize
 * builds the magic circle that Boss51Pattern31 later spawns, and every wave change unspawns it.
 * Dead plays explosions for two scaled seconds, then hides the sprite and stops gameplay; while
 * _isDead is set, the sprite drifts diagonally downward.
 */
using UnityEngine;

public class Boss51 : Boss
{
    private const float TO_SCENE_SPEED = 10f;
    private Vector2 _toScenePosition;
    private Timer _explosionTimer;
    private YaksaMagicCircle _circle;

    private float _timeBeforeVanish = 2f;

    public YaksaMagicCircle Circle { get { return _circle; } }

    protected override void Awake()
    {
        base.Awake();

        // Every 0.125 s of scaled time, an explosion appears at a random point inside the sprite's
        // rectangle. Each offset is a random value in [-size, size] halved, so it stays within
        // half a width or height of the centre.
        _explosionTimer = new Timer(0.125f, delegate
        {
            RGSoundManager.PlaySFX("MonsterDie3");
            (RGPoolManager.Spawn("BossDeathExploFX") as BossDeathExploFX).Initialize(_sprite.Position + new Vector2(Random.Range(-_sprite.Size.x, _sprite.Size.x) / 2f, Random.Range(-_sprite.Size.y, _sprite.Size.y) / 2f));
        });
        _explosionTimer.Start();
        // This dereferences _circle, so Initialize must have run before the first wave change.
        Boss.OnWaveChange += delegate
        {
            _circle.Unspawn();
        };
    }

    protected override void Start()
    {
        ActiveEnemies.Add(this);
        RGSoundManager.PlaySFXOneShot("Effect/RoarHarmony");
        _sprite.Position = new Vector2(960 + _sprite.Size.x, 320);
        _toScenePosition = new Vector2(960 - _sprite.Size.x, 320);
        RGPoolManager.CreatePool("BossDeathExploFX", "Prefabs/GamePlay/Effect/BossDeathExplosion");
        RGPoolManager.Preload("BossDeathExploFX", 7);
    }

    protected override void ToScene(float deltaTime)
    {
        // Each frame moves a quarter of the remaining gap times speed and frame time, which gives
        // an ease-out. At deltaTime 0.016 and multiplier 1 it covers 0.25*10*0.016 = 4% of the gap
        // per frame, so the gap never reaches zero and the 5-unit test ends the entrance.
        var moveVector = (_toScenePosition - _sprite.Position) / 4f;
        _sprite.Position += moveVector * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
        if(Vector2.Distance(_toScenePosition, _sprite.Position) <= 5)
        {
            _bossState = null;
            if (OnFinishToScene != null)
                OnFinishToScene();
        }       
    }

    protected override void Dead(float deltaTime)
    {
        // The finale below runs once. After _timeBeforeVanish crosses zero this branch is skipped,
        // which also stops the explosion timer.
        if (_timeBeforeVanish > 0)
        {
            _timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;
            if (_timeBeforeVanish <= 0)
            {
                RGSoundManager.PlaySFXOneShot("Effect/BigCrash");
                RGSoundManager.PlaySFXOneShot("Roar");
                (RGPoolManager.Spawn("EnemyDeathFX") as EnemyDeathFX).Initialize(_sprite.Position, _sprite.Size * 2f);
                _sprite.Visible = false;
                HUDManager.EndGameFadeOutScreen();
                GameManager.IsGameplayRunning = false;
            }
            _explosionTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        if (_isDead)
        {
            // FlipX picks the diagonal, and each axis moves 25 units per scaled second.
            if (_sprite.FlipX)
                _sprite.Position += new Vector2(-1, -1) * 25f * deltaTime * TimeManager.GlobalSpeedMultiplier;
            else
                _sprite.Position += new Vector2(1, -1) * 25f * deltaTime * TimeManager.GlobalSpeedMultiplier;
        }
    }

    protected override void Initialize()
    {
        _circle = ((GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Effect/BossYaksaMagicCircle"))).GetComponent<YaksaMagicCircle>();
        _bossItems.Add(_circle.gameObject);
        // Easy creates only BossBulletBasic. Normal and Hard also create Boss51Bullet31, and Hard
        // passes larger numbers.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            CreateBossBullet("BossBulletBasic", 60);
        } else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            CreateBossBullet("BossBulletBasic", 150);
            CreateBossBullet("Boss51Bullet31", 180);
        } else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard) {
            CreateBossBullet("BossBulletBasic", 265);
            CreateBossBullet("Boss51Bullet31", 250);
        }
    }
}
