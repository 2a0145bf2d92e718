/*
 * Boss that eases in from the right, runs its waves while keeping a magic circle beside it, and
 * plays voiced exchanges: a boss line, then after a delay a player reply. InvokingWave runs two
 * delegate slots each frame, _speakState and _speakRespondState. SpeakRegular fires once below 60%
 * health, and wave changes arm SpeakRespond directly. Both paths share _speakRespondTimer, each
 * setting its Fire callback before resetting it. On death the boss drifts to a new spot under a
 * shield effect while a bullet rain runs, and after 1.5 seconds two lasers fire and gameplay
 * stops.
 */
using UnityEngine;

public class Boss52 : Boss
{
    /// <summary>
    /// Multiplies a quarter of the remaining gap each frame, so movement slows as the target nears.
    /// </summary>
    const float TO_SCENE_SPEED = 10f;

    const float TIME_BEFORE_VANISH = 1.5f;

    /// <summary>
    /// Counted down in Dead; reaching zero fires the lasers and ends gameplay once, because the
    /// &gt; 0 guard stops the block from repeating.
    /// </summary>
    float _timeBeforeVanish = TIME_BEFORE_VANISH;

    Vector2 _toScenePosition;

    UnitySpriteController _shieldfx;
    Timer _rainTimer;

    BossBasicLaser[] _lasers;

    RGSoundFXClip _currentSpeak;
    /// <summary>
    /// Last voice and reply picks are kept so the retry loops never choose the same index twice in
    /// a row.
    /// </summary>
    int _lastSpeakIndex = -1;
    int _lastResponIndex = -1;
    /// <summary>
    /// Per-frame delegates invoked from InvokingWave; handlers add and remove themselves to switch
    /// between speaking phases.
    /// </summary>
    BossWaveUpdate _speakState;
    BossWaveUpdate _speakRespondState;

    Timer _speakRespondTimer;
    /// <summary>
    /// Set once the health-triggered line has played; the wave-change reply clears it so
    /// SpeakRegular can fire again.
    /// </summary>
    bool _talked;

    CharaMagicCircle _circle;
    public CharaMagicCircle Circle
    {
        get { return _circle; }
    }

