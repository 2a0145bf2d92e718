/*
 * Runs a companion that trails the player on a circle of OrbitRadius. A single instance is stored
 * in Awake and reached through the static Position, Alive, Dead and UpdatePosition. Player passes
 * each movement step to UpdatePosition. That turns the companion's slot angle toward the side
 * opposite the step and eases the sprite toward the slot. OnAlive and OnDead are overridable: the
 * base versions place or hide the object, and Dead also spawns a death effect.
 */
using UnityEngine;

public class Rakyan : MonoBehaviour
{
	#region Constants
	#endregion

	#region Variables
	//References
	private static Rakyan		m_instance;

	public float Speed		= 20;
	public float OrbitRadius = 150;

	//Private Variable
	private float	m_anglePosition;
	private Vector2	m_orbitPosition;
	private Vector2	m_offset;
	private Vector2 m_directon;

	//Cache
	protected GameObject			m_cachedGameobject;
	protected Transform				m_cachedTransform;
	protected SpriteControllerTK2D	m_sprite;
	#endregion

	#region Properties
	public static Vector2 Position
	{
		get { return m_instance.m_sprite.Position; }
	}
	#endregion

	#region Methods
	public static void Alive()
	{
		m_instance.OnAlive();
	}

	public static void Dead()
	{
		m_instance.OnDead();
	}
	#region Unity Function
	protected virtual void Awake()
	{
		m_instance = this;

		m_cachedGameobject = gameObject;
		m_cachedTransform = transform;

		m_sprite = GetComponent<SpriteControllerTK2D>();

		// 90 degrees puts the starting slot straight above the player.
		m_anglePosition = 90;
	}

	protected virtual void Start()
	{
		TimeManager.RegisterPausedAnimation(GetComponent<tk2dSpriteAnimator>());
	}

	#endregion

	#region Custom Method

	public static void UpdatePosition(Vector2 deltaMove, float deltaTime)
	{
		m_instance._updatePosition(deltaMove, deltaTime);
	}

	//Mimic Player Movement
	protected virtual void _updatePosition(Vector2 deltaMove, float deltaTime)
	{
		deltaMove.Normalize();

		//Reverse movement
		Vector2 _direction = deltaMove * -1;

		float _angle = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg;
		_angle = Mathf.Repeat(_angle, 360);

		float _difference = _angle - m_anglePosition;
		// Turns at 360 degrees per second the shorter way around. Example: target 350 and current
		// 10 gives a difference of 340, which is over 180, so the angle decreases through 0 toward
		// 350.
		if (_difference > 0)
		{
			if (Mathf.Abs(_difference) > 180)
			{
				m_anglePosition -= 360 * deltaTime;
			}
			else
			{
				m_anglePosition += 360 * deltaTime;
			}
		}
		else if (_difference < 0)
		{
			if (Mathf.Abs(_difference) > 180)
			{
				m_anglePosition += 360 * deltaTime;
			}
			else
			{
				m_anglePosition -= 360 * deltaTime;
			}
		}
		m_anglePosition = Mathf.Repeat(m_anglePosition, 360);

		//Precise
		if (Mathf.Abs(_angle - m_anglePosition) < 5)
		{
			m_anglePosition = _angle;
		}

		m_offset = new Vector2( Mathf.Cos((m_anglePosition) * Mathf.Deg2Rad), Mathf.Sin((m_anglePosition) * Mathf.Deg2Rad)) * OrbitRadius;
		m_orbitPosition = new Vector2(Player.Position.x + m_offset.x, Player.Position.y + m_offset.y);

		// Moves a fraction of the remaining gap each frame. At Speed 20 and 60 fps that is 20 / 6
		// / 60, about 5.6%, so it slows as it nears the slot.
		m_directon = (m_orbitPosition - m_sprite.Position) / 6;
		m_sprite.Position += m_directon * Speed * deltaTime;
	}

	protected virtual void OnAlive()
	{
		// Reappears on the player, then drifts out to its slot.
		m_sprite.Position = Player.Position;
		m_cachedGameobject.SetActive(true);
	}

	protected virtual void OnDead()
	{
		//Dead FX
		FamiliarDeathFX _deathFX = RGPoolManager.Spawn("FamiliarDeathFX") as FamiliarDeathFX;
		_deathFX.Initialize(m_sprite.Position, 1f);

		m_cachedGameobject.SetActive(false);
	}
	#endregion
	#endregion
}
