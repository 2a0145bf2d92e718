/*
 * Bullet that falls along a vertical direction with speed growing under GRAVITY until a random
 * delay passes, then disables its collider, fades and unspawns itself. Once vortexed,
 * EnemyBullet's Update takes over the movement and the fade timer stops advancing. One timer is
 * built in Awake and given a fresh delay in OnCreateObject.
 */
using UnityEngine;

/// <summary>
/// Bullet for Boss61Pattern41
/// Shoots downwards after vortex, then fades away
/// </summary>
public class Boss61Bullet41 : EnemyBullet
{
	#region Fields

	// Gravity
	private const float GRAVITY = 100f;

	// Fade timer
	private Timer _fadeTimer;

	// Whether or not the bullet is fading
	private bool _fading;

	// How long before this bullet fades, in seconds
	private float MAX_FADE_TIME = 3;

	#endregion

	#region Methods

	protected override void Awake()
	{
		base.Awake();

		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
			MAX_FADE_TIME = 2.5f;

		// Decrement depth
		m_sprite.Depth -= 1;

		// The 99 interval is a placeholder that OnCreateObject replaces.
		_fadeTimer = new Timer(99, delegate { 
			_colliderz.Coll.enabled = false;
			_fading = true;
		});

		_fadeTimer.Start();
	}

	public static Boss61Bullet41 Spawn(Vector2 position, bool up)
	{
		Boss61Bullet41 bullet = RGPoolManager.Spawn("Boss61Bullet41") as Boss61Bullet41;

		bullet.Position = position;
		bullet.Sprite.Sprite.spriteId = 63;

		if (up)
		{
			bullet.Direction = new Vector2(0, 1);
			bullet.Sprite.Rotation = 270f;
		}
		else
		{
			bullet.Direction = new Vector2(0, -1);
			bullet.Sprite.Rotation = 90f;
		}

		AdjustColliderSize(bullet);

		return bullet;
	}

	protected override void OnCreateObject()
	{
		base.OnCreateObject();

		// The delay lies between 2 and MAX_FADE_TIME: 2.5 on Normal and 3 on other difficulties.
		_fadeTimer.TimeInterval = Random.Range(2f, MAX_FADE_TIME);

		m_sprite.Alpha = 1;
		_fading = false;
		_colliderz.Coll.enabled = true;

		m_speed = 0;
	}

	protected override void Update()
	{
		if (!_vortexed)
		{
			float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
			
			if (!_fading)
				_fadeTimer.Update(deltaTime);
			else
			{
				// Alpha falls by 3 per unit of deltaTime, so an opaque bullet fades in about a
				// third of that before Unspawn.
				if (m_sprite.Alpha > 0)
					m_sprite.Alpha -= deltaTime * 3;
				else
					Unspawn();
			}

			// Speed restarts at 0 on each spawn and gains 100 per unit of time, so it is 100 after
			// one second and 200 after two.
			m_speed += GRAVITY * deltaTime;
			m_sprite.Position = m_sprite.Position + (m_direction * m_speed) * deltaTime;
		}
		else
			base.Update();
	}

	#endregion
}
