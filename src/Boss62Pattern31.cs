/*
 * Hops the boss between random points near the right edge and, at the end of each hop, fires one
 * Boss62Bullet31 aimed at the player and rotated to match its flight. After SHOOT_COUNT shots, one
 * hop passes without a shot and the following hop advances the wave. The first time this happens,
 * StartPatternDelayTime is also raised to 3. No shot is fired at pattern start, so the first
 * bullet waits for the first hop to finish.
 */
using System;
using UnityEngine;

public class Boss62Pattern31 : BossWavePattern
{
    private float MOVE_SPEED = 10f;
    private float BULLET_SPEED = 600;
    private int SHOOT_COUNT = 4;
    private const float MOVE_INTERVAL = 1f;
    private const float MOVE_DURATION = 0.75f;

    private Timer _moveTimer;
    private float _easePercentage;
    private Vector2 _targetPosition, _currentPosition;
    private bool _move;

    private int _shootCount;
    private bool _firstTime;

    protected override void Awake()
    {
        base.Awake();

        // Speed and shot count are 450 and 2 on Easy, 500 and 3 on Normal, and 600 and 4 on Hard.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            BULLET_SPEED = 450;
            SHOOT_COUNT = 2;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_SPEED = 500;
            SHOOT_COUNT = 3;
        }
    }

    void Start()
    {
        _startPosition = new Vector2(1000 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        StartPatternDelayTime = 0.5f;

        // This is set only in Start, so the delay is changed once for the object's lifetime, not
        // on every run.
        _firstTime = true;

        _moveTimer = new Timer(MOVE_INTERVAL, () =>
        {
            _move = true;
            _easePercentage = 0;

            _currentPosition = _targetPosition;
            // Hop targets are integer points with x from 850 to 899 and y from 100 to 539.
            _targetPosition = new Vector2(UnityEngine.Random.Range(850, 900), UnityEngine.Random.Range(100, 540));
        });
        _moveTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        _move = false;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        _shootCount = 0;
    }

    protected override void OnStartArrivalOnce()
    {
        ((Boss62)_ownerBoss).Circle.Spawn(_bossSprite.Position + new Vector2(-15, 0), new Vector2(300, 300));
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_move && _easePercentage < 1)
        {
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;

            float _newX = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, Easing.EaseOut(_easePercentage, EasingType.Sine));
            float _newY = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, Easing.EaseOut(_easePercentage, EasingType.Sine));
            _bossSprite.Position = new Vector2(_newX, _newY);

            // The shot fires on the single frame the hop's ease value first reaches 1.
            if (_easePercentage >= 1)
            {
                shoot();
            }

        }
        else
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void shoot()
    {
        // With a SHOOT_COUNT of 3, hops 1–3 fire, hop 4 only increments the count, and hop 5 calls
        // NextPattern.
        if (_shootCount == SHOOT_COUNT)
        {
            _shootCount++;
            return;
        }
        else if (_shootCount > SHOOT_COUNT)
        {
            _ownerWave.NextPattern();

            if (_firstTime)
            {
                StartPatternDelayTime = 3;
                _firstTime = false;
            }
            return;
        }

        Vector2 _dir = Player.Position - _bossSprite.Position;
        _dir.Normalize();

        // Atan2 converts the aim direction into a degree rotation. A player directly to the left
        // gives direction (-1, 0), which is 180°.
        EnemyBullet.Spawn("Boss62Bullet31", 22, _dir, Mathf.Atan2(_dir.y, _dir.x) * Mathf.Rad2Deg,
            _bossSprite.Position, BULLET_SPEED);

        _shootCount++;
    }
}
