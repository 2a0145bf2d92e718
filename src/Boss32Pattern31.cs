/*
 * A boss wave pattern sprays Boss32Bullet31 curving bullets from near the boss body for
 * ACTIVE_TIME seconds, then hands off to the next pattern. The first run moves into position
 * through the base class. Later runs skip that through the MoveToNewPatternPosition override: they
 * fire the arrival callbacks at once, clear immunity and go straight to the delay state. On later
 * runs, UpdatePattern also moves each claw toward its start point and rotates it back to 0°.
 * _firstTime, cleared when the active timer fires, selects between these behaviours.
 */
using UnityEngine;

public class Boss32Pattern31 : BossWavePattern32
{
    const float MOVE_SPEED = 10f;
    const float ACTIVE_TIME = 3f;

    float SHOOT_INTERVAL = 0.025f;
    Vector2 SHOOT_OFFSET = new Vector2(-50f, -50f);

    Timer _activeTimer;
    Timer _shootTimer;

    bool _firstTime;
    
    protected override void Awake()
    {
        base.Awake();

        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            // Normal doubles the interval, halving the spray from 40 to 20 bullets per second.
            SHOOT_INTERVAL = 0.05f;
        }
    }

    void Start()
    {
        _startPosition = new Vector2(940f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;

        _clawStartPositions[0] = _startPosition + new Vector2(50f, -100f);
        _clawStartPositions[1] = _startPosition + new Vector2(-70f, -100f);

        _firstTime = true;

        _shootTimer = new Timer(SHOOT_INTERVAL, delegate
        {
            // The integer overload adds a jitter of -20 to 19 on each axis.
            Boss32Bullet31.Spawn(60, _bossSprite.Position + SHOOT_OFFSET + new Vector2(Random.Range(-20, 20), Random.Range(-20,20)));
        });
        _shootTimer.Start();

        _activeTimer = new Timer(ACTIVE_TIME, delegate
        {
            _firstTime = false;
            _ownerWave.NextPattern();
        });
        _activeTimer.Start();
    }

    protected override void MoveToNewPatternPosition(float deltaTime)
    {
        if (_firstTime)
        {
            base.MoveToNewPatternPosition(deltaTime);
            return;
        }

        if(_onStartPositionArrival != null)
        {
            _onStartPositionArrival();
        }

        if (!_arrivedOnce)
        {
            OnStartArrivalOnce();
            _arrivedOnce = true;
        }

        // The boss is made vulnerable again and enters the delay state directly instead of moving.
        _ownerBoss.Immune = false;
        _patternState = new StateMachine(DelayPattern);
    }

    protected override void OnStartArrivalOnce()
    {
        (_ownerBoss as Boss32).Circle.Spawn(_bossSprite.Position, new Vector2(400f, 400f));
        // Claw targets switch from the opening offsets to 200 units above and below the start
        // position.
        _clawStartPositions[0] = _startPosition + new Vector2(0f, 200f);
        _clawStartPositions[1] = _startPosition + new Vector2(0f, -200f);
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if(!_firstTime)
        {
            for(int i = 0; i < 2; ++i)
            {
                // MOVE_SPEED (10) doubles as the arrival distance: within 10 units a claw stops
                // moving and starts unrotating.
                if (Vector2.Distance(_clawStartPositions[i], _boss.Claws[i].Position) > MOVE_SPEED)
                {
                    Vector2 direction = _clawStartPositions[i] - _boss.Claws[i].Position;
                    direction.Normalize();

                    _boss.Claws[i].Position += direction * 250f * deltaTime * TimeManager.GlobalSpeedMultiplier;
                    _boss.Claws[i].Rotation = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 180f;
                }
                else
                {
                    // Rotation returns toward 0 along the shorter side at 180°/s: angles in (0,
                    // 180) decrease and angles in (180, 360) increase.
                    if (_boss.Claws[i].Rotation < 180f && _boss.Claws[i].Rotation > 0f)
                    {
                        _boss.Claws[i].Rotation -= 180f * deltaTime * TimeManager.GlobalSpeedMultiplier;
                    }
                    else if (_boss.Claws[i].Rotation > 180f && _boss.Claws[i].Rotation < 360f)
                    {
                        _boss.Claws[i].Rotation += 180f * deltaTime * TimeManager.GlobalSpeedMultiplier;
                    }

                    // Within 2° of 0 or 360 the rotation snaps to 0, so the final step cannot
                    // overshoot.
                    if (_boss.Claws[i].Rotation < 2f || _boss.Claws[i].Rotation > 358f)
                    {
                        _boss.Claws[i].Rotation = 0f;
                    }
                }
            }
        }

        // Both timers run on every pass, including the first, so the spray and the hand-off always
        // happen.
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }
}
