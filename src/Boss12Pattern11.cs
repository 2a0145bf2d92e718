/*
 * Boss pattern that moves the boss in a loop through four points, easing between them. Meanwhile,
 * each shot-timer callback fires a full ring of BossBulletBasic bullets, and each ring is turned
 * 10° further than the last. Each move-timer callback starts the next leg. After one full loop,
 * the move timer calls the wave's NextPattern. Both timers are created in Start and updated with
 * scaled time.
 */
using UnityEngine;

public class Boss12Pattern11 : BossWavePattern {
    private const float ANGLE_OFFSET_STEP = 10f;
    private const float MOVE_INTERVAL = 1.5f;
    private const float MOVE_DURATION = 0.75f;
    private const int LOOP_COUNT = 1;
    
    private float MOVE_SPEED = 10f;
    private float SHOOT_INTERVAL = 0.4f;
    private int BULLET_SPEED = 400;
    private int BULLET_COUNT = 20;
    private Vector2 LAUNCH_OFFSET = new Vector2(-50f, -10f);

    private Timer _shootTimer;
    private Timer _moveTimer;
    private float _angleOffset;
    private float _angle;
    private Vector2[] _movePositions;
    private int _targetPositionIndex;
    private int _currentPositionIndex;
    private bool _move;
    private int _loopCounter;
    private float _easePercentage;

    protected override void Awake() {
        base.Awake();

        // On Easy the shot interval equals MOVE_DURATION, 0.75 s. Hard keeps 20 bullets at speed
        // 400 every 0.4 s.
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            BULLET_COUNT = 6;
            BULLET_SPEED = 275;
            SHOOT_INTERVAL = MOVE_DURATION;
        } else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            BULLET_COUNT = 10;
            BULLET_SPEED = 325;
            SHOOT_INTERVAL = 0.65f;
        }
    }

    private void Start() {
        // Four corners of a diamond: the start point, 150 left and 200 up, 300 left, and 150 left
        // and 200 down.
        _movePositions = new Vector2[4];
        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;

        _movePositions[0] = _startPosition;
        _movePositions[1] = _startPosition + new Vector2(-150f, 200f);
        _movePositions[2] = _startPosition + new Vector2(-300f, 0f);
        _movePositions[3] = _startPosition + new Vector2(-150f, -200f);

        _shootTimer = new Timer(SHOOT_INTERVAL, () => {
            _angleOffset += ANGLE_OFFSET_STEP;

            if(_angleOffset >= 360f) {
                _angleOffset -= 360f;
            }

            for(int i = 0; i < BULLET_COUNT; i++) {
                // Integer division spaces the ring: 20 bullets give 18° steps, 10 give 36° and 6
                // give 60°. For example, with 20 bullets and an offset of 10, the angles are 10,
                // 28, 46 and so on.
                _angle = i * 360 / BULLET_COUNT + _angleOffset;
                EnemyBullet.Spawn("BossBulletBasic", 61, _angle, _bossSprite.Position + LAUNCH_OFFSET, BULLET_SPEED);
            }
        });

        _moveTimer = new Timer(MOVE_INTERVAL, () => {
            // Counting move-timer callbacks from Initialize: the first goes 0→1, then 1→2 and 2→3.
            // The fourth goes 3→0 and raises the loop counter to 1, so the fifth callback calls
            // NextPattern.
            if(_loopCounter == LOOP_COUNT) {
                _ownerWave.NextPattern();
            }

            _move = true;
            _easePercentage = 0f;
            _currentPositionIndex = _targetPositionIndex;
            _targetPositionIndex++;

            _targetPositionIndex %= 4;

            if(_targetPositionIndex == 0) {
                _loopCounter++;
            }
        });

        _moveTimer.Start();
        _shootTimer.Start();
    }

    public override void Initialize() {
        base.Initialize();

        _loopCounter = 0;
        // −1 is never used as an index: _move stays false until the first move callback copies the
        // target index into the current index.
        _currentPositionIndex = -1;
        _targetPositionIndex = 0;
        _move = false;
    }

    protected override void UpdatePattern(float deltaTime) {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        // Each leg lasts 0.75 s of unscaled time. The easing uses raw deltaTime, unlike the timers
        // above.
        if(_move && _easePercentage < 1f) {
            _easePercentage += deltaTime / MOVE_DURATION;
            
            float easeValue = _easePercentage.EaseOut(EasingType.Sine);
            float x = MathHelper.Lerp(_movePositions[_currentPositionIndex].x, _movePositions[_targetPositionIndex].x, easeValue);
            float y = MathHelper.Lerp(_movePositions[_currentPositionIndex].y, _movePositions[_targetPositionIndex].y, easeValue);

            _bossSprite.Position = new Vector2(x, y);
        }
    }
}
