/*
 * Sweeps the boss left at SPEED until it passes x -150, then back right until it passes x 960,
 * where the wave advances. Throughout both legs, _shootTimer sprays gravity-bent Boss21Bullet31
 * shots from the boss.
 */
using UnityEngine;

public class Boss21Pattern31 : BossWavePattern
{
    private const float SPEED = 200f;

    private Timer _shootTimer;
    private bool _forward;

    private float MOVE_SPEED = 10f;
    private float SHOOT_INTERVAL = 0.02f;

    protected override void Awake()
    {
        base.Awake();

        // Shots come every 0.15 s on Easy, every 0.05 s on Normal and every 0.02 s otherwise.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 0.15f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.05f;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(1100f - _bossSprite.Size.x, 100f);
        _moveToStartPosSpeed = MOVE_SPEED;

        _shootTimer = new Timer(SHOOT_INTERVAL, () =>
        {
            // Directions point upward, with x from -1 to 1 and y between 1.5 and 3, and gravity 2
            // pulls y down. A shot with y 2 and speed 200 rises at 400 units per second and starts
            // falling after 1 s.
            Boss21Bullet31.Spawn(
                1,
                new Vector2(Random.Range(-1f, 1f), Random.Range(3f, 1.5f)),
                0f,
                _bossSprite.Position + new Vector2(Random.Range(-10, 10), Random.Range(-10, 10)),
                Random.Range(150, 250),
                2f);
        });
        _shootTimer.Start();

        // Runs once on arrival, clearing any leftover flip, then removes itself.
        _onStartPositionArrival = () =>
        {
            if (_bossSprite.FlipX)
            {
                _bossSprite.FlipX = false;
            }

            _onStartPositionArrival = null;
        };
    }

    public override void Initialize()
    {
        base.Initialize();

        _bossSprite.Rotation = 0f;
        _forward = true;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if (_forward)
        {
            _bossSprite.Position += - Vector2.right * SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

            if (_bossSprite.Position.x < -150f)
            {
                _bossSprite.FlipX = true;
                _forward = false;
            }
        }
        else
        {
            _bossSprite.Position += Vector2.right * SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

            if (_bossSprite.Position.x > 960f)
            {
                _bossSprite.FlipX = false;
                _forward = true;

                _ownerWave.NextPattern();
            }
        }
    }
}
