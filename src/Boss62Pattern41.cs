/*
 * Repeating boss phase that locks onto a random spot, surrounds it with a ring of circles, then
 * fires a rotating star of seven lasers around it while two side circles spray bullets. Each cycle
 * has five steps. First comes the prime: a Boss62Bullet41 is fired and Circles[2] marks the lock
 * spot. Once that bullet is gone, setup places the ring (Circles[3..9]) and the side circles
 * (Circles[0] and [1]). Next come 5 s of shooting, then 10 s of drifting lasers with faster
 * shooting, then a 2 s wait before the next prime. The flags _shootPrime, _laserCircleSpawned,
 * _laserSpawned, _onLock and _onWait decide which timers UpdatePattern advances, while the boss
 * wanders near the right edge.
 */
using UnityEngine;

public class Boss62Pattern41 : BossWavePattern {
	private const float MOVE_INTERVAL = 1f;
    private const float MOVE_DURATION = 0.75f;
    private const float MAX_BULLET_SPEED = 400f;
    private const float MIN_BULLET_SPEED = 200f;
    private const int BULLET_COUNT = 3;
    private const float ANGLE_OFFSET_STEP = 20f;
    private const float LOCK_MOVE_SPEED = 35f;
    private const float LOCK_TIME = 10f;
    private const float WAIT_TIME = 2f;

    private Timer _moveTimer;
    private float _easePercentage;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;

    private Boss62 _boss;
    private Timer _shootTimer;
    private float _angleOffset;
    private float _angle;

    private bool _shootPrime;
    private Boss62Bullet41 _primeBullet;
    private bool _laserCircleSpawned;
    
    private Vector2 _lockPosition;
    private Vector2 _lockTargetPosition;
    private Timer _laserTimer;
    private bool _laserSpawned;
    private BossBasicLaser[] _lasers;
    private float _laserAngleOffset;

    private bool _onLock;
    private bool _onWait;
    private Timer _lockTimer;
    private Timer _waitTimer;

    private float MOVE_SPEED = 10f;
    /// <summary>
    /// These are the default shot intervals; only Normal overrides them, and every other difficulty
    /// keeps these values.
    /// </summary>
    private float SHOOT_INTERVAL_START = 0.25f;
    private float SHOOT_INTERVAL_END = 0.1f;

