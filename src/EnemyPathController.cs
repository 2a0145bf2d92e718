/*
 * Moves an enemy along a spline by advancing its path controller's normalized position each frame.
 * It starts the launcher once when the position reaches StartShootAt, stops it from StopShootAt
 * onward, and unspawns the enemy at the path's end (1.0). PathWaveManager assigns PC, Speed and
 * the shoot window, then calls Start to reset the shot flag for the reused pooled instance.
 */
using UnityEngine;

public class EnemyPathController : MonoBehaviour
{
    WaveMinion _enemy;

    XPathController _pc;
    /// <summary>
    /// Path fraction per second at normal game speed; 0.5 crosses a whole path in 2 seconds.
    /// </summary>
    float _speed = 0.5f;

    float _startShootAt = 0.5f;
    float _stopShootAt = 1f;

    bool _isAlreadyShoot;

    public XPathController PC
    {
        get { return _pc; }
        set { _pc = value; }
    }

    public float Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    public float StartShootAt
    {
        get { return _startShootAt; }
        set { _startShootAt = value; }
    }

    public float StopShootAt
    {
        get { return _stopShootAt; }
        set
        {
            _stopShootAt = value;
            // StartShootAt must be set first: with a start of 0.3, a value of 0.2 or 1.5 becomes
            // 1.
            if (_stopShootAt <= _startShootAt || _stopShootAt > 1)
            {
                _stopShootAt = 1f;
            }
        }
    }

    void Awake()
    {
        _enemy = GetComponent<WaveMinion>();
        TimeManager.RegisterPausedComponent(this);
    }

    /// <summary>
    /// Also called by PathWaveManager on each spawn, since pooled enemies are reused.
    /// </summary>
    public void Start()
    {
        _isAlreadyShoot = false;
    }

    void Update()
    {
        if (_pc != null)
        {
            _pc.customPosition += _speed * TimeManager.GlobalSpeedMultiplier * Time.deltaTime;

            if (_pc.customPosition >= _startShootAt && _isAlreadyShoot == false)
            {
                _enemy.Launcherz.StartShoot();
                _isAlreadyShoot = true;
            }

            if (_pc.customPosition >= _stopShootAt && _isAlreadyShoot == true)
            {
                _enemy.Launcherz.StopShoot();
            }
            
            if (_pc.customPosition >= 1.0f)
            {
                _enemy.Unspawn();
            }
        }
    }

}
