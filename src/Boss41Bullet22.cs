/*
 * A bullet that starts at unit size, grows fast at 500 units per second until its width reaches
 * 100, then keeps growing slowly at 60 per second for as long as it stays alive.
 */
using UnityEngine;

public class Boss41Bullet22 : EnemyBullet
{
    StateMachine _state;

    void Start()
    {
        _liveBound = new Rect(-500, -500, 1560, 1340);
        m_sprite.Depth = -349;
        _vortexable = false;
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject ();

        m_sprite.Size = Vector2.one;

        _state = Phase1;
    }

    void Phase1(float deltaTime)
    {
        if (m_sprite.Size.x < 100)
            m_sprite.Size += Vector2.one * 500 * deltaTime;
        else
            _state = Phase2;
    }

    void Phase2(float deltaTime)
    {
        m_sprite.Size += Vector2.one * 60 * deltaTime;
    }

    protected override void Update ()
    {
        // _state stays null until OnCreateObject sets Phase1. The phase gets time scaled by the
        // global speed multiplier, and the base update runs after it.
        if(_state != null)
            _state(Time.deltaTime * TimeManager.GlobalSpeedMultiplier);

        base.Update();
    }
}
