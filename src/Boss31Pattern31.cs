/*
 * Swings two entities around a centre at opposite ends of a diameter, while a ring of pooled
 * minions circles the same centre. Each swing is an eased half-turn. A pair of lasers fires once
 * per rest, and the wait timer then starts the next swing. UpdatePattern also spawns and orbits
 * the minions at a speed that rises and falls, and steps the crack animation.
 * MoveToNewPatternPosition replaces the usual exit. It either flies the entities off screen along
 * their heading and brings them back at the right, or sends them straight to their start
 * positions.
 */
using UnityEngine;

public class Boss31Pattern31 : BossWavePattern31
{
    private const float MOVE_RADIUS = 125f;
    private const float MOVE_DURATION = 3f;
    private const float MINION_RADIUS = 250f;
    private const float MINION_ROTATING_ACCELERATION = 5f;
    private const float MIN_MINION_ROTATING_SPEED = 30f;
    private const float MAX_MINION_ROTATING_SPEED = 100f;
    private const float REGULAR_SPAWN_INTERVAL = 1f;
    private float MOVE_SPEED = 15;
    private Timer _spawnTimer;
    private Boss31Spawn[] _minions;
    private Vector2 ROTATION_CENTER = new Vector2(700, 320);
    private int _minionCounter;
    private int MINION_COUNT = 10;
    private float BEGIN_SPAWN_INTERVAL = 0.15f;
    private float WAIT_TIME = 5f;
    private Timer _waitTimer;
    private Vector2 _directionFromCenter;
    private float _angle;
    private float _currentAngle;
    private float _targetAngle;
    private float _easePercentage;
    private bool _up;
    private float _minionAngle;
    private float _minionAngleOffset;
    private float _minionRotatingSpeed;
    private Vector2 _minionPosition;
    private bool _isAccellerating;
    private Vector2 LASER_OFFSET = new Vector2(-135, 30);
    private bool _isAlreadyShoot;

