/*
 * Makes two entities cross the screen four times in opposite directions, in a shuffled order,
 * while both fire bullets. A move timer pauses between passes. After the first pause both slide
 * left off screen. ChangeDirection then places them on either side of (480,320), offset sideways
 * by GAP, and rotates their launch offsets and bullet directions to match. UpdatePattern moves
 * them until boundary checks end the pass. The shoot timer calls Shoot whenever they are moving.
 * After four passes the entities are reset and the owner wave advances.
 */
using UnityEngine;

public class Boss31Pattern22 : BossWavePattern31
{
    private const float ATTACK_INTERVAL = 2f;
    private const float ATTACK_SPEED = 400f;
    private float MOVE_SPEED = 10;
    private float SHOOT_INTERVAL = 0.175f;
    private float BULLET_SPEED = 200f;
    private float GAP = 200f;
    private float LAUNCH_OFFSET_MAGNITUDE;
    private float LAUNCH_OFFSET_ANGLE;
    private Timer _shootTimer;
    private Timer _moveTimer;
    private bool _move;
    private int _dashCount;
    private Vector2 _currentDirection;
    private Vector2[] _directions;
    private int[] _directionIndex;
    private int _currentDirectionIndex;
    private Vector2 LAUNCH_OFFSET = new Vector2(-50, -20);
    private Vector2 _launchOffset;
    private Vector2 _shootDirection;
    private Vector2 _mirrorDirection;
    private Vector2 _flipOffset;
    private Vector2 _flipDirection;
    private Vector2 _flipMirrorDirection;
    private bool _started;

