/*
 * Runs a boss phase in which the boss fires randomly rotated bullet rings at a steady rate. It
 * also glides to a random spot on the right side at intervals, dropping a large, slow, aimed
 * bullet at each hop. A move timer counts the hops and hands control back to the wave after
 * MOVE_COUNT of them. UpdatePattern eases the sprite from the previous target to the next one.
 */
using UnityEngine;
using System.Xml.Serialization;
using Holoville.HOTween;

public class Boss12Pattern31 : BossWavePattern {

    #region Declarations
    private float MOVE_SPEED = 10f;

    private float SHOOT_INTERVAL = 0.4f;
    private Timer _shootTimer;
    private int BULLET_SPEED = 400;
    private int BULLET_COUNT = 20;
    private float _angleOffset;
    private float _angle;
    private Vector2 LAUNCH_OFFSET = new Vector2(-50f, -10f);
    private const int SLOW_BULLET_SPEED = 125;

    private float MOVE_INTERVAL = 3f;
    private int MOVE_COUNT = 4;
    private Timer _moveTimer;
    private const float MOVE_DURATION = 0.75f;
    private Vector2 _targetPosition;
    private Vector2 _currentPosition;
    private bool _move;
    private int _moveCounter;
    private float _easePercentage;

    private bool _normal;
    #endregion

    #region System functions
    protected override void Awake() {
        base.Awake();
        _normal = false;
        // Only Normal is tuned here. Easy and Hard keep the defaults, including the enlarged slow
        // bullet.
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            _normal = true;
            SHOOT_INTERVAL = 1;
            BULLET_SPEED = 300;
            BULLET_COUNT = 14;
            MOVE_INTERVAL = 3f;
            MOVE_COUNT = 3;
        }
    }

    private void Start() {
        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;
        StartPatternDelayTime = 1f;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        _shootTimer = new Timer(SHOOT_INTERVAL, () => {
            _angleOffset = Random.Range(0,360);
            for(int i = 0; i < BULLET_COUNT; i++) {
                // i * 360 is divided as integers, so with 14 bullets the angles are 0, 25, 51, 77,
                // … rather than exact multiples of 360/14.
                _angle = i * 360 / BULLET_COUNT + _angleOffset;

                EnemyBullet.Spawn("BossBulletBasic", 61, new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad)), _angle, _bossSprite.Position + LAUNCH_OFFSET, BULLET_SPEED);
            }
        });
        _shootTimer.Start();

        _moveTimer = new Timer(MOVE_INTERVAL, () => {
            // This check runs before the hop is counted. With MOVE_COUNT 4, ticks 1–4 make hops
            // and tick 5 finds the counter at 4.
            if(_moveCounter == MOVE_COUNT) {
                _ownerWave.NextPattern();
            }
            _move = true;
            _easePercentage = 0f;
            // The new glide starts from the previous target, not from the sprite's current
            // position.
            _currentPosition = _targetPosition;
            // These are integer ranges: x is 650..799 and y is 200..439.
            _targetPosition = new Vector2(Random.Range(650, 800), Random.Range(200, 440));
            Vector2 direction = -Vector2.right;
            if(Player.Instance != null) {
                direction = Player.Position - (_bossSprite.Position + LAUNCH_OFFSET);
                direction.Normalize();
            }
            // The bullet is fired straight left when there is no player; otherwise it is aimed at
            // the player from the launch point.
            EnemyBullet bullet = EnemyBullet.Spawn("BossBulletBasic", 9, direction, 0f, _bossSprite.Position + LAUNCH_OFFSET, SLOW_BULLET_SPEED);
            bullet.Vortexable = false;
            bullet.Sprite.Depth++;
            if(_normal == false) {
                bullet.Sprite.Size *= 1.75f;
            }
            // ResetSlowBullet undoes the vortex, depth and size changes when the bullet is
            // destroyed. It also unsubscribes itself, so it runs once per bullet.
            bullet.OnDestroy += ResetSlowBullet;
            _moveCounter++;
        });
        _moveTimer.Start();
    }

    private void ResetSlowBullet(EnemyBullet bullet) {
        bullet.Vortexable = true;
        bullet.Sprite.Depth--;
        if(_normal == false) {
            bullet.Sprite.Size /= 1.75f;
        }
        bullet.OnDestroy -= ResetSlowBullet;
    }
    #endregion

    #region BossWavePattern implementation
    public override void Initialize() {
        base.Initialize();
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
        _moveCounter = 0;
        _move = false;
    }

    protected override void UpdatePattern(float deltaTime) {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if(_move && _easePercentage < 1f) {
            // Progress goes from 0 to 1 over MOVE_DURATION scaled seconds. A sine ease-out shapes
            // it, and the result is used to lerp both axes.
            _easePercentage += ((deltaTime / MOVE_DURATION) * TimeManager.GlobalSpeedMultiplier);
            float easePosition = Easing.EaseOut(_easePercentage, EasingType.Sine);

            float newPositionX = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, easePosition);
            float newPositionY = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, easePosition);

            _bossSprite.Position = new Vector2(newPositionX, newPositionY);
        }
    }
    #endregion
}