    protected override void Awake()
    {
        base.Awake();

        //On Wave Change
        OnWaveChange += () =>
        {
            // The circle fades on every wave change, including the waves below that skip the voice
            // exchange.
            _circle.UnspawnByFade();

            // Wave index 2 on Easy and wave index 3 get no exchange.
            if (_currentWaveIndex == 2 && SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
            {
                return;
            }

            if(_currentWaveIndex == 3)
            {
                return;
            }

            int index;

            // Range(0, 3) returns 0, 1 or 2; redrawing until the value differs from the last pick
            // avoids an immediate repeat.
            do
            {
                index = UnityEngine.Random.Range(0, 3);
            } while (index == _lastSpeakIndex);

            _lastSpeakIndex = index;

            if(index == 0)
            {
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Alya");
            }
            else if(index == 1)
            {
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Alya");
            }
            else
            {
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/5.2.03 Alya");
            }

            // The reply runs when _speakRespondTimer fires, which SpeakRespond advances only while
            // _currentSpeak is null. It skips the voice during a special and clears Fire so
            // SpeakRespond stops ticking. It then hands control back to SpeakRegular with _talked
            // reset.
            _speakRespondTimer.Fire = delegate
            {
                if(!GameManager.IsSpecialActive)
                {
                    //Nala Talks
                    int i;
                    do
                    {
                        i = UnityEngine.Random.Range(0, 3);
                    } while (i == _lastResponIndex);

                    _lastResponIndex = i;
                    if(i == 0)
                    {
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Nala");
                    }
                    else if(i == 1)
                    {
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Nala");
                    }
                    else
                    {
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.03 Nala");
                    }
                }

                _speakRespondTimer.Fire = null;

                _speakRespondState -= SpeakRespond;
                _speakState += SpeakRegular;

                _talked = false;
            };

            // Reset comes before SpeakRespond is added, so the 0.75 second delay counts from this
            // wave change.
            _speakRespondTimer.Reset();

            _speakRespondState += SpeakRespond;
        };

        //On dead
        OnDead += () =>
        {
            // New drift target for Dead, which eases the boss toward it with the same quarter-gap
            // step as ToScene.
            _toScenePosition = new Vector2(920 - _sprite.Size.x, 320);

            RGSoundManager.PlaySFXOneShot("Talk/5.2.03 Alya");

            _shieldfx =
                (Instantiate(Resources.Load("Prefabs/GamePlay/Effect/shieldFX")) as GameObject).GetComponent<UnitySpriteController>();

            _shieldfx.Colors = new Color(1f, 0.45f, 0.247f, 1f);

            // Registered in _bossItems alongside the lasers and the circle.
            _bossItems.Add(_shieldfx.gameObject);

        };

        // Two lasers are preloaded here and held until the death countdown fires them.
        _lasers = new BossBasicLaser[2];

        _lasers[0] = BossBasicLaser.LoadInstance("BossBasicLaser");
        _lasers[1] = BossBasicLaser.LoadInstance("BossBasicLaser");

        _bossItems.Add(_lasers[0].gameObject);
        _bossItems.Add(_lasers[1].gameObject);

        // Rain for the death sequence: every 0.035 s a swaying bullet spawns at y = -15 with x in
        // 550-955 and speed 200-400, about 28 per second. Only Dead advances this timer.
        _rainTimer = new Timer(0.035f, delegate 
        {
            Boss52Bullet11.Spawn(new Vector2(UnityEngine.Random.Range(550, 955), -15), UnityEngine.Random.Range(200, 400));
        });
        _rainTimer.Start();

        // Created with no callback; each exchange assigns Fire before resetting the timer.
        _speakRespondTimer = new Timer(0.75f, null);
        _speakRespondTimer.Start();

        // The health-triggered line is armed from the start.
        _speakState += SpeakRegular;
    }

    protected override void Start()
    {
        Enemy.ActiveEnemies.Add(this);

        // The boss starts right of x = 960 by its width, and ToScene eases it to 800 minus half
        // its width.
        _sprite.Position = new Vector2(960 + _sprite.Size.x, 320);
        _toScenePosition = new Vector2(800 - (_sprite.Size.x / 2f), 320);
    }


    protected override void ToScene(float deltaTime)
    {
        // Each step is a quarter of the remaining gap times speed and scaled delta; e.g. a 200 gap
        // at 60 fps gives a first step of 200 / 4 * 10 / 60, about 8.3.
        Vector2 norm = (_toScenePosition - _sprite.Position) / 4f;

        _sprite.Position += norm * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

        // Within 5 units, clearing _bossState ends the entry and OnFinishToScene is raised.
        if (Vector2.Distance(_toScenePosition, _sprite.Position) <= 5f)
        {
            _bossState = null;
            if (OnFinishToScene != null)
            {
                OnFinishToScene();
            }
        }
    }

    protected override void InvokingWave(float deltaTime)
    {
        base.InvokingWave(deltaTime);

        if(_speakState != null)
        {
            _speakState(deltaTime);
        }

        if(_speakRespondState != null)
        {
            _speakRespondState(deltaTime);
        }

        // Keeps the circle 35 units right of the boss every frame during waves.
        _circle.Sprite.Position = _sprite.Position + new Vector2(35, 0);
    }

    protected override void Dead(float deltaTime)
    {
        if(_timeBeforeVanish > 0)
        {
            _timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;
            if(_timeBeforeVanish <= 0)
            {
                // Lasers start at x 605 and 922, at y -150 with angle 90.
                _lasers[0].Spawn(new Vector2(605, -150), 90, 1250, 0.05f, LaserColors.Red);
                _lasers[1].Spawn(new Vector2(922, -150), 90, 1250, 0.05f, LaserColors.Red);

                HUDManager.EndGameFadeOutScreen();
                GameManager.IsGameplayRunning = false;
            }
        }

        // The rain and the drift below keep running after the countdown has ended.
        _rainTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        // Same easing as ToScene, but it stops stepping within 5 units instead of ending a state.
        if (Vector2.Distance(_toScenePosition, _sprite.Position) >= 5f)
        {
            Vector2 norm = (_toScenePosition - _sprite.Position) / 4f;

            _sprite.Position += norm * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
        }

        _shieldfx.Position = _sprite.Position + new Vector2(50, 0);
    }

    protected override void Initialize()
    {
        _circle =
            (Instantiate(Resources.Load("Prefabs/GamePlay/Effect/AlyaCircle")) as GameObject).GetComponent<CharaMagicCircle>();
        _bossItems.Add(_circle.gameObject);

        //Create bullets pool

        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            // Pool sizes grow with difficulty. Easy creates no Boss52Bullet31 pool, and a
            // difficulty outside these three creates no pools.
            CreateBossBullet("BossBulletBasic", 35);
            CreateBossBullet("Boss52Bullet11", 30);
            CreateBossBullet("Boss52Bullet12", 5);
            CreateBossBullet("Boss52Bullet22", 15);
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            CreateBossBullet("BossBulletBasic", 80);
            CreateBossBullet("Boss52Bullet11", 70);
            CreateBossBullet("Boss52Bullet12", 10);
            CreateBossBullet("Boss52Bullet22", 45);
            CreateBossBullet("Boss52Bullet31", 25);
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard)
        {
            CreateBossBullet("BossBulletBasic", 225);
            CreateBossBullet("Boss52Bullet11", 150);
            CreateBossBullet("Boss52Bullet12", 10);
            CreateBossBullet("Boss52Bullet22", 85);
            CreateBossBullet("Boss52Bullet31", 30);
        }
    }


