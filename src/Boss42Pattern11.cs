/*
 * A wave pattern that zigzags the boss leftward across the screen, dropping a Khaula circle at
 * each stop. Each Move picks a target 150..199 units to the left and at least 200 units above or
 * below the previous target, alternating up and down. UpdatePattern eases toward that target over
 * 0.75 s. When a hop ends, it sets the next target and spawns the next circle. Once the boss is
 * past x -200, it is placed beyond the right edge and the wave moves to its next pattern. Circles
 * fade on wave change through a handler added on first arrival.
 */
using UnityEngine;

public class Boss42Pattern11 : BossWavePattern
{
    const float MOVE_SPEED = 10;
    const float MOVE_DURATION = 0.75f;

    Vector2 _targetPosition;
    Vector2 _currentPosition;

    bool _move;
    bool _up;
    float _easePercentage;

    Boss42 _boss;
    int _circleIndex;

    // Use this for initialization
    void Start()
    {
        _boss = _ownerBoss as Boss42;
        _startPosition = new Vector2(1000 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;
        StartPatternDelayTime = 2;

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
        // Picks the first hop from the start position.
        Move();
    }

    public override void Initialize()
    {
        base.Initialize();

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        _move = false;
        _up = false;

        _circleIndex = 0;
    }

    protected override void OnStartArrivalOnce()
    {
        Boss.OnWaveChange += UnspawnCircle;
    }

    void UnspawnCircle()
    {
        for(int i = 0; i < _boss.KhaulaCircles.Length; ++i)
        {
            _boss.KhaulaCircles[i].UnspawnByFade();
        }

        Boss.OnWaveChange -= UnspawnCircle;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if(_move == true && _easePercentage < 1)
        {
            // Progress is scaled by the global speed multiplier, so at 1.0 a hop takes 0.75 s.
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;

            float percentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float x = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, percentage);
            float y = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, percentage);
            _bossSprite.Position = new Vector2(x, y);
        }

        else if (_bossSprite.Position.x < -200)
        {
            // Parks the boss off the right edge before handing over to the next pattern.
            _bossSprite.Position = new Vector2(1000 + _bossSprite.Size.x, 320);
            _ownerWave.NextPattern();
        }

        else
        {
            Move();
            // Move only sets the new target, so the circle still spawns at the point the boss just
            // reached.
            _boss.KhaulaCircles[_circleIndex].Spawn(_bossSprite.Position, 2);
            _circleIndex += 1;
        }
    }

    void Move()
    {
        _move = true;
        _easePercentage = 0;
        _currentPosition = _targetPosition;
        _targetPosition.x -= UnityEngine.Random.Range(150, 200);

        float y;
        if(_up == true)
        {
            // Rejection sampling over y 100..539. From a previous y of 320, an upward hop needs y
            // of at least 520 and a downward hop needs y of at most 120.
            do
            {
                y = UnityEngine.Random.Range(100, 540);
            } while (y - _targetPosition.y < 200);
        }
        else
        {
            do
            {
                y = UnityEngine.Random.Range(100, 540);
            } while (y - _targetPosition.y > -200);
        }

        _targetPosition.y = y;
        _up = !_up;
    }
}
