/*
 * Drives the boss used by the patterns below. It slides the sprite onto the screen, runs voice
 * exchanges between the boss and the player during waves, and plays a timed explosion sequence
 * when it dies. Initialize builds the pooled objects its patterns borrow: a twelve-slot array of
 * bomb circles, one magic circle, and per-difficulty bullet pools. Awake hooks the static
 * wave-change and death events. The wave-change handler and the health checks in Speak1 and
 * SpeakRegular all queue a delayed player reply through the shared _speakRespondTimer and the
 * _speakState and _speakRespondState delegate chains, which InvokingWave runs every frame.
 */
using UnityEngine;

public class Boss22 : Boss
{
    /// <summary>
    /// Pool of twelve bomb circles created in Initialize. Patterns index it directly by bomb slot,
    /// so a pattern's bomb count must not exceed its length.
    /// </summary>
    private Boss22Bullet12FX[] _ditaCircles;
    /// <summary>
    /// Magic circle kept on the boss position by InvokingWave and faded on every wave change.
    /// </summary>
    private CharaMagicCircle _circle;
    /// <summary>
    /// Slide target. Start aims it into the play area and the death handler moves it toward the
    /// right edge, so that Dead drifts the sprite there.
    /// </summary>
    private Vector2 _toScenePosition;
    private UnitySpriteController _shieldfx;
    /// <summary>
    /// Drives the death explosions and is only ticked in Dead while the vanish countdown runs.
    /// </summary>
    private Timer _bombTimer;
    /// <summary>
    /// Fixed screen points for the death explosions, used in order. _explodeFXCounter is the next
    /// index and stops the sequence at 10.
    /// </summary>
    private Vector2[] _explodeFXPositions;
    private int _explodeFXCounter;
    /// <summary>
    /// Seconds of death sequence before the screen fades, counted down at game speed in Dead.
    /// </summary>
    private float _timeBeforeVanish = 2;

    /// <summary>
    /// Boss clip being tracked. SpeakRespond only lets the reply delay run while this is null.
    /// </summary>
    private RGSoundFXClip _currentSpeak;
    /// <summary>
    /// Health-triggered speech check run each wave frame. It starts as Speak1 and later holds
    /// SpeakRegular once a wave-change reply finishes.
    /// </summary>
    private BossWaveUpdate _speakState;
    /// <summary>
    /// Holds SpeakRespond while a reply is queued; the reply callback removes it again.
    /// </summary>
    private BossWaveUpdate _speakRespondState;
    private Timer _speakRespondTimer;
    /// <summary>
    /// Set when a health-triggered line plays so it does not repeat. Only the wave-change reply
    /// callback clears it.
    /// </summary>
    private bool _talked;
    /// <summary>
    /// Last picks for the boss line and the player reply, kept so the same clip is not chosen twice
    /// in a row. The value -1 lets any first pick through.
    /// </summary>
    private int _lastSpeakIndex = -1;
    private int _lastResponIndex = -1;

    private const float TO_SCENE_SPEED = 10;

    public Boss22Bullet12FX[] DitaCircles
    {
        get { return _ditaCircles; }
    }
    public CharaMagicCircle Circle
    {
        get { return _circle; }
    }

