/*
 * Orbit pattern: each entity circles its own center at radius 50 and 180°/s, entity 0
 * counterclockwise and entity 1 clockwise, with a laser pinned at an offset to each. At pattern
 * start, the magic circle spawns at CenterPosition and both lasers fire. A shoot timer sprays
 * basic bullets from the circle. After 5 s, the active timer dismisses the circle and lasers and
 * advances the wave. Start builds the timers, so they use the intervals Awake has already adjusted
 * by difficulty.
 */
using UnityEngine;

public class Boss31Pattern12 : BossWavePattern31
{
	private float ACTIVE_TIME = 5f;
	private float MOVE_SPEED = 15f;
	private float ROTATION_SPEED = 180f;
	private float SHOOT_INTERVAL = 0.05f;
	private float MAXSPEED = 350f;
	private const float SPRAY_ANGLE = 60f;
	private const float MINSPEED = 200f;
	private Timer _activeTimer;
	private Timer _shootTimer;
	private Vector2[] _rotationCenter;
	private float _radius;
	private float[] _angles;
	private Vector2 LASER_OFFSET = new Vector2(-135, 30);
	private int[] _bulletFrames = new int[] { 60, 63 };

	protected override void Awake()
	{
		base.Awake();
		// Easy fires every 0.3 s at up to 250 speed and Normal every 0.125 s at up to 300; Hard
		// keeps 0.05 s and 350.
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			SHOOT_INTERVAL = 0.3f;
			MAXSPEED = 250f;
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			SHOOT_INTERVAL = 0.125f;
			MAXSPEED = 300f;
		}
	}

	private void Start()
	{
		_radius = 50;
		_rotationCenter = new Vector2[2];
		_rotationCenter[0] = new Vector2(830, 105);
		_rotationCenter[1] = new Vector2(830, 535);
		// Both orbits start at angle 0, where cos is 1, so the start position is center + (50,0)
		// and the first orbit frame does not jump.
		_startPositions[0] = _rotationCenter[0] + new Vector2(_radius, 0);
		_startPositions[1] = _rotationCenter[1] + new Vector2(_radius, 0);
		_angles = new float[2];
		
		_moveToStartPosSpeed = MOVE_SPEED;
		_shootTimer = new Timer(SHOOT_INTERVAL, delegate() {
			// The integer Random.Range(0, 2) picks frame 60 or 63. The heading is 180 ± 30, the
			// spawn point is jittered by -10..9 per axis around the circle, and the speed lies
			// between 200 and MAXSPEED.
			EnemyBullet.Spawn(
				"BossBulletBasic",
				_bulletFrames[Random.Range(0, 2)],
				180f + Random.Range(-30f, 30f),
				_boss.Circle.Sprite.Position + new Vector2(Random.Range(-10, 10), Random.Range(-10, 10)),
				Random.Range(MINSPEED, MAXSPEED)
			);});
		_shootTimer.Start();
		_activeTimer = new Timer(ACTIVE_TIME, delegate() {
			_boss.Circle.Unspawn();
			_boss.Lasers[0].Unspawn();
			_boss.Lasers[1].Unspawn();
			_ownerWave.NextPattern();
		});
		_activeTimer.Start();
		// Start hook that places the circle and fires both lasers from the entities' current
		// positions.
		_onStartPattern = delegate() {
			_boss.Circle.Spawn(CenterPosition, new Vector2(137.5f, 137.5f));
			_boss.Lasers[0].Spawn(_boss.Entities[0].Position + LASER_OFFSET, 180f, 1100f, 0.5f, LaserColors.Blue);
			_boss.Lasers[1].Spawn(_boss.Entities[1].Position + LASER_OFFSET, 180f, 1100f, 0.5f, LaserColors.Red);
		};
	}

	public override void Initialize()
	{
		base.Initialize();
		_angles[0] = 0;
		_angles[1] = 0;
	}
	
	protected override void UpdatePattern(float deltaTime)
	{
		_activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		_shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		for (int i = 0; i < 2; i++)
		{
			if (i == 0)
			{
				_angles[i] += ROTATION_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
				// Wrapping keeps each angle within 0–360 as it turns in either direction.
				if (_angles[i] > 360f)
				{ _angles[i] -= 360f; }
			}
			else
			{
				_angles[i] -= ROTATION_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
				if (_angles[i] < 0)
				{ _angles[i] += 360f; }
			}
			// For example, entity 0 at 90° sits at (830,105) + (0,50) = (830,155).
			_boss.Entities[i].Position = _rotationCenter[i] + new Vector2(Mathf.Cos(_angles[i] * Mathf.Deg2Rad), Mathf.Sin(_angles[i] * Mathf.Deg2Rad)) * _radius;
			// The lasers are moved every frame so they stay at the same offset from their orbiting
			// entity.
			_boss.Lasers[i].Position = _boss.Entities[i].Position + LASER_OFFSET;
		}
	}
}
