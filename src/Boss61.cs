/*
 * A boss that slides in from the right and speaks voice lines at wave changes and once its health
 * drops below 60%. It keeps a magic circle beside it during waves. On death it shows a shield
 * effect and a crack animation before ending the game. Awake subscribes to the static
 * Boss.OnWaveChange and Boss.OnDead events. _speakState is a delegate chain that InvokingWave runs
 * each frame, and SpeakRegular removes itself from it after it fires. Initialize creates the
 * circle, the crack and the bullet pools sized by difficulty.
 */
using System;
using SpriteFamily;
using UnityEngine;

public class Boss61 : Boss
{
    // Ini buat move bossnya bisa diatur kecepatannya.
    private const float TO_SCENE_SPEED = 10.0f;

    // Target position
    private Vector2 _toScenePosition;                  // posisi ToScene
    
    // Efek Spawn Shield
    private UnitySpriteController _shieldfx;

    // SpriteCtrl -> retak
    private SpriteControllerTK2D _crack;               // animasi Retak.
    private float _animationFrameTimeRemaining;        // timer gambar retakan

    // Ucapan dia
    private BossWaveUpdate _speakState;                // update speak state  

    // Magic Circle lingkaran yg nyala nyala di bwh dia.
    private CharaMagicCircle _circle;                  // magic circle.

    // Timer setelah dia mati, nongol shield, ledakan, nongol retakan, baru deh
    private float _timeBeforeVanish = 1.25f;

    private int _lastSpeakIndex = -1;

