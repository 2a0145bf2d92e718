/*
 * A wave pattern that tracks the player's height under a steady bullet rain, then fires one long
 * leftward laser. For six seconds the boss slides vertically toward the player at 100 units per
 * second. The shoot timer then spawns the laser and sets _shoot, which freezes movement and starts
 * the three-second laser timer; that timer unspawns the laser and moves to the next pattern. The
 * laser is created once in Start and registered as a boss item. A wave change unspawns it through
 * a handler added on first arrival, which also spawns the magic circle.
 */
using UnityEngine;

public class Boss42Pattern21 : BossWavePattern
{
    const float MOVE_SPEED = 10;
    const float TIME_TO_ATTACK = 6;
    const float LASER_TIME = 3;

    /// <summary>
    /// Hard rains every 0.04 s; Easy and Normal are slower.
    /// </summary>
    float RAIN_INTERVAL = 0.04f;

    Timer _rainTimer;
    Timer _activeTimer;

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

    // Use this for initialization
    void Start()
    {
        _startPosition = new Vector2(1000 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        StartPatternDelayTime = 1;

        _laser = BossBasicLaser.LoadInstance("BossBasicLaser");
        _ownerBoss.BossItems.Add(_laser.gameObject);

        _shootTimer = new Timer(TIME_TO_ATTACK, delegate ()
        {
            // An angle of 180 points the laser left, starting 50 units in front of the boss.
            _laser.Spawn(_bossSprite.Position + new Vector2(-50, 0), 180, 1200, 0.5f, LaserColors.Purple);
            _shoot = true;
        });
        _shootTimer.Start();

        _rainTimer = new Timer(RAIN_INTERVAL, delegate ()
        {
            // Drops appear at x 5..954, y 660, since integer Random.Range excludes 955.
            Boss41Bullet12.Spawn(new Vector2(UnityEngine.Random.Range(5, 955), 660));
        });
        _rainTimer.Start();

        _laserTimer = new Timer(LASER_TIME, delegate ()
        {
            _laser.Unspawn();
            _ownerWave.NextPattern();
        });
        _laserTimer.Start();
    }

    protected override void OnStartArrivalOnce()
    {
        Boss.OnWaveChange += UnspawnLaser;
        (_ownerBoss as Boss42).Circle.Spawn(_bossSprite.Position, new Vector2(400, 400));
    }

    void UnspawnLaser()
    {
        _laser.Unspawn();
        Boss.OnWaveChange -= UnspawnLaser;
    }

    public override void Initialize()
    {
        base.Initialize();
        // Clearing _shoot makes each run track the player before firing again.
        _shoot = false;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _rainTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if(_shoot == true)
        {
            // Once the laser is out, only its lifetime counts, and the boss holds still.
            _laserTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        else
        {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

            if (Player.Instance != null)
            {
                float difference = Player.Position.y - _bossSprite.Position.y;
                // The 5-unit dead zone keeps the boss from jittering around the player's y.
                if (difference > 5)
                    _bossSprite.Position += new Vector2(0, 1) * 100 * deltaTime * TimeManager.GlobalSpeedMultiplier;
                else if (difference < -5)
                    _bossSprite.Position += new Vector2(0, -1) * 100 * deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
        }
    }
}
