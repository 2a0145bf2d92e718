/*
 * Runs a boss phase in which the boss drifts between random points. Each time it arrives, it fires
 * an aimed Boss61Bullet511 linked to a shared Boss61LaserBullet51, then sprays Boss61Bullet51
 * bullets alternately up and down until the next move. A move starts after 2 s of standing still
 * and eases over 2 s. ShootLaser runs both as the pattern's start hook and on each arrival. The
 * laser object is instantiated once in Start and unspawned on the first wave change.
 */
using UnityEngine;

public class Boss61Pattern51 : BossWavePattern
{
    #region Constants

    private const float MOVE_SPEED = 10;
    private const float MOVE_DURATION = 2;
    private const float MOVE_INTERVAL = 2;

    private const float SHOOT_INTERVAL = 0.25f;

    #endregion Constants

    #region Fields

    private float _easePercentage;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;

    private Timer _moveTimer;
    private Timer _shootTimer;

    private bool _shoot;
    private bool _launchUp;
    private Boss61LaserBullet51 _laser;

    #endregion Fields

    #region Methods
    // Use this for initialization
    void Start()
    {
        _startPosition = new Vector2(1050 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;
        StartPatternDelayTime = 0.5f;

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BossBullet/" + "Boss61LaserBullet51"));
        _ownerBoss.BossItems.Add(go);

        _laser = go.GetComponent<Boss61LaserBullet51>();

        _moveTimer = new Timer(
            MOVE_INTERVAL,
            delegate ()
            {
                // Spraying stops during the move and resumes in ShootLaser.
                _shoot = false;
                _move = true;
                _easePercentage = 0;

                _currentPosition = _targetPosition;

                // The target is rerolled until it is at least 100 px from the current point, with
                // x between 550 and 899 and y between 100 and 549.
                do
                {
                    _targetPosition = new Vector2(UnityEngine.Random.Range(550, 900), UnityEngine.Random.Range(100, 550));
                }
                while (Vector2.Distance(_currentPosition, _targetPosition) < 100);
            });
        _moveTimer.Start();

        _shootTimer = new Timer(
            SHOOT_INTERVAL,
            delegate ()
            {
                float angle = 0;
                // Volleys alternate between 0 to 89 degrees and 270 to 359 degrees, using integer
                // random spread, with speeds from 200 to 399.
                if (_launchUp)
                {
                    angle = 45 + UnityEngine.Random.Range(-45, 45);
                }
                else
                {
                    angle = 315 + UnityEngine.Random.Range(-45, 45);
                }


                EnemyBullet.Spawn(
                    "Boss61Bullet51",
                    70,
                    angle,
                    _bossSprite.Position + new Vector2(30, 0),
                    UnityEngine.Random.Range(200, 400));

                _launchUp = (!_launchUp);
            });
        _shootTimer.Start();
        _onStartPattern = ShootLaser;
    }

    protected override void OnStartArrivalOnce()
    {
        (_ownerBoss as Boss61).Circle.Spawn(_bossSprite.Position + new Vector2(MOVE_SPEED, 0), new Vector2(400, 400));
        Boss.OnWaveChange += UnspawnLaser;
    }

    private void UnspawnLaser()
    {
        _laser.Unspawn();
        Boss.OnWaveChange -= UnspawnLaser;
    }

    public override void Initialize()
    {
        base.Initialize();
        _move = false;
        _shoot = false;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_shoot)
        {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        // After arrival, _easePercentage >= 1 routes control back to the move timer, which is how
        // the time spent standing still is measured.
        if (_move && _easePercentage < 1)
        {
            _easePercentage += (deltaTime / MOVE_DURATION) * TimeManager.GlobalSpeedMultiplier;

            float easeValue = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float _xPosition = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, easeValue);
            float _yPosition = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, easeValue);

            _bossSprite.Position = new Vector2(_xPosition, _yPosition);

            if (_easePercentage >= 1)
            {
                ShootLaser();
            }
        }
        else
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void ShootLaser()
    {
        _shoot = true;
        // The shot falls back to firing straight left when no player exists.
        Vector2 dir = -Vector2.right;

        if (Player.Instance != null)
        {
            // Aim is measured from the point 100 px left of the boss, the same point the bullet
            // spawns at, so it heads straight for the player's position.
            dir = Player.Position - (_bossSprite.Position + new Vector2(-100, 0));
            dir.Normalize();
        }

        Boss61Bullet511 laser = EnemyBullet.Spawn(
            "Boss61Bullet511",
            23,
            dir, (Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg),
            _bossSprite.Position + new Vector2(-100, 0),
            500) as Boss61Bullet511;

        // The same laser instance is handed to the bullet fired on every arrival.
        laser.Laser = _laser;
    }

    #endregion Methods
}
