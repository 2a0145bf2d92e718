/*
 * Runs a lock-on dash special. While GameManager.OnBarrier is set, MeleeLockGuide reports each
 * overlapping frame to SpecialMelee.TargetCollide. That call records a new enemy in _lockedEnemy
 * together with a pooled MeleeLockCircle, or asks an existing circle for one more lock, up to
 * MAX_MELEE_COUNT locks in total. Activate, given at least one lock, plays the avatar and the
 * character animation. The state delegates then dash the player to each locked enemy in lock order
 * through NextTarget, strike once or stay and slash until the circle's LockingHitCount reaches
 * zero, dash back to the start and shut down. Each circle follows its enemy and fades back to the
 * pool once its count is zero, the enemy is gone or the barrier ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MeleeLockCircle : MonoBehaviour {
	/// <summary>
	/// Pause after a circle settles before LockTarget may accept another lock.
	/// </summary>
	private const float NEXT_LOCKING_DELAY =		0.05f;
	
	private RGPooledObject m_pooler;
	
	protected GameObject _go;
	private Vector2 START_SIZE = 					new Vector2(600, 600);
	private Vector2 DEFAULT_SIZE = 					new Vector2(250, 250);
	
	private UnitySpriteController m_sprite;
	
	public tk2dTextMesh _lockNumberText;
	private Enemy _lockedEnemy;
	
	private bool _isTargetLocked;
	private bool _isBouncingToRelock;
	/// <summary>
	/// Number of hits planned for the locked enemy; every spawn starts at one.
	/// </summary>
	private int _lockingHitCount = 1;
	private float _nextLockingTimeRemaining;
	private bool _readyToLock;
	private Renderer m_lockCountRenderer;
	
	public Enemy LockedEnemy {
		get { return _lockedEnemy; }
		set { _lockedEnemy = value; }
	}
	
	public int LockingHitCount {
		get { return _lockingHitCount; }
		// SpecialMelee lowers this after each strike; at zero the number turns transparent and
		// Update fades the whole circle out.
		set { 
			_lockingHitCount = value;
			_lockNumberText.text = _lockingHitCount.ToString();
			if (_lockingHitCount == 0) _lockNumberText.color = new Color(_lockNumberText.color.r, _lockNumberText.color.g, _lockNumberText.color.b, 0);
		}
	}

	void Awake() {
		m_pooler = RGPoolManager.RegisterPoolObject(this);
		// The pool calls OnCreateObject on each spawn, so every reuse is reset through Initialize.
		m_pooler.OnSpawnObject = OnCreateObject;
		_go = this.gameObject;
		m_sprite = GetComponent<UnitySpriteController>();
		m_lockCountRenderer = _lockNumberText.renderer;

		TimeManager.RegisterPausedComponent(this);
	}
	
	void OnCreateObject() {
		RGSoundManager.PlaySFX("MagicCircle1");
		Initialize();
	}
	
	void Initialize() {
		m_sprite.Scale = START_SIZE;
		m_sprite.Alpha = 1;
		_isTargetLocked = false;
		_isBouncingToRelock = false;
		_readyToLock = false;
		_lockingHitCount = 1;
		_lockNumberText.text = _lockingHitCount.ToString();
		_lockNumberText.color = new Color(_lockNumberText.color.r, _lockNumberText.color.g, _lockNumberText.color.b, 1);
		// The count text stays hidden until LockTarget raises the count to two.
		m_lockCountRenderer.enabled = false;
		_nextLockingTimeRemaining = NEXT_LOCKING_DELAY;
	}
	
	void Update () {
		float deltaTime = Time.deltaTime;
		
		// The circle fades at 2 per second, about 0.5 s from full, then returns itself to the
		// pool. The count text fades with it only while hits remain, because at zero it is already
		// transparent.
		if (!GameManager.OnBarrier || _lockingHitCount == 0 || _lockedEnemy == null || !_lockedEnemy.GO.activeInHierarchy || _lockedEnemy.Health <= 0) {
			if (m_sprite.Alpha > 0) {
				m_sprite.Alpha -= deltaTime*2;
				if (_lockingHitCount > 0)
					_lockNumberText.color = new Color(_lockNumberText.color.r, _lockNumberText.color.g, _lockNumberText.color.b, m_sprite.Alpha);
			}
			if (m_sprite.Alpha <= 0) RGPoolManager.Unspawn(m_pooler);
			return;
		}
		
		// follow the enemy
		if (_lockingHitCount > 0) m_sprite.Position = _lockedEnemy.Position;
		
		if (!_isTargetLocked) {
			// First lock: the circle shrinks from 600 at 1500 per second and reaches 250 in about
			// 0.23 s.
			if (_lockingHitCount <= 1) { // shrink until targeted
				m_sprite.Scale -= Vector2.one * deltaTime*1500;
				if (m_sprite.Scale.y <= DEFAULT_SIZE.y) {
					m_sprite.Scale = new Vector2(DEFAULT_SIZE.y, DEFAULT_SIZE.y);
					_isTargetLocked = true;
				}
			} else {
				// Relock: the circle swells at 750 per second to 300, then shrinks back to 250,
				// about 0.07 s each way, before settling as locked again.
				if (!_isBouncingToRelock) {
					m_sprite.Scale += Vector2.one * deltaTime*750;
					if (m_sprite.Scale.y >= DEFAULT_SIZE.y + 50) _isBouncingToRelock = true;
				} else {
					m_sprite.Scale -= Vector2.one * deltaTime*750;
					if (m_sprite.Scale.y <= DEFAULT_SIZE.y) {
						m_sprite.Scale = new Vector2(DEFAULT_SIZE.y, DEFAULT_SIZE.y);
						_isBouncingToRelock = false;
						_isTargetLocked = true;
					}
				}
			}
		} else {
			// Only a settled circle counts down NEXT_LOCKING_DELAY, so at most one relock is
			// accepted per bounce plus 0.05 s.
			if (!_readyToLock) {
				_nextLockingTimeRemaining -= deltaTime;
				if (_nextLockingTimeRemaining <= 0) {
					_readyToLock = true;
					_nextLockingTimeRemaining = NEXT_LOCKING_DELAY;
				}
			}
		}
	}
	
	public bool LockTarget() {
		// A lock is accepted only if the enemy needs more hits than planned. With health 4000 and
		// DAMAGE 1500, Ceil(2.67) is 3, so locks are accepted at counts 1 and 2 but refused at 3.
		// Clearing _isTargetLocked starts the relock bounce.
		if (_readyToLock && Mathf.Ceil(_lockedEnemy.GetHealth()/(float)SpecialMelee.DAMAGE) > _lockingHitCount) {
			RGSoundManager.PlaySFX("MagicCircle1");
			_readyToLock = false;
			_isTargetLocked = false;
			_lockingHitCount++;
			_lockNumberText.text = _lockingHitCount.ToString();
			if (_lockingHitCount >= 2) m_lockCountRenderer.enabled = true;
			return true;
		}
		return false;
	}
}

public class MeleeLockGuide : MonoBehaviour {
	private AFCollider _colliderz;
	public bool Colliderz {	// allow for other to turn this collider on and off
		get {return _colliderz.Coll.enabled;}
		set {_colliderz.Coll.enabled = value;}
	}
	
	void Awake() {
		_colliderz = this.GetComponent<AFCollider>();
		_colliderz.Owner = this;
		// onStay calls TargetCollide on every frame of overlap; repeated reports for one enemy are
		// limited by that enemy's circle through LockTarget.
		_colliderz.onStay = SpecialMelee.TargetCollide;
	}
}

public class SpecialMelee : MonoBehaviour {
	public static SpecialMelee Instance = null;
	
	private const float NALA_ANIMATION_FPS = 		0.1f;
	private int[] NALA_ANIMATION_FRAMES =	new int[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11};
	
	private const float SLASHING_ANIMATION_FPS =	0.035f;
	private int[] SLASHING_ANIMATION_FRAMES=	new int[] {12, 13, 14, 15, 16, 17, 18, 19, 20, 21};
	
	private const float STYLE_WAIT_TIME =			0.75f;
	private Vector2 ATTACKING_OFFSET = 				new Vector2(111, 0);
	
	private const float DASH_OFFSET =				100;
	private const float DASH_SPEED =				2000;
	/// <summary>
	/// At 2000 units per second, the dash snaps onto its target once it is within 75 units.
	/// </summary>
	private const float DASH_DAMAGING_DISTANCE =	75;
	public const int DAMAGE =						1500;
	public const int MAX_MELEE_COUNT =				8;
	
	private GameObject _go;
	public SpriteControllerTK2D Dash;
	private AFCollider _bulletSweeperColliderz;
	public SpriteControllerTK2D Splash, Circle;
	public TrailRenderer Trail;
	
	private Rect _hitArea;
	
	private StateMachine _meleeState, _effectState;
	
	/// <summary>
	/// The dictionary finds each enemy's circle, while the list keeps lock order, which sets the
	/// dash order walked by _currentTargetIndex.
	/// </summary>
	private Dictionary<Enemy, MeleeLockCircle> _lockedEnemyCircles;
	private List<Enemy> _lockedEnemy;
	private int _totalLockCount;
	private int _currentTargetIndex;
	private Vector2 _startPosition;
	private bool _newTarget;
	
	private int _slashFrameIndex;
	private float _slashAnimationFrameTimeRemaining;
	
	private float _finishingMoveWaitTimeRemaining;
	
	private Enemy _currentEnemy;
	private MeleeLockCircle _currentLockCircle;
	
	void Awake() {
		Instance = this;
		_lockedEnemyCircles = new Dictionary<Enemy, MeleeLockCircle>();
		_lockedEnemy = new List<Enemy>();
		_go = this.gameObject;
		_bulletSweeperColliderz = Dash.GetComponentInChildren<AFCollider>();
		_bulletSweeperColliderz.Owner = this;
		_go.SetActive(false);
		TimeManager.RegisterPausedComponent(this);
	}
	
	void Start () {
		// DashActive skips any target whose attack point falls outside this 960 by 640 area from
		// the origin.
		_hitArea = new Rect(0, 0, 960, 640);
		Splash.SpriteAnimator.AnimationCompleted=HideSplash;
	}

	private void Initialize() {
		RGSoundManager.PlaySFXOneShot("SpecialsAttack/Special Attack-Claw");
		AvatarSpecial.Activate();
		AvatarSpecial.OnShowAvatarFinish = BeginAnimation;
		GameManager.IsSpecialActive = true;
		Player.Immune = true;
		_bulletSweeperColliderz.Coll.enabled = false;
		
		_startPosition = Player.Position;
		Dash.Alpha = 0;
		Dash.Rotation = 0;
		Dash.Position = Player.Position - DASH_OFFSET*Vector2.right;
		Splash.Alpha = 0;
		Circle.Alpha = 0;
		Circle.Scale = Vector2.zero*0.01f;
		Circle.Position = Player.Position + DASH_OFFSET*Vector2.right;
		_currentTargetIndex = 0;
		_currentEnemy = null;
		_currentLockCircle = null;
		_newTarget = true;
		_slashFrameIndex = 0;
		_slashAnimationFrameTimeRemaining = SLASHING_ANIMATION_FPS;
		_finishingMoveWaitTimeRemaining = STYLE_WAIT_TIME;
		_meleeState = null;
		_effectState = null;
		
		Trail.enabled = false;
	}
	
	/// <summary>
	/// Run when the dash returns, so the next barrier starts counting locks from zero.
	/// </summary>
	public static void ClearLockedEnemies() {
		Instance._totalLockCount = 0;
		Instance._lockedEnemyCircles.Clear();
		Instance._lockedEnemy.Clear();
	}
	
	/// <summary>
	/// Both delegates run each frame independently, so the circle effect animates alongside the
	/// dash states.
	/// </summary>
	void Update () {
		float deltaTime = Time.deltaTime;
		if (_meleeState != null) _meleeState(deltaTime);
		if (_effectState != null) _effectState(deltaTime);
	}
	
	private void HideSplash(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		Splash.Alpha = 0;
	}
	
	private void BeginAnimation() {
		SpecialAnimation.AnimateSpecial(NALA_ANIMATION_FRAMES, null, NALA_ANIMATION_FPS);
		SpecialAnimation.OnAnimationSpecialFinish = BeginActivation;
		// The circle starts appearing during the character animation, before any dash.
		_effectState = CircleInFX;
	}
	
	private void CircleInFX(float deltaTime) {
		if (Circle.Alpha < 1) Circle.Alpha += deltaTime*1.5f;
		// Alpha and scale grow at 1.5 per second, so the circle is full after about 0.67 s.
		if (Circle.Scale.y < 1)	Circle.Scale += deltaTime*Vector2.one*1.5f;
	}
	
	private void BeginActivation() {
		_meleeState = ShowEffect;
	}
	
	private void ShowEffect(float deltaTime) {
		_meleeState = ActivateDash;
	}
	
	private void CircleOutFX(float deltaTime) {
		// The circle fades at 2 per second while growing at 4 per second, and removes itself once
		// it is transparent.
		if (Circle.Alpha > 0) Circle.Alpha -= deltaTime*2;
		else _effectState = null;
		Circle.Scale += deltaTime*Vector2.one*4;
	}
	
	private void ActivateDash(float deltaTime) {
		// The dash fades in at 4 per second, taking about 0.25 s; then the first target is chosen
		// and the bullet sweeper collider turns on.
		if (Dash.Alpha < 1) Dash.Alpha += deltaTime*4;
		if (Dash.Alpha >= 1) {
			Dash.Alpha = 1;
			Splash.Alpha = 1;
			Trail.enabled = true;
			_effectState = CircleOutFX;
			ScreenFlash.Flash();
			
			Splash.Position = Player.Position;
			Splash.SpriteAnimator.Play();
			NextTarget();
			_bulletSweeperColliderz.Coll.enabled = true;
			_meleeState = DashActive;
		}
	}
	
	private void DashActive(float deltaTime) {
		// When _newTarget is true the player is travelling to the current enemy; when false, the
		// player is standing at it and slashing.
		if (_newTarget) {
			Trail.enabled = true;
			Vector2 enemyPosition = Vector2.zero;
			if (_currentEnemy != null) enemyPosition = _currentEnemy.Position - ATTACKING_OFFSET;
			// Dead, missing, inactive or out-of-area targets are dropped without a strike, and the
			// zero enemyPosition used when there is no enemy never reaches the movement code.
			if (_currentEnemy == null || _currentEnemy.GetHealth() <= 0 
				|| !_currentEnemy.GO.activeInHierarchy || !(_hitArea.Contains(enemyPosition)) || _currentEnemy.IsDead) {
				NextTarget();
				_bulletSweeperColliderz.Coll.enabled = true;
				return;
			}
			
			if (Dash.Alpha < 1) Dash.Alpha += deltaTime*8;
			Vector2 targetDirection = (enemyPosition - Player.Position);
			targetDirection.Normalize();
			// Atan2 gives the travel angle in degrees, so the dash sprite points along the path,
			// trailing 100 units behind the player.
			Dash.Rotation = Mathf.Atan2(targetDirection.y, targetDirection.x)*Mathf.Rad2Deg;
			Player.Position += targetDirection*DASH_SPEED*deltaTime;
			Dash.Position = Player.Position - DASH_OFFSET*targetDirection;
			// Example: a target 500 units away is reached in about 0.21 s, when the distance drops
			// under 75.
			if (Vector2.Distance(enemyPosition, Player.Position) < DASH_DAMAGING_DISTANCE) {
				Player.Position = enemyPosition;
				Dash.Position = Player.Position - DASH_OFFSET*targetDirection;

				// A one-hit circle gets a single strike on arrival and the dash moves on. More
				// hits stop the player here with the sweeper collider off, so SlashAnimation can
				// strike.
				if (_currentLockCircle.LockingHitCount == 1) {
					((ScratchFX)RGPoolManager.Spawn("BombScratch")).Initialize(_currentEnemy.Position, UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(1.5f, 2.5f));
					if (UnityEngine.Random.Range(0, 2) == 0)
						RGSoundManager.PlaySFX("Slash");
					else
						RGSoundManager.PlaySFX("Slash2");
					_currentEnemy.Damaged(DAMAGE);
					_currentLockCircle.LockingHitCount--;
					NextTarget();
					_bulletSweeperColliderz.Coll.enabled = true;
				} else {
					_newTarget = false;
					_bulletSweeperColliderz.Coll.enabled = false;
				}
			}
		} else {
			Trail.enabled = false;
			if (Dash.Alpha > 0) Dash.Alpha -= deltaTime*8;
			else SlashAnimation(deltaTime);
		}
	}
	
	private void SlashAnimation(float deltaTime) {
		// Steps through the 10 slash frames every 0.035 s. Positions 2 and 7 strike, and positions
		// 4 and 9 check whether to leave. Example: a count of 3 strikes at 2, 7 and 2 of the next
		// loop, then leaves at 4.
		_slashAnimationFrameTimeRemaining -= deltaTime;
		if (_slashAnimationFrameTimeRemaining <= 0) {
			
			if (_slashFrameIndex%5 == 2) {
				if (_currentEnemy != null && _currentEnemy.GetHealth() > 0 && _currentLockCircle.LockingHitCount > 0 && _currentEnemy.GO.activeInHierarchy) {
					((ScratchFX)RGPoolManager.Spawn("BombScratch")).Initialize(_currentEnemy.Position, UnityEngine.Random.Range(60, 120), UnityEngine.Random.Range(1.5f, 2.5f));
					if (UnityEngine.Random.Range(0, 2) == 0)
						RGSoundManager.PlaySFX("Slash");
					else
						RGSoundManager.PlaySFX("Slash2");
					_currentEnemy.Damaged(DAMAGE);
					_currentLockCircle.LockingHitCount--;
				}
			} else if (_slashFrameIndex%5 == 4) {
				if (_currentEnemy == null || _currentEnemy.GetHealth() <= 0 || _currentLockCircle.LockingHitCount <= 0 || !_currentEnemy.GO.activeInHierarchy) {
					NextTarget();
					_bulletSweeperColliderz.Coll.enabled = true;
					_slashFrameIndex = 0;
					Player.SetFrame(SLASHING_ANIMATION_FRAMES[_slashFrameIndex]);
					return;
				}
			}
			
			_slashFrameIndex++;
			_slashFrameIndex %= SLASHING_ANIMATION_FRAMES.Length;
			Player.SetFrame(SLASHING_ANIMATION_FRAMES[_slashFrameIndex]);
			_slashAnimationFrameTimeRemaining = SLASHING_ANIMATION_FPS;
		}
	}
	
	private void DashBack(float deltaTime) {
		if (Dash.Alpha < 1) Dash.Alpha += deltaTime*8;
		// Same motion as DashActive, aimed at the start position; on arrival the locks are cleared
		// and shutdown begins.
		Vector2 targetDirection = (_startPosition - Player.Position);
		targetDirection.Normalize();
		Dash.Rotation = Mathf.Atan2(targetDirection.y, targetDirection.x)*Mathf.Rad2Deg;
		Player.Position += targetDirection*DASH_SPEED*deltaTime;
		Dash.Position = Player.Position - DASH_OFFSET*targetDirection;
		if (Vector2.Distance(_startPosition, Player.Position) < DASH_DAMAGING_DISTANCE) {
			Player.Position = _startPosition;
			Dash.Position = Player.Position - DASH_OFFSET*targetDirection;
			
			ClearLockedEnemies();
			
			_meleeState = DeactivateDash;
		}
	}
	
	private void DeactivateDash(float deltaTime) {
		// The dash fades at 2 per second, then STYLE_WAIT_TIME of 0.75 s passes before the special
		// is hidden and immunity is cleared.
		if (Dash.Alpha > 0) Dash.Alpha -= deltaTime*2;
		if (Dash.Alpha <= 0) {
			_finishingMoveWaitTimeRemaining -= deltaTime;
			if (_finishingMoveWaitTimeRemaining <= 0) {
				Trail.enabled = false;
				_go.SetActive(false);
				_bulletSweeperColliderz.Coll.enabled = false;
				GameManager.IsSpecialActive = false;
				Player.Immune = false;
				SpecialAnimation.StopAnimationSpecial(NALA_ANIMATION_FRAMES);
			}
		}
	}
	
	private void NextTarget() {
		// Takes the next locked enemy in order. Null or zero-health entries are skipped by
		// recursion, and entries below zero are left for DashActive's check. Past the end of the
		// list, the player dashes back.
		if (_currentTargetIndex < _lockedEnemy.Count) {
			_newTarget = true;
			_currentEnemy = _lockedEnemy[_currentTargetIndex];
			if (_currentEnemy != null && _currentEnemy.GetHealth() > 0) {
				_currentLockCircle = _lockedEnemyCircles[_currentEnemy];
			}
			_currentTargetIndex++;
			if (_currentEnemy == null || _currentEnemy.GetHealth() == 0) {
				NextTarget();
			}
		} else {
			_meleeState = DashBack;
		}
	}
	
	public static void TargetCollide(MonoBehaviour owner, MonoBehaviour collisionObject) {
		// Static so MeleeLockGuide can hook it as a collider callback; it forwards to the single
		// Instance.
		Instance.targetCollide(owner, collisionObject);
	}
	
	private void targetCollide(MonoBehaviour owner, MonoBehaviour collisionObject) {
		if (collisionObject.tag == "Enemy" || collisionObject.tag == "Boss") {
			// Locks are taken only during the barrier and below the cap, and invulnerable wave
			// minions and immune bosses are ignored.
			if (GameManager.OnBarrier && _totalLockCount < MAX_MELEE_COUNT) {
				Enemy e = collisionObject as Enemy;
				if (e is WaveMinion && !e.IsVulnerable) return;
				if (e is Boss && (e as Boss).Immune) return;
				// A first contact spawns a circle with one planned hit, and later contacts count
				// only when the circle accepts a relock.
				if (!_lockedEnemyCircles.ContainsKey(e)) {
					MeleeLockCircle lockCircle = RGPoolManager.Spawn("MeleeLockCircle") as MeleeLockCircle;
					lockCircle.LockedEnemy = e;
					_lockedEnemy.Add(e);
					_lockedEnemyCircles.Add(e, lockCircle);
					_totalLockCount++;
				} else {
					if (_lockedEnemyCircles[e].LockTarget())
						_totalLockCount++;
				}
			}
		}
	}

	public static void Activate() {
		if (Player.Live < 0) return;
		// Needs at least one lock; otherwise nothing starts.
		if (Instance._totalLockCount > 0) {
			GameManager.ActivateSpecial();
			Instance._go.SetActive(true);
			Instance.Initialize();
		}
	}
}
