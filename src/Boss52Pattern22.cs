/*
 * Pattern that combines sideways bullet rain with a laser. Boss52Bullet22 bullets spawn at x = 975
 * with random y 5-635 every RAIN_INTERVAL. Meanwhile the boss follows the player's y until the 6
 * second timer spawns a laser facing left. Three seconds later the laser is removed and the wave
 * advances. A wave change during the pattern removes the laser through UnspawnLaser.
 */
using UnityEngine;

public class Boss52Pattern22 : BossWavePattern 
{
    const float MOVE_SPEED = 10f;
    
    const float TIME_TO_ATTACK = 6f;
    const float LASER_TIME = 3f;

    /// <summary>
    /// 0.5 on Easy, 0.1 on Normal, 0.035 otherwise; Start reads it once when it builds _rainTimer.
    /// </summary>
    float RAIN_INTERVAL = 0.035f;

    Timer _rainTimer;

    Timer _shootTimer;
    bool _shoot;

    Timer _laserTimer;

    BossBasicLaser _laser;

    protected override void Awake()
    {
        base.Awake();

        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            RAIN_INTERVAL = 0.5f;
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

        // Firing sets _shoot, which stops the tracking and switches UpdatePattern over to
        // _laserTimer.
        _shootTimer = new Timer(TIME_TO_ATTACK, delegate
        {
            _laser.Spawn(2f, _bossSprite.Position + new Vector2(-100, 0), 180, 1200, 0.5f, LaserColors.Red);
            _shoot = true;
        });
        _shootTimer.Start();


        _rainTimer = new Timer(RAIN_INTERVAL, delegate 
        {
            Boss52Bullet22.Spawn(new Vector2(975, UnityEngine.Random.Range(5, 635)));
        });
        _rainTimer.Start();

        _laserTimer = new Timer(LASER_TIME, delegate 
        {
            _laser.Unspawn();
            _ownerWave.NextPattern();
        });
        _laserTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        _shoot = false;
    }

    protected override void OnStartArrivalOnce()
    {
        // Subscribing on arrival lets a wave change remove the laser; the handler unsubscribes
        // itself.
        Boss.OnWaveChange += UnspawnLaser;
    }

    void UnspawnLaser()
    {
        _laser.Unspawn();
        Boss.OnWaveChange -= UnspawnLaser;
    }

    protected override void UpdatePattern( float deltaTime )
    {
        _rainTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);


        if (_shoot)
        {
            _laserTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        else
        {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

            if (Player.Instance != null)
            {
                float diff = Player.Position.y - _bossSprite.Position.y;
                if (diff > 5)
                {
                    // Moves 100 units per scaled second toward the player's y until the laser
                    // fires.
                    _bossSprite.Position += new Vector2(0, 100) * deltaTime * TimeManager.GlobalSpeedMultiplier;
                }
                else if (diff < 5)
                {
                    _bossSprite.Position += new Vector2(0, -100) * deltaTime * TimeManager.GlobalSpeedMultiplier;
                }
            }
        }
    }
}
