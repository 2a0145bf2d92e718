/*
 * A falling bullet that starts at rest and accelerates downward at GRAVITY. Once it passes y = -10
 * it splits into SPLASH_COUNT Boss21Bullet31 bullets and returns itself to the pool; while
 * vortexed it leaves movement to the base EnemyBullet.Update.
 */
using UnityEngine;

public class Boss41Bullet12 : EnemyBullet 
{
	private const float GRAVITY = 250f;
	private const int SPLASH_COUNT = 2;
	
	public static Boss41Bullet12 Spawn(Vector2 position)
	{
		Boss41Bullet12 bullet = RGPoolManager.Spawn("Boss41Bullet12") as Boss41Bullet12;
		
		bullet.Position = position;
		bullet.Sprite.Sprite.spriteId = 60;
		bullet.Direction = new Vector2(0,-1);
		bullet.Sprite.Rotation = 90f;
		bullet.Speed = 0f;
		AdjustColliderSize(bullet);
		return bullet;
	}
	
	protected override void OnCreateObject ()
	{
		base.OnCreateObject ();
	}
	
	protected override void Update()
	{
		if(!_vortexed)
		{
			float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
			
			// Speed grows by 250 each scaled second, so one second after spawning the bullet moves
			// at 250 units per second.
			m_speed += GRAVITY * deltaTime;
			
			m_sprite.Position += m_direction * m_speed * deltaTime;
			
			if(m_sprite.Position.y < -10)
			{
				for (int j = 0; j < SPLASH_COUNT; j ++)
				{
					Boss21Bullet31.Spawn(60, new Vector2(Random.Range(-3f,3f), Random.Range(5f,0.5f)), 0, m_sprite.Position, Random.Range(50,100), 5);
				}
				
				Unspawn();
			}
		}
		else
		{
			base.Update();
		}
	}
}