    // Reference ke Magic circle
    public CharaMagicCircle Circle
    {
        get { return _circle; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Each wave change fades the circle out first. The voice line and the re-adding of
        // SpeakRegular are skipped on the waves listed below.
        Boss.OnWaveChange += delegate ()
        {
            _circle.UnspawnByFade();
            // No line is spoken on wave index 3 on Easy, 4 on Normal, or 5 on any difficulty. The
            // early return also skips adding SpeakRegular back.
            if (_currentWaveIndex == 3 && SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
            {
                return;
            }
            else if (_currentWaveIndex == 4 && SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
            {
                return;
            }
            else if (_currentWaveIndex == 5)
            {
                return;
            }

            if (!GameManager.IsSpecialActive)
            { 
                // Biar gak kembar
                int speakAt;
                // Re-rolls until the index differs from the previous one, so the same index is
                // never chosen twice in a row. This relies on the range 0 to 2 having more than
                // one value.
                do
                {
                    speakAt = UnityEngine.Random.Range(0, 3);

                } while (speakAt == _lastSpeakIndex);
                _lastSpeakIndex = speakAt;

                if (speakAt == 0) Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Nala");
                else if (speakAt == 1) Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Nala");
                else Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.03 Nala");

            }
            // Adds SpeakRegular back, so each remaining wave can trigger one more low-health line.
            _speakState += SpeakRegular;
        };

        Boss.OnDead += delegate ()
        {
            // Sets a new resting spot for the death slide, which Dead eases toward.
            _toScenePosition = new Vector2(920 - _sprite.Size.x, 320f);

            RGSoundManager.PlaySFXOneShot("Effect/BigCrash");
            // The shield effect is tinted orange and added to _bossItems alongside the circle and
            // crack. Dead moves it each frame, so this handler must run before Dead ticks.
            _shieldfx = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/shieldFX"))).GetComponent<UnitySpriteController>();
            _shieldfx.Colors = new Color(1, 0.45f, 0.247f);

            _bossItems.Add(_shieldfx.gameObject);
            _crack.CachedGameObject.SetActive(true);
            // The crack was hidden in Initialize. It is shown here, 30 units right of the death
            // target.
            _crack.Position = _toScenePosition + new Vector2(30, 0);
        };
        _speakState += SpeakRegular;
    }

    protected override void Start()
    {
        Enemy.ActiveEnemies.Add(this);
        // Starts just off the right side at 960 plus the sprite width, with the target at 800
        // minus half the width. ToScene then closes the gap.
        _sprite.Position = new Vector2(960f + _sprite.Size.x, 320f);
        _toScenePosition = new Vector2(800f - _sprite.Size.x / 2, 320f);
    }

    protected override void ToScene(float deltaTime)
    {
        // Covers a quarter of the remaining gap times 10 times the delta, which is 2.5 times the
        // delta per frame. At 0.016 s that is 4% of the distance each frame, so the approach slows
        // as it nears the target.
        Vector2 differenceVector = (_toScenePosition - _sprite.Position) / 4;
        _sprite.Position += differenceVector * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

        // Within 5 units, the boss state is cleared and OnFinishToScene fires if anyone is
        // subscribed.
        if (Vector2.Distance(_toScenePosition, _sprite.Position) <= 5f)
        {
            _bossState = null;
            if (Boss.OnFinishToScene != null)
            {
                Boss.OnFinishToScene();
            }
        }
    }

    protected override void InvokingWave(float deltaTime)
    {
        base.InvokingWave(deltaTime);
        if (_speakState != null) _speakState(deltaTime);
        // Keeps the circle 10 units to the right of the boss during waves.
        _circle.Sprite.Position = _sprite.Position + new Vector2(TO_SCENE_SPEED, 0);

    }

    protected override void Dead(float deltaTime)
    {
        // Counts 1.25 s down once. Because of the > 0 guard, the fade-out and the gameplay stop
        // happen only on the frame it crosses zero.
        if (_timeBeforeVanish > 0)
        {
            _timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;
            if (_timeBeforeVanish <= 0)
            {
                HUDManager.EndGameFadeOutScreen();
                GameManager.IsGameplayRunning = false;
            }
        }

        // Uses the same eased approach as ToScene toward the death position set in OnDead,
        // stopping within 5 units.
        if (Vector2.Distance(_toScenePosition, _sprite.Position) >= 5f)
        {
            Vector2 differenceVector = (_toScenePosition - _sprite.Position) / 4;
            _sprite.Position += differenceVector * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
        }


        // Animasi retak
        if (_crack.Sprite.spriteId < 5)
        {
            // Advances one crack frame every 0.05 s until frame 5. The timer starts at 0, so the
            // first frame changes immediately. This timer uses the unscaled delta passed in.
            _animationFrameTimeRemaining -= deltaTime;
            if (_animationFrameTimeRemaining <= 0)
            {
                _animationFrameTimeRemaining = 0.05f;
                _crack.Sprite.spriteId++;
            }
        }

        _shieldfx.Position = _sprite.Position;

    }

    protected override void Initialize()
    {
        // The circle, the crack and the shield effect created in OnDead are all added to
        // _bossItems.
        _circle = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/AlyaCircle"))).GetComponent<CharaMagicCircle>();
        _bossItems.Add(_circle.gameObject);
        _crack = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/Crack"))).GetComponent<SpriteControllerTK2D>();
        // The crack is scaled up 7 times, drawn at depth -180, and hidden until death.
        _crack.Scale *= 7f;
        _crack.Depth = -180f;
        _crack.CachedGameObject.SetActive(false);
        _bossItems.Add(_crack.gameObject);

        //meteor create
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/BossBullet/Boss61Meteor11"));
        // The meteor prefab becomes the source of the "Boss61Meteor11" pool that Boss61Pattern11
        // spawns from.
        RGPoolManager.CreatePool("Boss61Meteor11", go);

        // Pool sizes grow with difficulty. Only Normal and Hard create the "Boss61Bullet41" pool,
        // and only Hard creates the 51, 511 and 512 pools.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            Boss.CreateBossBullet("BossBulletBasic", 90);
            Boss.CreateBossBullet("Boss21Bullet31", 50);
            Boss.CreateBossBullet("Boss61Bullet21", 30);
            Boss.CreateBossBullet("Boss61Bullet221", 10);
            Boss.CreateBossBullet("Boss61Bullet31", 25);
            RGPoolManager.Preload("Boss61Meteor11", 10);
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            Boss.CreateBossBullet("BossBulletBasic", 125);
            Boss.CreateBossBullet("Boss21Bullet31", 100);
            Boss.CreateBossBullet("Boss61Bullet21", 45);
            Boss.CreateBossBullet("Boss61Bullet221", 10);
            Boss.CreateBossBullet("Boss61Bullet31", 15);
            Boss.CreateBossBullet("Boss61Bullet41", 150);
            RGPoolManager.Preload("Boss61Meteor11", 15);
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard)
        {
            Boss.CreateBossBullet("BossBulletBasic", 225);
            Boss.CreateBossBullet("Boss21Bullet31", 150);
            Boss.CreateBossBullet("Boss61Bullet21", 80);
            Boss.CreateBossBullet("Boss61Bullet221", 10);
            Boss.CreateBossBullet("Boss61Bullet31", 15);
            Boss.CreateBossBullet("Boss61Bullet41", 160);
            Boss.CreateBossBullet("Boss61Bullet51", 30);
            Boss.CreateBossBullet("Boss61Bullet511", 5);
            Boss.CreateBossBullet("Boss61Bullet512", 5);
            RGPoolManager.Preload("Boss61Meteor11", 25);
        }

    }

    private void SpeakRegular(float deltaTime)
    {
        // The float casts give a fractional ratio. For example, 590 of 1000 is 0.59, which is
        // below 0.6, so a line plays.
        float regeneration = (float)_health / (float)_maxHealth;
        if (regeneration < 0.6f)
        {
            if (!GameManager.IsSpecialActive)
            {
                int speakAt;
                do
                {
                    speakAt = UnityEngine.Random.Range(0, 3);

                } while (speakAt == _lastSpeakIndex);
                _lastSpeakIndex = speakAt;

                if (speakAt == 0) Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Nala");
                else if (speakAt == 1) Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Nala");
                else Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.03 Nala");
            }
            // Removes itself whether or not a line was played, so it triggers at most once until a
            // wave change adds it back.
            _speakState -= SpeakRegular;
        }
    }
}
