/*
 * A boss with two claws, two purple lasers and a magic circle that slides in from the right, runs
 * its waves and plays dialogue. Voice lines run through two delegate chains that are called on
 * every wave frame. _speakState plays a boss line once health falls below 60 percent.
 * _speakRespondState waits until that line has ended, then plays a player reply on a 0.75 second
 * timer. A wave change also plays a boss line, and its reply re-arms the 60 percent line. On death
 * the boss glides to a final spot, spreads its claws, fires both lasers once the claws settle,
 * shows a shield with electric sparks, and after 2.75 seconds fades the screen and stops gameplay.
 */
using System;
using UnityEngine;

public class Boss32 : Boss
{
	private const float TO_SCENE_SPEED = 10f;

	private UnityEngine.Vector2 _toScenePosition;
	private Vector2[] _inDirection;

	private ShieldFX _shieldfx;

	//  when boss defeated
	private Vector2[] _clawPositionsOnDefeat;
	/// <summary>
	/// Counts the claws that have reached their defeat positions; the lasers fire once this reaches
	/// 2.
	/// </summary>
	private int _clawOnPositions;
	private bool _laserShooted;
	private Timer _electricTimer;

	private RGSoundFXClip _currentSpeak;

	/// <summary>
	/// -1 matches no index, so the first pick of each line is unrestricted.
	/// </summary>
	private int _lastSpeakIndex = -1;
	private int _lastResponIndex = -1;
	
	private BossWaveUpdate _speakState;
	private BossWaveUpdate _speakRespondState;

	private Timer _speakRespondTimer;
	private bool _talked;

	private BossBasicLaser[] _lasers;
	
	private SpriteControllerTK2D[] _claws;

    private CharaMagicCircle _circle;

	/// <summary>
	/// Seconds of the death sequence before the screen fades out.
	/// </summary>
	private float _timeBeforeVanish = 2.75f;

	public Boss32()
	{
	}

	public BossBasicLaser[] Lasers
	{
		get { return _lasers; }
	}
	
	public SpriteControllerTK2D[] Claws
	{
		get { return _claws; }
	}

	public CharaMagicCircle Circle
	{
		get { return _circle; }
	}