    private SpriteControllerTK2D _crack;
    private float _animationFrameTimeRemaining;
    private bool _readyToNewPattern;
    private bool _initializeToNewPattern;
    private bool _offScreen;
    private Vector2[] _toNewPatternDirections;
    private float _toNewPatternDelay;
    /// <summary>
    /// Until _readyToNewPattern is set, this runs the custom exit instead of the base movement.
    /// </summary>
    protected override void MoveToNewPatternPosition(float deltaTime)
    {
        if (_readyToNewPattern)
            base.MoveToNewPatternPosition(deltaTime);
        else
        {
            if (!_initializeToNewPattern)
            {
                for (int i = 0; i < 2; ++i)
                {
                    // Each entity's heading comes from its rotation and is reversed when it is not
                    // flipped, so it keeps moving the way it faces.
                    _toNewPatternDirections[i] = new Vector2(Mathf.Cos(_boss.Entities[i].Rotation * Mathf.Deg2Rad), Mathf.Sin(_boss.Entities[i].Rotation * Mathf.Deg2Rad));
                    if (!_boss.Entities[i].FlipX)
                    {
                        _toNewPatternDirections[i] *= -1;
                    }
                }
                _initializeToNewPattern = true;
                _offScreen = true;
                // If both entities are already right of x 500, they head straight for their start
                // positions, upright and unflipped, instead of leaving the screen.
                if (_boss.Entities[0].Position.x > 500 && _boss.Entities[1].Position.x > 500)
                {
                    _toNewPatternDirections[0] = _startPositions[0] - _boss.Entities[0].Position;
                    _toNewPatternDirections[0].Normalize();
                    _toNewPatternDirections[1] = _startPositions[1] - _boss.Entities[1].Position;
                    _toNewPatternDirections[1].Normalize();
                    _boss.Entities[0].Rotation = 0;
                    _boss.Entities[1].Rotation = 0;
                    _boss.Entities[0].FlipX = false;
                    _boss.Entities[1].FlipX = false;
                    _offScreen = false;
                }
            }

            for (int i = 0; i < 2; ++i)
            {
                // Exit movement runs at 500 px/s along the current direction.
                _boss.Entities[i].Position += _toNewPatternDirections[i] * 500f * deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
            
            //Move Off Screen;
            if (_offScreen)
            {
                // The delay counts down only while both entities are out of view. After 1 s they
                // are placed at (1100,400) and (1100,240), and the pattern is marked ready.
                if (_boss.Entities[0].IsOutOfView && _boss.Entities[1].IsOutOfView)
                {
                    _toNewPatternDelay -= deltaTime * TimeManager.GlobalSpeedMultiplier;
                    if (_toNewPatternDelay <= 0)
                    {
                        _boss.Entities[0].Position = new Vector2(1100, 400);
                        _boss.Entities[1].Position = new Vector2(1100, 240);
                        _boss.Entities[0].Rotation = 0;
                        _boss.Entities[1].Rotation = 0;
                        _boss.Entities[0].FlipX = false;
                        _boss.Entities[1].FlipX = false;
                        _readyToNewPattern = true;
                        _ownerBoss.Immune = false;
                    }
                }
                return;
            }
            
            // The direction is recomputed every frame so each entity homes in on its target. An
            // entity within 10 px snaps onto it, and once both are within 10 px the exit is done.
            _toNewPatternDirections[0] = _startPositions[0] - _boss.Entities[0].Position;
            _toNewPatternDirections[0].Normalize();
            _toNewPatternDirections[1] = _startPositions[1] - _boss.Entities[1].Position;
            _toNewPatternDirections[1].Normalize();


            if (Vector2.Distance(_boss.Entities[0].Position, _startPositions[0]) < 10f)
            {
                _boss.Entities[0].Position = _startPositions[0];
            }
            if (Vector2.Distance(_boss.Entities[1].Position, _startPositions[1]) < 10f)
            {
                _boss.Entities[1].Position = _startPositions[1];
            }

            if (Vector2.Distance(_boss.Entities[0].Position, _startPositions[0]) < 10f && Vector2.Distance(_boss.Entities[1].Position, _startPositions[1]) < 10f)
            {
                _readyToNewPattern = true;
                _ownerBoss.Immune = false;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Normal uses 8 minions and every other difficulty uses 10. This must run before Start,
        // which sizes the minion array.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            MINION_COUNT = 8;
        }
    }

    private void Start()
    {
        _initializeToNewPattern = false;
        _readyToNewPattern = false;
        _toNewPatternDirections = new Vector2[2];
        _toNewPatternDelay = 1f;
        // The start positions lie straight above and below the centre at radius 125: (700,445) and
        // (700,195).
        _startPositions[0] = ROTATION_CENTER + new Vector2(0f, MOVE_RADIUS);
        _startPositions[1] = ROTATION_CENTER + new Vector2(0f, -MOVE_RADIUS);
        _moveToStartPosSpeed = MOVE_SPEED;
        StartPatternDelayTime = 1f;
        _crack = ((GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Effect/Crack"))).GetComponent<SpriteControllerTK2D>();
        _boss.BossItems.Add(_crack.gameObject);
        _crack.Alpha = 0;
        _minionRotatingSpeed = MIN_MINION_ROTATING_SPEED;
        _minions = new Boss31Spawn[MINION_COUNT];
        // Each firing fills at most one slot, the first one that is empty or dead. _minionCounter
        // counts firings up to MINION_COUNT, then goes one past it. With 10 minions, firings 1–10
        // come every 0.15 s, and the 11th switches the interval to 1 s, which from then on only
        // refills dead slots.
        _spawnTimer = new Timer(BEGIN_SPAWN_INTERVAL, () =>
        {
            for(int i =0; i < MINION_COUNT; i++)
            {
                if(_minions[i] == null || _minions[i].Dead)
                {
                    Boss31Spawn minion = RGPoolManager.Spawn("Boss31Spawn") as Boss31Spawn;
                    minion.Sprite.Position = ROTATION_CENTER;
                    _minions[i] = minion;
                    break;
                }
            }
            if(_minionCounter == MINION_COUNT)
            {
                _spawnTimer.TimeInterval = REGULAR_SPAWN_INTERVAL;
                _minionCounter++;
            }
            else if(_minionCounter < MINION_COUNT)
            {
                _minionCounter++;
            }
        });
        _spawnTimer.Start();

        // Each rest ends by starting the opposite swing: −90 → 90 when going up, 90 → 270
        // otherwise. It also resets the ease and the laser flag.
        _waitTimer = new Timer(WAIT_TIME, () => {
            _isAlreadyShoot = false;
            _easePercentage = 0;
            _up = !_up;
            if (_up)
            {
                _targetAngle = 90;
                _currentAngle = -90;
            }
            else
            {
                _targetAngle = 270;
                _currentAngle = 90;
            }
        });
        _waitTimer.Start();

        _onStartPattern = () =>
        {
            _crack.Alpha = 1;
            _boss.Circle.Spawn(ROTATION_CENTER, new Vector2(275f, 275f));
         };
    }

    protected override void OnStartArrivalOnce()
    {   
        // On death, the crack fades over 0.35 s, every living minion takes 2000 damage, and the
        // minion pool is removed.
        Boss.OnDead += () => {
            Holoville.HOTween.HOTween.To(_crack, .35f, "Alpha", 0);
            for(int i = 0; i < MINION_COUNT; ++i)
            {
                if(_minions[i] != null && _minions[i].Dead == false)
                {
                    _minions[i].Damaged(2000);
                }
            }
            RGPoolManager.RemovePool("Boss31Spawn");
        };
    }

    public override void Initialize()
    {
        base.Initialize();
        _isAccellerating = true;
        _up = false;
        _angle = 90;
        _currentAngle = 90;
        _targetAngle = 270;
        _isAlreadyShoot = false;
        _crack.Sprite.spriteId = 0;
        _crack.Position = ROTATION_CENTER;
    }
    
    protected override void UpdatePattern(float deltaTime)
    {
        _spawnTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        //Update Rotate of Minion 
        _minionAngleOffset += _minionRotatingSpeed * deltaTime * TimeManager.GlobalSpeedMultiplier;
        if(_minionAngleOffset > 360)
        {
            _minionAngleOffset -= 360;
        }

        // The speed bounces between 30 and 100°/s at 5°/s², about 14 s each way.
        if(_isAccellerating)
        {
            _minionRotatingSpeed += MINION_ROTATING_ACCELERATION * deltaTime * TimeManager.GlobalSpeedMultiplier;
            if(_minionRotatingSpeed > MAX_MINION_ROTATING_SPEED)
            {
                _isAccellerating = false;
            }
        }
        else
        {
            _minionRotatingSpeed -= MINION_ROTATING_ACCELERATION * deltaTime * TimeManager.GlobalSpeedMultiplier;
            if (_minionRotatingSpeed < MIN_MINION_ROTATING_SPEED)
            {
                _isAccellerating = true;
            }
        }

        for (int i = 0; i < MINION_COUNT; ++i)
        {
            // Integer division spaces the minions evenly: 36° apart with 10, 45° apart with 8.
            _minionAngle = i * 360 / MINION_COUNT + _minionAngleOffset;
            if (_minions[i] != null && !_minions[i].Dead)
            {
                _minionPosition = ROTATION_CENTER + new Vector2(Mathf.Cos(_minionAngle * Mathf.Deg2Rad), Mathf.Sin(_minionAngle * Mathf.Deg2Rad)) * MINION_RADIUS;
                _minions[i].UpdatePosition(_minionPosition);
            }
        }

        //UpdateActionBoss
        if (_easePercentage < 1)
        {
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;

            float _currentEasePercentage = Easing.EaseOut(_easePercentage, EasingType.Sine);

            _angle = MathHelper.Lerp(_currentAngle,
                                _targetAngle,
                                _currentEasePercentage);

            // This only shifts the angle by ±360, which leaves cos and sin unchanged. At the
            // midpoint of 90 → 270, 180 becomes −180, which is the same point.
            if (_angle < 0)
            {
                _angle += 360;
            }
            else if(_angle > 0)
            {
                _angle -= 360;
            }
           
            // Entity 1 is mirrored through the centre, so the two entities always sit opposite
            // each other.
            _directionFromCenter = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad)) * MOVE_RADIUS;
            _boss.Entities[0].Position = ROTATION_CENTER + _directionFromCenter;
            _boss.Entities[1].Position = ROTATION_CENTER - _directionFromCenter;
        }
        else
        {
            if(!_isAlreadyShoot)
            {
                // The last argument is WAIT_TIME − MOVE_DURATION = 2.
                _boss.Lasers[0].Spawn(_boss.Entities[0].Position + LASER_OFFSET, 180, 1100, .5f, LaserColors.Blue, WAIT_TIME - MOVE_DURATION);
                _boss.Lasers[1].Spawn(_boss.Entities[1].Position + LASER_OFFSET, 180, 1100, .5f, LaserColors.Red, WAIT_TIME - MOVE_DURATION);
                _isAlreadyShoot = true;
            }
            // The wait timer runs only at rest, so each cycle is a 3 s swing followed by a 5 s
            // rest.
            _waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        
        // The crack steps one frame every 0.1 s until frame 5. It uses raw deltaTime, so the
        // global speed multiplier does not affect it.
        if(_crack.Sprite.spriteId < 5)
        {
            _animationFrameTimeRemaining -= deltaTime;
            if(_animationFrameTimeRemaining <= 0)
            {
                _animationFrameTimeRemaining = .1f;
                _crack.Sprite.spriteId += 1;
            }
        }
    }
}
