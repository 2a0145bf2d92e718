/*
 * Makes the boss leap leftward in arcs and fire a burst of bullets upward on each landing. While
 * the boss is grounded, _moveTimer runs; its callback either starts a jump with random forward and
 * upward speeds or, once the boss is past x -200, moves it off the right edge and advances the
 * wave. While the boss is airborne, UpdatePattern steps the arc until it falls back to y 100.
 */
using UnityEngine;

public class Boss21Pattern32 : BossWavePattern
{
    private const float MOVE_SPEED = 10f;
    private const float SPRAY_ANGLE = 150f;
    private const float MOVE_INTERVAL = 1f;
    private const float GRAVITY = 500f;

    private Timer _moveTimer;
    private bool _move;

    private float _jumpSpeed;
    private float _frontSpeed;

    private readonly Vector2 LAUNCH_OFFSET = new Vector2(0f, -80f);

    private int BULLET_COUNT = 20;
    private int MAX_SPEED = 600;
    private int MIN_SPEED = 300;

    protected override void Awake()
    {
        base.Awake();

        // Easy fires 8 bullets at speeds from 200 to 399, Normal 12 at 250 to 499, and other
        // difficulties 20 at 300 to 599.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            BULLET_COUNT = 8;
            MAX_SPEED = 400;
            MIN_SPEED = 200;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_COUNT = 12;
            MAX_SPEED = 500;
            MIN_SPEED = 250;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(1100f - _bossSprite.Size.x, 100f);
        _moveToStartPosSpeed = MOVE_SPEED;
        StartPatternDelayTime = 0.5f;

        _moveTimer = new Timer(MOVE_INTERVAL, () =>
        {
            if(_bossSprite.Position.x < -200f)
            {
                _bossSprite.Position = new Vector2(1000f + _bossSprite.Size.x, 100f);
                _ownerWave.NextPattern();
                return;
            }

            _frontSpeed = Random.Range(100, 200);
            _jumpSpeed = Random.Range(400, 600);
            _move = true;
            // Lifting the boss to 101 lets the airborne check, y above 100, pass on the next
            // frame.
            _bossSprite.Position = new Vector2(_bossSprite.Position.x, 101f);
        });
        _moveTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();
        _move = false;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_move)
        {
            if(_bossSprite.Position.y > 100f)
            {
                // With a jump speed of 500 and GRAVITY of 500, the apex comes after 1 s at about
                // 250 up, and the boss lands after about 2 s, roughly 200 to 400 units further
                // left.
                _bossSprite.Position = new Vector2(_bossSprite.Position.x - _frontSpeed * deltaTime * TimeManager.GlobalSpeedMultiplier, _bossSprite.Position.y + _jumpSpeed * deltaTime * TimeManager.GlobalSpeedMultiplier);
                _jumpSpeed -= GRAVITY * deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
            else
            {
                // The landing burst fires within 75 degrees of 90, from 80 below the boss centre.
                // The landing height is not snapped, so it can stay below 100 until the next jump.
                for (int i = 0; i < BULLET_COUNT; ++i)
                {
                    EnemyBullet.Spawn(
                        "BossBulletBasic",
                        1,
                        90f + Random.Range(-SPRAY_ANGLE / 2, SPRAY_ANGLE / 2),
                        _bossSprite.Position + LAUNCH_OFFSET + new Vector2(Random.Range(-10, 10), Random.Range(-10, 10)),
                        Random.Range(MIN_SPEED, MAX_SPEED));
                }

                _move = false;
            }
        }
        else
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }
}
