/*
 * Destructible minion that drifts along Direction at Speed and drops slow bullets near itself on a
 * timer. When killed, it bursts into a ring of bullets. Awake sets the drop interval and ring size
 * from the difficulty before Start builds the timer, and OnCreateObject restores full health on
 * each spawn. The minion returns to the pool when its x or y falls below -100.
 */
using UnityEngine;
using System.Collections;

public class Boss61Meteor11 : BossMinion
{
	#region Fields

	private Vector2 _direction;

	private Timer _trailTimer;

	// Minion's HP
	private int HEALTH = 500;

	// Base speed to travel
	private float _speed = 100f;

	private float TRAIL_INTERVAL = 0.5f;

	// How many bullets to spawn upon death
	private int BULLET_COUNT = 10;

	#endregion

	#region Properties

	public Vector2 Direction
	{
		get { return _direction; }
		set { _direction = value; }
	}

	public float Speed
	{
		get { return _speed; }
		set { _speed = value; }
	}

	#endregion

	#region Methods

	protected override void Awake()
	{
		base.Awake();

		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			TRAIL_INTERVAL = 2f;
			BULLET_COUNT = 4;
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			TRAIL_INTERVAL = 1f;
			BULLET_COUNT = 6;
		}
	}

	protected override void Start()
	{
		base.Start();

		_trailTimer = new Timer(TRAIL_INTERVAL, delegate {
			EnemyBullet.Spawn("BossBulletBasic", 64, _direction, Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg, 
				_sprite.Position + new Vector2(Random.Range(-20, 20), Random.Range(-20, 20)), 75);
		});

		_trailTimer.Start();
	}

	protected override void OnCreateObject()
	{
		base.OnCreateObject();

		_health = HEALTH;
	}

	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

		_trailTimer.Update(deltaTime);

		_sprite.Position += _direction * deltaTime * _speed;

		// Only crossing the left or lower limit removes it; other edges are not checked.
		if (_sprite.Position.x < -100 || _sprite.Position.y < -100)
			RGPoolManager.Unspawn(m_pooler);
	}

	protected override IEnumerator damaged(int amount)
	{
		_health -= amount;
		// _isDead makes sure the ring and the unspawn happen only once, even if more damage
		// arrives.
		if (_health <= 0 && !_isDead)
		{
			Splash();

			_isDead = true;
			RGPoolManager.Unspawn(m_pooler);
			yield return null;
		}

		_sprite.Colors = Color.red;
		yield return new WaitForSeconds(0.05f);
		_sprite.Colors = Color.white;
	}
	
	/// <summary>
	/// Splash in all directions
	/// </summary>
	private void Splash()
	{
		// A minion beyond the same limits dies without a ring.
		if (_sprite.Position.x < -100 || _sprite.Position.y < -100)
			return;

		float angle;
		float offset = Random.Range(0, 360);
		for (int i = 0; i < BULLET_COUNT; i++)
		{
			// Integer division spaces the ring evenly: 10 bullets are 36 degrees apart, 6 are 60
			// and 4 are 90. The whole ring is turned by a random 0 to 359.
			angle = i * 360 / BULLET_COUNT + offset;

			Vector2 direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));

			Boss21Bullet31.Spawn(63, direction, angle,
				_sprite.Position + new Vector2(Random.Range(-10, 10), Random.Range(-10, 10)), 200f, 1f);
		}
	}

	#endregion
}
