/*
 * Launches a bullet leftwards that a random per-bullet gravity pushes back to the right; once it
 * has nearly stopped heading left it moves one depth step and grows toward a random end size, and
 * it unspawns when it leaves the live bound.
 */
using UnityEngine;

public class Boss62Bullet32 : EnemyBullet {
	public static Boss62Bullet32 Spawn(Vector2 position, float speed)
	{
        Boss62Bullet32 bullet = RGPoolManager.Spawn("Boss62Bullet32") as Boss62Bullet32;
		bullet.Position = position;
		bullet.Sprite.Sprite.spriteId = 7;
		bullet.Direction = -Vector2.right;
		bullet.Speed = speed;
		bullet.Sprite.Size = bullet.START_SIZE;
		AdjustColliderSize(bullet);
		
		return bullet;
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// Normal difficulty raises the smallest end size from 75 to 100.
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			MIN_SIZE = 100;
		}
	}
	
	void Start()
	{
		_vortexable = false;
	}
	
	protected override void OnCreateObject()
	{
		base.OnCreateObject();
		
		m_sprite.Depth = -350;
		
		_gravity = Random.Range(0.125f, 0.2f);
		
		float sizeFactor = Random.Range(MIN_SIZE, MAX_SIZE);
		_endSize = new Vector2(sizeFactor, sizeFactor);
	}
	
	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
		
		// Direction is not renormalised, so speed changes with it: with gravity 0.15, direction.x
		// goes from -1 to above -0.3 in about 4.7 seconds, then turns positive.
		m_direction = new Vector2(m_direction.x + _gravity * deltaTime, m_direction.y);
		
		m_sprite.Position += m_direction * m_speed * deltaTime;
		
		if (m_direction.x > -0.3f)
		{
			m_sprite.Depth = -349;
			if (m_sprite.Size.x < _endSize.x)
			{
				// Growth adds a third of the end size per second, so the last step can overshoot
				// it slightly.
				m_sprite.Size += _endSize * deltaTime / 3;
			}
		}
		
		if(!_liveBound.Contains(m_sprite.Position))
		{
			Unspawn();
		}
	}
	
	const float MAX_SIZE = 150;
	float MIN_SIZE = 75;
	private Vector2 START_SIZE = new Vector2(30, 30);
	
	private Vector2 _endSize;
	
	private float _gravity;
}
