/*
 * Laser whose ShootBullet fires a row of basic bullets at right angles from points along its
 * length. Its shutdown first thins and fades the beam, then shrinks and fades the orb, then turns
 * the GameObject off. Awake widens the bullet spacing on easier difficulties, and OnCreateObject
 * sets both ease durations to 0.1.
 */
using UnityEngine;

/// <summary>
/// A subset of laser for Boss61Pattern12
/// </summary>
public class Boss61Laser12 : BossBasicLaser
{
	#region Fields

	// Bullet speed
	private float BULLET_SPEED = 75f;

	// Distance between each bullets
	private float SPAWN_DISTANCE_STEP = 80f;

	/// <summary>
	/// Loop cursor for ShootBullet, measured from Position along the beam.
	/// </summary>
	private float _spawnDistance;

	private float _offset;

	private int _bulletFrame;

	#endregion

	#region Methods

	protected override void Awake()
	{
		base.Awake();

		// Decrease bullet spawn frequency for easier difficulties
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
			SPAWN_DISTANCE_STEP = 150f;
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
			SPAWN_DISTANCE_STEP = 100f;
	}

	public void ShootBullet(bool up)
	{
		const float bulletDistance = 100f;

		Vector2 laserDirection = new Vector2(Mathf.Cos(Rotation * Mathf.Deg2Rad), Mathf.Sin(Rotation * Mathf.Deg2Rad));
		Vector2 bulletDirection;

		// The up side is the laser direction turned 90 degrees counter-clockwise, and the down
		// side is turned 90 degrees clockwise.
		if (up) bulletDirection = new Vector2(Mathf.Cos((Rotation + 90) * Mathf.Deg2Rad), Mathf.Sin((Rotation + 90) * Mathf.Deg2Rad));
		else bulletDirection = new Vector2(Mathf.Cos((Rotation - 90) * Mathf.Deg2Rad), Mathf.Sin((Rotation - 90) * Mathf.Deg2Rad));

		float bulletRotation = Mathf.Atan2(bulletDirection.y, bulletDirection.x) * Mathf.Rad2Deg;

		// Upward rows start half a step further out than downward rows, so the two rows
		// interleave. On Normal (step 100), with LaserSize.x 500 and up, the start is 150 plus 0
		// to 19, which puts bullets at about 150, 250, 350 and 450.
		if (up) _offset = SPAWN_DISTANCE_STEP / 2;
		else _offset = 0;

		_spawnDistance = bulletDistance + Random.Range(0, 20) + _offset;
		// If the start distance already reaches LaserSize.x, no bullet is spawned.
		while (_spawnDistance < LaserSize.x)
		{
			EnemyBullet.Spawn("BossBulletBasic", 64, bulletDirection,
				bulletRotation, Position + laserDirection * _spawnDistance, BULLET_SPEED);
			_spawnDistance += SPAWN_DISTANCE_STEP;
		}
	}

	protected override void OnCreateObject()
	{
		_activateDuration = 0.1f;
		_deactivateDuration = 0.1f;
	}

	protected override void DeactivateLaser(float deltaTime)
	{
		if (_easePercentage < 1.0f)
		{
			// Each phase adds deltaTime / 0.1 per call, so it lasts about 0.1 of the time passed
			// in.
			_easePercentage += deltaTime / _deactivateDuration;

			float percentage = Easing.EaseOut(_easePercentage, EasingType.Sine);

			float currentLaserHeight = MathHelper.Lerp(_currentLaserWidth, 1, percentage);
			LaserSize = new Vector2(LaserSize.x, currentLaserHeight);

			percentage = Easing.EaseOut(_easePercentage, EasingType.Linear);
			float alphaTween = MathHelper.Lerp(1, 0, percentage);
			LaserBullet.Alpha = alphaTween;
		}
		else
		{
			// The progress is reset so the orb phase eases from its own start.
			_easePercentage = 0.0f;
			_laserState = DeactivateOrb;
		}
	}

	protected override void DeactivateOrb(float deltaTime)
	{
		if (_easePercentage < 1.0f)
		{
			_easePercentage += deltaTime / _deactivateDuration;

			float percentage = Easing.EaseOut(_easePercentage, EasingType.Sine);

			float currentScale = MathHelper.Lerp(_currentOrbWidth, 0.02f, percentage);

			LaserOrb.Scale = new Vector2(currentScale, currentScale);

			percentage = Easing.EaseOut(_easePercentage, EasingType.Linear);
			float alphaTween = MathHelper.Lerp(1.0f, 0.0f, percentage);
			LaserOrb.Alpha = alphaTween;

		}
		else
		{
			// The state is cleared so no phase runs once the object is hidden.
			_laserState = null;

			OnDestroyObject();

			m_cachedGameobject.SetActive(false);
		}
	}

	#endregion

}
