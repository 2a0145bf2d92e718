/*
 * Runs a timed, non-pooled player laser that damages enemies. Activate starts a delegate state
 * chain: the orb grows, the beam thickens, it holds for 3 s with a small thickness wobble, then
 * the beam and orb shrink back, and a null state marks it idle. While the beam is up, Damager
 * toggles the collider every 0.025 s, and collide deals a fixed 25 damage to "Enemy" or "Boss"
 * tagged objects. Sprites in FXes fade in and out with the beam.
 */
using UnityEngine;
using System.Collections.Generic;

public class RawajaLaser : MonoBehaviour
{
	private const float ACTIVE_DURATION = 3f;
	private const float DAMAGER_RATE = 0.025f;
	private const int DAMAGE = 25;
	private const float MINIMUM_THICKNESS = 0.125f;
	private const float MAXIMUM_THICKNESS = 1.265f;
	private const float TRANSITION_SPEED = 2.0f;
	private const float LOOP_OFFSET = 0.1f;
	private const float LOOP_WAVE_SPEED = 100f;

	private AFCollider m_collider;
	private SpriteControllerTK2D m_sprite;


	public SpriteControllerTK2D FamiliarLaserOrb;
	private float _activeTimeRemaining;
	private float _damagerTimeRemaining;
	private float _active_loop_wave = 0;

	private StateMachine m_laserState;

	private List<SpriteControllerTK2D> m_fxes;

	private bool _loopForward = true;

	public List<SpriteControllerTK2D> FXes
	{
		get
		{
			return m_fxes;
		}
		set
		{
			m_fxes = value;
		}
	}

	public Vector2 Position
	{
		get
		{
			return m_sprite.Position;
		}
		set
		{
			m_sprite.Position = value;
		}
	}

	/// <summary>
	/// True from Activate until DeactivateOrb finishes or Reset is called.
	/// </summary>
	public bool IsActive
	{
		get
		{
			if (m_laserState != null)
				return true;
			return false;
		}
	}

    void Awake()
    { 
		m_sprite = GetComponent<SpriteControllerTK2D>();
		m_fxes = new List<SpriteControllerTK2D>();
		m_collider = GetComponent<AFCollider>();
		m_collider.Owner = this;
		m_collider.onEnter = collide;
        m_laserState = null;
		TimeManager.RegisterPausedComponent(this);
	}

	void Start ()
    {
		Reset();
	}

    /// <summary>
    /// Returns to the idle look: collider off, no state, beam at minimum thickness and invisible,
    /// orb tiny and invisible.
    /// </summary>
    public void Reset()
    {
        m_collider.Coll.enabled = false;
		m_laserState = null;
        for (int i = 0; i < m_fxes.Count; i++)
        {
            m_fxes[i].Alpha = 0;
        }
        m_sprite.Scale = new Vector2(m_sprite.Scale.x, MINIMUM_THICKNESS);
        m_sprite.Alpha = 0;
        FamiliarLaserOrb.Scale = Vector2.one * 0.02f;
        FamiliarLaserOrb.Alpha = 0;
    }

	/// <summary>
	/// Leaves the orb's current scale as it is, so calling Reset first starts the orb from 0.02.
	/// </summary>
	public void Activate()
	{
		m_laserState = ActivateOrb;

        _activeTimeRemaining = ACTIVE_DURATION;
        m_collider.Coll.enabled = false;
        m_sprite.Scale = new Vector2(m_sprite.Scale.x, MINIMUM_THICKNESS);
	}

	void Update()
	{
        // Unscaled time, unlike the other lasers, so the global speed multiplier does not affect
        // it.
        float deltaTime = Time.deltaTime;
        if (m_laserState != null)
            m_laserState(deltaTime);
    }
	
	void ActivateOrb (float deltaTime)
    {
        FamiliarLaserOrb.Scale += Vector2.one * deltaTime * TRANSITION_SPEED;
        if (FamiliarLaserOrb.Alpha < 1)
        {
            FamiliarLaserOrb.Alpha += deltaTime * TRANSITION_SPEED * 3f;
        }

		// The orb grows 2 per second from 0.02, reaching 1 in about 0.49 s; its alpha rises three
		// times faster.
		if (FamiliarLaserOrb.Scale.y >= 1)
        {
			m_collider.Coll.enabled = true;
            m_laserState = ActivateLaser;
        }
	}

