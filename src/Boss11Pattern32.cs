/*
 * Boss pattern where the boss bobs up and down around its start height. On each shot-timer
 * callback it fires a three-bullet fan to the left. On each explode-timer callback it launches a
 * Boss11Bullet32 bomb. After the third bomb it calls the wave's NextPattern. Both timers are
 * created in Start and driven from UpdatePattern using scaled time.
 */
using UnityEngine;

public class Boss11Pattern32 : BossWavePattern {
    private const int EXPLODE_BULLET_COUNT = 3;

    private float MOVE_SPEED = 10f;
    private float FLOAT_OFFSET = 200f;
    private float BULLET_SPEED = 400f;
    private float SHOOT_INTERVAL = 0.2f;
    private Vector2 LAUNCH_POSITION_OFFSET = new Vector2(-30f, 0f);
    private float EXPLODE_BULLET_SHOOT_INTERVAL = 1.25f;
    private int BULLET_COUNT = 3;
    private float ATTACK_ANGLE = 90f;

    private Timer _shootTimer;
    private Timer _shootSpreadTimer;
    private int _spreadBulletCountRemaining;
    private float _angleDiv;
    private int _countFromCenter;
    private Vector2[] _plusDirection;
    private Vector2[] _minusDirection;
    private float[] _plusAngle;
    private float[] _minusAngle;
    private float _floating;

    protected override void Awake() {
        base.Awake();

        // On Normal the fans are slower and less frequent. Other difficulties keep 400 speed and a
        // 0.2 s interval.
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            BULLET_SPEED = 300f;
            SHOOT_INTERVAL = 0.35f;
        }

        // With BULLET_COUNT 3 the step is 45° with one bullet per side, at 135° and 225°. The shot
        // method adds the straight-left 180° bullet.
        _angleDiv = ATTACK_ANGLE / (BULLET_COUNT - 1);
        _countFromCenter = (BULLET_COUNT - 1) / 2;
        _plusDirection = new Vector2[BULLET_COUNT];
        _minusDirection = new Vector2[BULLET_COUNT];
        _plusAngle = new float[BULLET_COUNT];
        _minusAngle = new float[BULLET_COUNT];

        float angle = 0;

        for(int i = 0; i < _countFromCenter; i++) {
            angle = 180f - (_angleDiv * (i + 1));
            _plusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
            _plusAngle[i] = angle;

            angle = 180f + (_angleDiv * (i + 1));
            _minusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
            _minusAngle[i] = angle;
        }
    }

    private void Start() {
        _startPosition = new Vector2(1100f - _bossSprite.Size.x, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;
        _shootTimer = new Timer(SHOOT_INTERVAL, shootAngle);
        _shootSpreadTimer = new Timer(EXPLODE_BULLET_SHOOT_INTERVAL, shootExplode);

        _shootSpreadTimer.Start();
        _shootTimer.Start();
    }

    public override void Initialize() {
        base.Initialize();

        // Counts bombs down from 3 on each Initialize, so the pattern can be replayed.
        _spreadBulletCountRemaining = EXPLODE_BULLET_COUNT;
        _floating = 0f;
    }

    protected override void UpdatePattern(float deltaTime) {
        // The phase wraps at 2π, so the boss moves ±200 units around the start height in a cycle
        // of about 6.28 s of scaled time.
        _floating += deltaTime * TimeManager.GlobalSpeedMultiplier;

        if(_floating >= Mathf.PI * 2f) {
            _floating -= Mathf.PI * 2f;
        }

        // Only y is set here; x stays wherever the boss already is.
        _bossSprite.Position = new Vector2(_bossSprite.Position.x, _startPosition.y + (Mathf.Sin(_floating) * FLOAT_OFFSET));

        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootSpreadTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }

    private void shootAngle() {
        EnemyBullet.Spawn("BossBulletBasic", 50, new Vector2(-1f, 0f), 0f, _bossSprite.Position + LAUNCH_POSITION_OFFSET, BULLET_SPEED);

        for(int i = 0; i < _countFromCenter; i++) {
            EnemyBullet.Spawn("BossBulletBasic", 50, _plusDirection[i], _plusAngle[i], _bossSprite.Position + LAUNCH_POSITION_OFFSET, BULLET_SPEED);
            EnemyBullet.Spawn("BossBulletBasic", 50, _minusDirection[i], _minusAngle[i], _bossSprite.Position + LAUNCH_POSITION_OFFSET, BULLET_SPEED);
        }
    }

    /// <summary>
    /// The bomb receives BULLET_SPEED as its flight speed. Its burst speeds come from its own
    /// Awake, not from this value.
    /// </summary>
    private void shootExplode() {
        EnemyBullet.Spawn("Boss11Bullet32", 9, new Vector2(-1, 0), 0f, _bossSprite.Position + LAUNCH_POSITION_OFFSET, BULLET_SPEED);

        _spreadBulletCountRemaining--;

        // NextPattern runs when the count reaches exactly zero, on the third bomb.
        if(_spreadBulletCountRemaining == 0) {
            _ownerWave.NextPattern();
        }
    }
}
