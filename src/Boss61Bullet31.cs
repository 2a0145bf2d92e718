using UnityEngine;

/// <summary>
/// Circling, expandable/retractable lazer bullet for Boss61Pattern31
/// </summary>
public class Boss61Bullet31 : EnemyBullet
{
	#region Fields

	// How fast does the radius expand and retract
	private const float RADIUS_SPEED = 50;

	// Size of the sprite
	private Vector2 SIZE = new Vector2(325, 325);

	// Shake amount
	private const float SHAKE_MAGNITUDE = 7;

	// Center of the circle
	private Vector2 _center;

	// The pre-calculated radius of the circle
	private float _radius;

	// The desired target radius
	private float _targetRadius;

	// The speed in which the bullet rotates around the center
	private float _angleSpeed;

	// The angle when the bullet rotates around the center
	private float _angle;

	// Rotating direction
	private bool _cw;

	// Cached position
	private Vector2 _position;

	// Reference to parent bullet spawner
	private Boss61Pattern31 _pattern;

	#endregion

	#region Methods

	public static Boss61Bullet31 Spawn(Vector2 position, Vector2 center,
		float angle, float angleSpeed, float targetRadius, bool cw, Boss61Pattern31 pattern)
	{
		Boss61Bullet31 bullet = RGPoolManager.Spawn("Boss61Bullet31") as Boss61Bullet31;

		bullet.Position = position;
		bullet.Sprite.Sprite.spriteId = 9;
		bullet.Direction = Vector2.zero;
		bullet.Speed = 0;

		// Custom
		bullet._position = position;
		bullet._center = center;
		bullet._angle = angle;
		bullet._targetRadius = targetRadius;
		bullet._cw = cw;
		bullet._angleSpeed = angleSpeed;
		bullet._pattern = pattern;

		// Adjust collider
		BoxCollider col = bullet._colliderz.Coll as BoxCollider;
		// Runs after the sprite id is set, so the collider covers 67% by 55% of the new sprite's
		// bounds.
		col.size = new Vector3(bullet.m_sprite.Sprite.GetBounds().size.x * 0.67f, bullet.m_sprite.Sprite.GetBounds().size.y * 0.55f, col.size.z);


		return bullet;
	}

	protected override void Awake()
	{
		base.Awake();

		// Easy and Normal shrink the final sprite size; any other difficulty keeps 325.
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
			SIZE = new Vector2(250, 250);
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
			SIZE = new Vector2(300, 300);
	}

	private void Start()
	{
		// Bullet is not reflectable
		_vortexable = false;

		// Bullet is not dispellable
		m_destructable = false;

		// Increment depth
		m_sprite.Depth += 1;

	}
	protected override void OnCreateObject()
	{
		base.OnCreateObject();

		// Start from zero
		_radius = 0;
		// Pooled bullets restart at radius 0 and size 1 and then grow; OnDestroyObject puts the
		// size back to 150.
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

		// Growth is checked on x only and adds SIZE/6 per second, so it reaches full size in about
		// 6 seconds and can overshoot by one frame's step.
		if (m_sprite.Size.x < SIZE.x)
			m_sprite.Size += SIZE * deltaTime / 6f;

		// Advance the theta
		if (_cw)
			_angle += _angleSpeed * deltaTime;
		else
			_angle -= _angleSpeed * deltaTime;

		// Keeps the angle in [0, 360) for either direction of rotation.
		if (_angle >= 360)
			_angle -= 360;

		if (_angle < 0)
			_angle += 360;

		// Adjust to reach target radius
		if (_pattern.Expand)
		{
			if (_radius < _targetRadius)
				_radius += RADIUS_SPEED * deltaTime;
		}
		else
		{
			// Retracts only down to about 10 units, never back to the centre.
			if (_radius > 10)
				_radius -= RADIUS_SPEED * deltaTime;
		}

		// The shake is added only to the drawn position; _position keeps the unshaken point on the
		// circle.
		_position = _center +
			new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad),
						 Mathf.Sin(_angle * Mathf.Deg2Rad)) * _radius;

		// Update position
		m_sprite.Position = _position + new Vector2(Random.Range(-SHAKE_MAGNITUDE, SHAKE_MAGNITUDE), 
										   Random.Range(-SHAKE_MAGNITUDE, SHAKE_MAGNITUDE));
	}

	#endregion
}
