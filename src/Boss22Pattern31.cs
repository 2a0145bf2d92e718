/*
 * Boss attack that grows a spiral of bullets outward from the screen centre, pauses, then starts a
 * new spiral turning the other way. Each shoot tick places a bullet that travels from near the
 * boss to a point on the spiral, and the radius and travel time grow per shot. Once the radius
 * passes 600, UpdatePattern switches to the delay timer. Its tick sets Sucked on every bullet of
 * that spiral and calls Reset.
 */
using UnityEngine;

public class Boss22Pattern31 : BossWavePattern
{
    private const float SHOOT_INTERVAL = 0.03f;
    private const float RADIUS_STEP = 4;

    private float MOVE_SPEED = 10;
    private float ANGLE_OFFSET_STEP = 12.5f;
    /// <summary>
    /// These are the Hard values. Normal uses wider angle steps, faster-growing travel time and a 3
    /// s pause.
    /// </summary>
    private float MOVE_DURATION_STEP = 0.01f;
    private float DELAY_PER_WAVE = 1.5f;

    private Timer _shootTimer;
    private Timer _delayTimer;

    private float _angle;
    private float _radius;
    private bool _cw;
    private float _moveDuration;
    private bool _delaying;
    private Boss22Bullet31[] _bullets;
    private int _bulletCount;

    private int _frameIndex = 1;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            ANGLE_OFFSET_STEP = 15;
            MOVE_DURATION_STEP = 0.025f;
            DELAY_PER_WAVE = 3;
        }
    }

    private void Start()
    {
        // Room for 200 bullets per spiral. One spiral uses 132, since the radius goes from 75 past
        // 600 in steps of 4.
        _bullets = new Boss22Bullet31[200];

        _startPosition = new Vector2(GameManager.DefaultResolution.x / 2,
            GameManager.DefaultResolution.y / 2);
        _moveToStartPosSpeed = MOVE_SPEED;

        _shootTimer = new Timer(SHOOT_INTERVAL, () =>
        {
                if (_cw)
                    _angle += ANGLE_OFFSET_STEP;
                else
                    _angle -= ANGLE_OFFSET_STEP;

                if (_angle >= 360)
                    _angle -= 360;
            if (_angle < 0)
                _angle += 360;

                Vector2 direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));
                Vector2 end = _bossSprite.Position + direction * _radius;

                // Travel time grows per shot: on Hard from 0.75 s to about 2.06 s for the last
                // bullet, on Normal to about 4.03 s.
                _bullets[_bulletCount] = Boss22Bullet31.Spawn(_bossSprite.Position + direction * 60, end,
                    _moveDuration, _frameIndex + 65);

            _radius += RADIUS_STEP;
            _moveDuration += MOVE_DURATION_STEP;

            if (_radius > 600)
            {
                _delaying = true;
            }

            _bulletCount++;
        });
        _shootTimer.Start();

        _delayTimer = new Timer(DELAY_PER_WAVE, () =>
         {
             SucksBullets();
             Reset();
         });
        _delayTimer.Start();
    }

    protected override void OnStartArrivalOnce()
    {
        ((Boss22)_ownerBoss).Circle.Spawn(_bossSprite.Position, new Vector2(250, 250));
    }

    public override void Initialize()
    {
        base.Initialize();

        Reset();
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (!_delaying)
        {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        else
        {
            _delayTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void SucksBullets()
    {
        // Only the bullets of the current spiral, counted by _bulletCount, are marked before Reset
        // zeroes it.
        for (int i = 0; i < _bulletCount; i++)
        {
            _bullets[i].Sucked = true;
        }
    }

    private void Reset()
    {
        // Alternates the spiral direction each wave and starts at a random whole-degree angle from
        // 0 to 359. _frameIndex cycles 0 to 4, once per wave.
        _delaying = false;
        _cw = !_cw;
        _angle = Random.Range(0, 360);
        _radius = 75;
        _moveDuration = 0.75f;
        _frameIndex++;
        _frameIndex %= 5;
        _bulletCount = 0;
    }
}
