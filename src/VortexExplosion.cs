using UnityEngine;

/// <summary>
/// Blast left behind when the vortex collapses: one instance, created with the vortex special,
/// is shown by Activate. It grows to the given size, keeps hitting enemies inside it for a moment
/// by switching its collider on and off, then fades out and hides.
/// </summary>
public class VortexExplosion : MonoBehaviour
{
	private const float GROW_SPEED = 4.0f;
	private const float ACTIVE_DURATION = 0.5f;
	private const float DAMAGER_RATE = 0.1f;
	private const float FADE_SPEED = 4.0f;

	private static VortexExplosion m_instance;

	private UnitySpriteController m_sprite;
	private AFCollider m_collider;

	private StateMachine _explosionState;

	private Vector2 _targetSize;
	private int _damage;
	private float _activeTimeRemaining;
	private float _damagerTimeRemaining;

	#region MonoBehaviour Overrides

	void Awake()
	{
		m_instance = this;

		m_sprite = GetComponent<UnitySpriteController>();
		m_collider = GetComponentInChildren<AFCollider>();
		m_collider.Owner = this;
		m_collider.onEnter = collide;

		TimeManager.RegisterPausedComponent(this);
	}

	void Start()
	{
		// Stays hidden until the first Activate.
		if (_explosionState == null)
		{
			Hide();
		}
	}

	void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	void Update()
	{
		if (_explosionState != null)
		{
			_explosionState(Time.deltaTime);
		}
	}

	#endregion

	#region Handling

	/// <summary>
	/// Explodes at position, growing to size (in the sprite's scale units, as the vortex itself)
	/// and dealing damage to each enemy it touches. Does nothing when no explosion was created.
	/// </summary>
	public static void Activate(Vector2 position, Vector2 size, int damage)
	{
		if (m_instance == null)
		{
			return;
		}

		m_instance.Explode(position, size, damage);
	}

	private void Explode(Vector2 position, Vector2 size, int damage)
	{
		_targetSize = size;
		_damage = damage;

		m_sprite.Position = position;
		m_sprite.Scale = Vector2.zero;
		m_sprite.Alpha = 1.0f;

		_activeTimeRemaining = ACTIVE_DURATION;
		_damagerTimeRemaining = DAMAGER_RATE;

		m_sprite.Visible = true;
		m_collider.Coll.enabled = true;

		_explosionState = new StateMachine(Grow);
	}

	private void Hide()
	{
		m_sprite.Visible = false;
		m_collider.Coll.enabled = false;
		_explosionState = null;
	}

	/// <summary>
	/// Reaches the target size in a quarter of a second.
	/// </summary>
	private void Grow(float deltaTime)
	{
		m_sprite.Scale += _targetSize * deltaTime * GROW_SPEED;

		if (m_sprite.Scale.y >= _targetSize.y)
		{
			m_sprite.Scale = _targetSize;
			_explosionState = new StateMachine(Blast);
		}
	}

	/// <summary>
	/// Flips the collider every DAMAGER_RATE so enemies inside are entered, and hit, again.
	/// </summary>
	private void Blast(float deltaTime)
	{
		_damagerTimeRemaining -= deltaTime;
		if (_damagerTimeRemaining <= 0.0f)
		{
			m_collider.Coll.enabled = !m_collider.Coll.enabled;
			_damagerTimeRemaining = DAMAGER_RATE;
		}

		_activeTimeRemaining -= deltaTime;
		if (_activeTimeRemaining <= 0.0f)
		{
			m_collider.Coll.enabled = false;
			_explosionState = new StateMachine(Fade);
		}
	}

	private void Fade(float deltaTime)
	{
		m_sprite.Alpha -= deltaTime * FADE_SPEED;

		if (m_sprite.Alpha <= 0.0f)
		{
			Hide();
		}
	}

	private void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		if (collisionObject.tag == "Enemy" || collisionObject.tag == "Boss")
		{
			Enemy enemy = collisionObject as Enemy;
			if (enemy != null)
			{
				enemy.Damaged(_damage);
			}
		}
	}

	#endregion
}
