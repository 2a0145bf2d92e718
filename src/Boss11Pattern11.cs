/*
 * A boss pattern that glides to the top point, then sweeps vertically between START_POINT and
 * END_POINT four times. On each sweep it fires leftward chevrons of bullets at set fractions of
 * the distance travelled. It runs after the base class has moved the boss to _startPosition and
 * the start delay has passed, and it keeps its own state delegate for the glide and the sweeps.
 * When the sweeps are done it asks the owning wave for the next pattern.
 */
using System;
using UnityEngine;

public class Boss11Pattern11 : BossWavePattern
{
    private const int BACKWARD_DISTANCE = 25;

    private int _countFromCenter;
    private int _bulletColor;

    private StateMachine _state;
    private Vector2 _currentStartPosition;
    private Vector2 _currentDestination;
    private bool _forward;
    private int _pingPongCountRemaining;
    private float _nextBetweenFirePercentage;
    private float _betweenDividePercentage;
    private float _totalDistance;
    private float _travelledDistance;
    private float _travelledPercentage;
    private float _easeMovePercentage;

    private float MOVE_SPEED = 10.0f;
    private Vector2 START_POINT = new Vector2(900,520);
    private Vector2 END_POINT = new Vector2(900,120);
    private int PING_PONG_COUNT = 3;
    private float PING_PONG_TRAVEL_TIME = 0.75f;
    private Vector2 LAUNCH_POSITION_OFFSET = new Vector2(-50,0);
    /// <summary>
    /// These are the Hard values; Awake lowers count and speed on Easy and Normal.
    /// </summary>
    private int BULLET_COUNT = 9;
    private float BULLET_SPEED = 500;
    private Vector2 BULLET_DIRECTION = -Vector2.right;
    private float SHOT_COUNT_PER_PINGPONG = 3;