    protected override void Awake()
    {
        base.Awake();

        // On each wave change the magic circle fades. Unless this is wave index 3, or wave index 2
        // on Easy, a boss line then plays and a player reply is queued.
        Boss.OnWaveChange += () =>
        {
            _circle.UnspawnByFade();

            if (_currentWaveIndex == 2 && SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
                return;
            if (_currentWaveIndex == 3)
                return;

            int index;

            // Redraws until the pick differs from the previous one. With three choices, each draw
            // has a two-in-three chance of ending the loop.
            while (true)
            {
                index = Random.Range(0, 3);

                if (index != _lastSpeakIndex)
                {
                    _lastSpeakIndex = index;

                    break;
                }
            }

            if(index == 0)
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/2.2.01 Dita");
            else if(index == 1)
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/2.2.02 Dita");
            else
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/2.2.03 Dita");

            // The reply callback skips the voice while a special is active. It then detaches
            // itself and SpeakRespond, re-adds SpeakRegular and clears _talked, so one more
            // health-triggered line can play in this wave.
            _speakRespondTimer.Fire = () =>
            {
                if (GameManager.IsSpecialActive == false)
                {
                    while (true)
                    {
                        index = Random.Range(0, 3);

                        if (index != _lastResponIndex)
                        {
                            _lastResponIndex = index;

                            break;
                        }
                    }

                    if (index == 0)
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/2.2.02 Nala");
                    else if(index == 1)
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/2.2.03 Nala");
                    else
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/2.2.04 Nala");
                }

                _speakRespondTimer.Fire = null;
                _speakRespondState -= SpeakRespond;
                _speakState += SpeakRegular;
                _talked = false;
            };
            _speakRespondTimer.Reset();
            _speakRespondState += SpeakRespond;
            
        };

        // On death the slide target moves to the right side: x is the screen width less 40 and the
        // sprite width, and y is centred. A tinted shield effect is created and added to
        // _bossItems; Dead moves it every frame, so this must run first.
        Boss.OnDead += () =>
        {
            _toScenePosition = new Vector2(GameManager.DefaultResolution.x - 40 - _sprite.Size.x, GameManager.DefaultResolution.y / 2);
            RGSoundManager.PlaySFXOneShot("Talk/2.2.04 Dita");

            _shieldfx = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/shieldFX"))).GetComponent<UnitySpriteController>();
            _shieldfx.Colors = new Color(0.925f, 0.35f, 0.35f, 1);

            _bossItems.Add(_shieldfx.gameObject);
        };

        // Ten hand-placed explosion points. The bomb timer adds a jitter of -20 to 19 units on
        // each axis, because integer Random.Range excludes its upper bound.
        _explodeFXPositions = new Vector2[10];
        _explodeFXPositions[0] = new Vector2(473, 537);
        _explodeFXPositions[1] = new Vector2(460, 94);
        _explodeFXPositions[2] = new Vector2(515, 308);
        _explodeFXPositions[3] = new Vector2(672, 487);
        _explodeFXPositions[4] = new Vector2(620, 321);
        _explodeFXPositions[5] = new Vector2(639, 184);
        _explodeFXPositions[6] = new Vector2(821, 121);
        _explodeFXPositions[7] = new Vector2(878, 533);
        _explodeFXPositions[8] = new Vector2(672, 142);
        _explodeFXPositions[9] = new Vector2(689, 398);
        _explodeFXCounter = 0;
        // Each tick plays a crash and spawns one explosion bullet at the next point, and the guard
        // stops after the tenth. A 0.2 s interval over the 2 s vanish countdown gives about ten
        // ticks, one per point.
        _bombTimer = new Timer(0.2f, () =>
        {
            if (_explodeFXCounter == 10)
                return;

            RGSoundManager.PlaySFXOneShot("Effect/BigCrash");
            EnemyBullet.Spawn("Boss22Bullet21", 9, Vector2.zero, 0, _explodeFXPositions[_explodeFXCounter] + new Vector2(Random.Range(-20, 20), Random.Range(-20, 20)), 0);
            _explodeFXCounter++;
        });
        _bombTimer.Start();

        // The reply timer starts with no callback, and SpeakRespond ignores it until a speech sets
        // Fire.
        _speakRespondTimer = new Timer(0.75f, null);
        _speakRespondTimer.Start();
        _speakState += Speak1;
    }

    protected override void Start()
    {
        // Registers in the active enemy list and places the sprite just past the right edge,
        // vertically centred. ToScene then slides it in.
        Enemy.ActiveEnemies.Add(this);
        _sprite.Position = new Vector2(GameManager.DefaultResolution.x + _sprite.Size.x, GameManager.DefaultResolution.y / 2);

        // Target x is five sixths of the width less half the sprite. For example, with a width of
        // 960 and a 100-wide sprite, 960*5/6 - 50 = 750.
        _toScenePosition = new Vector2(GameManager.DefaultResolution.x * 5 / 6 - _sprite.Size.x / 2, GameManager.DefaultResolution.y / 2);
    }

    protected override void ToScene(float deltaTime)
    {
        // Each frame moves a quarter of the remaining gap times TO_SCENE_SPEED, i.e. 2.5 times the
        // distance per second, so the approach slows as it closes. For example, 400 units away at
        // dt 0.016 the sprite moves 16 units.
        Vector2 moveAmount = (_toScenePosition - _sprite.Position) / 4;
        _sprite.Position += moveAmount * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

        // Within 5 units the entry ends: _bossState is cleared and OnFinishToScene is raised if it
        // has subscribers.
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

        // The speech check and the reply delay run after the base wave logic. Either delegate may
        // be null between speeches.
        if (_speakState != null)
            _speakState(deltaTime);

        if (_speakRespondState != null)
            _speakRespondState(deltaTime);

        _circle.Sprite.Position = _sprite.Position;
    }

    protected override void Dead(float deltaTime)
    {
        // The countdown, the explosions and the end-of-game fade only run while _timeBeforeVanish
        // is positive. The fade and stopping gameplay happen on the single frame it crosses zero.
        if (_timeBeforeVanish > 0)
        {
            _timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;

            if (_timeBeforeVanish <= 0)
            {
                HUDManager.EndGameFadeOutScreen();
                GameManager.IsGameplayRunning = false;
            }

            _bombTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        // Drifts toward the death target with the same easing as ToScene until within 5 units.
        if (Vector2.Distance(_toScenePosition, _sprite.Position) >= 5)
        {
            Vector2 moveAmount = (_toScenePosition - _sprite.Position) / 4;
            _sprite.Position += moveAmount * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
        }

        _shieldfx.Position = _sprite.Position;
    }

    protected override void Initialize()
    {
        // Twelve circles are pooled inactive, which is the largest bomb count used by the patterns
        // here (Boss22Pattern12 on Hard).
        _ditaCircles = new Boss22Bullet12FX[12];
        for (int i = 0; i < _ditaCircles.Length; i++)
        {
            _ditaCircles[i] = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/DitaBombCircle"))).GetComponent<Boss22Bullet12FX>();
            _ditaCircles[i].GO.SetActive(false);

            _bossItems.Add(_ditaCircles[i].GO);
        }

        _circle = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/DitaCircle"))).GetComponent<CharaMagicCircle>();
        _bossItems.Add(_circle.gameObject);

        // Pool sizes grow with difficulty. Easy creates no Boss22Bullet31 pool.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            CreateBossBullet("BossBulletBasic", 80);
            CreateBossBullet("BossBulletRotate", 25);
            CreateBossBullet("Boss22Bullet12", 5);
            CreateBossBullet("Boss22Bullet21", 10);
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            CreateBossBullet("BossBulletBasic", 110);
            CreateBossBullet("BossBulletRotate", 50);
            CreateBossBullet("Boss22Bullet12", 10);
            CreateBossBullet("Boss22Bullet21", 10);
            CreateBossBullet("Boss22Bullet31", 155);
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard)
        {
            CreateBossBullet("BossBulletBasic", 150);
            CreateBossBullet("BossBulletRotate", 110);
            CreateBossBullet("Boss22Bullet12", 15);
            CreateBossBullet("Boss22Bullet21", 10);
            CreateBossBullet("Boss22Bullet31", 155);
        }
    }
    
    private void Speak1(float deltaTime)
    {
        // Fires once, the first time health drops below 60% (e.g. 59 of 100 gives 0.59). It plays
        // a fixed boss line, queues a fixed reply and removes itself. Its reply callback, unlike
        // the wave-change one, neither re-adds SpeakRegular nor clears _talked.
        if((_health / (float)_maxHealth) < 0.6f && !_talked)
        {
            _talked = true;
            _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/2.2.03 Dita");

            _speakRespondTimer.Fire = () =>
            {
                if (GameManager.IsSpecialActive == false)
                    Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/2.2.01 Nala");

                _speakRespondTimer.Fire = null;
                _speakRespondState -= SpeakRespond;
            };
            _speakRespondTimer.Reset();
            _speakRespondState += SpeakRespond;
            _speakState -= Speak1;
        }
    }

    private void SpeakRegular(float deltaTime)
    {
        // The same one-shot check as Speak1, added by each wave-change reply. Below 60% health it
        // plays a random boss line that differs from the last one, queues a random reply, and
        // removes itself until the next wave-change reply re-adds it.
        float healthPercentage = _health / (float)_maxHealth;

        if (healthPercentage < 0.6f && !_talked)
        {
            _talked = true;

            int index;

            while (true)
            {
                index = Random.Range(0, 3);

                if (index != _lastSpeakIndex)
                {
                    _lastSpeakIndex = index;

                    break;
                }
            }

            if (index == 0)
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/2.2.01 Dita");
            else if (index == 1)
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/2.2.02 Dita");
            else
                _currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/2.2.03 Dita");

            _speakRespondTimer.Fire = () =>
            {
                if (GameManager.IsSpecialActive == false)
                {
                    while (true)
                    {
                        index = Random.Range(0, 3);

                        if (index != _lastResponIndex)
                        {
                            _lastResponIndex = index;

                            break;
                        }
                    }

                    if (index == 0)
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/2.2.02 Nala");
                    else if (index == 1)
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/2.2.03 Nala");
                    else
                        Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/2.2.04 Nala");
                }

                _speakRespondTimer.Fire = null;
                _speakRespondState -= SpeakRespond;
            };
            _speakRespondTimer.Reset();
            _speakRespondState += SpeakRespond;
            _speakState -= SpeakRegular;
        }
    }

    private void SpeakRespond(float deltaTime)
    {
        // Ticks the reply delay only while a reply is queued and _currentSpeak is null, so the
        // delay is held back while that reference is set.
        if (_speakRespondTimer.Fire != null && _currentSpeak == null)
        {
            _speakRespondTimer.Update(deltaTime);
        }
    }
}