	void ActivateLaser (float deltaTime)
	{
        Damager(deltaTime);
        // Thickness grows 2.53 per second, so from 0.125 it reaches 1.265 in about 0.45 s.
        m_sprite.Scale += new Vector2(0, MAXIMUM_THICKNESS * deltaTime * TRANSITION_SPEED);
        if (m_sprite.Alpha < 1)
        {
            m_sprite.Alpha += deltaTime * TRANSITION_SPEED;
        }

        if (m_sprite.Scale.y >= MAXIMUM_THICKNESS)
        {
            m_laserState = ActiveLaser;
        }

        for (int i = 0; i < m_fxes.Count; i++)
        {
            if (m_fxes[i].Alpha < 1)
            {
                m_fxes[i].Alpha += deltaTime * TRANSITION_SPEED;
            }
        }
    }

    void ActiveLaser (float deltaTime)
    {
        Damager(deltaTime);

        if(_loopForward)
        {
            _active_loop_wave += deltaTime * LOOP_WAVE_SPEED;
        }
        else
        {
            _active_loop_wave -= deltaTime * LOOP_WAVE_SPEED;
        } 
        // At 100 units per second a normal frame overshoots ±1, so the value is clamped and the
        // direction flips almost every frame, giving a rapid flicker between thicknesses 1.165 and
        // 1.365.
        if(_active_loop_wave <= -1.0f || _active_loop_wave >= 1.0f)
        {
            _active_loop_wave = Mathf.Clamp(_active_loop_wave, -1, 1);
            _loopForward = !_loopForward;
        }
        m_sprite.Scale = new Vector2(m_sprite.Scale.x, MAXIMUM_THICKNESS + (LOOP_OFFSET * _active_loop_wave));
        
        // The 3 s hold starts only after the beam is at full thickness.
        _activeTimeRemaining -= deltaTime;
		if (_activeTimeRemaining <= 0)
		{
			m_laserState = DeactivateLaser;
		}
	}

	void DeactivateLaser (float deltaTime)
	{
        Damager(deltaTime);
        if (m_sprite.Alpha > 0)
        {
            m_sprite.Alpha -= deltaTime * TRANSITION_SPEED;
        }
		m_sprite.Scale -= new Vector2(0, MAXIMUM_THICKNESS * deltaTime * TRANSITION_SPEED);
        for (int i = 0; i < m_fxes.Count; i++)
        {
            if (m_fxes[i].Alpha > 0)
            {
                m_fxes[i].Alpha -= deltaTime * TRANSITION_SPEED;
            }
        }
        // Once the beam is back at minimum thickness, the FX and beam are forced fully transparent
        // and the collider is shut off.
        if (m_sprite.Scale.y <= MINIMUM_THICKNESS)
        {
            for (int i = 0; i < m_fxes.Count; i++)
            {
                m_fxes[i].Alpha = 0;
            }
            m_collider.Coll.enabled = false;
			m_sprite.Alpha = 0;
			m_laserState = DeactivateOrb;
		}
	}

	void DeactivateOrb (float deltaTime)
	{
		FamiliarLaserOrb.Scale -= Vector2.one * deltaTime * TRANSITION_SPEED;
        if (FamiliarLaserOrb.Alpha > 0)
        {
            FamiliarLaserOrb.Alpha -= deltaTime * TRANSITION_SPEED * 3f;
        }

        // At 0.02, the same scale Reset uses, the laser becomes idle.
        if (FamiliarLaserOrb.Scale.y <= 0.02f)
        {
            FamiliarLaserOrb.Alpha = 0;
            m_laserState = null;
        }
	}

	/// <summary>
	/// Toggles the collider each time the countdown passes 0, so it alternates on and off in 0.025
	/// s windows. The first call can toggle at once, since the countdown starts at 0.
	/// </summary>
	void Damager(float deltaTime)
	{
		_damagerTimeRemaining -= deltaTime;
		if (_damagerTimeRemaining <= 0)
		{
			m_collider.Coll.enabled = !m_collider.Coll.enabled;
			_damagerTimeRemaining = DAMAGER_RATE;
		}
	}

	void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		if (collisionObject.tag == "Enemy" || collisionObject.tag == "Boss")
		{
			Enemy enemy = collisionObject as Enemy;
            enemy.Damaged(DAMAGE);
        }
    }
}
