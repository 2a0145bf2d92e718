/*
 * A bullet steers through four phases held in a state machine delegate. It starts at a random
 * angle of 200 to 259° and spins at 240°/s until it has wrapped past 360 and turned beyond 90°. It
 * then turns at a random slow rate until past 180°, and keeps turning up to 270° until it drops
 * below y 320. After that it turns back until under 135° and flies straight. Update applies the
 * angle to direction and sprite each frame and unspawns outside bounds. Speed steps down through
 * 600, 500 and 400 across the phases.
 */
using UnityEngine;

public class Boss32Bullet31 : EnemyBullet 
{
    const float BULLET_SPEED = 600f;

    const float PHASE1_TURN_SPEED = 240f;
    float _phase2TurnSpeed;
    float _phase3TurnSpeed;
    float _phase4TurnSpeed;

    float _angle;

    bool _zeroed;

    StateMachine _state;

	void Start () 
	{
        _liveBound = new Rect(-500f, -500f, 1560f, 1340f);
	}

    public static Boss32Bullet31 Spawn(int frameIndex, Vector2 position)
    {
        Boss32Bullet31 bullet = RGPoolManager.Spawn("Boss32Bullet31") as Boss32Bullet31;
        bullet.Position = position;
        bullet.Sprite.Sprite.spriteId = frameIndex;
        // The integer overload gives an angle of 200 to 259.
        bullet._angle = Random.Range(200, 260);
        bullet.AngleDirection = bullet._angle;

        bullet.Speed = BULLET_SPEED;
        AdjustColliderSize(bullet);

        return bullet;
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();

        _state = new StateMachine(Phase1);
        _zeroed = false;
    }

    protected override void Update()
    {
        if(!_vortexed)
        {
            float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
            if(_state != null)
            {
                _state(deltaTime);
            }

            AngleDirection = _angle;
            // The sprite art faces opposite to travel, hence the +180.
            m_sprite.Rotation = _angle + 180f;
            m_sprite.Position += m_direction * m_speed * deltaTime;

            if (!_liveBound.Contains(m_sprite.Position))
            {
                Unspawn();
            }
        }
        else
        {
            base.Update();
        }
    }

    void Phase1(float deltaTime)
    {
        _angle += PHASE1_TURN_SPEED * deltaTime;
        // _zeroed marks the wrap, so Phase1 cannot end on the way up from the start angle. For
        // example, from 230 the bullet turns 130° to wrap, then 90° more before switching.
        if(_angle > 360f)
        {
            _angle -= 360f;
            _zeroed = true;
        }

        if(_angle > 90f && _zeroed)
        {
            m_speed = 500f;
            _state = Phase2;
            _phase2TurnSpeed = Random.Range(20, 135);
            _zeroed = false;
        }
    }

    void Phase2(float deltaTime)
    {
        _angle += _phase2TurnSpeed * deltaTime;
        if (_angle > 180f)
        {
            _phase3TurnSpeed = Random.Range(135, 180);
            m_speed = 400f;
            _state = Phase3;
        }
    }

    void Phase3(float deltaTime)
    {
        // Turning stops at 270 while the bullet waits to drop below y 320.
        if (_angle < 270f)
        {
            _angle += _phase3TurnSpeed * deltaTime;
        }

        if (m_sprite.Position.y < 320f)
        {
            // _phase3TurnSpeed is reused as Phase4's turn rate, now 45 to 59°/s and applied in
            // reverse.
            _phase3TurnSpeed = Random.Range(45, 60);
            _state = Phase4;
        }
    }


    void Phase4(float deltaTime)
    {
        _angle -= _phase3TurnSpeed * deltaTime;

        if (_angle < 135f)
        {
            // A null state ends steering; Update checks for null before calling it.
            _state = null;
        }
    }
}
