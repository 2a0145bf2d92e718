/*
 * Shows a shield around the player that damages enemies. Activate enables it and starts
 * ActivateShield, which grows it toward END_SIZE and fades it in, then switches to ShieldActive.
 * ShieldActive turns the collider on and off every 0.8 s, and while it is on, any Enemy or Boss
 * that enters takes 500 damage. Deactivate switches to DeactivateShield, which shrinks and fades
 * the shield, then disables the collider and the GameObject.
 */
using UnityEngine;

public class Shield : MonoBehaviour 
{
	private const float TRANSITION_SPEED = 2.0f;
	private const float DAMAGER_RATE = 0.8f;
	private const int DAMAGE = 500;
	
	private static Shield m_instance = null;

	private Vector2 END_SIZE = new Vector2(0.8f, 0.8f);

	private UnitySpriteController m_sprite;
	
	private AFCollider m_collider;
	
	private float m_damagerTimer;
	
	private StateMachine m_shieldState;
	
	void Awake()
	{
		m_instance = this;
		
		m_sprite = GetComponent<UnitySpriteController>();
		m_sprite.CachedGameObject.SetActive(false);
		
		m_collider = GetComponent<AFCollider>();
		m_collider.Owner = this;
		m_collider.onEnter = collide;
		
		TimeManager.RegisterPausedComponent(this);
	}
	
	private void Initialize()
	{
		m_sprite.Scale = Vector2.one * 0.01f;
		m_sprite.Alpha = 0.0f;
		
		// The collider starts off and is first switched on after 0.8 s of ShieldActive, because
		// the damage timer only runs in that state.
		m_collider.Coll.enabled = false;
		
		// Follow the player
		m_sprite.Position = Player.Position;
		
		m_damagerTimer = DAMAGER_RATE;
		m_shieldState = ActivateShield;
	}
	
	public static void Activate()
	{
		m_instance.m_sprite.CachedGameObject.SetActive(true);
		m_instance.Initialize();
	}
	
	public static void Deactivate()
	{
		m_instance.m_shieldState = m_instance.DeactivateShield;
	}
	
	void Update ()
	{
		float deltaTime = Time.deltaTime;
		
		if(m_shieldState != null)
		{
			m_shieldState(deltaTime);
		}
	}
	
	void ActivateShield (float deltaTime)
	{
		// The scale grows by 1.6 per second and the alpha by 2 per second, so both reach full in
		// about half a second.
		m_sprite.Scale += END_SIZE * deltaTime * TRANSITION_SPEED;
		if(m_sprite.Alpha < 1.0f)
		{
			m_sprite.Alpha += deltaTime * TRANSITION_SPEED;
		}
		
		if(m_sprite.Scale.y >= END_SIZE.y)
		{
			m_shieldState = ShieldActive;
		}
	}
	
	void ShieldActive (float deltaTime)
	{
		m_damagerTimer -= deltaTime;
		
		if(m_damagerTimer <= 0.0f)
		{
			// Damager on/off
			m_collider.Coll.enabled = !m_collider.Coll.enabled;
			
			m_damagerTimer = DAMAGER_RATE;
		}
	}
	
	void DeactivateShield (float deltaTime)
	{
		m_sprite.Scale -= END_SIZE * deltaTime * TRANSITION_SPEED;
		if(m_sprite.Alpha > 0.0f)
		{
			m_sprite.Alpha -= deltaTime * TRANSITION_SPEED;
		}
		
		// Once the GameObject is inactive Update no longer runs, so the state needs no clearing
		// here; Activate always installs a new one.
		if(m_sprite.Scale.y <= 0.01f)
		{
			m_collider.Coll.enabled = false;
			
			m_sprite.CachedGameObject.SetActive(false);
		}
	}
	
	public void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		// The tag is checked before the cast, so only objects tagged Enemy or Boss are treated as
		// Enemy.
		if(collisionObject.tag == "Enemy" || collisionObject.tag == "Boss")
		{
			Enemy enemy = collisionObject as Enemy;
			enemy.Damaged(DAMAGE);
		}	
	}
}
