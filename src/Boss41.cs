/*
 * Handles the boss's entry, death and setup. Start parks the boss off the right edge, and ToScene
 * eases it to a point just inside. Initialize builds the magic circle, the crack sprite and the
 * difficulty-sized bullet pools used by the Boss41Pattern classes. Dead runs the explosion
 * countdown before ending gameplay. Circle and Crack are shared with those patterns through
 * read-only properties.
 */
using UnityEngine;

public class Boss41 : Boss
{
	private const float TO_SCENE_SPEED = 10f;
	
	private Vector2 _toScenePosition;
	/// <summary>
	/// Started in Awake but advanced only from Dead, so explosions happen only during the death
	/// countdown.
	/// </summary>
	private Timer _explosionTimer;
	
	private YaksaMagicCircle _circle;
	private SpriteControllerTK2D _crack;
	
	private float _timeBeforeVanish = 2f;
	
	public YaksaMagicCircle Circle
	{
		get { return _circle; }
	}
	
	public SpriteControllerTK2D Crack
	{
		get { return _crack; }
	}
	
	protected override void Awake()
	{
		base.Awake();
		_explosionTimer = new Timer(0.125f, 
			delegate
			{
				// Each tick plays a death sound and spawns an explosion within half the sprite
				// size of the boss's centre.
				RGSoundManager.PlaySFX("MonsterDie3");
				(RGPoolManager.Spawn("BossDeathExploFX") as BossDeathExploFX).Initialize(_sprite.Position + new Vector2(Random.Range(-_sprite.Size.x,_sprite.Size.x)/2,Random.Range(-_sprite.Size.y,_sprite.Size.y)/2));
			});
		
		_explosionTimer.Start();
		
		// Closes the circle whenever the wave changes.
		OnWaveChange += delegate
		{
			_circle.Unspawn();
		};
	}
	
	protected override void Start()
	{
		ActiveEnemies.Add(this);
		
		RGSoundManager.PlaySFXOneShot("Effect/RoarHarmony");
		
		// Starts one sprite width past the right edge, vertically centred; the target is one width
		// inside that edge.
		_sprite.Position = new Vector2(GameConstants.GAMEPLAY_WIDTH + _sprite.Size.x, GameConstants.GAMEPLAY_HEIGHT/2);
		_toScenePosition = new Vector2(GameConstants.GAMEPLAY_WIDTH - _sprite.Size.x, GameConstants.GAMEPLAY_HEIGHT/2);
	
		RGPoolManager.CreatePool("BossDeathExploFX", "Prefabs/GamePlay/Effect/BossDeathExplosion");
		RGPoolManager.Preload("BossDeathExploFX", 7);
	}
	
	protected override void ToScene(float deltaTime)
	{
		// Moving a quarter of the remaining gap, scaled by speed and time, eases the approach: at
		// 60 fps each frame covers about 4% of what is left, so the boss never lands exactly and
		// the 5-unit tolerance below ends the entry.
		Vector2 direction = (_toScenePosition - _sprite.Position)/4f;
		
		_sprite.Position += direction * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
		
		
		if (Vector2.Distance(_toScenePosition, _sprite.Position) <= 5f)
		{
			_bossState = null;
			if (null != OnFinishToScene)
			{
				OnFinishToScene();
			}
		}
	}

	protected override void Dead (float deltaTime)
	{
		if( _timeBeforeVanish > 0f ) {
			_timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;
			
			// True only on the frame the countdown crosses zero, so the crash sounds, final
			// effect, hiding and fade-out happen once.
			if(_timeBeforeVanish <= 0f) {
				RGSoundManager.PlaySFXOneShot("Effect/BigCrash");
				RGSoundManager.PlaySFXOneShot("Effect/filtered high screech");
				(RGPoolManager.Spawn("EnemyDeathFX") as EnemyDeathFX).Initialize(_sprite.Position, _sprite.Size * 2f);
				_sprite.Visible = false;
				
				HUDManager.EndGameFadeOutScreen();
				GameManager.IsGameplayRunning = false;
			}
			
			_explosionTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
		
		if(_isDead) {
			// Drifts down and right at 25 units per scaled second while Dead runs, including after
			// the sprite is hidden.
			_sprite.Position += new Vector2(1.0f, -1.0f) * 25f * deltaTime * TimeManager.GlobalSpeedMultiplier; 
		}
	}
	
	protected override void Initialize()
	{
		_circle = (Instantiate(Resources.Load("Prefabs/GamePlay/Effect/BossYaksaMagicCircle")) as GameObject).GetComponent<YaksaMagicCircle>();
		_bossItems.Add(_circle.gameObject);
		
		_crack = (Instantiate(Resources.Load("Prefabs/GamePlay/Effect/Crack")) as GameObject).GetComponent<SpriteControllerTK2D>();
		_crack.Scale *= 2.5f;
		_crack.Depth = -295f;
		_bossItems.Add(_crack.gameObject);
		
		GameObject bullet = Instantiate(Resources.Load("Prefabs/GamePlay/BossBullet/Boss41Spawn")) as GameObject;
		RGPoolManager.CreatePool("Boss41Spawn", bullet);
		
		if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			CreateBossBullet("BossBulletBasic", 60);
			CreateBossBullet("Boss41Bullet12", 20);
			CreateBossBullet("Boss21Bullet31", 30);
			CreateBossBullet("Boss41Bullet22", 8);
			
			RGPoolManager.Preload("Boss41Spawn", 8);
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			CreateBossBullet("BossBulletBasic", 85);
			CreateBossBullet("Boss11Bullet12", 7);
			CreateBossBullet("Boss41Bullet12", 50);
			CreateBossBullet("Boss21Bullet31", 60);
			CreateBossBullet("Boss41Bullet22", 8);
			CreateBossBullet("Boss41Bullet32", 50);
			
			RGPoolManager.Preload("Boss41Spawn", 8);
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard)
		{
			CreateBossBullet("BossBulletBasic", 155);
			CreateBossBullet("Boss11Bullet12", 10);
			CreateBossBullet("Boss41Bullet12", 85);
			CreateBossBullet("Boss21Bullet31", 110);
			CreateBossBullet("Boss41Bullet22", 8);
			CreateBossBullet("Boss41Bullet32", 75);
			
			RGPoolManager.Preload("Boss41Spawn", 8);
		}
		
	}
	
	protected override void Clean()
	{
		RGPoolManager.RemovePool("Pickup");
		RGPoolManager.RemovePool("Laser");
		RGPoolManager.RemovePool("BulletBasic");
		RGPoolManager.RemovePool("BulletSlowAndSeek");
		RGPoolManager.RemovePool("BulletTimedSeek");
		RGPoolManager.RemovePool("EnemyShieldFX");
		RGPoolManager.RemovePool("WarpEffect");
		RGPoolManager.RemovePool("SprayPortal");
	}
}
