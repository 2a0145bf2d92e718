/*
 * Alternates eased moves with fan attacks. Move picks a random point, and UpdatePattern slides the
 * boss there with a sine ease-out over MOVE_DURATION. The boss then waits for sprite frame 2 and
 * fires BULLET_COUNT Boss21Bullet21 shots spread across FPS_SHOOT_TIME, after which Move starts
 * the next hop. _moveCounter counts hops, and Move calls NextPattern once the counter reaches
 * MOVE_COUNT.
 */
using UnityEngine;

public class Boss21Pattern21 : BossWavePattern
{
    private const float MOVE_SPEED = 10f;

    private const float RADIUS = 200f;
    private const int BULLET_SPEED = 500;

    private const float MOVE_INTERVAL = 1.5f;
    private const float MOVE_DURATION = 0.75f;
    private const int MOVE_COUNT = 5;

    private const float FPS_SHOOT_TIME = 0.375f;

    private const float START_ANGLE = 195f;
    private const float END_ANGLE = 110f;

    private float _angle;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;
    private int _moveCounter;
    private bool _shoot;
    private float _bulletToShoot;
    private float _shootInterval;
    private float _shootTimeRemaining;
    private float _angleStep;

    private float _easePercentage;

    private int BULLET_COUNT = 10;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_COUNT = 4;
        }
    }

    private void Start()
    {
        _startPosition = new Vector2(1100f - _bossSprite.Size.x, 100f);
        _moveToStartPosSpeed = MOVE_SPEED;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
        Move();
        _bulletToShoot = BULLET_COUNT;
        // With 10 bullets the shots come 0.0375 s apart and the angle steps by 8.5 degrees. On
        // Normal, 4 bullets come 0.09375 s apart in 21.25-degree steps.
        _shootInterval = FPS_SHOOT_TIME / BULLET_COUNT;
        _shootTimeRemaining = _shootInterval;
        _shoot = false;
        _angle = START_ANGLE;
        _angleStep = Mathf.Abs(85f / BULLET_COUNT);

        // The callback clears itself after one run, so the flip reset happens only on the first
        // arrival.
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
        _bulletToShoot = BULLET_COUNT;
        _shootTimeRemaining = _shootInterval;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
        _moveCounter = 0;
        _move = false;
        _shoot = false;
        _angle = START_ANGLE;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // _easePercentage rises by deltaTime over MOVE_DURATION, so a hop takes 0.75 s of scaled
        // time.
        if (_move && _easePercentage < 1f)
        {
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;
            float easedPercentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float positionX = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, easedPercentage);
            float positionY = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, easedPercentage);
            _bossSprite.Position = new Vector2(positionX, positionY);
        }
        else
        {
            if (!_shoot)
            {
                // Shooting does not start until the boss sprite's spriteId is 2.
                if (_bossSprite.Sprite.spriteId == 2)
                {
                    _shoot = true;
                }
            }
            else
            {
                _shootTimeRemaining -= deltaTime * TimeManager.GlobalSpeedMultiplier;
                if(_shootTimeRemaining <= 0f)
                {
                    _bulletToShoot -= 1f;
                    // The angle is decremented before use, so with 10 bullets the fan runs from
                    // 186.5 down to exactly 110 and never fires at START_ANGLE itself.
                    _angle -= _angleStep;
                    Vector2 direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));
                    // Each shot starts RADIUS units out along its own direction, which places the
                    // fan on an arc around the boss.
                    Vector2 offset = direction * RADIUS;
                    EnemyBullet.Spawn("Boss21Bullet21", 15, direction, _angle, _bossSprite.Position + offset, BULLET_SPEED);
                    _shootTimeRemaining = _shootInterval;
                    if(_bulletToShoot <= 0f)
                    {
                        Move();
                        _angle = START_ANGLE;
                        _bulletToShoot = BULLET_COUNT;
                        _shoot = false;
                    }
                }
            }
        }
    }

    private void Move()
    {
        // With the counter starting at Initialize's zero, this check succeeds on the Move after
        // the sixth fan; a new target is still set afterwards.
        if (_moveCounter == MOVE_COUNT)
        {
            _ownerWave.NextPattern();
        }
        _move = true;
        _easePercentage = 0f;
        _currentPosition = _targetPosition;

        // Targets are whole numbers: x from 650 to 799 and y from 200 to 439.
        _targetPosition = new Vector2(Random.Range(650, 800), Random.Range(200, 440));

        _moveCounter++;
    }
}
