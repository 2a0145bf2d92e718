/*
 * A boss that slides into the scene, plays voice lines answered by the player during its waves,
 * and on death drifts to a final spot under a shield effect and a bullet rain before ending the
 * game. Dialogue runs through two delegate chains. _speakState holds SpeakRegular, which plays a
 * line once health drops below 60%. _speakRespondState holds SpeakRespond, which advances a 0.75 s
 * timer only while _currentSpeak is null; the timer then plays a random reply and unhooks
 * SpeakRespond. Initialize creates the circles, the minion sprite assets and difficulty-sized
 * pools, which wave patterns reach through the public and static accessors.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Boss42 : Boss
{
    /// <summary>
    /// This works as a proportional approach. Each frame the sprite moves gap / 4 * 10 * deltaTime,
    /// so a 400-unit gap at deltaTime 0.016 gives a 16-unit step, and it slows as it closes in.
    /// </summary>
    const float TO_SCENE_SPEED = 10;
    /// <summary>
    /// Seconds after death before the screen fades and gameplay stops.
    /// </summary>
    float _timeBeforeVanish = 2.75f;

    Vector2 _toScenePosition;

    UnitySpriteController _shieldfx;

    #region Khaula Circle
    Boss42Circle11[] _khaulaCircles;
    public Boss42Circle11[] KhaulaCircles
    {
        get
        {
            return _khaulaCircles;
        }
    }
    #endregion

    #region Khaula Circle
    CharaMagicCircle _circle;
    public CharaMagicCircle Circle
    {
        get
        {
            return _circle;
        }
    }

    Timer _rainTimer;
    #endregion

    #region dialogues
    RGSoundFXClip _currentSpeak;

    BossWaveUpdate _speakState;
    BossWaveUpdate _speakRespondState;
    Timer _speakRespondTimer; 
    bool _talked;
    /// <summary>
    /// Starting both at -1 means the first pick is never rejected. Since Random.Range(0, 2) yields
    /// only 0 or 1 and the loops reject the previous pick, lines and replies strictly alternate
    /// after that.
    /// </summary>
    int _lastSpeakIndex = -1;
    int _lastResponIndex = -1;
    #endregion

    #region Spawner minion spriteCollections & spriteAnimations
    Dictionary<string, tk2dSpriteCollectionData> m_minionSpriteCollections;
    /// <summary>
    /// Reads the dictionaries through the current Boss instance, so they hold data only after this
    /// boss's Initialize has filled them.
    /// </summary>
    public static Dictionary<string, tk2dSpriteCollectionData> MinionSpriteCollections
    {
        get
        {
            return (Boss.m_instance as Boss42).m_minionSpriteCollections;
        }
    }

    Dictionary<string, tk2dSpriteAnimation> m_minionSpriteAnimations;
    public static Dictionary<string, tk2dSpriteAnimation> MinionSpriteAnimations
    {
        get
        {
            return (Boss.m_instance as Boss42).m_minionSpriteAnimations;
        }
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // On each wave change the circle fades out and a boss line plays. Easy skips the line
        // for wave 2, and every difficulty skips it for wave 3.
        Boss.OnWaveChange += delegate()
        {
            _circle.UnspawnByFade();
            
            if (_currentWaveIndex == 2 && SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
            {
                return;
            }
            
            if(_currentWaveIndex == 3)
            {
                return;
            }

            int speakIndex;
            do
            {
                speakIndex = UnityEngine.Random.Range(0, 2);
            } while (speakIndex == _lastSpeakIndex);
            _lastSpeakIndex = speakIndex;
            
            if(speakIndex == 0)
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/4.2.01 Khaula");           
            else
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/4.2.02 Khaula");
            
            // The reply callback is replaced for each line. After the reply it swaps SpeakRespond
            // out and SpeakRegular back in, and clears _talked so the below-60% line can play
            // again in the new wave.
            _speakRespondTimer.Fire = delegate()
            {
                if (GameManager.IsSpecialActive == false)
                {
                    int respondIndex;
                    do
                    {
                        respondIndex = UnityEngine.Random.Range(0, 2);
                    } while (respondIndex == _lastResponIndex);
                    _lastResponIndex = respondIndex;

                    if (respondIndex == 0)
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/4.2.01 Nala");
                    else
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/4.2.02 Nala");
                }

                _speakRespondTimer.Fire = null;
                _speakRespondState -= new BossWaveUpdate(SpeakRespond);
                _speakState += new BossWaveUpdate(SpeakRegular);
                _talked = false;
            };
            // Restarts the 0.75 s delay. SpeakRespond counts it down only while _currentSpeak is
            // null.
            _speakRespondTimer.Reset();
            _speakRespondState += new BossWaveUpdate(SpeakRespond);
        };

        Boss.OnDead += delegate ()
        {
            // The new resting spot that Dead drifts toward. The shield effect joins _bossItems
            // with the other boss objects.
            _toScenePosition = new Vector2(920 - _sprite.Size.x,320);

            RGSoundManager.PlaySFXOneShot("Talk/4.2.03 Khaula");

            _shieldfx = ((GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Effect/shieldFX"))).GetComponent<UnitySpriteController>();
            _shieldfx.Colors = new Color(1f, 0.5f, 1f, 1f);
            _bossItems.Add(_shieldfx.gameObject);
        };

        _rainTimer = new Timer(0.04f, delegate ()
        {
            Boss41Bullet12.Spawn(new Vector2(UnityEngine.Random.Range(550, 955), 660));
        });
        _rainTimer.Start();

        _speakRespondTimer = new Timer(0.75f, null);
        _speakRespondTimer.Start();
        _speakState += new BossWaveUpdate(SpeakRegular);
    }

    protected override void Start()
    {
        Enemy.ActiveEnemies.Add(this);

        // Starts past the right edge at x 960 + width and glides to _toScenePosition in ToScene.
        _sprite.Position = new Vector2(960 + _sprite.Size.x, 320);

        _toScenePosition = new Vector2(800 - _sprite.Size.x / 2, 320);
    }

    protected override void ToScene(float deltaTime)
    {
        Vector2 direction = (_toScenePosition - _sprite.Position) / 4;
        _sprite.Position += direction * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

        // Within 5 units the approach stops. Clearing _bossState ends ToScene, and OnFinishToScene
        // hands control on.
        if (Vector2.Distance(_toScenePosition, _sprite.Position) <= 5)
        {
            _bossState = null;
            if (OnFinishToScene != null)
                OnFinishToScene();
        }
    }

    protected override void InvokingWave(float deltaTime)
    {
        base.InvokingWave(deltaTime);

        if (_speakState != null)
            _speakState(deltaTime);

        if (_speakRespondState != null)
            _speakRespondState(deltaTime);

        // Keeps the magic circle centred on the boss on every wave frame.
        _circle.Sprite.Position = _sprite.Position;
    }

    protected override void Dead(float deltaTime)
    {
        // Counts down once. When it crosses zero, the screen fades and gameplay stops, while the
        // drift, rain and shield keep updating below.
        if (_timeBeforeVanish > 0)
        {
            _timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;
            if (_timeBeforeVanish <= 0)
            {
                HUDManager.EndGameFadeOutScreen();
                GameManager.IsGameplayRunning = false;
            }
        }

        // The rain timer is only advanced here, after death. Drops appear at x 550..954, y 660.
        _rainTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        // Same proportional approach as ToScene, stopping once within 5 units.
        if (Vector2.Distance(_toScenePosition, _sprite.Position) >= 5)
        {
            Vector2 direction = (_toScenePosition - _sprite.Position) / 4;
            _sprite.Position += direction * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
        }

        _shieldfx.Position = _sprite.Position;
    }

    protected override void Initialize()
    {
        // Eight circles are built inactive up front. Boss42Pattern11 spawns them one at a time by
        // index.
        _khaulaCircles = new Boss42Circle11[8];
        for (int i = 0; i < _khaulaCircles.Length; ++i)
        {
            _khaulaCircles[i] = ((GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Effect/KhaulaSpreadCircle"))).GetComponent<Boss42Circle11>();
            _khaulaCircles[i].GO.SetActive(false);
            _bossItems.Add(_khaulaCircles[i].GO);
        }

        _circle = ((GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Effect/KhaulaCircle"))).GetComponent<CharaMagicCircle>();
        _bossItems.Add(_circle.gameObject);

        // Keyed by minion name, and the same name builds both resource names. For example,
        // "sphere" loads sphereSpriteCollection and
        // Prefabs/GamePlay/Animations/sphereSpriteAnimation.
        m_minionSpriteCollections = new Dictionary<string, tk2dSpriteCollectionData>();
        m_minionSpriteAnimations = new Dictionary<string, tk2dSpriteAnimation>();

        string[] minions = new string[]
        {
            "sphere",
            "apparation",
            "jelangkung",
            "keblakmini",
            "banaspati"
        };

        for(int i = 0; i < minions.Length; ++i)
        {
            m_minionSpriteCollections.Add(minions[i], tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(minions[i] + "SpriteCollection"));
            m_minionSpriteAnimations.Add(minions[i], Resources.Load<tk2dSpriteAnimation>("Prefabs/GamePlay/Animations/" + minions[i] + "SpriteAnimation"));
        }

        // The instantiated prefab becomes the pool template. Preload below sets how many copies
        // each difficulty gets.
        GameObject spawn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BossBullet/Boss42Spawn"));
        RGPoolManager.CreatePool("Boss42Spawn", spawn);

        // Pool sizes scale with difficulty. A difficulty other than these three creates none of
        // these pools here.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            CreateBossBullet("BossBulletBasic", 25);
            CreateBossBullet("Boss41Bullet12", 60);
            CreateBossBullet("Boss21Bullet31", 30);
            CreateBossBullet("Boss42Bullet22", 100);

            RGPoolManager.Preload("Boss42Spawn", 15);
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            CreateBossBullet("BossBulletBasic", 40);
            CreateBossBullet("Boss41Bullet12", 60);
            CreateBossBullet("Boss21Bullet31", 45);
            CreateBossBullet("Boss42Bullet22", 175);
            // Easy creates no Boss42Bullet31 pool.
            CreateBossBullet("Boss42Bullet31", 95);

            RGPoolManager.Preload("Boss42Spawn", 30);
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard)
        {
            CreateBossBullet("BossBulletBasic", 60);
            CreateBossBullet("Boss41Bullet12", 60);
            CreateBossBullet("Boss21Bullet31", 80);
            CreateBossBullet("Boss42Bullet22", 230);
            CreateBossBullet("Boss42Bullet31", 280);

            RGPoolManager.Preload("Boss42Spawn", 60);
        }
    }

    /// <summary>
    /// Drops these general pools by name; the pools created in Initialize are not listed.
    /// </summary>
    protected override void Clean()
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

    void SpeakRegular(float deltaTime)
    {
        // Ratio of current to max health. For example, 290 / 500 = 0.58 passes the 0.6 check.
        float percentage = (float)_health / (float)_maxHealth;

        if(percentage < 0.6f && _talked == false)
        {
            _talked = true;

            int speakIndex;
            do
            {
                speakIndex = UnityEngine.Random.Range(0, 2);
            } while (speakIndex == _lastSpeakIndex);
            _lastSpeakIndex = speakIndex;
            
            if (speakIndex == 0)
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/4.2.01 Khaula"); 
            else
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/4.2.02 Khaula");
           
            // Unlike the wave-change version, this reply does not re-add SpeakRegular, so the line
            // plays once until a wave change re-arms it.
            _speakRespondTimer.Fire = delegate()
            {
                if (GameManager.IsSpecialActive == false)
                {
                    int respondIndex;
                    do
                    {
                        respondIndex = UnityEngine.Random.Range(0, 2);
                    } while (respondIndex == _lastResponIndex);
                    _lastResponIndex = respondIndex;

                    if (respondIndex == 0)
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/4.2.01 Nala");
                    else
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/4.2.02 Nala");
                }

                _speakRespondTimer.Fire = null;
                _speakRespondState -= new BossWaveUpdate(SpeakRespond);
            };
            _speakRespondTimer.Reset();
            _speakRespondState += new BossWaveUpdate(SpeakRespond);

            // Removing itself from _speakState keeps the line from playing again in this wave.
            _speakState -= new BossWaveUpdate(SpeakRegular);
        }
    }

    void SpeakRespond(float deltaTime)
    {
        // The reply delay only runs while a reply is pending and _currentSpeak is null.
        if(_speakRespondTimer.Fire != null)
            if(_currentSpeak == null)
                _speakRespondTimer.Update(deltaTime);
    }
}