    protected override void Awake ()
    {
        base.Awake();
        _moveToStartPosSpeed = MOVE_SPEED;
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            BULLET_COUNT = 3;
            BULLET_SPEED = 400;
        } else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            BULLET_COUNT = 5;
            BULLET_SPEED = 300;
        }
        // Bullets on each side of the center one: 9 gives 4 pairs, Normal's 5 gives 2, Easy's 3
        // gives 1.
        _countFromCenter = (BULLET_COUNT - 1) / 2;
        // Shot spacing as a fraction of a sweep: 1 / (3 − 1) = 0.5.
        _betweenDividePercentage = 1.0f / (SHOT_COUNT_PER_PINGPONG - 1);
        // Sweep length, 400 units between the two points.
        _totalDistance = Vector2.Distance(START_POINT,END_POINT);
    }

    private void Start()
    {
        // Target for the base class's approach, before this pattern's own states run.
        _startPosition = new Vector2(960f - _bossSprite.Size.x, 320f);
    }

    protected override void UpdatePattern(float deltaTime) {
        if (_state != null) {
            _state.Invoke(deltaTime);
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        // Resets every sweep counter, since a wave reuses this pattern each time it cycles back to
        // it.
        _state = new StateMachine(moveToStartPosition);
        _forward = false;
        _currentStartPosition = START_POINT;
        _currentDestination = END_POINT;
        _pingPongCountRemaining = PING_PONG_COUNT;
        _travelledPercentage = 0.0f;
        _travelledDistance = 0.0f;
        _nextBetweenFirePercentage = 0;
        _easeMovePercentage = 0.0f;
    }

    private void shoot()
    {
        float randomDegree1 = UnityEngine.Random.Range(10f, 30f);
        // Alternates between 0 and 1 on each volley.
        _bulletColor++;
        _bulletColor %= 2;
        EnemyBullet.Spawn("BossBulletBasic",_bulletColor,BULLET_DIRECTION,0,_bossSprite.Position + LAUNCH_POSITION_OFFSET,BULLET_SPEED);
        // Each pair sits (i + 1) × 25 units behind the lead bullet, and (i + 1) times the random
        // offset above and below it. All bullets fly at the same speed, so the volley keeps its
        // chevron shape; e.g. i = 1 gives 50 units back and twice the offset.
        for (int i = 0; i < _countFromCenter; i++)
        {
            EnemyBullet.Spawn("BossBulletBasic",_bulletColor,BULLET_DIRECTION,0,_bossSprite.Position + LAUNCH_POSITION_OFFSET - ( ( i + 1 ) * BACKWARD_DISTANCE ) * BULLET_DIRECTION + new Vector2(0,randomDegree1) * (i + 1),BULLET_SPEED);
            EnemyBullet.Spawn("BossBulletBasic",_bulletColor,BULLET_DIRECTION,0,_bossSprite.Position + LAUNCH_POSITION_OFFSET - ( ( i + 1 ) * BACKWARD_DISTANCE ) * BULLET_DIRECTION + new Vector2(0,-randomDegree1) * (i + 1),BULLET_SPEED);
        }
    }

    #region State Methods


    private void moveToStartPosition(float deltaTime)
    {
        // Same quarter-of-the-remaining-offset approach as the base class, snapped exactly to
        // START_POINT within 5 units.
        Vector2 normalizedVector = (START_POINT - _bossSprite.Position) / 4f;
        _bossSprite.Position += normalizedVector * MOVE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (Vector2.Distance(START_POINT, _bossSprite.Position) <= 5f) {
            _bossSprite.Position = START_POINT;
            _state = new StateMachine(startPingPongMove);
        }
    }

    private void startPingPongMove(float deltaTime) {
        if (_travelledPercentage < 1.0f)
        {
            // Time progress through the sweep, reaching 1.0 after PING_PONG_TRAVEL_TIME seconds at
            // multiplier 1.
            _easeMovePercentage += deltaTime / PING_PONG_TRAVEL_TIME * TimeManager.GlobalSpeedMultiplier;
            float easedPercentage = Easing.EaseOut(
                _easeMovePercentage,
                EasingType.Linear
            );

            float newPosX = MathHelper.Lerp(_currentStartPosition.x, _currentDestination.x, easedPercentage);
            float newPosY = MathHelper.Lerp(_currentStartPosition.y, _currentDestination.y, easedPercentage);

            // Measured from the actual frame-to-frame movement, so shots land at fractions of
            // distance rather than of time.
            _travelledDistance += Vector2.Distance(_bossSprite.Position,new Vector2(newPosX,newPosY));
            _bossSprite.Position = new Vector2(newPosX,newPosY);

            _travelledPercentage = _travelledDistance / _totalDistance;
            // Fires when distance passes the next threshold. On the first sweep that is 0, 0.5 and
            // 1.0, because the frame that crosses 1.0 still runs this check.
            if (_travelledPercentage >= _nextBetweenFirePercentage) {
                shoot();
                _nextBetweenFirePercentage += _betweenDividePercentage;
            }
        }
        else
        {
            _bossSprite.Position = _currentDestination;
            _travelledPercentage = 0;
            _travelledDistance = 0;
            _easeMovePercentage = 0.0f;
            // Later sweeps start at 0.5, skipping the shot at their start, which the previous
            // sweep's end already fired.
            _nextBetweenFirePercentage = _betweenDividePercentage;
            // Three reversals after the first sweep make four sweeps, START→END→START→END→START,
            // ending at the top.
            if(_pingPongCountRemaining > 0)
            {
                if(_forward)
                {
                    _currentStartPosition = START_POINT;
                    _currentDestination = END_POINT;
                }
                else
                {
                    _currentStartPosition = END_POINT;
                    _currentDestination = START_POINT;
                }
                _forward = !_forward;
                _pingPongCountRemaining--;
            }
            else
            {
                // Stops this state and hands over to the wave's next pattern.
                _state = null;
                _ownerWave.NextPattern();
            }
        }
    }

    #endregion

}
