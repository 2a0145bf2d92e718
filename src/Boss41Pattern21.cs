/*
 * Cycles the boss through warp jumps. Each warp plays the shared crack animation forward, hides
 * the boss or shows it at a random target, then plays the crack back. Two flags carry the state:
 * _warping hands UpdatePattern to Cracking instead of the warp timer, and _vanishing alternates
 * between disappearing and reappearing. The boss is immune while a crack plays, and it only shoots
 * its rotating three-way spray between reappearing and the next vanish.
 */
using UnityEngine;

public class Boss41Pattern21 : BossWavePattern 
{
	private const float MOVE_SPEED = 10f;
	private const float WARP_INTERVAL = 0.5f;
	private const float WAIT_INTERVAL = 1.5f;
	private const int BULLET_COUNT = 3;
	
	private float SHOOT_INTERVAL = 0.02f;
	private int BULLET_SPEED = 350;
	private float ANGLE_OFFSET_STEP = 6.5f;
	
	private Vector2 LAUNCH_OFFSET = new Vector2(-50f, 25f);
	
	private Timer _shootTimer;
	private Timer _warpTimer;
	
	private bool _shoot;
	
	private float _angleOffset;
	private float _angle;
	
	private bool _cw;
	
	private bool _firstTime;
	
	private SpriteControllerTK2D _crack;
	
	private float _animationFrameTimeRemaining;
	
	private bool _animateForward;
	
	private bool _warping;
	
	private bool _vanishing;
	
	private Vector2 _targetWarp;
	
	private int _warpCount;
	
	private int WARP_COUNT = 5;
	
	protected override void Awake()
	{
		base.Awake();
		
		if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
		{
			SHOOT_INTERVAL = 0.1f;
			BULLET_SPEED = 250;
			ANGLE_OFFSET_STEP = 20f;
		}
		else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			SHOOT_INTERVAL = 0.05f;
			BULLET_SPEED = 300;
			ANGLE_OFFSET_STEP = 10f;
		}
	}
	
	private void Start()
	{
		_startPosition = new Vector2(1000f - _bossSprite.Size.x, GameConstants.GAMEPLAY_HEIGHT/2);
		_moveToStartPosSpeed = MOVE_SPEED;
		
		_warpTimer = new Timer(WARP_INTERVAL, 
			delegate
			{
				
				if(_firstTime)
				{
					_warpTimer.TimeInterval = WARP_INTERVAL;
					_firstTime = false;
				}
				
				// Picks the next landing point. A vanishing crack opens where the boss stands; an
				// appearing one opens at the landing point.
				_targetWarp = new Vector2(Random.Range(550,900), Random.Range(100,540));
				_ownerBoss.Immune = true;
				
				if(_vanishing)
				{
					_crack.Position = _bossSprite.Position;
				}
				else
				{
					_crack.Position = _targetWarp;
				}
				
				_crack.CachedGameObject.SetActive(true);
				
				_shoot = false;
				_warping = true;
				
			});
		
		_warpTimer.Start();
		
		_shootTimer = new Timer(SHOOT_INTERVAL,
			delegate
			{
				if(_cw)
				{
					_angleOffset += ANGLE_OFFSET_STEP;
				}
				else
				{
					_angleOffset -= ANGLE_OFFSET_STEP;
					
				}
				
				
				// Wraps the offset into 0–360, e.g. 354 + 6.5 = 360.5 becomes 0.5.
				if(_angleOffset >= 360f)
				{
					_angleOffset -= 360f;
				}
				if(_angleOffset < 0f)
				{
					_angleOffset += 360f;
				}
				
				for(int i = 0; i < BULLET_COUNT; i ++)
				{
					Vector2 direction;
					
					
					// Integer division keeps the three arms at 0, 120 and 240 degrees plus the
					// offset, and each bullet starts 40 units out along its arm.
					_angle = i * 360 /BULLET_COUNT + _angleOffset;
					
					direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad)); 
					
					EnemyBullet.Spawn("BossBulletBasic", 48, direction, _angle, _bossSprite.Position + LAUNCH_OFFSET + direction * 40, BULLET_SPEED);
					
					
				}
				
			});
		
		_shootTimer.Start();
	}
	
	protected override void OnStartArrivalOnce()
	{
		
		_crack = (_ownerBoss as Boss41).Crack;
		_crack.Scale *= WAIT_INTERVAL;
		_crack.Depth = -305f;
		_crack.CachedGameObject.SetActive(false);
		
		// Resets the crack on wave change and unsubscribes on its first call.
		Boss.OnWaveChange += ResetCrack;
	}
	
	private void ResetCrack()
	{
		(_ownerBoss as Boss41).Crack.Sprite.spriteId = 0;
		(_ownerBoss as Boss41).Crack.CachedGameObject.SetActive(false);
		Boss.OnWaveChange -= ResetCrack;
	}
	
	public override void Initialize()
	{
		base.Initialize();
		_cw = true;
		_shoot = false;
		_warping = false;
		
		if(_crack != null)
		{
			_crack.CachedGameObject.SetActive(false);
		}
		
		_animateForward = true;
		
		_firstTime = true;
		_vanishing = true;
		
		_warpCount = 0;
	}
	
	protected override void UpdatePattern (float deltaTime)
	{
		if(_shoot)
		{
			_shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
		
		if(_warping)
		{
			Cracking(deltaTime);
		}
		else
		{
			_warpTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
	}
	
	
	private void Cracking(float deltaTime)
	{
		if(_animateForward)
		{
			// Steps the crack frame every 0.05 s up to frame 5, then swaps the boss's visibility
			// and position at the widest frame.
			if(_crack.Sprite.spriteId < 5)
			{
				_animationFrameTimeRemaining -= deltaTime;
				if(_animationFrameTimeRemaining <= 0f)
				{
					_animationFrameTimeRemaining = 0.05f;
					_crack.Sprite.spriteId ++;
				}
			}
			else
			{
				if(_vanishing)
				{
					_bossSprite.Visible = false;
					// Moves the hidden boss well off the field while it is invisible.
					_bossSprite.Position = new Vector2(-500, -500);
				}
				else
				{
					_bossSprite.Visible = true;
					_bossSprite.Position = _targetWarp;
				}
				_crack.Sprite.spriteId = 5;
				_animateForward = false;
			}
			
		}
		else
		{
			if(_crack.Sprite.spriteId > 0)
			{
				_animationFrameTimeRemaining -= deltaTime;
				if(_animationFrameTimeRemaining <= 0f)
				{
					_animationFrameTimeRemaining = 0.05f;
					_crack.Sprite.spriteId --;
				}
			}
			else
			{
				_crack.Sprite.spriteId = 0;
				_crack.CachedGameObject.SetActive(false);
				_animateForward = true;
				
				// After reappearing, the boss shoots and waits WAIT_INTERVAL (1.5 s) before the
				// next vanish. After vanishing, it waits WARP_INTERVAL (0.5 s) before reappearing.
				_shoot = !_vanishing;
				
				if(_vanishing)
				{
					_warpTimer.TimeInterval = WARP_INTERVAL;
				}
				else
				{
					_warpTimer.TimeInterval = WAIT_INTERVAL;
					
					_warpCount ++;
					// Only reappearances are counted, so the fifth landing moves the wave on.
					if(_warpCount == WARP_COUNT)
					{
						_ownerWave.NextPattern();
					}
				}
				
				_vanishing = !_vanishing;
				
				_warping = false;
				_ownerBoss.Immune = false;
			}
		}
	}
	
	
	
}