    #region Patterns lifetime
    protected override void Awake() {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            SHOOT_INTERVAL_START = 0.4f;
            SHOOT_INTERVAL_END = 0.25f;
        }
    }
    private void Start() {
        _boss = _ownerBoss as Boss62;

        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
        StartPatternDelayTime = 0.5f;

        // The seven lasers are loaded once and registered as boss items, then reused in every
        // cycle.
        _lasers = new BossBasicLaser[7];
        for (int i = 0; i < 7; ++i) {
            // Spawn 1 set in boss
            _lasers[i] = BossBasicLaser.LoadInstance("BossBasicLaser");
            _ownerBoss.BossItems.Add(_lasers[i].gameObject);
        }

        _moveTimer = new Timer(MOVE_INTERVAL, () => {
            _move = true;
            _easePercentage = 0f;
            _currentPosition = _targetPosition;
            _targetPosition = new Vector2(Random.Range(850, 900), Random.Range(100, 540));
        });
        _moveTimer.Start();

        _shootTimer = new Timer(SHOOT_INTERVAL_START, () => {
            // The offset climbs 20° per shot and wraps at 360, so the fans rotate.
            _angleOffset += ANGLE_OFFSET_STEP;
            if (_angleOffset >= 360f) {
                _angleOffset -= 360f;
            }

            for (int i = 0; i < BULLET_COUNT; ++i) {
                // Circles[0] fires three bullets 120° apart, with the offset added and ±10°
                // jitter. Circles[1] mirrors this with the offset subtracted, so the two sprays
                // spin in opposite directions.
                _angle = i * (360 / BULLET_COUNT) + _angleOffset + Random.Range(-10f, 10f);
                Vector2 direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));
                EnemyBullet.Spawn("BossBulletBasic", 52, direction, _angle, _boss.Circles[0].Sprite.Position, Random.Range(MIN_BULLET_SPEED, MAX_BULLET_SPEED));

                _angle = i * (360 / BULLET_COUNT) - _angleOffset + Random.Range(-10f, 10f);
                direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));
                EnemyBullet.Spawn("BossBulletBasic", 52, direction, _angle, _boss.Circles[1].Sprite.Position, Random.Range(MIN_BULLET_SPEED, MAX_BULLET_SPEED));
            }
        });
        _shootTimer.Start();

        // Fires 5 s after setup: it replaces the ring circles with lasers on the same 150-unit
        // radius, re-marks the lock spot and speeds up shooting.
        _laserTimer = new Timer(5f, () => {
            float angle = 0f;
            Vector2 direction = Vector2.zero;
            for (int i = 0; i < _lasers.Length; ++i) {
                // i*360 is divided as integers, so the spokes sit at 0, 51, 102, 154, 205, 257 and
                // 308 degrees, plus the offset.
                angle = i * 360 / 7 + _laserAngleOffset;
                direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                _lasers[i].Spawn(_lockPosition + direction * 150f, angle - 90f, 1500f, 0.25f, LaserColors.Purple);
            }
            
            // Indices 3 to 9 are the seven ring circles placed during setup.
            for (int i = 3; i < 10; ++i) {
                _boss.Circles[i].Unspawn();
            }

            _boss.Circles[2].Spawn(_lockPosition, new Vector2(250f, 250f));
            _lockTargetPosition = new Vector2(Random.Range(200, 550), Random.Range(100, 450));

            _shootTimer.TimeInterval = SHOOT_INTERVAL_END;

            _onLock = true;
            _laserSpawned = true;
        });
        _laserTimer.Start();

        // This timer only advances while _onLock is set, so it fires 10 s after the lasers appear.
        _lockTimer = new Timer(10f, () => {
            for (int i = 0; i < _lasers.Length; ++i) {
                _lasers[i].Unspawn();
            }

            _boss.Circles[0].Unspawn();
            _boss.Circles[1].Unspawn();
            _boss.Circles[2].Unspawn();

            // Restoring the slow interval and clearing both flags lets the next cycle redo setup
            // and the lasers.
            _shootTimer.TimeInterval = SHOOT_INTERVAL_START;
            _laserCircleSpawned = false;
            _laserSpawned = false;

            _onLock = false;
            _onWait = true;
        });
        _lockTimer.Start();

        // This timer only advances while _onWait is set; clearing _shootPrime makes the next
        // UpdatePattern fire a new prime bullet.
        _waitTimer = new Timer(WAIT_TIME, () => {
            _shootPrime = false;
            _onWait = false;
        });
        _waitTimer.Start();
    }
    
    /// <summary>
    /// Resets the cycle flags so the phase begins with a fresh prime shot.
    /// </summary>
    public override void Initialize() {
        base.Initialize();

        _move = false;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        _shootPrime = false;
        _laserCircleSpawned = false;
        _laserSpawned = false;
        _onWait = false;
        _onLock = false;
    }

    /// <summary>
    /// Spawns a 300-unit circle just left of the boss and hooks UnspawnLasers to the next wave
    /// change.
    /// </summary>
    protected override void OnStartArrivalOnce() {
        (_ownerBoss as Boss62).Circle.Spawn(_bossSprite.Position + new Vector2(-15f, 0f), new Vector2(300f, 300f));
        Boss.OnWaveChange += UnspawnLasers;
    }

    private void UnspawnLasers() {
        for (int i = 0; i < _lasers.Length; ++i) {
            _lasers[i].Unspawn();
        }
        for (int i = 0; i < _boss.Circles.Length; ++i) {
            _boss.Circles[i].Unspawn();
        }

        // Unsubscribing inside the handler makes it run once per arrival.
        Boss.OnWaveChange -= UnspawnLasers;
    }
    #endregion

    protected override void UpdatePattern(float deltaTime) {
        // The lock spot is a random integer point in x 200–549, y 100–449, and the prime bullet's
        // direction points from it toward the boss.
        if (!_shootPrime) {
            _lockPosition = new Vector2(Random.Range(200, 550), Random.Range(100, 450));
            Vector2 direction = _lockPosition - _bossSprite.Position;
            direction.Normalize();
            _primeBullet = Boss62Bullet41.Spawn(_lockPosition, _bossSprite.Position, (Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg), direction, MAX_BULLET_SPEED);
            _boss.Circles[2].Spawn(_lockPosition, new Vector2(250f, 250f));
            _shootPrime = true;
        }
        else {
            // Setup waits until the prime bullet is inactive, and _laserCircleSpawned makes it run
            // only once per cycle.
            if (!_onWait && !_primeBullet.GO.activeInHierarchy && !_laserCircleSpawned) {
                float angle = 0f;
                _laserAngleOffset = Random.Range(0, 360);
                Vector2 direction = Vector2.zero;
                // i runs from 3 to 9, which gives the same seven spoke angles as the lasers in a
                // different order; for example, i=7 gives 360, which is 0°. The ring lies 150
                // units from the lock mark.
                for (int i = 3; i < 10; ++i) {
                    angle = i * 360 / 7 + _laserAngleOffset;
                    direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                    _boss.Circles[i].Spawn(_boss.Circles[2].Sprite.Position + direction * 150f, new Vector2(150f, 150f));
                }

                _boss.Circles[0].Spawn(new Vector2(850f, 540f), new Vector2(150f, 150f));
                _boss.Circles[1].Spawn(new Vector2(850f, 100f), new Vector2(150f, 150f));

                _boss.Circles[2].Unspawn();
                _laserCircleSpawned = true;
            }
        }

        // Shooting and the 5 s laser countdown only run after setup.
        if (_laserCircleSpawned) {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            
            if (!_laserSpawned) {
                _laserTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            }
            else {
                // The lock spot drifts at 35 units/s; once it is within LOCK_TIME (10) units of
                // its target, it picks a new random one.
                Vector2 direction = _lockTargetPosition - _lockPosition;
                direction.Normalize();
                _lockPosition += direction * LOCK_MOVE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
                if (Vector2.Distance(_lockPosition, _lockTargetPosition) < LOCK_TIME) {
                    _lockTargetPosition = new Vector2(Random.Range(200, 550), Random.Range(100, 450));
                }
                _boss.Circles[2].Sprite.Position = _lockPosition;

                float angle = 0f;
                Vector2 laserDirection = Vector2.zero;
                // The spokes turn at 60°/s, and each laser is re-placed 150 units out from the
                // moving lock spot.
                _laserAngleOffset += 60f * deltaTime * TimeManager.GlobalSpeedMultiplier;
                for (int i = 0; i < _lasers.Length; ++i) {
                    angle = i * 360 / 7 + _laserAngleOffset;
                    laserDirection = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                    _lasers[i].Position = _lockPosition + laserDirection * 150f;
                    _lasers[i].Rotation = angle + 90f;
                }
            }
        }
        
        if (_onLock) {
            _lockTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        if (_onWait) {
            _waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        // The boss wanders near the right edge as in the other phases: a 0.75 s ease, then about 1
        // s before the next target.
        if (_move && _easePercentage < 1f) {
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;
            float easedValue = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float x = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, easedValue);
            float y = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, easedValue);
            _bossSprite.Position = new Vector2(x, y);
        }
        else {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }
	
}
