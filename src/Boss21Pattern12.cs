/*
 * Runs a horizontal dash attack. The boss waits ATTACK_INTERVAL, accelerates left until
 * off-screen, jumps to a new random height and waits again, then accelerates back right; after the
 * second return it calls NextPattern. During each dash, except on Easy, _shootTimer fires pairs of
 * diagonal bullets from a point behind the boss. When _move is false, only the wait timer runs.
 */
using UnityEngine;

public class Boss21Pattern12 : BossWavePattern
{
    private const float ATTACK_INTERVAL = 1f;

    private Timer _shootTimer;
    private Timer _moveTimer;
    private float _speed;
    private bool _move;
    private bool _forward;
    private int _dashCount;
    private bool _easy;

    private float MOVE_SPEED = 10f;
    private float ACCELERATION = 750f;
    private float MAX_SPEED = 2000f;
    private float SHOOT_INTERVAL = 0.075f;
    private float BULLET_SPEED = 300f;

    protected override void Awake()
    {
        base.Awake();

        _easy = false;

        // On Normal the dash accelerates at 300 up to 1500, so reaching full speed from rest takes
        // 5 s. Easy uses 200 up to 1000 and fires nothing.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            _easy = true;
            ACCELERATION = 200f;
            MAX_SPEED = 1000f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            ACCELERATION = 300f;
            MAX_SPEED = 1500f;
            SHOOT_INTERVAL = 0.2f;
            BULLET_SPEED = 275f;
        }
    }

    private void Start()
    {
        _moveToStartPosSpeed = MOVE_SPEED;

        _moveTimer = new Timer(ATTACK_INTERVAL, () =>
        {
            _move = true;
        });
        _moveTimer.Start();

        _shootTimer = new Timer(SHOOT_INTERVAL, () =>
        {
            // Unflipped, the launch point sits 175 to the right and bullets go up-right and
            // down-right at 45 and 315 degrees; flipped, the pattern is mirrored.
            if (!_bossSprite.FlipX)
            {
                Vector2 offset = new Vector2(175f, 0f);
                EnemyBullet.Spawn("BossBulletBasic", 3, new Vector2(1f, 1f), 45f, _bossSprite.Position + offset, BULLET_SPEED);
                EnemyBullet.Spawn("BossBulletBasic", 3, new Vector2(1f, -1f), 315f,_bossSprite.Position + offset, BULLET_SPEED);
            }
            else
            {
                Vector2 offset = new Vector2(-175f, 0f);
                EnemyBullet.Spawn("BossBulletBasic", 3, new Vector2(-1f, 1f), 135f, _bossSprite.Position + offset, BULLET_SPEED);
                EnemyBullet.Spawn("BossBulletBasic", 3, new Vector2(-1f, -1f), 225f, _bossSprite.Position + offset, BULLET_SPEED);
            }
        });
        _shootTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        // Integer Random.Range gives a start height from 100 to 539.
        _startPosition = new Vector2(1300f - _bossSprite.Size.x, Random.Range(100,540));
        _move = false;
        _forward = true;
        _speed = 0f;
        _dashCount = 0;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (!_move)
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            return;
        }

        if (!_easy) _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if (_speed < MAX_SPEED)
            _speed += ACCELERATION * deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (_forward)
        {
            _bossSprite.Position += - Vector2.right * _speed * deltaTime * TimeManager.GlobalSpeedMultiplier;

            // Passing x -200 resets speed so the return dash accelerates from rest, and clears
            // _move so the wait timer runs first.
            if (_bossSprite.Position.x < -200f)
            {
                _speed = 0f;
                _forward = false;
                _bossSprite.FlipX = true;
                _move = false;
                _bossSprite.Position = new Vector2(_bossSprite.Position.x, Random.Range(100, 540));
            }
        }
        else
        {
            _bossSprite.Position += Vector2.right * _speed * deltaTime * TimeManager.GlobalSpeedMultiplier;

            if (_bossSprite.Position.x > 1150f)
            {
                _speed = 0f;
                _bossSprite.FlipX = false;
                _forward = true;
                _move = false;
                _bossSprite.Position = new Vector2(_bossSprite.Position.x, Random.Range(100, 540));
                // Only return dashes are counted, so the pattern ends after two full round trips,
                // four dashes in all.
                _dashCount++;

                if (_dashCount == 2) _ownerWave.NextPattern();
            }
        }
    }
}
