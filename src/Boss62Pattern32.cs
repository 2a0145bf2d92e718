/*
 * Ten-second boss phase in which the boss drifts between random spots near the right edge.
 * Meanwhile a spawn point at x=980 zigzags up and down the screen, firing a Boss62Bullet32 on each
 * shot tick. When the active timer fires, the owning wave moves on to its next pattern.
 * UpdatePattern drives the active, shoot and move timers with the global speed multiplier,
 * Initialize resets movement and the spawn point, and Start builds the timers.
 */
using UnityEngine;

public class Boss62Pattern32 : BossWavePattern {
    private const float MOVE_INTERVAL = 1f;
    private const float MOVE_DURATION = 0.75f;
    private const float BULLET_SPEED = 350f;
    private const float BULLET_SPEED_VARIANCE = 75f;
    private const float SPAWN_STEP_DISTANCE = 125f;
    private const float SPAWN_STEP_DISTANCE_VARIANCE = 50f;
    private const float ACTIVE_TIME = 10f;
    
    private Timer _moveTimer;
    private float _easePercentage;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;
    
    private Timer _shootTimer;
    private Vector2 _spawnPoint;
    private bool _spawnUp;

    private Timer _activeTimer;

    private float MOVE_SPEED = 10f;
    private float SHOOT_INTERVAL = 0.125f;

    #region Patterns Lifetime
    protected override void Awake() {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            SHOOT_INTERVAL = 0.75f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            SHOOT_INTERVAL = 0.275f;
        }
    }

    private void Start() {
        // The start x is 1000 minus the boss sprite's width.
        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
        StartPatternDelayTime = 3f;

        _activeTimer = new Timer(ACTIVE_TIME, _ownerWave.NextPattern);
        _activeTimer.Start();

        _moveTimer = new Timer(MOVE_INTERVAL, () => {
            _move = true;
            _easePercentage = 0f;
            _currentPosition = _targetPosition;
            _targetPosition = new Vector2(Random.Range(850, 900), Random.Range(100, 540));
        });
        _moveTimer.Start();

        _shootTimer = new Timer(SHOOT_INTERVAL, () => {
            // Bullet speed ranges from 275 to 350.
            Boss62Bullet32.Spawn(_spawnPoint, BULLET_SPEED - Random.Range(0f, BULLET_SPEED_VARIANCE));
            if (_spawnUp) {
                // The edge check comes before the step, so the point moves once more past the edge
                // before turning. For example, going up from y=725 it spawns there, flips, and
                // still steps to about 850.
                if (_spawnPoint.y > 640f) {
                    _spawnUp = false;
                }
                // Each step is between 75 and 175 units.
                _spawnPoint.y += SPAWN_STEP_DISTANCE + Random.Range(-50f, SPAWN_STEP_DISTANCE_VARIANCE);
            }
            else {
                if (_spawnPoint.y < 0f) {
                    _spawnUp = true;
                }
                _spawnPoint.y -= SPAWN_STEP_DISTANCE + Random.Range(-50f, SPAWN_STEP_DISTANCE_VARIANCE);
            }
        });
        _shootTimer.Start();
    }

    public override void Initialize() {
        base.Initialize();
        
        _move = false;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        // The zigzag starts at the bottom edge and climbs first.
        _spawnPoint = new Vector2(980f, 0f);
        _spawnUp = true;
    }
    #endregion

    protected override void UpdatePattern(float deltaTime) {
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        // The boss eases toward the target over 0.75 s. _moveTimer only ticks while the boss is
        // idle, so a new target comes about 1 s after each arrival.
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
