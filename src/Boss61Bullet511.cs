/*
 * Bullet that moves straight without calling base.Update and leaves a jittered trail of basic
 * bullets. When it crosses an edge of the play area, it spawns a Boss61Bullet512 burst and sends
 * the Boss61LaserBullet51 held in Laser inward from that edge, then unspawns. Laser must be set
 * before the bullet reaches an edge.
 */
using UnityEngine;

/// <summary>
/// Bullet for Boss61Pattern511
/// </summary>
public class Boss61Bullet511 : EnemyBullet
{
	#region Fields

	private const float TRAIL_INTERVAL = 0.05f;

	private Timer _trailTimer;

	private Boss61LaserBullet51 _laser;

	#endregion

	#region Properties

	public Boss61LaserBullet51 Laser
	{
		get { return _laser; }
		set { _laser = value; }
	}

	#endregion

	#region Methods

	private void Start()
	{
		// Bullet is not reflectable
		_vortexable = false;

		// Decrement depth
		m_sprite.Depth -= 1;

		// Trail bullets travel along m_direction at 150, with their sprite turned 180 degrees from
		// this bullet's rotation.
		_trailTimer = new Timer(TRAIL_INTERVAL, delegate { 
			Spawn("BossBulletBasic", 63, m_direction, m_sprite.Rotation + 180,
				m_sprite.Position + new Vector2(Random.Range(-15, 15), Random.Range(-15, 15)), 150);
		});

		_trailTimer.Start();
	}

	protected override void OnCreateObject()
	{
		base.OnCreateObject();
	}

	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

		_trailTimer.Update(deltaTime);

		m_sprite.Position = m_sprite.Position + (m_direction * m_speed) * deltaTime;

		// The edges are tested as left, right, bottom, then top, so a corner crossing uses the
		// first match. The beam starts on the edge line, so a bullet at (-3, 200) sends the beam
		// right from (1, 200) with rotation 180.
		if (m_sprite.Position.x < 1)
		{
			Spawn("Boss61Bullet512", 8, Vector2.zero, 0, m_sprite.Position, 0);
			_laser.Spawn(new Vector2(1, m_sprite.Position.y), Vector2.right, 180);
			Unspawn();
		}
		else if (m_sprite.Position.x > 959)
		{
			Spawn("Boss61Bullet512", 8, Vector2.zero, 0, m_sprite.Position, 0);
			_laser.Spawn(new Vector2(959, m_sprite.Position.y), -Vector2.right, 0);
			Unspawn();
		}
		else if (m_sprite.Position.y < 1)
		{
			Spawn("Boss61Bullet512", 8, Vector2.zero, 0, m_sprite.Position, 0);
			_laser.Spawn(new Vector2(m_sprite.Position.x, 1), Vector2.up, 270);
			Unspawn();
		}
		else if (m_sprite.Position.y > 639)
		{
			Spawn("Boss61Bullet512", 8, Vector2.zero, 0, m_sprite.Position, 0);
			_laser.Spawn(new Vector2(m_sprite.Position.x, 639), -Vector2.up, 90);
			Unspawn();
		}

	}

	#endregion
}
