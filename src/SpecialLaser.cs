/*
 * Runs a timed beam special: Activate places the beam ahead of the player, makes the player immune
 * and then waits for two callbacks, first the avatar display finishing (BeginAnimation) and then
 * the character animation finishing (BeginActivation). After that, Update runs _laserState every
 * frame. Its first stage, ShowEffect, runs _effectState through GrowCircle, GrowOrb and ShrinkOrb.
 * ShrinkOrb then moves _laserState on to ActivateLaser, LaserActive and DeactivateLaser, which
 * widen the beam, hold it for three seconds and narrow it, switching the collider on and off
 * through Damager so collide can hit enemies and bosses. The last stage hides the object and
 * resets the shield, the animation and the special and immunity flags.
 */
using UnityEngine;

public class SpecialLaser : MonoBehaviour {
	private const float NALA_ANIMATION_FPS = 		0.1f;
	private int[] NALA_ANIMATION_FRAMES =	new int[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9};
	private int[] NALA_LOOP_ANIMATION_FRAMES=new int[] {10, 11, 12, 13};
	
	private const float MAX_LENGTH =				1;
	private const float MAX_THICK =					0.65f;
	private const float MIN_THICK =					0.01f;
	private const float LASER_THICKING_SPEED =		3;
	private const float LOOP_OFFSET = 				0.015f;
	private const float LOOP_WAVE_SPEED =			100;
	private const float LASER_ACTIVE_TIME =			3;
	
	private const float DAMAGER_RATE =				0.025f;
	private const int DAMAGE =						150;
	
	public static SpecialLaser Instance = null;
	
	private Transform _transform;
	private Vector2 LAUNCH_OFFSET = 				new Vector2(100, 0);
	
	private GameObject _go;
	public SpriteControllerTK2D Laser;
	public SpriteControllerTK2D CircleFront, CircleBack, Orb;
	public SpriteControllerTK2D[] Electrics;
	private AFCollider _colliderz;
	
	private StateMachine _laserState, _effectState;
	private float _active_loop_wave = 0;
	private bool _loopForward = true;
	
	private float _laserLoopTimeRemaining;
	private float _damagerTimeRemaining;

    /// <summary>
    /// The object starts hidden, and Activate is the path that shows it again; collide is hooked to
    /// the beam collider's enter event.
    /// </summary>
    void Awake() {
		Instance = this;
		_go = this.gameObject;
		_transform = this.transform;
		_colliderz = Laser.GetComponent<AFCollider>();
		_colliderz.Owner = this;
		_colliderz.onEnter = collide;
		_go.SetActive(false);
		TimeManager.RegisterPausedComponent(this);
    }

    public static void Activate() {
		// A second activation is ignored while the beam object is already active, and nothing
		// happens once the player's Live count is below zero.
		if (Instance._go.activeInHierarchy) return;
		if (Player.Live < 0) return;
		
		GameManager.ActivateSpecial();
		Instance._go.SetActive(true);
		Instance.InitializeActivation();
	}
	
	private void InitializeActivation() {
		AvatarSpecial.Activate();
		AvatarSpecial.OnShowAvatarFinish = BeginAnimation;
		RGSoundManager.PlaySFXOneShot("SpecialsAttack/SpecialAttackKujang");
		GameManager.IsSpecialActive = true;
		Player.Immune = true;
		
		_colliderz.Coll.enabled = false;
		Laser.Scale = Vector2.one * MIN_THICK;
		Laser.Alpha = 0;
		
		Vector2 p = Player.Position + LAUNCH_OFFSET;
		_transform.position = new Vector3(p.x, p.y, 0);
		
		for (int i = 0; i < Electrics.Length; i++) {
			Electrics[i].Alpha = 0;
		}
		
		CircleBack.Alpha = 0;
		CircleBack.Scale = Vector2.one * 5;
		CircleFront.Alpha = 0;
		CircleFront.Scale = Vector2.one * 5;
		
		Orb.Alpha = 0;
		Orb.Scale = Vector2.one * MIN_THICK;
		
		_active_loop_wave = 0;
		_laserLoopTimeRemaining = LASER_ACTIVE_TIME;
		_damagerTimeRemaining = DAMAGER_RATE;
		// Both states are cleared so that Update idles until the avatar and animation callbacks
		// set them.
		_laserState = null;
		_effectState = null;
	}
	
	void Update () {
		if (_laserState != null) _laserState(Time.deltaTime);
	}
	
	private void BeginAnimation() {
		Shield.Activate();
		SpecialAnimation.AnimateSpecial(NALA_ANIMATION_FRAMES, NALA_LOOP_ANIMATION_FRAMES, NALA_ANIMATION_FPS);
		SpecialAnimation.OnAnimationSpecialFinish = BeginActivation;
	}
	
	private void BeginActivation() {
		_effectState = GrowCircle;
		_laserState = ShowEffect;
	}
	
	private void ShowEffect(float deltaTime) {
		if (_effectState != null) _effectState(deltaTime);
	}
	
	private void GrowCircle(float deltaTime) {
		// The front ring shrinks at 12 per second and the back ring at 8 per second from scale 5.
		// They reach their floors of 1 and 1.5 after about 0.33 s and 0.44 s, and the next state
		// starts only when both have been clamped.
		if (CircleFront.Scale.x > 1) CircleFront.Scale -= Vector2.one* deltaTime*2* 4*1.5f;
		if (CircleBack.Scale.x > 1.5f) CircleBack.Scale -= Vector2.one* deltaTime*2* 4;
		
		if (CircleFront.Alpha < 1) CircleFront.Alpha += deltaTime*2;
		if (CircleBack.Alpha < 1) CircleBack.Alpha += deltaTime*2;
		
		if (CircleFront.Scale.x <= 1) CircleFront.Scale = Vector2.one;
		if (CircleBack.Scale.x <= 1.5f) CircleBack.Scale = Vector2.one*1.5f;
		
		if (CircleFront.Scale.x <= 1) if (CircleBack.Scale.x <= 1.5f) _effectState = GrowOrb;
	}
	
