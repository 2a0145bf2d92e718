/*
 * Runs a three-stage flight for an enemy: it flies toward StayPoint, hovers there for StayTime
 * while optionally bobbing vertically, then flies toward EndPoint and unspawns on arrival. The
 * current stage is a StateMachine delegate that Update invokes with the frame time, and each stage
 * swaps in the next one. TriPointWaveManager places the sprite at the start point, fills every
 * setting and then calls Start, which restarts the stage sequence.
 */
using System;
using UnityEngine;

public class EnemyTriPointController : MonoBehaviour
{
    SpriteControllerTK2D _sprite;
    WaveMinion _enemy;

    /// <summary>
    /// Current stage callback; Update passes it the raw frame time, and each stage applies the
    /// global speed multiplier itself.
    /// </summary>
    StateMachine _triPointState;
    bool _alreadyShoot = false;


    float _speedStart = 10.0f;
    float _speedEnd = 10.0f;
    float _stayTime = 1.0f;
    Vector2 _stayPoint = Vector2.zero;
    Vector2 _endPoint = Vector2.zero;

    bool _floating = false;
    float _wave = 0;
    float _range = 10;
    float _floatSpeed = 1;
    bool _isWaveForward = true;

    public float SpeedStart
    {
        get { return _speedStart; }
        set { _speedStart = value; }
    }

    public float SpeedEnd
    {
        get { return _speedEnd; }
        set { _speedEnd = value; }
    }

    public float StayTime
    {
        get { return _stayTime; }
        set { _stayTime = value; }
    }

    public Vector2 StayPoint
    {
        get { return _stayPoint; }
        set { _stayPoint = value; }
    }

    public Vector2 EndPoint
    {
        get { return _endPoint; }
        set { _endPoint = value; }
    }

    public bool Floating
    {
        get { return _floating; }
        set { _floating = value; }
    }

    public float Range
    {
        get { return _range; }
        set { _range = value; }
    }

    public float FloatSpeed
    {
        get { return _floatSpeed; }
        set { _floatSpeed = value; }
    }


    void Awake()
    {
        _sprite = GetComponent<SpriteControllerTK2D>();
        _enemy = GetComponent<WaveMinion>();     
        TimeManager.RegisterPausedComponent(this);   
    }

    /// <summary>
    /// Also called by TriPointWaveManager on each spawn, since pooled enemies are reused.
    /// </summary>
    public void Start()
    {
        _triPointState = new StateMachine(EnemyComeIn);
        _alreadyShoot = false;
    }

    void Update()
    {
        if (_triPointState != null)
        {
            _triPointState(Time.deltaTime);
        }
    }

    void EnemyComeIn(float deltaTime)
    {
        // Firing begins within 30 units of the stay point, before the 10-unit snap below ends this
        // stage.
        if (_alreadyShoot == false && Vector2.Distance(_stayPoint, _sprite.Position)<= 30)
        {
            _enemy.Launcherz.StartShoot();
            _alreadyShoot = true;
        }

        Vector2 _direction = _stayPoint - _sprite.Position;
        // Normalized so the step is SpeedStart units per second, whatever the remaining distance.
        _direction.Normalize();

        _sprite.Position += _direction * _speedStart * deltaTime * TimeManager.GlobalSpeedMultiplier;

        // Snaps onto the point once within 10 units, since a fixed-length step can overshoot the
        // exact point.
        if (Vector2.Distance(_stayPoint, _sprite.Position) <= 10)
        {
            _sprite.Position = _stayPoint;
            _triPointState = new StateMachine(EnemyStay);
        }
    }

    void EnemyStay(float deltaTime)
    {
        if (_floating == true)
        {
            if (_isWaveForward == true)
            {
                _wave += FloatSpeed * deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
            else
            {
                _wave -= FloatSpeed * deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
            
            // Example: Range 10 and _wave 0.5 put the sprite 5 units above the stay point; the
            // direction flips once _wave reaches 1 or -1.
            _sprite.Position = new Vector2(_stayPoint.x, _stayPoint.y + _range * _wave);

            if (_wave >= 1.0f || _wave <= -1.0f)
            {
                _isWaveForward = !_isWaveForward;
            }
        }

        // StayTime counts down in place, which is why the manager must assign it before every
        // Start.
        _stayTime -= deltaTime * TimeManager.GlobalSpeedMultiplier;
        if (_stayTime <= 0)
        {
            _enemy.Launcherz.StopShoot();
            _triPointState = new StateMachine(EnemyGoOut);
        }
    }

    void EnemyGoOut(float deltaTime)
    {
        Vector2 _direction = _endPoint - _sprite.Position;
        _direction.Normalize();

        _sprite.Position += _direction * _speedEnd * deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (Vector2.Distance(_endPoint, _sprite.Position) <= 10)
        {
            _enemy.Unspawn();
        }
    }
}
