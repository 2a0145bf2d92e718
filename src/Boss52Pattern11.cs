/*
 * Wave pattern with an optional voiced introduction, followed by bullet rain and a laser. Except
 * on Easy, arrival plays a line and fires an introductory laser, and UpdatePattern waits until
 * that laser's object is inactive. After that, rain spawns at y = -15 across x 5-955 every
 * RAIN_INTERVAL while the boss follows the player's height for 6 seconds. A laser then fires left,
 * and 3 seconds later it is removed and the wave moves to its next pattern.
 */
using UnityEngine;

public class Boss52Pattern11 : BossWavePattern 
{
    const float MOVE_SPEED = 10f;
    
    const float TIME_TO_ATTACK = 6f;
    const float LASER_TIME = 3f;

    /// <summary>
    /// Seconds between rain bullets: 0.5 on Easy, 0.1 on Normal, 0.035 otherwise. Start reads it
    /// once when building the timer, so Awake must set it first.
    /// </summary>
    float RAIN_INTERVAL = 0.035f;

    Timer _rainTimer;

    Timer _shootTimer;
    bool _shoot;

    Timer _laserTimer;

    BossBasicLaser _laser;

    bool _introduction;

    protected override void Awake()
    {
        base.Awake();

        _introduction = true;
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            RAIN_INTERVAL = 0.5f;
            _introduction = false;
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            RAIN_INTERVAL = 0.1f;
        }
    }

    void Start ()
    {
        _startPosition = new Vector2(1050 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        StartPatternDelayTime = 1f;


        //Laser
        _laser = BossBasicLaser.LoadInstance("BossBasicLaser");
        _ownerBoss.BossItems.Add(_laser.gameObject);

        // First-phase timer; firing sets _shoot, which switches UpdatePattern over to _laserTimer.
        _shootTimer = new Timer(TIME_TO_ATTACK, delegate
        {
            _laser.Spawn(_bossSprite.Position + new Vector2(-100, 0), 180, 1200, 0.5f, LaserColors.Red);
            _shoot = true;
        });
        _shootTimer.Start();


        _rainTimer = new Timer(RAIN_INTERVAL, delegate 
        {
            Boss52Bullet11.Spawn(new Vector2(UnityEngine.Random.Range(5, 955), -15), UnityEngine.Random.Range(75, 150));
        });
        _rainTimer.Start();

        _laserTimer = new Timer(LASER_TIME, delegate 
        {
            _laser.Unspawn();
            _ownerWave.NextPattern();
        });
        _laserTimer.Start();
    }

    protected override void OnStartArrivalOnce()
    {
        if (_introduction)
        {
            //Alya talk introduction
            RGSoundManager.PlaySFXOneShot("Talk/5.2.01 Alya");

            // Introductory laser; UpdatePattern leaves the intro once this laser's GameObject goes
            // inactive.
            _laser.Spawn(2, _bossSprite.Position + new Vector2(-100, 0), 180, 1200, 0.25f, LaserColors.Red, 1);
        }

        (_ownerBoss as Boss52).Circle.Spawn(_bossSprite.Position + new Vector2(35f, 0), new Vector2(400, 400));

        // Subscribing on arrival lets a wave change remove the laser; UnspawnLaser unsubscribes
        // itself.
        Boss.OnWaveChange += UnspawnLaser;
    }

    void UnspawnLaser()
    {
        _laser.Unspawn();
        Boss.OnWaveChange -= UnspawnLaser;
    }

    public override void Initialize()
    {
        base.Initialize();

        _shoot = false;
    }

    protected override void UpdatePattern( float deltaTime )
    {
        if (!_introduction)
        {
            _rainTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

            if (_shoot)
            {
                _laserTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            }
            else
            {
                _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

                if(Player.Instance != null)
                {
                    float diff = Player.Position.y - _bossSprite.Position.y;
                    if(diff > 5)
                    {
                        // Moves 100 units per scaled second toward the player's y while the first
                        // timer runs.
                        _bossSprite.Position += new Vector2(0, 100) * deltaTime * TimeManager.GlobalSpeedMultiplier;
                    }
                    else if(diff < 5)
                    {
                        _bossSprite.Position += new Vector2(0, -100) * deltaTime * TimeManager.GlobalSpeedMultiplier;
                    }
                }
            }
        }
        else
        {
            if(!_laser.GO.activeInHierarchy)
            {
                _introduction = false;
                // After the intro the pattern delay is raised to 4 seconds.
                StartPatternDelayTime = 4f;
            }
        }
    }
}