	private void GrowOrb(float deltaTime) {
		// The orb grows from 0.01 at 1.5 per second, so it passes 1.5 after about one second;
		// ShrinkOrb then collapses it at 6 per second in about 0.25 s.
		Orb.Scale += Vector2.one* 1.5f * deltaTime;
		if (Orb.Alpha < 1) Orb.Alpha += deltaTime*2;
		if (Orb.Scale.x > 1.5f) _effectState = ShrinkOrb;
	}
	
	private void ShrinkOrb(float deltaTime) {
		Orb.Scale -= Vector2.one*1.5f* deltaTime*4;
		if (Orb.Scale.x < MIN_THICK) {
			ScreenFlash.Flash();
			_laserState = ActivateLaser;
			_colliderz.Coll.enabled = true;
		}
	}
		
	private void ActivateLaser(float deltaTime) {
		if (CircleBack.Alpha > 0) {
			CircleBack.Alpha -= deltaTime;
			CircleBack.Scale += Vector2.one *0.75f* deltaTime*2;
		}
		
		if (CircleFront.Scale.x < 1.5f) CircleFront.Scale += Vector2.one* deltaTime;
		
		Damager(deltaTime);
		
		// Height grows at 1.95 per second (0.65 × 3), reaching MAX_THICK from 0.01 in about 0.33
		// s, while width grows at 3 per second to roughly 1 in the same time.
		Laser.Scale += new Vector2(1, MAX_THICK)* LASER_THICKING_SPEED * deltaTime;
		if (Laser.Alpha < 1) Laser.Alpha += deltaTime * LASER_THICKING_SPEED * 2;
		if (Laser.Scale.y >= MAX_THICK) _laserState = LaserActive;
	}
	
	private void LaserActive(float deltaTime) {
		if (CircleBack.Alpha > 0) {
			CircleBack.Alpha -= deltaTime;
			CircleBack.Scale += Vector2.one *0.75f* deltaTime*2;
		}
		
		if (CircleFront.Scale.x < 1.5f) CircleFront.Scale += Vector2.one* deltaTime;
	
		for (int i = 0; i < Electrics.Length; i++) {
			if (Electrics[i].Alpha < 1) Electrics[i].Alpha += deltaTime*2;
		}
			
		// The wave swings between -1 and 1 at 100 per second and reverses every 0.02 s, so the
		// beam height flickers between 0.635 and 0.665.
		if (_loopForward) _active_loop_wave += deltaTime*LOOP_WAVE_SPEED;
		else _active_loop_wave -= deltaTime*LOOP_WAVE_SPEED;
		if (_active_loop_wave <= -1 || _active_loop_wave >= 1) {
			_active_loop_wave = Mathf.Clamp(_active_loop_wave, -1, 1);
			_loopForward = !_loopForward;
		}
		Laser.Scale = new Vector2(Laser.Scale.x, MAX_THICK + LOOP_OFFSET * _active_loop_wave);
		
		Damager(deltaTime);
		
		_laserLoopTimeRemaining -= deltaTime;
		if (_laserLoopTimeRemaining <= 0) _laserState = DeactivateLaser;
	}
	
	private void DeactivateLaser(float deltaTime) {
		for (int i = 0; i < Electrics.Length; i++) Electrics[i].Alpha -= deltaTime*LASER_THICKING_SPEED*2;
		
		if (CircleFront.Alpha > 0) CircleFront.Alpha-= deltaTime* LASER_THICKING_SPEED;
		
		Damager(deltaTime);
		
		// Height drops at 1.95 per second, taking about 0.33 s to fall from 0.65 to MIN_THICK,
		// which ends the special.
		Laser.Scale -= new Vector2(0, MAX_THICK* LASER_THICKING_SPEED* deltaTime);
		if (Laser.Alpha > 0) Laser.Alpha -= deltaTime* LASER_THICKING_SPEED;
		if (Laser.Scale.y <= MIN_THICK) {
			_go.SetActive(false);
			_colliderz.Coll.enabled = false;
			SpecialAnimation.StopAnimationSpecial(NALA_ANIMATION_FRAMES);
			Shield.Deactivate();
			GameManager.IsSpecialActive = false;
			Player.Immune = false;
		}
	}
	
	/// <summary>
	/// Flips the collider every 0.025 s, so it alternates on and off for as long as a stage keeps
	/// calling this.
	/// </summary>
	private void Damager(float deltaTime) {
		_damagerTimeRemaining -= deltaTime;
		if (_damagerTimeRemaining <= 0) {
			_colliderz.Coll.enabled = !_colliderz.Coll.enabled;
			_damagerTimeRemaining = DAMAGER_RATE;
		}
	}
	
	public void collide(MonoBehaviour owner, MonoBehaviour collisionObject) {
		// Only objects tagged Enemy or Boss take 150 damage per call.
		if (collisionObject.tag == "Enemy" || collisionObject.tag == "Boss") {
			Enemy enemy = collisionObject as Enemy;
			enemy.Damaged(DAMAGE);
		}
	}
}
