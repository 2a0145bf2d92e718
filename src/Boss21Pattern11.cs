/*
 * Drives a boss charge. For TIME_TO_ATTACK seconds the boss drifts toward the player, turning to
 * face it. After a short pause it dashes along the last aimed direction until it leaves a screen
 * box, optionally sprays random bullets, and backs off to the right before handing control to the
 * next pattern. _move, _forward and _waitTimeRemaining hold the state and are reset by Initialize,
 * while Start builds the timer that sets _move.
 */
using UnityEngine;

public class Boss21Pattern11 : BossWavePattern
{
    private const float TIME_TO_ATTACK = 2.5f;
    private const float WAIT_TIME = 0.35f;
    private const float MIN_SPEED = 100f;

    private Timer _moveTimer;
    private float _speed;
    private bool _move;
    private bool _forward;
    private float _waitTimeRemaining;
    private Vector2 _direction;
    private bool _easy;

    private float MOVE_SPEED = 10f;
    private float ATTACK_SPEED = 2000f;
    private float BACK_SPEED = 500f;
    private int BULLET_COUNT = 20;
    private float MAX_SPEED = 300f;

    protected override void Awake()
    {
        base.Awake();

        _easy = false;

        // Easy slows the dash to 500 and skips the spray. Normal cuts the spray to 10 bullets at
        // up to 250 with a 750 dash. Other difficulties keep 20 bullets, 300 and 2000.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            _easy = true;
            ATTACK_SPEED = 500f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_COUNT = 10;
            MAX_SPEED = 250f;
            ATTACK_SPEED = 750f;
        }
    }

    private void Start()
    {
        _moveToStartPosSpeed = MOVE_SPEED;
        _startPosition = new Vector2(1100f - _bossSprite.Size.x, 320f);

        _moveTimer = new Timer(TIME_TO_ATTACK, () =>
        {
            _move = true;
            _bossSprite.Rotation = 0f;
        });
        _moveTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        _move = false;
        _forward = true;
        _waitTimeRemaining = WAIT_TIME;
        _speed = MIN_SPEED;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_move)
        {
            if (_waitTimeRemaining > 0f)
            {
                _waitTimeRemaining -= deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
            else if (_forward)
            {
                // Speed grows by ATTACK_SPEED per second from MIN_SPEED, so at 2000 the dash
                // reaches full speed after about 0.95 s. The last step can overshoot the cap by
                // one frame's increment.
                if (_speed < ATTACK_SPEED)
                    _speed += ATTACK_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

                _bossSprite.Position += _direction * _speed * deltaTime * TimeManager.GlobalSpeedMultiplier;

                // The dash ends once the boss leaves the box of x 100 to 960 and y 100 to 540.
                if (_bossSprite.Position.x < 100f || _bossSprite.Position.x > 960f ||
                    _bossSprite.Position.y > 540f || _bossSprite.Position.y < 100f)
                {
                    _forward = false;
                    _bossSprite.FlipX = true;
                    _bossSprite.Rotation = 0f;

                    if (!_easy)
                    {
                        for (int i = 0; i < BULLET_COUNT; ++i)
                        {
                            // Integer Random.Range gives whole-degree angles from 0 to 359.
                            float angle = Random.Range(0, 360);
                            Vector2 direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                            EnemyBullet.Spawn("BossBulletBasic", 1, direction, angle, _bossSprite.Position, Random.Range(MIN_SPEED, MAX_SPEED));
                        }
                    }
                }
            }
            else
            {
                _bossSprite.Position += Vector2.right * BACK_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

                // Backing off ends past x 900, where the wave moves on.
                if (_bossSprite.Position.x > 900f)
                {
                    _bossSprite.FlipX = false;

                    _ownerWave.NextPattern();
                }
            }
        }
        else
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

            // Homing uses _speed, still at MIN_SPEED, so the boss creeps at 100 units per second
            // while it aims.
            if (Player.Instance != null)
            {
                _direction = Player.Position - _bossSprite.Position;
                _direction.Normalize();
                _bossSprite.Rotation = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 180f;

                _bossSprite.Position += _direction * _speed * deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
        }
    }
}
