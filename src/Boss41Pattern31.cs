/*
 * Opens the magic circle at the boss and fires one long purple laser leftward from the launch
 * offset when the pattern starts. After six seconds it closes the circle and advances the wave.
 * The main laser is given twenty BossBasicLaser instances, and all of them go into the boss's item
 * list.
 */
using UnityEngine;

public class Boss41Pattern31 : BossWavePattern
{
	private const float WAIT_TIME = 6f;
	private const int LASER_COUNT = 20;
	
	private float MOVE_SPEED = 10f;
	
	private Timer _waitTimer;
	
	private Boss41Laser31 _laser;
	private Vector2 LAUNCH_OFFSET = new Vector2(-80f, 25f);
	
	private BossBasicLaser[] _lasers;
	
	private void Start()
	{
		_startPosition = new Vector2(1100f - _bossSprite.Size.x, GameConstants.GAMEPLAY_HEIGHT/2);
		_moveToStartPosSpeed = MOVE_SPEED;
		
		_laser = BossBasicLaser.LoadInstance("Boss41Laser31") as Boss41Laser31;
		_ownerBoss.BossItems.Add(_laser.gameObject);
		
		
		_waitTimer = new Timer(WAIT_TIME,
			delegate
			{
				(_ownerBoss as Boss41).Circle.Unspawn();
				_ownerWave.NextPattern();
			});
		
		_waitTimer.Start();
		
		_lasers = new BossBasicLaser[LASER_COUNT];
		for(int i = 0; i < LASER_COUNT; i ++)
		{
			_lasers[i] = BossBasicLaser.LoadInstance("BossBasicLaser");
			_ownerBoss.BossItems.Add(_lasers[i].gameObject);
		}
		
		_laser.Lasers = _lasers;
		
		_onStartPattern = 
			delegate
			{
				(_ownerBoss as Boss41).Circle.Spawn(_bossSprite.Position, new Vector2(250, 250));
				_laser.Spawn(3f, _bossSprite.Position + LAUNCH_OFFSET, 180f, 1200, 0.5f, LaserColors.Purple, 1f);
			};
	}
	
	protected override void OnStartArrivalOnce()
	{
		// Registers CleanLasers for the boss's death; it unspawns every laser and then
		// unsubscribes itself.
		Boss.OnDead += CleanLasers;
	}
	
	private void CleanLasers()
	{
		_laser.Unspawn(true);
		for(int i = 0; i < LASER_COUNT; i ++)
		{
			_lasers[i].Unspawn();
		}
		
		Boss.OnDead -= CleanLasers;
	}
	
	protected override void UpdatePattern (float deltaTime)
	{
		
		_waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		
	}
}
