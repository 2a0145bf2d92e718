/*
 * Controls an enemy that appears at its warp point: it hovers there for StayTime, optionally
 * bobbing vertically and firing from the first frame, then eases toward EndPoint and unspawns
 * within 5 units. Stages are StateMachine delegates run by Update with the raw frame time.
 * WarpWaveManager fills the settings and calls Start to restart at the hover stage.
 */
using System;
using UnityEngine;

public class EnemyWarpController : MonoBehaviour
{
    SpriteControllerTK2D _sprite;
    WaveMinion _enemy;

    StateMachine _warpPointState;
    float _wave;
    bool _alreadyShoot = false;

    float _speed = 10.0f;
    float _stayTime = 1.0f;
    Vector2 _stayPoint = Vector2.zero;
    Vector2 _endPoint = Vector2.zero;

    bool _floating = false;
    float _range = 10;
    float _floatSpeed = 1;


    bool _isWaveForward = true;

    public float Speed
    {
        get { return _speed; }
        set { _speed = value; }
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
    /// Also called by WarpWaveManager on each spawn, since pooled enemies are reused.
    /// </summary>
    public void Start()
    {
        _warpPointState = new StateMachine(EnemyStay);
        _alreadyShoot = false;
    }

    void Update()
    {
        if (_warpPointState != null)
        {
            _warpPointState(Time.deltaTime);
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
            
            _sprite.Position = new Vector2(_stayPoint.x, _stayPoint.y + _range * _wave);

            // _wave ping-pongs between -1 and 1, so the hover spans Range units above and below
            // StayPoint.
            if (_wave >= 1.0f || _wave <= -1.0f)
            {
                _isWaveForward = !_isWaveForward;
            }
        }

        // There is no approach stage, so the launcher starts on the first hover frame.
        if (_alreadyShoot == false)
        {
            _enemy.Launcherz.StartShoot();
            _alreadyShoot = true;
        }

        _stayTime -= deltaTime * TimeManager.GlobalSpeedMultiplier;
        if (_stayTime <= 0)
        {
            _enemy.Launcherz.StopShoot();
            _warpPointState = new StateMachine(EnemyGoOut);
        }
    }

    void EnemyGoOut(float deltaTime)
    {
        // Not normalized: the step is a third of the remaining distance times Speed per second, so
        // the enemy slows as it nears EndPoint. Example: Speed 10 and 300 units left give 1000
        // units per second at first, and 100 units per second when 30 units remain.
        Vector2 _direction = (_endPoint - _sprite.Position) / 3;

        _sprite.Position += _direction * _speed * deltaTime * TimeManager.GlobalSpeedMultiplier;
        // Because the approach keeps slowing, arrival is tested with a 5-unit threshold rather
        // than an exact match.
        if (Vector2.Distance(_endPoint, _sprite.Position) <= 5)
        {
            _enemy.Unspawn();
        }
    }
}
