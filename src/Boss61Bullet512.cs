using UnityEngine;

/// <summary>
/// Beam bullet for Boss61Bullet51
/// </summary>
public class Boss61Bullet512 : EnemyBullet
{
	#region Fields

	// Size of the sprite
	private Vector2 SIZE = new Vector2(300, 300);

	// Shake amount
	private const float SHAKE_MAGNITUDE = 5;

	// Cached position
	private Vector2 _position;

	private bool _initialized;

	#endregion

	#region Methods

	private void Start()
	{
		// Bullet is not reflectable
		_vortexable = false;

		// Decrement depth
		m_sprite.Depth -= 5;
	}
	protected override void OnCreateObject()
	{
		base.OnCreateObject();

		m_sprite.Alpha = 1;

		// Position is cached on the first Update instead of here, because the spawner sets the
		// position after OnCreateObject.
		_initialized = false;

		m_sprite.Size = Vector2.one;
	}

	protected override void OnDestroyObject()
	{
		base.OnDestroyObject();

		m_sprite.Size = new Vector2(150, 150);
	}

	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

		if (!_initialized)
		{
			_position = m_sprite.Position;
			_initialized = true;
		}

		// Fade
		if (m_sprite.Alpha > 0)
			m_sprite.Alpha -= deltaTime / 2f;
		else
			Unspawn();

		// Grow
		if (m_sprite.Size.x < SIZE.x)
			m_sprite.Size += SIZE * deltaTime * 2f;

		// Shake the sprite
		m_sprite.Position = _position + new Vector2(Random.Range(-SHAKE_MAGNITUDE, SHAKE_MAGNITUDE),
										   Random.Range(-SHAKE_MAGNITUDE, SHAKE_MAGNITUDE));
	}

	#endregion
}