    void SpeakRegular(float deltaTime)
    {
        // Casting to float makes the ratio fractional; e.g. 590 of 1000 gives 0.59, which is under
        // the 0.6 threshold.
        float percent = (float)_health / (float)_maxHealth;
        if (percent < 0.6f && !_talked)
        {
            // _talked is set before the special check, so the line counts as spoken even when it
            // is skipped.
            _talked = true;
            //Random Speak by Alya
            if (!GameManager.IsSpecialActive)
            {
                int i;
                do
                {
                    i = UnityEngine.Random.Range(0, 3);
                } while (i == _lastSpeakIndex);

                _lastSpeakIndex = i;
                if (i == 0)
                {
                    _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Alya");
                }
                else if (i == 1)
                {
                    _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Alya");
                }
                else
                {
                    _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/5.2.03 Alya");
                }
            }


            //Random Respone Nala
            _speakRespondTimer.Fire = delegate
            {
                if (!GameManager.IsSpecialActive)
                {
                    int i;
                    do
                    {
                        i = UnityEngine.Random.Range(0, 3);
                    } while (i == _lastResponIndex);

                    _lastResponIndex = i;
                    if (i == 0)
                    {
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Nala");
                    }
                    else if (i == 1)
                    {
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.02 Nala");
                    }
                    else
                    {
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/5.2.03 Nala");
                    }
                }

                _speakRespondTimer.Fire = null;

                _speakRespondState -= SpeakRespond;
            };

            _speakRespondTimer.Reset();
            _speakRespondState += SpeakRespond;

            // Removing itself stops further health checks.
            _speakState -= SpeakRegular;
        }
    }

    void SpeakRespond(float deltaTime)
    {
        // Ticks the reply delay only while a callback is armed and _currentSpeak is null.
        if(_speakRespondTimer.Fire != null)
        {
            if(_currentSpeak == null)
            {
                _speakRespondTimer.Update(deltaTime);
            }
        }
    }
}