	protected override void Awake()
	{
        base.Awake();

        // On a wave change the circle always fades, but no line plays on wave 3, or on wave 2 on
        // Easy.
        Boss.OnWaveChange += delegate
        {
            _circle.UnspawnByFade();
			
			if (_currentWaveIndex == 2 && SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
				return;
				
			if (_currentWaveIndex == 3)
				return;
		
			int index;
			// Range(0, 2) yields only 0 or 1, and the last pick is excluded, so the two boss lines
			// strictly alternate.
			do
				index = UnityEngine.Random.Range(0, 2);
			while (index == _lastSpeakIndex);
			_lastSpeakIndex = index;
			
			if (index == 0)
				_currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/3.2.01 Asri");
			else
				_currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/3.2.02 Asri");
				
			// When the reply fires it unhooks itself and puts SpeakRegular back with _talked
			// cleared, so the 60 percent line can play again after a wave change.
			_speakRespondTimer.Fire = delegate
			{
				// During a special no reply plays, but the unhooking below still runs.
				if (!GameManager.IsSpecialActive)
				{
					int index2;
					do
						index2 = UnityEngine.Random.Range(0, 2);
					while (index2 == _lastResponIndex);
					_lastResponIndex = index2;
						
					if (index2 == 0)
						Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/3.2.02 Nala");
					else
						Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/3.2.03 Nala");
				}
                
                _speakRespondTimer.Fire = null;
                _speakRespondState -= SpeakRespond;
                _speakState += SpeakRegular;
                _talked = false;
			};
			// Reset restarts the 0.75 second countdown; SpeakRespond only advances it once the
			// boss line has ended.
			_speakRespondTimer.Reset();
            _speakRespondState += SpeakRespond;
        };

        OnDead += delegate
        {
            // The final spot is 40 units left of the entry target (920 instead of 960), with the
            // claws 250 above and below it.
            _toScenePosition = new Vector2(920 - _sprite.Size.x, 320);
            _clawPositionsOnDefeat = new Vector2[2];
            _clawPositionsOnDefeat[0] = _toScenePosition + new Vector2(0, 250);
            _clawPositionsOnDefeat[1] = _toScenePosition + new Vector2(0, -250);

            // Claw colliders are turned off so the claws stop colliding during the death sequence.
            _claws[0].GetComponent<Boss32Claw>().AFcollider.Coll.enabled = false;
            _claws[1].GetComponent<Boss32Claw>().AFcollider.Coll.enabled = false;

            RGSoundManager.PlaySFXOneShot("Talk/3.2.03 Asri");

            // The shield exists only after death; _electricTimer reads _shieldfx and is updated
            // only in Dead, so it never runs before this.
            _shieldfx = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/shieldFX"))).GetComponent<ShieldFX>();
            _shieldfx.Sprite.Colors = new Color(0, 1, 0.411f, 1);
            _shieldfx.EndSize *= 2;

            _bossItems.Add(_shieldfx.gameObject);
        };

        _lasers = new BossBasicLaser[2];
        _lasers[0] = BossBasicLaser.LoadInstance("BossBasicLaser");
        _lasers[1] = BossBasicLaser.LoadInstance("BossBasicLaser");
		
		_bossItems.Add(_lasers[0].gameObject);
		_bossItems.Add(_lasers[1].gameObject);

        // Every 0.025 seconds a spark appears at a random point within 70 percent of the shield's
        // extent around the boss.
        _electricTimer = new Timer(0.025f, delegate
        {
            Vector2 shieldSize = _shieldfx.Sprite.Scale * 0.7f / 2;
            var vortexElectricFX = RGPoolManager.Spawn("VortexElectricFX") as SpecialVortexElectricFX;
            vortexElectricFX.Sprite.Position = _sprite.Position + new Vector2(UnityEngine.Random.Range(-shieldSize.x, shieldSize.x), UnityEngine.Random.Range(-shieldSize.y, shieldSize.y));
            vortexElectricFX.Sprite.Rotation = UnityEngine.Random.Range(0, 361);
            vortexElectricFX.Sprite.Depth = -360;    
        });

        _electricTimer.Start();

        // The spark pool is built and filled with 50 effects up front, because the electric timer
        // spawns them very quickly.
        RGPoolManager.CreatePool("VortexElectricFX", "Prefabs/GamePlay/Specials/Effects/VortexElectricFX");
        RGPoolManager.Preload("VortexElectricFX", 50);

		// The timer starts with no action; Fire is assigned only when a boss line plays.
		_speakRespondTimer = new Timer(0.75f, null);
		_speakRespondTimer.Start();

        _speakState += SpeakRegular;
    }

	protected override void Start()
	{
		ActiveEnemies.Add(this);
		
		// The boss starts one sprite width past the right edge at 960 and aims for one width
		// inside it.
		_sprite.Position = new Vector2(960 + _sprite.Size.x, 320);
        _toScenePosition = new Vector2(960 - _sprite.Size.x, 320);
		
		_claws[0].CachedGameObject.SetActive(true);
		_claws[1].CachedGameObject.SetActive(true);
		
		// Both claws start at the same point below the boss; ToScene spreads them apart.
		_claws[0].Position = _sprite.Position + new Vector2(0, -100);
		_claws[1].Position = _sprite.Position + new Vector2(0, -100);
	}

    protected override void ToScene(float deltaTime)
    {
		// Each frame the boss covers a share of the remaining gap, so it slows as it nears. At 60
		// fps that is 1/4 × 10 × 1/60, about 4 percent, so a 400 unit gap shrinks by about 16.7
		// units.
		Vector2 distanceRate = (_toScenePosition - _sprite.Position) / 4;
		_sprite.Position += distanceRate * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
		
		_claws[0].Position = _sprite.Position + new Vector2(50, -100);
		_claws[1].Position = _sprite.Position + new Vector2(-70, -100);
		
		// Arrival within 5 units clears the boss state and notifies listeners of OnFinishToScene.
		if (Vector2.Distance(_toScenePosition, _sprite.Position) <= 5)
		{
			_bossState = null; 
			
			if (Boss.OnFinishToScene != null)
			{
				Boss.OnFinishToScene();
			}
		}
    }
	
    protected override void InvokingWave(float deltaTime)
    {
        base.InvokingWave(deltaTime);

		// The speech chains run after the base wave update, each only while it has a handler
		// attached.
		if (_speakState != null)
		{
			_speakState(deltaTime);
		}
		
		if (_speakRespondState != null)
		{
			_speakRespondState(deltaTime);
		}

        // The magic circle is kept centred on the boss on every wave frame.
        _circle.Sprite.Position = _sprite.Position;
    }
    protected override void Dead(float deltaTime)
    {
		if (_timeBeforeVanish > 0)
		{
			_timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;

			// The fade and the gameplay stop happen once, on the frame the countdown crosses zero.
			if (_timeBeforeVanish <= 0)
			{
                HUDManager.EndGameFadeOutScreen();
                GameManager.IsGameplayRunning = false;
			}
		}

        if (Vector2.Distance(_toScenePosition, _sprite.Position) >= 5)
        {
            Vector2 distanceRate = (_toScenePosition - _sprite.Position) / 4;
            _sprite.Position += distanceRate * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
        }

        // Claws approach their defeat spots twice as fast as the boss. Each claw adds to the
        // counter only once, on the frame it first comes within 5 units, because the outer check
        // then fails.
        for (int index = 0; index < 2; index++)
        {
            if (Vector2.Distance(_clawPositionsOnDefeat[index], _claws[index].Position) >= 5)
            {
                Vector2 distanceRate = (_clawPositionsOnDefeat[index] - _claws[index].Position) / 4;
                _claws[index].Position += distanceRate * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier * 2;

                if (Vector2.Distance(_clawPositionsOnDefeat[index], _claws[index].Position) < 5)
                {
                    _clawOnPositions++;
                }
            }
        }
        
		for (int i = 0; i < 2; ++i)
		{
			if (Player.Instance != null)
			{
				// Despite the player check, the claws aim at the fixed point (500, 320). Adding
				// 180 turns each sprite to face away from that point.
				Vector2 directionToPlayer = new Vector2(500, 320) - Claws[i].Position;
				directionToPlayer.Normalize();
                Claws[i].Rotation = (Mathf.Atan2(directionToPlayer.y, directionToPlayer.x) * Mathf.Rad2Deg) + 180;
            }
        }

        if (!_laserShooted && _clawOnPositions >= 2)
        {
            _laserShooted = true;
            // Subtracting 180 again points each 1250 unit laser at that point, and each laser
            // starts 60 units diagonally off its claw.
            _lasers[0].Spawn(Claws[0].Position + 60 * new Vector2(-1, -1), Claws[0].Rotation - 180, 1250, 0.1f, LaserColors.Purple);
            _lasers[1].Spawn(Claws[1].Position + 60 * new Vector2(-1, 1), Claws[1].Rotation - 180, 1250, 0.1f, LaserColors.Purple);
        }

        //  updating shield fx
        _shieldfx.Sprite.Position = _sprite.Position;

        //  electric fx
        _electricTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }

    protected override void Initialize()
    {
        // Initialize builds the circle and both claws, registers them in _bossItems and hides the
        // claws until Start shows them.
        _circle = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/Effect/AsriCircle"))).GetComponent<CharaMagicCircle>();

        _bossItems.Add(_circle.gameObject);
		
		_claws = new SpriteControllerTK2D[2];
		
		_claws[0] = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/Boss/Boss32Claw"))).GetComponent<SpriteControllerTK2D>();
		_claws[1] = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/Boss/Boss32Claw"))).GetComponent<SpriteControllerTK2D>();
		
		_claws[0].CachedGameObject.SetActive(false);
		_claws[1].CachedGameObject.SetActive(false);
		
        _bossItems.Add(_claws[0].CachedGameObject);
        _bossItems.Add(_claws[1].CachedGameObject);

        // Bullet pools are sized per difficulty; Boss32Bullet31 is pooled only on Normal and Hard.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            Boss.CreateBossBullet("BossBulletBasic", 75);
            Boss.CreateBossBullet("Boss32Bullet11", 5);
            Boss.CreateBossBullet("Boss32Bullet12", 24);
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            Boss.CreateBossBullet("BossBulletBasic", 85);
            Boss.CreateBossBullet("Boss32Bullet11", 5);
            Boss.CreateBossBullet("Boss32Bullet12", 55);
            Boss.CreateBossBullet("Boss32Bullet31", 55);
	    }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard)
        {
            Boss.CreateBossBullet("BossBulletBasic", 165);
            Boss.CreateBossBullet("Boss32Bullet11", 5);
            Boss.CreateBossBullet("Boss32Bullet12", 100);
            Boss.CreateBossBullet("Boss32Bullet31", 95);
	    }
    }
	
	private void SpeakRegular(float deltaTime)
	{
		// Example: at 600 of 1000 health the ratio is exactly 0.6, which doesn't trigger; at 599
		// it does.
		float ratio = (float)_health / (float)_maxHealth;
		if (ratio < 0.6f && !_talked)
		{
			_talked = true;
			int index;
			do
				index = UnityEngine.Random.Range(0, 2);
			while (index == _lastSpeakIndex);
			_lastSpeakIndex = index;
			
			if (index == 0)
				_currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/3.2.01 Asri");
			else
				_currentSpeak = RGSoundManager.PlaySFXOneShot("Talk/3.2.02 Asri");
				
			// Unlike the wave-change reply, this one doesn't re-add SpeakRegular, so the 60
			// percent line stays off until a wave change re-arms it.
			_speakRespondTimer.Fire = delegate
			{
				if (!GameManager.IsSpecialActive)
				{
					int index2;
					do
						index2 = UnityEngine.Random.Range(0, 2);
					while (index2 == _lastResponIndex);
					_lastResponIndex = index2;
						
					if (index2 == 0)
						Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/3.2.02 Nala");
					else
						Player.CurrentVoice = RGSoundManager.PlaySFXOneShot("Talk/3.2.03 Nala");
				}
                
				_speakRespondTimer.Fire = null;
				_speakRespondState -= SpeakRespond;
				
				return;
			};
			_speakRespondTimer.Reset();
			_speakRespondState += SpeakRespond;
			
			// SpeakRegular removes itself so the line plays once per arming.
			_speakState -= SpeakRegular;
		}
	}
	
	private void SpeakRespond(float deltaTime)
	{
		// The reply countdown only advances while a reply is pending and once _currentSpeak reads
		// as null.
		if (_speakRespondTimer.Fire != null && _currentSpeak == null)
		{
			_speakRespondTimer.Update(deltaTime);
		}
	}
}
