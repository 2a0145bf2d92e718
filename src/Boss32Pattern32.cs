/*
 * A boss wave pattern has two claws take turns charging the player. An attacking claw follows and
 * faces the player until its move timer fires after TIME_TO_ATTACK and locks the current
 * direction. It then pauses WAIT_TIME and accelerates along that line, leaving a scattered bullet
 * trail, until it leaves the 960×640 area. There it bursts BULLET_COUNT bullets in random
 * directions and returns to tracking. The second claw joins SECOND_OFFSET_TIME after the first.
 * After MOVE_COUNT charges in total, both claws make one simultaneous final charge, then the
 * pattern hands off; repeat runs skip the base movement into position.
 */
using UnityEngine;

public class Boss32Pattern32 : BossWavePattern32
{
    const float MOVE_SPEED = 10f;
    const float TIME_TO_ATTACK = 2f;
    const float WAIT_TIME = 0.35f;
    const float SECOND_OFFSET_TIME = 1f;
    const float MIN_SPEED = 100f;
    /// <summary>
    /// Charges are counted across both claws together, not per claw.
    /// </summary>
    const int MOVE_COUNT = 7;

    /// <summary>
    /// ATTACK_SPEED also serves as the acceleration: speed rises by 2000 per second, so from 100 it
    /// reaches 2000 in about 0.95 s.
    /// </summary>
    float ATTACK_SPEED = 2000f;
    int BULLET_COUNT = 20;
    float MAX_SPEED = 400f;
    float TRAIL_INTERVAL = 0.025f;

    Timer[] _moveTimer;
    Timer _secondOffsetTimer;
    Timer _trailTimer;

    int _moveCount;

    float[] _speed;
    bool[] _move;
    bool[] _attacking;
    float[] _waitToAttackTimeRemaining;
    Vector2[] _direction;
    float[] _attackAngle;

    bool _finalAttack;

