/*
 * Pattern in which a laser sweeps an arc from the boss while emitting bullets, then a ring of slow
 * bullets bursts out. ShootLaser runs at pattern start through _onStartPattern and from
 * _laserTimer, which is advanced only while no sweep is active. ShootLaser sets the arc and flips
 * the direction each time. UpdatePattern eases the laser angle over 2.5 seconds and ticks
 * _shootTimer so the laser fires bullets. When the sweep completes it fires the ring and unspawns
 * the laser. After LASER_COUNT sweeps, the next ShootLaser call advances the wave.
 */
using UnityEngine;

public class Boss52Pattern21 : BossWavePattern
{
    const float MOVE_SPEED = 10f;

    /// <summary>
    /// Defaults for difficulties other than Easy and Normal, which override these in Awake before
    /// Start builds _shootTimer.
    /// </summary>
    int BULLET_COUNT = 18;

    int LASER_COUNT = 4;

    float BULLET_SHOOT_INTERVAL = 0.075f;

    const float LASER_ROTATE_DURATION = 2.5f;

    Timer _laserTimer;

    Boss52Laser21 _laser;

    float _easePercentage;
    float _startAngle;
    float _endAngle;

    bool _cw;

    bool _shooting;
    Timer _shootTimer;

    int _shootCount;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            LASER_COUNT = 2;
            BULLET_COUNT = 5;
            BULLET_SHOOT_INTERVAL = 0.5f;
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_COUNT = 10;
            BULLET_SHOOT_INTERVAL = 0.25f;
        }
    }

    void Start()
    {
        _startPosition = new Vector2(1050 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        StartPatternDelayTime = 1.5f;

        //Create laser
        _laser = BossBasicLaser.LoadInstance("Boss52Laser21") as Boss52Laser21;
        _ownerBoss.BossItems.Add(_laser.gameObject);


        _laserTimer = new Timer(2f, ShootLaser);
        _laserTimer.Start();

        _shootTimer = new Timer(BULLET_SHOOT_INTERVAL, delegate 
        {
            _laser.ShootBullet(_cw);
        });
        _shootTimer.Start();

        _onStartPattern = ShootLaser;
    }

    protected override void OnStartArrivalOnce()
    {
        (_ownerBoss as Boss52).Circle.Spawn(_bossSprite.Position + new Vector2(35f, 0), new Vector2(400, 400));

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

        _cw = false;
        _shooting = false;
        _easePercentage = 0f;

        _shootCount = 0;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_shooting)
        {
            if (_easePercentage < 1f)
            {
                _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

                // Progress is scaled by GlobalSpeedMultiplier; at 1.0 a sweep takes 2.5 seconds,
                // e.g. 0.5 s in gives 0.2.
                _easePercentage += deltaTime / LASER_ROTATE_DURATION * TimeManager.GlobalSpeedMultiplier;

                float easePer = Easing.EaseOut(_easePercentage, EasingType.Sine);

                float angle = MathHelper.Lerp(_startAngle, _endAngle, easePer);

                // Wraps the lerped angle into 0-360; e.g. the -135 start becomes 225.
                if(angle > 360)
                {
                    angle -= 360;
                }

                if(angle < 0)
                {
                    angle += 360;
                }

                _laser.Rotation = angle;
            }
            else
            {

                // Once the sweep is done, a ring of slow bullets (speed 50) spawns 40 units out
                // from the boss, and the random offset varies its orientation.
                float angle;
                float offset = UnityEngine.Random.Range(0, 360);
                for (int i = 0; i < BULLET_COUNT; i++)
                {
                    // Integer division; the counts 18, 10 and 5 divide 360 evenly into 20, 36 and
                    // 72 degree steps.
                    angle = i * 360 / BULLET_COUNT + offset;
                    Vector2 norm = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                    EnemyBullet.Spawn("BossBulletBasic", 23, norm, angle, _bossSprite.Position + norm * 40, 50);
                }

                _shooting = false;
                _laser.Unspawn();
                return;
            }
        }
        else
        {
            _laserTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    void ShootLaser()
    {
        // Checked before spawning, so exactly LASER_COUNT sweeps run and the following call
        // advances the wave instead.
        if(_shootCount == LASER_COUNT)
        {
            _ownerWave.NextPattern();
            return;
        }

        // _cw is flipped after the arc is chosen, so sweeps alternate between -135 to 200 and 135
        // to -200.
        if(!_cw)
        {
            _startAngle = -135;
            _endAngle = 200;
        }
        else
        {
            _startAngle = 135;
            _endAngle = -200;
        }

        _easePercentage = 0f;
        _shooting = true;
        _cw = !_cw;
        _laser.Spawn(_bossSprite.Position + new Vector2(-100, 0), _startAngle, 1100, 0.001f, LaserColors.Red);

        _shootCount++;
    }
}
