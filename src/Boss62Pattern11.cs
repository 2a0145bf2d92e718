/*
 * Fires single Boss62Bullet11 shots that alternate between an upward and a downward arc while the
 * boss hops between random points. After ACTIVE_DURATION the pattern hands control to the next
 * pattern. UpdatePattern advances the active and shoot timers every frame, then either eases the
 * boss toward _targetPosition or, when no hop is in progress, advances the move timer. Each new
 * hop therefore waits a full MOVE_INTERVAL of idle time.
 */
using System;
using UnityEngine;

public class Boss62Pattern11 : BossWavePattern
{
    private float MOVE_SPEED = 10f;
    private float SHOOT_INTERVAL = 1f;
    private const float ACTIVE_DURATION = 10f;
    private const float MOVE_INTERVAL = 1.5f;
    private const float MOVE_DURATION = 0.75f;
    private const float BULLET_SPEED = 800f;

    private Timer _shootTimer;
    private Timer _activeTimer;
    private bool _launchUp;

    private Timer _moveTimer;
    private float _easePercentage;
    private Vector2 _targetPosition, _currentPosition;
    private bool _move;

    protected override void Awake()
    {
        base.Awake();

        // This runs in Awake, before Start builds _shootTimer from the interval. The interval is 2
        // s on Easy, 1.5 s on Normal and 1 s on Hard.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 2;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = Boss62Pattern11.MOVE_INTERVAL;
        }
    }

    void Start()
    {
        _startPosition = new Vector2(1000 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        StartPatternDelayTime = 0.5f;

        _shootTimer = new Timer(SHOOT_INTERVAL, shoot);
        _shootTimer.Start();

        // Each hop starts from the previous target. The integer Range overload gives x from 700 to
        // 799 and y from 150 to 489.
        _moveTimer = new Timer(MOVE_INTERVAL, () =>
        {
            _move = true;
            _easePercentage = 0;

            _currentPosition = _targetPosition;
            _targetPosition = new Vector2(UnityEngine.Random.Range(700, 800), UnityEngine.Random.Range(150, 490));
        });
        _moveTimer.Start();

        // After 10 s of scaled time the pattern advances the wave and raises StartPatternDelayTime
        // from 0.5 to 3.
        _activeTimer = new Timer(ACTIVE_DURATION, () =>
        {
            _ownerWave.NextPattern();
            StartPatternDelayTime = 3;
        });
        _activeTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        // Clears any unfinished hop so a restarted pattern begins at _startPosition.
        _move = false;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
    }

    protected override void OnStartArrivalOnce()
    {
        ((Boss62)_ownerBoss).Circle.Spawn(_bossSprite.Position + new Vector2(-15,0), new Vector2(300,300));
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if (_move && _easePercentage < 1)
        {
            // The ease value grows by deltaTime/0.75, so a hop lasts 0.75 s of scaled time. At
            // 0.375 s the value is 0.5, and the sine ease-out has by then covered about 71% of the
            // distance.
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;

            float _newX = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, Easing.EaseOut(_easePercentage, EasingType.Sine));
            float _newY = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, Easing.EaseOut(_easePercentage, EasingType.Sine));
            _bossSprite.Position = new Vector2(_newX, _newY);
        }
        else
        {
            // Hops therefore repeat every 1.5 s idle plus 0.75 s of travel.
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void shoot()
    {
        float _launchAngle = 0;

        int effectId = 5;
        if (_launchUp)
        {
            // Integer Range gives an upward angle of 45–89° with effect 5, or a downward angle of
            // 270–314° with effect 8. _launchUp flips after every shot.
            _launchAngle = 90 + UnityEngine.Random.Range(-45, 0);
            effectId = 5;
        }
        else
        {
            _launchAngle = 270 + UnityEngine.Random.Range(0, 45);
            effectId = 8;
        }

        EnemyBullet.Spawn("Boss62Bullet11", effectId, _launchAngle, _bossSprite.Position, BULLET_SPEED);

        _launchUp = !_launchUp;
    }
}