    bool _firstTime;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            // On Normal the trail interval is ten times longer, and exit bursts are smaller and
            // slower.
            TRAIL_INTERVAL = 0.25f;
            BULLET_COUNT = 6;
            MAX_SPEED = 300f;
        }
    }

    void Start()
    {
        _startPosition = new Vector2(940f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;

        _clawStartPositions[0] = _startPosition + new Vector2(0f, 200f);
        _clawStartPositions[1] = _startPosition + new Vector2(0f, -200f);

        _firstTime = true;

        StartPatternDelayTime = 1.5f;

        _speed = new float[2];
        _move = new bool[2];
        _attacking = new bool[2];
        _waitToAttackTimeRemaining = new float[2];
        _direction = new Vector2[2];
        _attackAngle = new float[2];

        _moveTimer = new Timer[2];
        _moveTimer[0] = new Timer(TIME_TO_ATTACK, delegate
        {
            _move[0] = true;
            // This locked angle equals the claw's rotation, which points back from the direction
            // of travel; trail bullets start from it.
            _attackAngle[0] = Mathf.Atan2(_direction[0].y, _direction[0].x) * Mathf.Rad2Deg - 180f;
        });
        _moveTimer[1] = new Timer(TIME_TO_ATTACK, delegate
        {
            _move[1] = true;
            _attackAngle[1] = Mathf.Atan2(_direction[1].y, _direction[1].x) * Mathf.Rad2Deg - 180f;
        });

        _moveTimer[0].Start();
        _moveTimer[1].Start();

        // This timer counts only while claw 1 is idle and charges remain, enabling claw 1 after 1
        // s.
        _secondOffsetTimer = new Timer(SECOND_OFFSET_TIME, delegate
        {
            _attacking[1] = true;
        });
        _secondOffsetTimer.Start();

        _trailTimer = new Timer(TRAIL_INTERVAL, delegate
        {
            for (int i = 0; i < 2; ++i)
            {
                if (!_move[i])
                {
                    continue;
                }

                // The change persists between ticks, so the trail angle wanders by -30 to 29° per
                // tick.
                _attackAngle[i] += Random.Range(-30, 30);
                // The float range gives speeds of 100 to 300, or 100 to 200 on Normal.
                EnemyBullet.Spawn("BossBulletBasic", 0, _attackAngle[i], _boss.Claws[i].Position, Random.Range(MIN_SPEED, MAX_SPEED - MIN_SPEED));
            }
        });
        _trailTimer.Start();
    }

    protected override void MoveToNewPatternPosition(float deltaTime)
    {
        if (_firstTime)
        {
            base.MoveToNewPatternPosition(deltaTime);
            return;
        }

        if (_onStartPositionArrival != null)
        {
            _onStartPositionArrival();
        }

        if (!_arrivedOnce)
        {
            OnStartArrivalOnce();
            _arrivedOnce = true;
        }

        _ownerBoss.Immune = false;
        _patternState = new StateMachine(DelayPattern);
    }

    public override void Initialize()
    {
        base.Initialize();

        _moveCount = 0;

        for(int i = 0; i < 2; i++)
        {
            _move[i] = false;
            _waitToAttackTimeRemaining[i] = WAIT_TIME;
            _speed[i] = MIN_SPEED;
        }

        // Only claw 0 starts attacking; claw 1 waits for _secondOffsetTimer.
        _attacking[0] = true;
        _attacking[1] = false;

        _finalAttack = false;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if(!_attacking[1] && _moveCount < MOVE_COUNT)
        {
            _secondOffsetTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        if(_moveCount >= MOVE_COUNT)
        {
            if (!_finalAttack)
            {
                // The final charge waits until both claws have finished their last regular charge,
                // then resets both to tracking with fresh timers and pauses.
                if ( (!_attacking[0]) && (!_attacking[1]))
                {
                    _finalAttack = true;
                    for (int i = 0; i < 2; ++i)
                    {
                        _attacking[i] = true;
                        _move[i] = false;
                        _waitToAttackTimeRemaining[i] = WAIT_TIME;
                        _speed[i] = MIN_SPEED;
                        _moveTimer[i].TimeInterval = TIME_TO_ATTACK;
                        _attackAngle[i] = Mathf.Atan2(_direction[i].y, _direction[i].x) * Mathf.Rad2Deg - 180f;
                    }
                }

            }
            else if((!_attacking[0]) && (!_attacking[1]))
            {
                // Clearing _firstTime makes later runs skip the base move-to-start through the
                // override.
                _firstTime = false;
                _ownerWave.NextPattern();
            }

        }

        for(int i = 0; i < 2; ++i)
        {
            if (!_attacking[i])
            {
                continue;
            }

            if (_move[i])
            {
                // The pause counts down before any movement, and the trail does not tick during
                // it.
                if (_waitToAttackTimeRemaining[i] > 0f)
                {
                    _waitToAttackTimeRemaining[i] -= deltaTime * TimeManager.GlobalSpeedMultiplier;
                    continue;
                }

                if (_speed[i] < ATTACK_SPEED)
                {
                    _speed[i] += ATTACK_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
                }

                _boss.Claws[i].Position += _direction[i] * _speed[i] * deltaTime * TimeManager.GlobalSpeedMultiplier;
                // The shared trail timer is updated once per moving claw, so with both claws
                // moving it advances twice per frame, and each tick spawns for every moving claw.
                _trailTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

                if (_boss.Claws[i].Position.x < 0f || _boss.Claws[i].Position.x > 960f || _boss.Claws[i].Position.y > 640f || _boss.Claws[i].Position.y < 0f)
                {
                    for (int j = 0; j < BULLET_COUNT; ++j)
                    {
                        // The integer overload gives 0 to 359°, and the direction is built from
                        // the same angle.
                        float angle = Random.Range(0, 360);
                        Vector2 dir = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                        EnemyBullet.Spawn("BossBulletBasic", 0, dir, angle, _boss.Claws[i].Position, Random.Range(MIN_SPEED, MAX_SPEED));
                    }

                    _move[i] = false;
                    _waitToAttackTimeRemaining[i] = WAIT_TIME;
                    _speed[i] = MIN_SPEED;
                    _moveCount++;

                    // A claw whose charge brings the total to MOVE_COUNT stops attacking. The
                    // other claw stops after its own charge ends, since the count is already past
                    // the limit.
                    if(_moveCount >= MOVE_COUNT)
                    {
                        _attacking[i] = false;
                    }
                }
            }
            else
            {
                // While tracking, the move timer keeps running; without a player the direction and
                // rotation stay as they were.
                _moveTimer[i].Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                if (Player.Instance != null)
                {
                    _direction[i] = Player.Position - _boss.Claws[i].Position;
                    _direction[i].Normalize();
                    _boss.Claws[i].Rotation = Mathf.Atan2(_direction[i].y, _direction[i].x) * Mathf.Rad2Deg - 180f;


                    // The claw stops closing in at 75 units from the player and otherwise moves at
                    // _speed, which is MIN_SPEED after a reset.
                    if(Vector2.Distance(_boss.Claws[i].Position, Player.Position) > 75f)
                    {
                        _boss.Claws[i].Position += _direction[i] * _speed[i] * deltaTime * TimeManager.GlobalSpeedMultiplier;
                    }
                }
            }
        }
    }
}
