/*
 * Runs a pooled familiar that circles the Rakyan companion, picks a nearby visible, vulnerable
 * enemy, flies to a point to the left of it and fires from there. Update chooses the mode each
 * frame. With no live target it orbits Rakyan through MoveOrbit and searches for a target. With a
 * target it either closes in or, once close enough, stays locked to the target's position and lets
 * the shoot timer spawn bullets. The static _targets list is shared by every instance, so
 * familiars prefer enemies no other familiar has claimed. A get-back timer, advanced only while a
 * target is chased, later sends the familiar back to orbit and makes it drop that target.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArunaPinix : MonoBehaviour 
{
	#region Constants
	private const float ORBIT_RADIUS		= 80f;
	private const float SPEED				= 500;
	private const float RATE_OF_FIRE		= 0.1f;
	/// <summary>
	/// Offset of the lock-on point from the enemy: 150 units to its left.
	/// </summary>
	private readonly Vector2 DISTANCE_FROM_TARGET	= new Vector2(-150,0);
	private const float ORBIT_TARGET_RADIUS = 10f;
	private const float GET_BACK_TIME = 10; // 10 seconds after
	#endregion

	#region Variables
	//Reference
	private static List<Enemy> _targets;

	//Components
	private RGPooledObject			m_pooler;
	private SpriteControllerTK2D	m_sprite;
	private Vector2					m_direction = Vector2.right;

	//Target
	private Enemy m_currentTarget;

	//Movement
	private bool m_isOrbiting;
	private bool m_isLockingOnTarget;
	private Timer m_shootTimer;

	//Orbit
	private Vector2 m_orbitPosition;
	private float m_orbitAngle;
	private Vector2 m_offsetFromEnemy;

	//Get back to rakyan after 10 seconds
	private Timer m_getBackTimer;
	private bool m_getBack;
	#endregion

	#region Methods
	#region Unity Function
	void Awake()
	{
		//Initialize
		m_pooler = RGPoolManager.RegisterPoolObject(this);
		m_pooler.OnSpawnObject = OnCreateObject;
		m_pooler.OnUnspawnObject = OnDestroyObject;

		m_sprite = GetComponent<SpriteControllerTK2D>();
		// Bullets start 50 units right of the familiar and travel right. This timer is advanced
		// only in the locked-on branch of Update, so it never fires while orbiting or closing in.
		m_shootTimer = new Timer(RATE_OF_FIRE, delegate()
		{
		 	PlayerBullet bullet = RGPoolManager.Spawn("ArunaBullet") as PlayerBullet;
			bullet.Initialize(m_sprite.Position + new Vector2(50,0), Vector2.right, 0);
		});
		m_shootTimer.Start();

		// The callback only raises m_getBack; Update and MoveOrbit act on it. Update clears it
		// whenever the target is lost.
		m_getBackTimer = new Timer(GET_BACK_TIME, delegate() 
		{
			m_getBack = true;
		});
		m_getBackTimer.Start();

		TimeManager.RegisterPausedComponent(this);
		TimeManager.RegisterPausedAnimation(GetComponent<tk2dSpriteAnimator>());

		// Created once for the type; later instances reuse the same list.
		if (_targets == null)
		{
			_targets = new List<Enemy>();
		}
	}

	void Start()
	{
		GetComponent<tk2dSpriteAnimator>().PlayFromFrame(Random.Range(0, 6));
	}

	//Called By ArunaPinix from ArunaRakyan
	public void Initialize(Vector2 position, float orbitAngle)
	{
		// ArunaRakyan passes its own position and a per-familiar starting angle, so the group
		// starts spread evenly around the circle.
		m_sprite.Position = position;
		m_orbitAngle = orbitAngle;
	}

	// Called When Spawned
	void OnCreateObject()
	{
		m_currentTarget = null;
	}

	void OnDestroyObject()
	{
		m_currentTarget = null;

		FamiliarDeathFX _deathFX = RGPoolManager.Spawn("FamiliarDeathFX") as FamiliarDeathFX;
		_deathFX.Initialize(m_sprite.Position, 0.5f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		float deltaTime = Time.deltaTime; 

		// A lost or dead target resets both flags, so the next target is approached from scratch
		// and gets a fresh get-back cycle.
		if (m_currentTarget == null || m_currentTarget.IsDead)
		{
			MoveOrbit(deltaTime);

			searchNewTarget();

			m_getBack = false;
			m_isLockingOnTarget = false;
		}
		else
		{
			// After the get-back time the familiar returns to orbit while keeping the target.
			// MoveOrbit clears the target only once orbit is reached.
			if (m_getBack)
			{
				MoveOrbit(deltaTime);
				return;
			}

			m_getBackTimer.Update(deltaTime);

			m_orbitAngle -= 120 * (deltaTime);
			// Example: an angle of -2 becomes 358.
			m_orbitAngle = Mathf.Repeat(m_orbitAngle, 360f);

			// A 10-unit circle around the lock-on point. Example: at angle 90 the offset is (-150,
			// 10).
			m_offsetFromEnemy = 
				DISTANCE_FROM_TARGET +
				new Vector2( Mathf.Cos((m_orbitAngle) * Mathf.Deg2Rad), Mathf.Sin((m_orbitAngle) * Mathf.Deg2Rad)) * ORBIT_TARGET_RADIUS;

			// From Lock On Target move to curren target
			if (m_isLockingOnTarget)
			{
				// While locked, the familiar is placed on the moving point every frame rather than
				// moved at SPEED.
				m_sprite.Position = m_currentTarget.Position + m_offsetFromEnemy;

				m_shootTimer.Update(deltaTime);
			}
			// Move To Locking Target
			else
			{
				m_direction = m_currentTarget.Position - m_sprite.Position + m_offsetFromEnemy;
				m_direction.Normalize();

				m_sprite.Position += m_direction * SPEED * deltaTime;

				if (Vector2.Distance(m_sprite.Position, m_currentTarget.Position + m_offsetFromEnemy) < 10f)
				{
					// Within 10 units of the point, chasing switches to locking.
					m_isLockingOnTarget = true;
				}
			}

			// Cleared so that, after losing the target, MoveOrbit flies back at SPEED instead of
			// snapping onto the orbit.
			m_isOrbiting = false;

			if (m_currentTarget.Sprite.IsOutOfView)
			{
				// An out-of-view target is dropped but stays in _targets.
				m_currentTarget = null;
			}
		}
	}
	#endregion

	#region Custom Method
	//Follow Rakyan
	void MoveOrbit(float deltaTime)
	{
		m_orbitAngle -= 120 * (deltaTime);
		// One addition of 360 is enough, because a single frame moves the angle only a few
		// degrees.
		if (m_orbitAngle < 0)
		{
			m_orbitAngle += 360;
		}

		m_orbitPosition = new Vector2( Mathf.Cos((m_orbitAngle) * Mathf.Deg2Rad), Mathf.Sin((m_orbitAngle) * Mathf.Deg2Rad)) * ORBIT_RADIUS;
	
		if (m_isOrbiting)
		{
			// Once on the orbit, the familiar follows Rakyan exactly at radius 80.
			m_sprite.Position = Rakyan.Position + m_orbitPosition;

			if (m_getBack)
			{
				// Completes the get-back. On the next frame Update finds no target, clears
				// m_getBack and searches again.
				m_currentTarget = null;
			}
		}
		else
		{
			m_direction = Rakyan.Position + m_orbitPosition - m_sprite.Position;
			m_direction.Normalize();

			m_sprite.Position += m_direction * SPEED * deltaTime;

			if (Vector2.Distance(m_sprite.Position, Rakyan.Position + m_orbitPosition) < 10f)
			{
				m_isOrbiting = true;
			}
		}
	}

	//Search for new Target
	void searchNewTarget()
	{
		if (Enemy.ActiveEnemies == null || Enemy.ActiveEnemies.Count == 0 || GameManager.IsGameplayRunning == false)
		{
			_targets.Clear();
			return;
		}

		// First pass skips enemies any familiar already claimed. If none qualify, the second pass
		// allows claimed ones, so several familiars may share one enemy.
		m_currentTarget = searchTarget(false);

		if (m_currentTarget == null)
		{
			if (Enemy.ActiveEnemies.Count > 0)
			{
				m_currentTarget = searchTarget(true);
			}
		}
		
		if (m_currentTarget != null && _targets.Contains(m_currentTarget) == false)
		{
			_targets.Add(m_currentTarget);

			// Restarts the get-back countdown only for a newly claimed enemy.
			m_getBackTimer.TimeInterval = GET_BACK_TIME;
		}
	}

	//Find a target
	Enemy searchTarget(bool isIntersectTarget)
	{
		if (Enemy.ActiveEnemies == null)
		{
			return null;
		}

		Enemy _target = null;

		// Running minimum of distances, capped at 2000. An enemy is chosen only when it lowers
		// that minimum. Example: at distances 300, 500 and 200 the target becomes the first,
		// stays, then becomes the third. Enemies at 2000 or more are never chosen.
		float _mapesThreshold = 2000f;
		float _mapes = 2000f;

		foreach (Enemy _enemy in Enemy.ActiveEnemies)
		{
			//Pass if it has been set as target
			if (_targets.Contains(_enemy) && isIntersectTarget == false)
			{
				continue;
			}

			//Skip when enemy is not vulnerable
			if (_enemy is WaveMinion && (((WaveMinion)_enemy).IsVulnerable == false || _enemy.IsDead))
			{
				continue;
			}

			//Spammer is immune
			if (_enemy is Boss && ((Boss)_enemy).Immune)
			{
				continue;
			}

			//Skip when getting out of sight
			if (_enemy.Sprite.IsOutOfView)
			{
				continue;
			}

			_mapesThreshold = Mathf.Min(_mapesThreshold, Vector2.Distance(m_sprite.Position, _enemy.Position));

			if (_mapes != _mapesThreshold)
			{
				_target = _enemy;
			}

			_mapes = _mapesThreshold;
		}

		return _target;
	}
	#endregion
	#endregion
}
