using UnityEngine;

/// <summary>
/// Bullet for Boss61Pattern51
/// Turns to player
/// </summary>
public class Boss61Bullet51 : EnemyBullet
{
	#region Fields

	// Turn speed
	private const float TURN_SPEED = 1.75f;

	// Timer for how long the bullet is going to seek player
	private Timer _seekTime;

	// Whether or not this bullet will seek player
	private bool _onSeek;

	#endregion

	#region Methods

	protected override void Awake()
	{
		base.Awake();

		// The 99 s interval is replaced on each spawn; when the timer fires, seeking stops for
		// good.
		_seekTime = new Timer(99, delegate { _onSeek = false; });
		_seekTime.Start();
	}

	protected override void OnCreateObject()
	{
		base.OnCreateObject();

		// Seeks for a random 3 to 6 seconds.
		_seekTime.TimeInterval = Random.Range(3f, 6f);
		_onSeek = true;
	}

	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

		if (!_vortexed)
		{
			// The seek timer runs only while a player exists, so time with no player does not
			// count.
			if (_onSeek && Player.Instance != null)
			{
				_seekTime.Update(deltaTime);

				Vector2 diff = Player.Position - m_sprite.Position;
				diff.Normalize();

				// Turns the direction a little toward the player each frame, then normalises; it
				// is a gradual turn, not a snap.
				m_direction += diff * TURN_SPEED * deltaTime;
				m_direction.Normalize();

				m_sprite.Rotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg;
			}
		}

		base.Update();
	}

	#endregion
}
