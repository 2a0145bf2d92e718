using UnityEngine;

/// <summary>
/// Flies in a straight line toward a target point. Once within 10 units of it, it bursts into an
/// effect and a ring of Boss62Bullet411 shots, then unspawns; if it passes the point without coming
/// that close, it unspawns only on leaving the live bound.
/// </summary>
public class Boss62Bullet41 : EnemyBullet {
	const float BULLET_COUNT = 6;
	const float BULLET_SPEED = 200;
	
	private Vector2 _targetPosition;
	
	public static Boss62Bullet41 Spawn(Vector2 targetPosition, Vector2 position, float angle, Vector2 direction, float speed)
	{
        Boss62Bullet41 bullet = RGPoolManager.Spawn("Boss62Bullet41") as Boss62Bullet41;
		bullet.Position = position;
		bullet.Sprite.Rotation = angle + 180;
		bullet.Sprite.Sprite.spriteId = 22;
		bullet.Direction = direction;
		bullet.Speed = speed;
		
		bullet._targetPosition = targetPosition;
		
		AdjustColliderSize(bullet);
		
		return bullet;
	}
	
	void Start()
	{
		_vortexable = false;
		m_destructable = false;
		m_sprite.Depth--;
	}
	
	protected override void OnCreateObject()
	{
		base.OnCreateObject();	
	}
	
	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
		
		m_sprite.Position += m_direction * m_speed * deltaTime;
		
		if (Vector2.Distance(m_sprite.Position, _targetPosition) < 10)
		{
			EnemyBullet.Spawn("Boss61Bullet512", 7, Vector2.zero, 0, m_sprite.Position, 0);
			
			float angle = 0;
			// The int overload of Random.Range gives 0 to 359; with six shots spaced 60 degrees
			// apart, an offset of 15 gives 15, 75, 135, 195, 255 and 315.
			float randomAngle = Random.Range(0, 360);
			
			for (int ii = 0; ii < BULLET_COUNT; ++ii)
			{
				angle = ii * 360 / BULLET_COUNT + randomAngle;
				
				EnemyBullet.Spawn("Boss62Bullet411", 22, angle, m_sprite.Position, BULLET_SPEED);
			}
			
			Unspawn();
		}
		else if(!_liveBound.Contains(m_sprite.Position))
		{
			Unspawn();
		}
	}
}
