/*
 * Runs a charge attack. The boss first tracks the player vertically for TIME_TO_ATTACK seconds and
 * then pauses briefly. It then accelerates left until x drops below 200, and backs off right at a
 * fixed speed until x passes 900, when the wave advances.
 */
using UnityEngine;
using System.Xml.Serialization;
using Holoville.HOTween;

public class Boss12Pattern32 : BossWavePattern {

    #region Declarations
    private float MOVE_SPEED = 10f;
    private const float TIME_TO_ATTACK = 4f;
    private Timer _moveTimer;
    private float ATTACK_SPEED = 2500f;
    private float BACK_SPEED = 500f;
    private float _speed;
    private bool _move;
    private bool _forward;
    private const float WAIT_TIME = 0.35f;
    private float _waitTimeRemaining;
    #endregion

    #region System functions
    protected override void Awake() {
        base.Awake();
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            // Only the charge top speed changes; Easy and Hard use 2500.
            ATTACK_SPEED = 1000;
        }
    }
    private void Start() {
        _moveToStartPosSpeed = MOVE_SPEED;
        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320);

        _moveTimer = new Timer(TIME_TO_ATTACK, () => {
            _move = true;
        });
        _moveTimer.Start();
    }
    #endregion

    #region BossWavePattern implementation
    public override void Initialize() {
        base.Initialize();
        _move = false;
        _forward = true;
        _waitTimeRemaining = WAIT_TIME;
        // Resets the charge state so each run starts by tracking, with the charge beginning at 100
        // units/s.
        _speed = 100f;
    }

    protected override void UpdatePattern(float deltaTime) {
        if(_move) {
            if(_waitTimeRemaining > 0) {
                _waitTimeRemaining -= deltaTime * TimeManager.GlobalSpeedMultiplier;
            } else if(_forward) {
                // Speed rises by ATTACK_SPEED per scaled second, so it reaches the cap in under a
                // second; the last step can push it slightly past the cap.
                if(_speed < ATTACK_SPEED) {
                    _speed += ((ATTACK_SPEED * deltaTime) * TimeManager.GlobalSpeedMultiplier);
                }
                _bossSprite.Position += -Vector2.right * _speed * deltaTime * TimeManager.GlobalSpeedMultiplier;

                if(_bossSprite.Position.x < 200) {
                    _forward = false;
                }
            } else {
                // The return runs at a constant BACK_SPEED, with no acceleration.
                _bossSprite.Position += Vector2.right * BACK_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
                if(_bossSprite.Position.x > 900) {
                    _ownerWave.NextPattern();
                }
            }
        } else {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            if(Player.Instance != null) {
                float yDistance = Player.Position.y - _bossSprite.Position.y;
                // A ±5 unit dead zone keeps the boss from twitching around the player's height;
                // outside it the boss moves at 100 units/s.
                if(yDistance > 5) {
                    _bossSprite.Position += new Vector2(0f, 100) * deltaTime * TimeManager.GlobalSpeedMultiplier;
                } else if(yDistance < -5) {
                    _bossSprite.Position += new Vector2(0f, -100) * deltaTime * TimeManager.GlobalSpeedMultiplier;
                }
            }
        }
    }
    #endregion
}
