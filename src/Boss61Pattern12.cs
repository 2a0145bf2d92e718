/*
 * The second boss pattern: the boss alternates between a high and a low spot at the right edge
 * while carrying a laser that sweeps back to pointing at 180 degrees. The laser drops bullets
 * while the boss moves, and each move ends with a slow bullet ring. The move timer spawns the
 * laser, and the laser's OnActivated callback starts the move. UpdatePattern eases the boss,
 * rotates and fires the laser, and at the end flips direction, fires the ring and unspawns the
 * laser. After six moves, the next timer tick advances the pattern.
 */
using UnityEngine;

// Phase 6, wave 1, pattern 2
// Laser bosscontroller, bolak balik, magic circle gerak naik turun, slow bullet
public class Boss61Pattern12 : BossWavePattern
{
    private Boss61Laser12 _laser;                // Laser yg akan diluncurkan.
    private const float MOVE_SPEED = 10f;       //Move speed, kecepatan berpindah horizontal
    private const float MOVE_DURATION = 2.0f;   //Move Duration, tempo bergeser (horizontal-vertikal)
    private const float MOVE_INTERVAL = 2.0f;   //Move Interval, tempo diam
    private const float MOVE_COUNT = 6;     //Move Count, jumlah pergeseran sebelum lanjut ke pattern 3

    private Timer _laserShootTimer;             // Timer kapan laser menembak, 
    private float LASER_SHOT_INTERVAL = 0.2f;   // 5bullet / second

    /// <summary>
    /// Bullets per ring: 3 on Easy, 8 on Normal, 16 otherwise. The laser drop interval is likewise
    /// 0.75, 0.5 or 0.2 s.
    /// </summary>
    private int SLOW_BULLET_COUNT = 16;         // duh. banyak bullet sekali semburan


    private Timer _moveTimer;                    // Timer movement-nya

    //Animasi pergantian
    private float _easePercentage;              // % ease
    private Vector2 _targetPosition;            // Posisi target
    private Vector2 _currentPosition;           // Posisi skr.
    private bool _up;                           // ke Atas ato ke bawh
    private bool _move;                         // true false move

    private int _moveCounter;                   // Buat count dr move.

    protected override void Awake()
    {
        base.Awake();
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SLOW_BULLET_COUNT = 3;
            LASER_SHOT_INTERVAL = 0.75f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SLOW_BULLET_COUNT = 8;
            LASER_SHOT_INTERVAL = 0.5f;
        }
    }

	private void Start () 
	{
        _startPosition = new Vector2(1100 - _bossSprite.Size.x, 530f);
        _moveToStartPosSpeed = MOVE_SPEED;
        // A 3 s delay before the pattern starts.
        StartPatternDelayTime = 3.0f;

        // The laser is loaded once and reused for every move. It is added to BossItems together
        // with the boss's other items.
        _laser = BossBasicLaser.LoadInstance("Boss61Laser12") as Boss61Laser12;
        _ownerBoss.BossItems.Add(_laser.gameObject);
        // The move does not start when the timer fires. It starts only once the laser reports it
        // has activated.
        _laser.OnActivated = delegate (BossBasicLaser laser)
        {
            _move = true;
        };

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
        _moveTimer = new Timer(MOVE_INTERVAL, delegate ()
        {
            // The pattern advances on the tick after the sixth move has finished and the following
            // 2 s pause has passed.
            if (_moveCounter == MOVE_COUNT)
            {
                _ownerWave.NextPattern();
            }
            else
            {
                _easePercentage = 0;
                _currentPosition = _targetPosition;
                float angle;
                // _up true aims for the top (y 530) and spawns the laser at 270 degrees. Otherwise
                // the target is the bottom (y 120) and the laser spawns at 90 degrees. Either way
                // the laser rotates 90 degrees back to 180 during the move.
                if (_up)
                {
                    angle = 90;
                    _targetPosition = new Vector2(1100 - _bossSprite.Size.x, 530f);
                }
                else
                {
                    angle = -90;
                    _targetPosition = new Vector2(1100 - _bossSprite.Size.x, 120);
                }
                // The laser spawns 100 units left of the boss. UpdatePattern keeps that offset
                // while the boss moves.
                _laser.Spawn(_bossSprite.Position + new Vector2(-100f, 0), 180f + angle, 1100f, 0.5f, LaserColors.Red);
                _moveCounter++;
            }
        });
        _moveTimer.Start();

        _laserShootTimer = new Timer(LASER_SHOT_INTERVAL, delegate ()
        {
            // The bullet side comes from the opposite of the current _up value.
            _laser.ShootBullet(!_up);
        });
        _laserShootTimer.Start();
    }

    protected override void OnStartArrivalOnce()
    {
        // Registered once per arrival so the laser is removed on a wave change. The handler
        // unsubscribes itself.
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
        // Each run starts with _up false, so the first move goes down to y 120 with the laser
        // starting at 90 degrees.
        _up = false;
        
        _moveCounter = 0;
        _easePercentage = 0;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_move && _easePercentage < 1f)
        {
            _laser.Position = _bossSprite.Position + new Vector2(-100f, 0);

            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;
            float easePercentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float boundX = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, easePercentage);
            float boundY = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, easePercentage);
            _bossSprite.Position = new Vector2(boundX, boundY);

            if(_up)
            {
                // The laser turns 45 degrees per scaled second toward 180 and then holds there.
                // The 90-degree turn therefore takes 2 s, matching MOVE_DURATION.
                if (_laser.Rotation > 180) _laser.Rotation -= 45f * deltaTime * TimeManager.GlobalSpeedMultiplier;
                else _laser.Rotation = 180f;
            }
            else
            {
                if (_laser.Rotation < 180) _laser.Rotation += 45f * deltaTime * TimeManager.GlobalSpeedMultiplier;
                else _laser.Rotation = 180f;
            }
            // The laser only fires bullets during a move, because this timer ticks only inside the
            // moving branch.
            _laserShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

            // On the frame the ease completes, _up flips so the next move goes the other way. The
            // ring is fired from the end position.
            if (_easePercentage >= 1)
            {
                _up = !_up;

                float angle;
                float startAngle = Random.Range(0, 360);

                for (int i = 0; i < SLOW_BULLET_COUNT; ++i)
                {
                    // i*360/SLOW_BULLET_COUNT is integer division. With 16 bullets the offsets are
                    // 0, 22, 45, 67 and so on, shifted by the random start angle. Each bullet
                    // starts 40 units out from the boss at speed 100.
                    angle = i * 360 / SLOW_BULLET_COUNT + startAngle;
                    Vector2 direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                    EnemyBullet.Spawn("BossBulletBasic", 23, direction, angle, _bossSprite.Position + (direction * 40f), 100);
                }
                _move = false;
                // The laser is unspawned after every move, and the next move timer tick spawns it
                // again.
                _laser.Unspawn();
            }
        }
        else
        {
            // While idle, including the gap between the laser spawning and its activation, the
            // move timer keeps ticking.
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

}
