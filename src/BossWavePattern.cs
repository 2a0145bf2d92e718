/*
 * Base class for one boss attack pattern. Each run moves the boss to _startPosition, waits
 * StartPatternDelayTime, then calls the subclass's UpdatePattern every frame until the pattern
 * asks its wave for the next one. The boss, its sprite and the wave come from the transform
 * hierarchy. The pattern must therefore sit directly under a BossWave, which sits directly under
 * the boss.
 */
using UnityEngine;

public class BossWavePattern : MonoBehaviour
{
    protected Boss _ownerBoss;
    protected SpriteControllerTK2D _bossSprite;
    protected BossWave _ownerWave;

    protected float _moveToStartPosSpeed;
    protected Vector2 _startPosition;
    protected BossDelegate _onStartPositionArrival;
    protected BossDelegate _onStartPattern;

    private float _startPatternDelayTime;
    private float _startPatternDelayTimeRemaining;
    /// <summary>
    /// Never reset, so OnStartArrivalOnce fires only on the first run.
    /// </summary>
    protected bool _arrivedOnce;

    protected StateMachine _patternState;

    protected float StartPatternDelayTime {
        get
        {
            return _startPatternDelayTime;
        }

        set
        {
            _startPatternDelayTime = value;
            // Setting the delay also resets the countdown.
            _startPatternDelayTimeRemaining = _startPatternDelayTime;
        }
    }

    #region MonoBehaviour Overrides

    protected virtual void Awake()
    {
        _ownerBoss = transform.parent.parent.GetComponent<Boss>();
        _bossSprite = transform.parent.parent.GetComponent<SpriteControllerTK2D>();
        _ownerWave = transform.parent.transform.GetComponent<BossWave>();
    }

    public virtual void Initialize()
    {
        _patternState = new StateMachine(MoveToNewPatternPosition);
    }

    #endregion

    protected virtual void OnStartArrivalOnce() { }

    #region Handling

    public void Pattern(float deltaTime)
    {
        if (_patternState != null)
        {
            _patternState(deltaTime);
        }
    }

    protected virtual void MoveToNewPatternPosition(float deltaTime)
    {
        // Eases in by a quarter of the remaining offset times speed per second; e.g. speed 10 with
        // a step of 0.02 closes 5% of the gap each frame.
        Vector2 normalizedVector = (_startPosition - _bossSprite.Position) / 4;
        _bossSprite.Position += normalizedVector * _moveToStartPosSpeed * deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (Vector2.Distance(_startPosition, _bossSprite.Position) <= 10.0f)
        {
            if (_onStartPositionArrival != null)
            {
                _onStartPositionArrival();
            }

            if (!_arrivedOnce)
            {
                OnStartArrivalOnce();
                _arrivedOnce = true;
            }

            // Reaching position ends the immunity that Boss sets between waves.
            _ownerBoss.Immune = false;
            _patternState = new StateMachine(DelayPattern);
        }
    }

    protected virtual void DelayPattern(float deltaTime)
    {
        // With the default delay of 0, this passes on the first frame.
        _startPatternDelayTimeRemaining -= deltaTime;
        if (_startPatternDelayTimeRemaining <= 0) {
            if (_onStartPattern != null) {
                _onStartPattern();
            }

            _patternState = new StateMachine(UpdatePattern);
            // Rearms the countdown for the next run of this pattern.
            _startPatternDelayTimeRemaining = _startPatternDelayTime;
        }
    }

    protected virtual void UpdatePattern(float deltaTime) { }

    #endregion
}
