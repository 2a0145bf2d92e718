/*
 * Two-body boss: its own sprite and collider are switched off, and two entities built from one
 * prefab act as the visible boss. Start builds the entities, the two lasers and the entry
 * directions. ToScene slides the entities in on crossing diagonals. Initialize creates the magic
 * circle, loads minion sprite data into dictionaries that static accessors expose, and sizes
 * bullet pools by difficulty. Damage goes through a coroutine that advances waves, and lower
 * difficulties end the fight early at low-rank waves. Dead counts down with repeated explosions,
 * then ends gameplay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Boss31 : Boss
{
	/// <summary>
	/// Unit vectors along which ToScene moves each entity, indexed like _entities.
	/// </summary>
	private UnityEngine.Vector2[] _inDirection;
	private Timer _explosionTimer;

	private const float TO_SCENE_SPEED = 300f;

	public SpriteControllerTK2D[] Entities
	{ get { return _entities; } }
	private SpriteControllerTK2D[] _entities;

	public YaksaMagicCircle Circle
	{ get { return _circle; } }
	private YaksaMagicCircle _circle;

	public BossBasicLaser[] Lasers
	{ get { return _lasers; } }
	private BossBasicLaser[] _lasers;

	private Dictionary<string, tk2dSpriteCollectionData> m_minionSpriteCollections;
	private Dictionary<string, tk2dSpriteAnimation> m_minionSpriteAnimations;

	/// <summary>
	/// Both accessors cast Boss.m_instance with as, so they only work while the current boss is a
	/// Boss31 and after Initialize has filled the dictionaries.
	/// </summary>
	public static Dictionary<string, tk2dSpriteCollectionData> MinionSpriteCollections
	{ get { return (Boss.m_instance as Boss31).m_minionSpriteCollections; } }

	public static Dictionary<string, tk2dSpriteAnimation> MinionSpriteAnimations
	{ get { return (Boss.m_instance as Boss31).m_minionSpriteAnimations; } }

	private float _timeBeforeVanish = 2f;

	protected override void Awake()
	{
		base.Awake();
		// Every 0.125 s of death time, plays a sound and spawns one explosion per entity at a
		// random point inside its rectangle. Range(-w, w)/2 gives an offset in [-w/2, w/2], e.g.
		// ±100 for a width of 200.
		_explosionTimer = new Timer(0.125f, delegate() {
			RGSoundManager.PlaySFX("MonsterDie3");
			(RGPoolManager.Spawn("BossDeathExploFX") as BossDeathExploFX).Initialize(_entities[0].Position + new Vector2(UnityEngine.Random.Range(-_entities[0].Size.x, _entities[0].Size.x) / 2, UnityEngine.Random.Range(-_entities[0].Size.y, _entities[0].Size.y) / 2));
			(RGPoolManager.Spawn("BossDeathExploFX") as BossDeathExploFX).Initialize(_entities[1].Position + new Vector2(UnityEngine.Random.Range(-_entities[1].Size.x, _entities[1].Size.x) / 2, UnityEngine.Random.Range(-_entities[1].Size.y, _entities[1].Size.y) / 2));
		});
		_explosionTimer.Start();
		// On every wave change, dismisses the circle and both lasers so they do not carry into the
		// next wave. The handler expects Initialize and Start to have created them.
		Boss.OnWaveChange += delegate() {
			_circle.Unspawn();
			_lasers[0].Unspawn();
			_lasers[1].Unspawn();
		};
	}

	protected override void Start()
	{
		// The boss's own body is hidden and cannot be hit; the two entities, each told this boss
		// is its Owner, take its place on screen.
		_colliderz.Coll.enabled = false;
		_sprite.Visible = false;
		RGSoundManager.PlaySFXOneShot("Effect/RoarHarmony");
		_entities = new SpriteControllerTK2D[2];
		_entities[0] = (Instantiate(Resources.Load("Prefabs/GamePlay/Boss/Boss31Entity")) as GameObject).GetComponent<SpriteControllerTK2D>();
		_entities[1] = (Instantiate(Resources.Load("Prefabs/GamePlay/Boss/Boss31Entity")) as GameObject).GetComponent<SpriteControllerTK2D>();
		_entities[0].GetComponent<Boss31Entity>().Owner = this;
		_entities[1].GetComponent<Boss31Entity>().Owner = this;
		_bossItems.Add(_entities[0].gameObject);
		_bossItems.Add(_entities[1].gameObject);
		_lasers = new BossBasicLaser[2];
		_lasers[0] = BossBasicLaser.LoadInstance("BossBasicLaser");
		_lasers[1] = BossBasicLaser.LoadInstance("BossBasicLaser");
		_bossItems.Add(_lasers[0].gameObject);
		_bossItems.Add(_lasers[1].gameObject);
		_inDirection = new UnityEngine.Vector2[2];
		// Entity 0 heads from (1050,470) to (750,170) and entity 1 from (1050,170) to (750,470).
		// Both deltas are (-300, ∓300), so the paths cross at 45°.
		_entities[0].Position = new UnityEngine.Vector2(1050f, 470f);
		_entities[1].Position = new UnityEngine.Vector2(1050f, 170f);
		_inDirection[0] = new UnityEngine.Vector2(750f, 170f) - _entities[0].Position;
		_inDirection[0].Normalize();
		_inDirection[1] = new UnityEngine.Vector2(750f, 470f) - _entities[1].Position;
		_inDirection[1].Normalize();
		RGPoolManager.CreatePool("BossDeathExploFX", "Prefabs/GamePlay/Effect/BossDeathExplosion");
		// Pools the burst effect that the explosion timer spawns during the death sequence.
		RGPoolManager.Preload("BossDeathExploFX", 7);
	}

	protected override void ToScene(float deltaTime)
	{
		_entities[0].Position += _inDirection[0] * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
		_entities[1].Position += _inDirection[1] * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
		// Only entity 0 is tested, because both cover the same ≈424 units at the same speed (about
		// 1.4 s at 300 per second). Snapping both then removes any overshoot.
		if (Vector2.Distance(_entities[0].Position, new UnityEngine.Vector2(750f, 170f)) < 10f)
		{
			_entities[0].Position = new UnityEngine.Vector2(750f, 170f);
			_entities[1].Position = new UnityEngine.Vector2(750f, 470f);
			// Clearing _bossState ends the entry state before listeners hear that the entry has
			// finished.
			_bossState = null;
			if (OnFinishToScene != null)
			{ OnFinishToScene(); }
		}
	}

	protected override void Dead(float deltaTime)
	{
		// Counts down 2 s while the explosion timer fires, about 16 bursts. At zero it plays crash
		// sounds, spawns death effects at double entity size, hides the entities, fades the screen
		// and stops gameplay. Neither the countdown nor the timer runs again after that.
		if (_timeBeforeVanish > 0)
		{
			_timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;
			if (_timeBeforeVanish <= 0)
			{
				RGSoundManager.PlaySFXOneShot("Effect/BigCrash");
				RGSoundManager.PlaySFXOneShot("Effect/Batlike Scream");
				(RGPoolManager.Spawn("EnemyDeathFX") as EnemyDeathFX).Initialize(_entities[0].Position, _entities[0].Size * 2f);
				(RGPoolManager.Spawn("EnemyDeathFX") as EnemyDeathFX).Initialize(_entities[1].Position, _entities[1].Size * 2f);
				_entities[0].Visible = false;
				_entities[1].Visible = false;
				HUDManager.EndGameFadeOutScreen();
				GameManager.IsGameplayRunning = false;
			}
			_explosionTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
		// The entities keep drifting down and outward by 25 units per axis per second, left when
		// flipped, on every Dead call, even after they are hidden.
		for (int i = 0; i < 2; i++)
		{
			if (_entities[i].FlipX)
			{ _entities[i].Position += new UnityEngine.Vector2(-1f, -1f) * 25f * deltaTime * TimeManager.GlobalSpeedMultiplier; }
			else
			{ _entities[i].Position += new UnityEngine.Vector2(1f, -1f) * 25f * deltaTime * TimeManager.GlobalSpeedMultiplier; }
		}
	}

	protected override void Initialize()
	{
		_circle = (Instantiate(Resources.Load("Prefabs/GamePlay/Effect/BossYaksaMagicCircle")) as GameObject).GetComponent<YaksaMagicCircle>();
		_bossItems.Add(_circle.gameObject);
		m_minionSpriteCollections = new Dictionary<string, tk2dSpriteCollectionData>();
		m_minionSpriteAnimations = new Dictionary<string, tk2dSpriteAnimation>();

		// Each name keys both dictionaries: "<name>SpriteCollection" is loaded through tk2dSystem
		// and "<name>SpriteAnimation" from the Animations resource folder.
		string[] minions = new string[]{ "sphere", "apparation", "jelangkung", "keblakmini", "banaspati" };
		foreach(string minion in minions)
		{
			m_minionSpriteCollections.Add(minion, tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(minion + "SpriteCollection"));
			m_minionSpriteAnimations.Add(minion, Resources.Load<tk2dSpriteAnimation>("Prefabs/GamePlay/Animations/" + minion + "SpriteAnimation"));
		}

		// The Boss31Spawn pool is created from an instantiated prefab on every difficulty, but
		// preloaded only on Normal (10) and Hard (12).
		GameObject _prefabs = Instantiate(Resources.Load("Prefabs/GamePlay/BossBullet/Boss31Spawn")) as GameObject;
		RGPoolManager.CreatePool("Boss31Spawn", _prefabs);

		// Bullet pool sizes grow with difficulty; a difficulty outside these three creates none.
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			Boss.CreateBossBullet("BossBulletBasic", 45);
			Boss.CreateBossBullet("Boss31Bullet11", 135);
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			Boss.CreateBossBullet("BossBulletBasic", 65);
			Boss.CreateBossBullet("Boss31Bullet11", 200);
			RGPoolManager.Preload("Boss31Spawn", 10);
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard)
		{
			Boss.CreateBossBullet("BossBulletBasic", 125);
			Boss.CreateBossBullet("Boss31Bullet11", 200);
			RGPoolManager.Preload("Boss31Spawn", 12);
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

	public override void Damaged(int amount)
	{
		if (_go.activeInHierarchy)
		{
			// A hit counts only while the boss object is active, both entities are on screen, and
			// the boss is neither immune nor dead.
			if (_entities[0].IsOutOfView || _entities[1].IsOutOfView || m_immune || _isDead)
			{ return; }

			StartCoroutine(damaged(amount));
		}
	}

	protected override IEnumerator damaged(int amount)
	{
		// Keeps pre-hit health for the wave-clear bonus: with health 30 and a hit of 50, health
		// clamps to 0 and the bonus is 30*20 = 600.
		int _healthBuffer = _health;
		_health -= amount;
		_health = Mathf.Max(_health, 0);
		HUDManager.SetBossHealth((float) _health / (float) _maxHealth);
		if (_health <= 0 && !_isDead)
		{
			ScoreManager.AddScore(_healthBuffer * 20);
			ScreenFlash.Flash();
			EnemyBullet.ClearBullets(true);
			// OnWaveChange fires before the next wave is set up, so the circle and lasers are gone
			// before its first pattern.
			_currentWaveIndex++;
			if (OnWaveChange != null)
			{ OnWaveChange(); }
			if (_currentWaveIndex < _maxWave)
			{
				_health = _bossWaves[_currentWaveIndex].Health;
				// Easy halves wave health and ends the fight on any wave ranked below 3; Normal
				// uses 0.75 and ends below rank 2; Hard keeps full health and all waves. For
				// example, 1000 becomes 500 on Easy.
				if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
				{
					_health = (int) (_health * 0.5f);
					if (_bossWaves[_currentWaveIndex].Wave_Rank < 3)
					{
						die();
						yield break;
					}
				}
				else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
				{
					_health = (int) (_health * 0.75f);
					if (_bossWaves[_currentWaveIndex].Wave_Rank < 2)
					{
						die();
						yield break;
					}
				}
				// _maxHealth takes the new wave's health, so the bar fraction restarts from full
				// for that wave.
				_maxHealth = _health;
				HUDManager.SetBossHealth(1);
				_waveUpdate = new BossWaveUpdate(_bossWaves[_currentWaveIndex].Wave);
				_bossWaves[_currentWaveIndex].NextPattern();
				m_immune = true;
				WorldControl.NextEvent();
			}
			else
			{
				die();
				// Unlike the early-death branches, this one continues a frame later into the hit
				// score and red flash below.
				yield return null;
			}
		}
		// Every counted hit, including a wave-clearing one, scores amount*20 and tints both
		// entities red for 0.05 s.
		ScoreManager.AddScore(amount * 20);
		_entities[0].Colors = Color.red;
		_entities[1].Colors = Color.red;
		yield return new WaitForSeconds(0.05f);
		_entities[0].Colors = Color.white;
		_entities[1].Colors = Color.white;
	}
}
