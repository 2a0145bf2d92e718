/*
 * Mirrored sweep pattern with two shoot timers, each firing every 0.1 s. Each shot is a pair of
 * bullets: one from entity 0 at that timer's angle, and one from entity 1 flipped across the
 * horizontal axis. Each angle first steps 10° to a stop and marks itself ready; then a wait timer
 * runs, after which the angle creeps upward each shot. The pattern advances once angle 0 reaches
 * LOCK_ANGLE. Initialize resets the angles and flags so the pattern can be reused.
 */
using UnityEngine;

public class Boss31Pattern11 : BossWavePattern31
{
	private const float SHOOT_INTERVAL = 0.1f;
	private const float BULLET_SPEED = 300f;
	private const float ANGLE_STEP = 10f;
	private Timer[] _shootTimers;
	private Timer[] _waitTimers;
	private float[] _angles;
	private bool[] _ready;
	private bool[] _moves;
	private float MOVE_SPEED = 15f;
	private float ANGLE_MOVE_MULTIPLIER = 0.075f;
	private float LOCK_ANGLE = 225f;
	private Vector2 LAUNCH_OFFSET = new Vector2(-50f, -20f);

	protected override void Awake()
	{
		base.Awake();
		// On Easy, angle 0 is clamped to 180 when ready, so the pattern ends as soon as its 3.25 s
		// wait finishes. Normal (200) needs 20/0.75 ≈ 27 creeping shots (2.7 s), and Hard (225)
		// needs 60 (6 s).
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			ANGLE_MOVE_MULTIPLIER = 0.05f;
			LOCK_ANGLE = 180;
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{ LOCK_ANGLE = 200; }
		// Where the base class moves the two entities before the pattern runs, at MOVE_SPEED.
		_startPositions[0] = new Vector2(850, 490);
		_startPositions[1] = new Vector2(850, 150);
		_moveToStartPosSpeed = MOVE_SPEED;
		_shootTimers = new Timer[2];
		_waitTimers = new Timer[2];
		_angles = new float[2];
		_ready = new bool[2];
		_moves = new bool[2];

		//initialize shootTimer 1
		_angles[0] = 330;
		_shootTimers[0] = new Timer(SHOOT_INTERVAL, delegate() {
			Vector2 launchDirection = new Vector2(Mathf.Cos(_angles[0] * Mathf.Deg2Rad), Mathf.Sin(_angles[0] * Mathf.Deg2Rad));
			Boss31Bullet11.Spawn(50, _boss.Entities[0].Position + LAUNCH_OFFSET, launchDirection, _angles[0], BULLET_SPEED, 0.4f, true);

			launchDirection = new Vector2(launchDirection.x, -launchDirection.y);
			// Flipping y mirrors the angle, e.g. 330° gives (0.866,-0.5), flipped to (0.866,0.5),
			// so Atan2 returns 30°.
			float complimentaryAngle = Mathf.Atan2(launchDirection.y, launchDirection.x) * Mathf.Rad2Deg;
			Boss31Bullet11.Spawn(53, _boss.Entities[1].Position + LAUNCH_OFFSET, launchDirection, complimentaryAngle, BULLET_SPEED, 0.4f, false);

			if (!_ready[0]) //not ready to move? keep going
			{
				// Going 330, 320, … 180 is not below 180. The 16th shot makes it 170, which clamps
				// to 180 and marks the sweep ready after about 1.6 s.
				_angles[0] -= ANGLE_STEP;
				if (_angles[0] < 180)
				{
					_angles[0] = 180;
					_ready[0] = true;
				}
			}
			else if (_moves[0]) //to which ready and to shoot, start moving
			{
				_angles[0] += ANGLE_STEP * ANGLE_MOVE_MULTIPLIER;
			}
		});
		_shootTimers[0].Start();

		//initialize shootTimer 2
		_angles[1] = 45;
		_shootTimers[1] = new Timer(SHOOT_INTERVAL, delegate() {
			Vector2 launchDirection = new Vector2(Mathf.Cos(_angles[1] * Mathf.Deg2Rad), Mathf.Sin(_angles[1] * Mathf.Deg2Rad));
			Boss31Bullet11.Spawn(50, _boss.Entities[0].Position + LAUNCH_OFFSET, launchDirection, _angles[1], BULLET_SPEED, 0.4f, true);

			launchDirection = new Vector2(launchDirection.x, -launchDirection.y);
			float complimentaryAngle = Mathf.Atan2(launchDirection.y, launchDirection.x) * Mathf.Rad2Deg;
			Boss31Bullet11.Spawn(53, _boss.Entities[1].Position + LAUNCH_OFFSET, launchDirection, complimentaryAngle, BULLET_SPEED, 0.4f, false);
			if (!_ready[1])
			{
				_angles[1] += ANGLE_STEP;
				// From 45 the ninth step reaches 135, which clamps to 130 and marks this sweep
				// ready.
				if (_angles[1] > 130)
				{
					_angles[1] = 130;
					_ready[1] = true;
				}
			}
			else if (_moves[1])
			{
				_angles[1] += ANGLE_STEP * ANGLE_MOVE_MULTIPLIER;
			}
		});
		_shootTimers[1].Start();

		// The two sweeps start creeping at different times, 3.25 s and 0.25 s after each one
		// becomes ready.
		_waitTimers[0] = new Timer(3.25f, delegate() { _moves[0] = true; });
		_waitTimers[1] = new Timer(0.25f, delegate() { _moves[1] = true; });
		_waitTimers[0].Start();
		_waitTimers[1].Start();
	}

	public override void Initialize()
	{
		base.Initialize();
		_angles[0] = 330;
		_angles[1] = 45;
		_ready[0] = false;
		_ready[1] = false;
		_moves[0] = false;
		_moves[1] = false;
	}

	protected override void UpdatePattern(float deltaTime)
	{
		for (int i = 0; i < 2; i++)
		{
			_shootTimers[i].Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
			// A wait timer advances only between becoming ready and starting to move, so its delay
			// counts from the end of that sweep.
			if (_ready[i] && !_moves[i])
			{ _waitTimers[i].Update(deltaTime * TimeManager.GlobalSpeedMultiplier); }
		}
		// Only the first sweep's angle decides when the pattern ends.
		if (_moves[0] && _angles[0] >= LOCK_ANGLE)
		{ _ownerWave.NextPattern(); }
	}
}
