using UnityEngine;

/// <summary>
/// Travels straight for 0.75 seconds of scaled time, then bursts into a ring of BossBulletBasic
/// shots, evenly spaced with a random offset, and unspawns itself.
/// </summary>
public class Boss62Bullet411 : EnemyBullet {
	private Timer _explodeTimer;
	
	private float BULLET_COUNT = 8;
	private float BULLET_SPEED = 300;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Normal difficulty thins the burst to 5 shots at 275, 72 degrees apart; other
		// difficulties fire 8 at 300, 45 degrees apart.
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			BULLET_COUNT = 5;
			BULLET_SPEED = 275;
		}
	}
	
	void Start()
	{
		_vortexable = false;
		m_destructable = false;
		m_sprite.Depth--;
		
		_explodeTimer = new Timer(0.75f, delegate{
			float angle = 0;
			float randomAngle = Random.Range(0, 360);
			
			for (int ii = 0; ii < BULLET_COUNT; ++ii)
			{
				angle = ii * 360 / BULLET_COUNT + randomAngle;
				
				EnemyBullet.Spawn("BossBulletBasic", 52, angle, m_sprite.Position, BULLET_SPEED);
			}
			
			Unspawn();
		});
		
		_explodeTimer.Start();
	}
	
	protected override void OnCreateObject()
	{
		base.OnCreateObject();
	}
	
	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
		
		m_sprite.Position += m_direction * m_speed * deltaTime;
		
		_explodeTimer.Update(deltaTime);
	}
}
