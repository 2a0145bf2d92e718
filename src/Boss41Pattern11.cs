/*
 * Runs a pattern that spawns a Boss41Spawn enemy every two seconds and fires bursts of
 * Boss11Bullet12 shots from near the boss. UpdatePattern always advances the spawn timer, and
 * depending on _shootSeek it advances either the rapid shot timer or the five-second starter timer
 * that re-enables bursts. After SEEK_COUNT bursts the owner wave moves to its next pattern. Each
 * spawned enemy gets the boss's shared crack sprite, which ResetCrack clears on the next wave
 * change.
 */
using UnityEngine;

public class Boss41Pattern11 : BossWavePattern
{
	private const float START_SEEK_INTERVAL = 5f;
	private const int SEEK_COUNT = 3;
	private const float SPAWN_INTERVAL = 2f;
	
	private float MOVE_SPEED = 10f;
	private float SEEK_SHOOT_INTERVAL = 0.05f;
	private int BULLET_TO_SHOOT = 4;
	private float BULLET_SPEED = 1000f;
	
	private Vector2 SEEK_LAUNCH_OFFSET = new Vector2(-50f, 25f);
	
	private Timer _seekShootTimer;
	private Timer _seekShootStarterTimer;
	private Timer _spawnTimer;
	
	private int _bulletToShoot;
	private int _seekCount;
	
	private bool _launchUp;
	
	private bool _shootSeek;
	
	/// <summary>
	/// On Easy no shots are fired, but shoot still counts them down, so burst timing and the
	/// pattern's end stay the same.
	/// </summary>
	private bool _easy;
	
	protected override void Awake()
	{
		base.Awake();
		_easy = false;
		
		if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			_easy = true;
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			BULLET_TO_SHOOT = 2;
			BULLET_SPEED = 800f;
		}
	}
	
	private void Start()
	{
		_startPosition = new Vector2(1000f - _bossSprite.Size.x, GameConstants.GAMEPLAY_HEIGHT/2);
		_moveToStartPosSpeed = MOVE_SPEED;
		StartPatternDelayTime = 3f;
		
		_seekShootStarterTimer = new Timer(START_SEEK_INTERVAL, 
			delegate
			{
				_shootSeek = true;
			});
		
		_seekShootTimer = new Timer(SEEK_SHOOT_INTERVAL, shoot);
		
		_spawnTimer = new Timer(SPAWN_INTERVAL, spawn);
		
		_seekShootStarterTimer.Start();
		_seekShootTimer.Start();
		_spawnTimer.Start();
		
		_onStartPattern = spawn;
	}
	
	public override void Initialize()
	{
		base.Initialize();
		
		_shootSeek = true;
		
		_bulletToShoot = BULLET_TO_SHOOT;
		
		_seekCount = 0;
		
	}
	
	protected override void OnStartArrivalOnce()
	{
		Boss.OnWaveChange += ResetCrack;
	}
	
	private void ResetCrack()
	{
		(_ownerBoss as Boss41).Crack.Sprite.spriteId = 0;
		(_ownerBoss as Boss41).Crack.CachedGameObject.SetActive(false);
		// Unsubscribes itself so the reset runs once per subscription.
		Boss.OnWaveChange -= ResetCrack;
	}

	protected override void UpdatePattern (float deltaTime)
	{
		_spawnTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		
		if(_shootSeek)
		{
			_seekShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
		else
		{
			_seekShootStarterTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
	}
	
	private void spawn()
	{
		Boss41Spawn enemy = RGPoolManager.Spawn("Boss41Spawn") as Boss41Spawn;
		
		enemy.Sprite.Position = new Vector2(Random.Range(600, 900), Random.Range(60, 580));
		enemy.Speed = Random.Range(100, 250);
		enemy.Crack = (_ownerBoss as Boss41).Crack;
		// Places the crack 30 units left of the new enemy.
		enemy.Crack.Position = enemy.Sprite.Position + new Vector2(-30f, 0f);
	}
	
	private void shoot()
	{
		// The call that finds the count used up pauses bursts until the starter timer fires,
		// refills the count and, on the third burst, advances the wave. It still falls through to
		// fire a shot.
		if(_bulletToShoot <= 0)
		{
			_shootSeek = false;
			_bulletToShoot = BULLET_TO_SHOOT;
			_seekCount ++;
			if(_seekCount == SEEK_COUNT)
			{
				_ownerWave.NextPattern();
			}
		}
		
		if(!_easy)
		{
			Vector2 direction;
			float angle = 0f;
			
			
			// Alternates between angles 0–89 and 270–359, since integer Random.Range excludes its
			// upper bound.
			if(_launchUp)
			{
				angle = 45 + Random.Range(-45,45);
			}
			else
			{
				angle = 315 + Random.Range(-45,45);
			}
			
			direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)); 
			
			EnemyBullet.Spawn("Boss11Bullet12", 49, direction, angle, _bossSprite.Position + SEEK_LAUNCH_OFFSET, BULLET_SPEED);
			
			_launchUp = !_launchUp;
		}
		
		_bulletToShoot--;
	}
	
}
