/*
 * Boss pattern that moves the boss toward its start point and repeatedly fires Boss11Bullet31 ring
 * carriers aimed at the player. Each shot alternates between sprite frames 0 and 1 and between
 * clockwise and counter-clockwise spin. The active timer hands control to the wave's next pattern
 * after ACTIVE_TIME seconds.
 */
using UnityEngine;

public class Boss11Pattern31 : BossWavePattern {
    private const float ACTIVE_TIME = 5f;
    private const float BULLET_SPEED = 200f;

    private float MOVE_SPEED = 10f;
    private float SHOOT_INTERVAL = 0.8f;
    private Vector2 LAUNCH_POSITION_OFFSET = new Vector2(-50f, 0f);

    private Timer _activeTimer;
    private Timer _shootTimer;
    private int _frameIndex;

    protected override void Awake() {
        base.Awake();

        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            SHOOT_INTERVAL = 1.5f;
        }
    }

    private void Start() {
        // The timers are built in Start, so UpdatePattern depends on Start having already run.
        _startPosition = new Vector2(960f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;
        _activeTimer = new Timer(ACTIVE_TIME, _ownerWave.NextPattern);
        _shootTimer = new Timer(SHOOT_INTERVAL, shoot);

        _activeTimer.Start();
        _shootTimer.Start();
    }

    public override void Initialize() {
        base.Initialize();

        _frameIndex = 0;
    }

    protected override void UpdatePattern(float deltaTime) {
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }

    private void shoot() {
        // The aim is taken from the boss centre, while the shot launches 50 units to its left.
        Vector2 direction = Player.Position - _bossSprite.Position;
        direction.Normalize();

        Boss11Bullet31.Spawn(_frameIndex, direction, _bossSprite.Position + LAUNCH_POSITION_OFFSET, BULLET_SPEED, _frameIndex % 2 == 0);

        // The frame alternates 0, 1, 0 and so on. Frame 0 rings spin clockwise and frame 1 rings
        // counter-clockwise.
        _frameIndex++;
        _frameIndex %= 2;
    }
}
