/*
 * Boss phase that places up to five eyes (Boss62Bullet51) at random, spaced-apart spots while the
 * boss wanders near the right edge. Each eye is paired with a shared Boss62 circle and one of five
 * preloaded lasers. Start loads the lasers and builds the move and shoot timers, and UpdatePattern
 * ticks them. ClearLasers is hooked up on arrival and puts the lasers away when the boss dies.
 */
using UnityEngine;

public class Boss62Pattern51 : BossWavePattern {
	private const float MOVE_INTERVAL = 1f;
    private const float MOVE_DURATION = 0.75f;
    private const float SHOOT_INTERVAL = 1.5f;
    private const int EYES_COUNT = 5;

    private Timer _moveTimer;
    private float _easePercentage;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;

    private Timer _waitTimer;
    private Timer _shootTimer;
    private int _eyesCount;

    private Boss62 _boss;
    private BossBasicLaser[] _lasers;
    private Boss62Bullet51[] _eyes;

    private float MOVE_SPEED = 10f;

    #region Patterns lifetime
    private void Start() {
        _boss = _ownerBoss as Boss62;

        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        // _eyes starts out empty, and the lasers are loaded once and registered as boss items.
        _eyes = new Boss62Bullet51[EYES_COUNT];
        _lasers = new BossBasicLaser[EYES_COUNT];
        for (int i = 0; i < EYES_COUNT; ++i) {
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

        _shootTimer = new Timer(SHOOT_INTERVAL, () => {
            // Random spots in x 100–849, y 100–449 are tried until one is at least 250 units from
            // every active eye. Each rejection uses up one try, and after 50 rejections this tick
            // places nothing.
            int tries = 50;
            bool foundValidPosition = false;
            Vector2 position = Vector2.zero;
            
            do {
                foundValidPosition = true;
                position = new Vector2(Random.Range(100, 850), Random.Range(100, 450));
                for (int i = 0; i < EYES_COUNT; ++i) {
                    // Null or inactive slots never block a spot.
                    if (_eyes[i] != null && _eyes[i].GO.activeInHierarchy && Vector2.Distance(_eyes[i].Position, position) < 250f) {
                        foundValidPosition = false;
                        --tries;
                        break;
                    }
                }
            } while (!foundValidPosition && tries > 0);
            if (foundValidPosition) {
                Boss62Bullet51 eye = EnemyBullet.Spawn("Boss62Bullet51", 37, Vector2.zero, 0f, position, 0f) as Boss62Bullet51;
                // Slot _eyesCount ties the eye to the circle and laser with the same index, so
                // circles 0–4 are used by eyes in this phase.
                eye.Circle = _boss.Circles[_eyesCount];
                _boss.Circles[_eyesCount].Spawn(position, new Vector2(200f, 200f));
                eye.Laser = _lasers[_eyesCount];
                _eyes[_eyesCount] = eye;
                // The slot cycles from 0 to 4: at 4 the increment gives 5, and 5 % 5 = 0, so the
                // sixth eye reuses slot 0's circle and laser.
                _eyesCount = ++_eyesCount % 5;
            }
        });
        _shootTimer.Start();
    }

    public override void Initialize() {
        base.Initialize();

        _move = false;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
    }

    protected override void OnStartArrivalOnce() {
        // ClearLasers unsubscribes itself, so it runs once per arrival.
        Boss.OnDead += ClearLasers;
    }

    private void ClearLasers() {
        for (int i = 0; i < _lasers.Length; ++i) {
            _lasers[i].Unspawn();
        }

        Boss.OnDead -= ClearLasers;
    }
    #endregion
    
    protected override void UpdatePattern(float deltaTime) {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        
        // The boss eases toward the target over 0.75 s, and the move timer only counts while the
        // boss is idle.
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
