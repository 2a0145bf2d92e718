/*
 * Flies a sprayed enemy in a straight line at Speed along Direction and fades it in from
 * transparent. If IsShoot was set, it starts the launcher once the sprite is fully opaque, and it
 * unspawns the enemy when it leaves the view. SprayWaveManager sets the position, zero alpha,
 * direction, speed and IsShoot at spawn.
 */
using UnityEngine;

public class EnemySprayController : MonoBehaviour
{
    SpriteControllerTK2D _sprite;
    WaveMinion _enemy;
    float _speed = 250.0f;
    Vector2 _direction = Vector2.zero;
    bool _alreadyShoot = false;
    bool _isShoot = false;

    public float Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    public Vector2 Direction
    {
        get { return _direction; }
        set { _direction = value; }
    }

    public bool IsShoot
    {
        get { return _isShoot; }
        set { _isShoot = value; }
    }

    void Awake()
    {
        _sprite = GetComponent<SpriteControllerTK2D>();
        _enemy = GetComponent<WaveMinion>();
        TimeManager.RegisterPausedComponent(this);   
    }

    void Start()
    {

    }

	void Update () 
    {
        float timeToUpdate = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        _sprite.Position += _direction * _speed * timeToUpdate;              

        if (_sprite.Alpha < 1.0f)
        {
            // At 1.5 per second, a sprite starting at alpha 0 becomes opaque, and may shoot, after
            // about 0.67 seconds of scaled time.
            _sprite.Alpha += timeToUpdate * 1.5f;
        }

        if (_alreadyShoot == false && _isShoot == true && _sprite.Alpha >= 1.0f)
        {
            _enemy.Launcherz.StartShoot();
            _alreadyShoot = true;
        }

        if (_sprite.IsOutOfView)
        {
            _enemy.Unspawn();
        }
	}





}