    /// <summary>
    /// Easy fires less often, with slower bullets and a wider gap. Normal sits in between. Other
    /// difficulties keep the field defaults. Start reads SHOOT_INTERVAL after this runs, so the
    /// timer uses the adjusted value.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 0.6f;
            BULLET_SPEED = 175f;
            GAP = 250f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.4f;
            GAP = 225f;
        }
    }
    
    // Use this for initialization
    private void Start()
    {
        // The offset (−50,−20) is stored in polar form, about 53.85 long at about −158.2°, so it
        // can be rotated with each pass.
        LAUNCH_OFFSET_MAGNITUDE = LAUNCH_OFFSET.magnitude;
        LAUNCH_OFFSET_ANGLE = Mathf.Atan2(LAUNCH_OFFSET.y, LAUNCH_OFFSET.x) * Mathf.Rad2Deg;
        _startPositions[0] = new Vector2(850, ATTACK_SPEED);
        _startPositions[1] = new Vector2(850, 240);
        _moveToStartPosSpeed = MOVE_SPEED;
        // The indices are 0 up, 1 right, 2 up-right and 3 down-right, and the checks in
        // UpdatePattern rely on these values.
        _directions = new Vector2[4];
        _directions[0] = Vector2.up;
        _directions[1] = Vector2.right;
        _directions[2] = new Vector2(1, 1);
        _directions[2].Normalize();
        _directions[3] = new Vector2(1, -1);
        _directions[3].Normalize();
        _directionIndex = new int[] { 0, 1, 2, 3 };
        _onStartPattern = () =>
        {
            //Shuffle index
            for (int i = 0; i < _directionIndex.Length; i++)
            {
                // This is a Fisher–Yates shuffle: each slot swaps with a random slot from itself
                // to the end, because the int Range excludes its upper limit. Every order of the
                // four passes is equally likely.
                int randomIndex = UnityEngine.Random.Range(i, _directionIndex.Length);
                int tempIndex = _directionIndex[i];
                _directionIndex[i] = _directionIndex[randomIndex];
                _directionIndex[randomIndex] = tempIndex;
            }
        };
        // The timer is updated only while _move is false, so it serves as the ATTACK_INTERVAL
        // pause before each pass.
        _moveTimer = new Timer(ATTACK_INTERVAL, () =>
        {
            _move = true;
        });
        _moveTimer.Start();

        _shootTimer = new Timer(SHOOT_INTERVAL, null);
        _shootTimer.Start();
    }


    public override void Initialize()
    {
        base.Initialize();
        _started = false;
        _move = false;
        _dashCount = 0;
        // These unrotated defaults apply to bullets fired during the first slide off screen,
        // before ChangeDirection replaces them.
        _launchOffset = LAUNCH_OFFSET;
        _shootDirection = new Vector2(1, 1);
        _shootDirection.Normalize();
        _mirrorDirection = new Vector2(1, -1);
        _mirrorDirection.Normalize();
        _flipOffset = _launchOffset;
        _flipDirection = _shootDirection;
        _flipMirrorDirection = _mirrorDirection;
        _shootTimer.Fire = Shoot;
    }

    // Update is called once per frame
    protected override void UpdatePattern(float deltaTime)
    {
        // While paused, the entities neither move nor shoot.
        if (!_move)
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            return;
        }

        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        if (!_started)
        {
            // The first slide moves both entities left at 400 px/s until entity 1 passes x = −200.
            _boss.Entities[0].Position += -Vector2.right * ATTACK_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
            _boss.Entities[1].Position += -Vector2.right * ATTACK_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;

            if (_boss.Entities[1].Position.x < -200)
            {
                _move = false;
                _started = true;
                _boss.Entities[0].FlipX = true;
                _boss.Entities[1].FlipX = false;
                ChangeDirection();
            }
        }
        else
        {
            _boss.Entities[0].Position += _currentDirection * ATTACK_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
            // Entity 1 travels opposite to entity 0, so the two cross near the centre.
            _boss.Entities[1].Position += -_currentDirection * ATTACK_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
            // A pass ends only when both entities have cleared the far edges. For the right pass
            // with GAP 200, entity 0 starts at (−120,520) and must exceed x 1110, while entity 1
            // starts at (1080,120) and must drop below x −150.
            if(_currentDirectionIndex == 0 /*UP*/)
            {
                if(_boss.Entities[0].Position.y > 790)
                {
                    if(_boss.Entities[1].Position.y < -150)
					{
						_move = false;
						ChangeDirection();
					}
                }
            }
            else if(_currentDirectionIndex == 1 /*RIGHT*/)
            {
                if(_boss.Entities[0].Position.x > 1110f)
                {
                    if(_boss.Entities[1].Position.x < -150)
					{
						_move = false;
						ChangeDirection();
					}
                }
            }
            else if(_currentDirectionIndex == 2/*RIGHT UP*/)
            {
                if(_boss.Entities[0].Position.x > 1110)
                {
                    if(_boss.Entities[1].Position.x < -150)
					{
						_move = false;
						ChangeDirection();
					}
                }
            }
            else if(_currentDirectionIndex == 3/*RIGHT DOWN*/)
            {
                if(_boss.Entities[0].Position.x > 1110)
                {
                    if(_boss.Entities[1].Position.x < -150)
					{
						_move = false;
						ChangeDirection();
					}
                }
            }
        }
    }

    private void ChangeDirection()
    {
        // This branch runs after four passes, when _dashCount has used every shuffled index.
        if(_dashCount == 4)
        {
            _boss.Entities[0].Position = new Vector2(1100, ATTACK_SPEED);
            _boss.Entities[1].Position = new Vector2(1100, 240);
            _boss.Entities[0].FlipX = false;
            _boss.Entities[1].FlipX = false;
            _boss.Entities[0].Rotation = 0;
            _boss.Entities[1].Rotation = 0;
            _ownerWave.NextPattern();
        }
        else
        {
            _currentDirectionIndex = _directionIndex[_dashCount];
            _currentDirection = _directions[_currentDirectionIndex];
            float angle = Mathf.Atan2(_currentDirection.y, _currentDirection.x) * Mathf.Rad2Deg;
            _boss.Entities[0].Rotation = angle;
            _boss.Entities[1].Rotation = angle;
            // This is a unit vector 90° left of the heading. At angle 0 it is (0,1), which puts
            // entity 0 above the line and entity 1 below it.
            Vector2 gapDirection = new Vector2(Mathf.Cos((angle + 90) * Mathf.Deg2Rad), Mathf.Sin((angle + 90) * Mathf.Deg2Rad));
            _boss.Entities[0].Position = new Vector2(480, 320) - _currentDirection * 600f + gapDirection * GAP;
            _boss.Entities[1].Position = new Vector2(480, 320) + _currentDirection * 600f - gapDirection * GAP;

            // Values below zero are left as they are, for example about −158.2 at angle 0, which
            // is fine because cos and sin repeat every 360°.
            float offsetAngle = angle + LAUNCH_OFFSET_ANGLE;
            if (offsetAngle > 360)
            {
                offsetAngle = offsetAngle - 360f;
            }
            _launchOffset = new Vector2(Mathf.Cos(offsetAngle * Mathf.Deg2Rad), Mathf.Sin(offsetAngle * Mathf.Deg2Rad)) *
                                        LAUNCH_OFFSET_MAGNITUDE;
            // At angle 0 the bullet angles are 135° (shoot), 225° (mirror), 315° (flip) and 45°
            // (flip mirror).
            float shootAngle = angle + 135;
            if (shootAngle > 360)
            {
                shootAngle -= 360f;
            }
            _shootDirection = new Vector2(Mathf.Cos(shootAngle * Mathf.Deg2Rad), Mathf.Sin(shootAngle * Mathf.Deg2Rad));
            _mirrorDirection = new Vector2(Mathf.Cos((shootAngle + 90) * Mathf.Deg2Rad), Mathf.Sin((shootAngle + 90) * Mathf.Deg2Rad));
            // Unlike _launchOffset, this is not scaled by LAUNCH_OFFSET_MAGNITUDE, so its length
            // is 1.
            _flipOffset = new Vector2(Mathf.Cos((offsetAngle + 180) * Mathf.Deg2Rad), Mathf.Sin((offsetAngle + 180) * Mathf.Deg2Rad));
            _flipDirection = new Vector2(Mathf.Cos((shootAngle + 180) * Mathf.Deg2Rad), Mathf.Sin((shootAngle + 180) * Mathf.Deg2Rad));
            _flipMirrorDirection = new Vector2(Mathf.Cos((shootAngle + 270) * Mathf.Deg2Rad), Mathf.Sin((shootAngle + 270) * Mathf.Deg2Rad));
            _dashCount++;
        }
    }

    /// <summary>
    /// Each call fires four bullets: two with frame 1 from entity 1 and two with frame 0 from
    /// entity 0.
    /// </summary>
    private void Shoot()
    {
        EnemyBullet.Spawn("BossBulletBasic", 1, _shootDirection, 0, _boss.Entities[1].Position + _launchOffset, BULLET_SPEED);
        EnemyBullet.Spawn("BossBulletBasic", 1, _mirrorDirection, 0, _boss.Entities[1].Position + _launchOffset, BULLET_SPEED);
        EnemyBullet.Spawn("BossBulletBasic", 0, _flipDirection, 0, _boss.Entities[0].Position + _flipOffset, BULLET_SPEED);
        EnemyBullet.Spawn("BossBulletBasic", 0, _flipMirrorDirection, 0, _boss.Entities[0].Position + _flipOffset, BULLET_SPEED);
    }
}
