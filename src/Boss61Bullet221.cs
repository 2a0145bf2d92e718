/*
 * Trail bullet that drops basic bullets behind itself on a timer, at a random offset of -15 to 14
 * on each axis, while EnemyBullet's Update carries its movement.
 */
using UnityEngine;

/// <summary>
/// A trail bullet for Boss61Pattern22
/// </summary>
public class Boss61Bullet221 : EnemyBullet
{
	#region Fields

	private Timer _trailTimer;
	private float TRAIL_INTERVAL = 0.05f;

	#endregion

	#region Methods

	protected override void Awake()
	{
		base.Awake();

		// This runs before Start builds the timer, so the interval is 0.25 on Easy, 0.1 on Normal
		// and 0.05 on other difficulties.
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
			TRAIL_INTERVAL = 0.25f;
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
			TRAIL_INTERVAL = 0.1f;
	}

	private void Start()
	{
		// Bullet is not reflectable
		_vortexable = false;

		// Decrement depth
		m_sprite.Depth -= 1;

		_trailTimer = new Timer(TRAIL_INTERVAL, delegate {
			Spawn("BossBulletBasic", 63, m_direction, m_sprite.Rotation + 180,
				m_sprite.Position + new Vector2(Random.Range(-15, 15), Random.Range(-15, 15)), 200);
		});

		_trailTimer.Start();
	}

	protected override void OnCreateObject()
	{
		base.OnCreateObject();
	}

	protected override void Update()
	{
		// The timer advances before base.Update, so each trail bullet appears where this bullet
		// was before this frame's move.
		_trailTimer.Update(Time.deltaTime * TimeManager.GlobalSpeedMultiplier);

		base.Update();
	}

	#endregion
}
