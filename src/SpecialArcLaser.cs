using UnityEngine;

/// <summary>
/// Arc laser special: a beam like the straight laser's, fired from in front of the ship, that
/// sweeps through an arc from ARC_ANGLE above straight right to ARC_ANGLE below it (or upward,
/// as the gesture asked) while it is active, hitting what it passes. SpecialArcLaserInput starts
/// it during the barrier; it keeps the special contract: ActivateSpecial, avatar, animation,
/// shield, immunity, and both flags cleared at the end.
/// </summary>
public class SpecialArcLaser : MonoBehaviour
{
	#region Constants
	private const float NALA_ANIMATION_FPS =		0.1f;
	private int[] NALA_ANIMATION_FRAMES =			new int[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9};
	private int[] NALA_LOOP_ANIMATION_FRAMES =		new int[] {10, 11, 12, 13};

	private const float MAX_THICK =					0.65f;
	private const float MIN_THICK =					0.01f;
	private const float LASER_THICKING_SPEED =		3;
	private const float LASER_ACTIVE_TIME =			3;
	private const float ARC_ANGLE =					30;

	private const float DAMAGER_RATE =				0.025f;
	private const int DAMAGE =						120;

	private Vector2 LAUNCH_OFFSET =					new Vector2(100, 0);
	#endregion

	#region Members
	public static SpecialArcLaser Instance = null;

	public SpriteControllerTK2D Laser;
	public SpriteControllerTK2D CircleFront, CircleBack, Orb;
	public SpriteControllerTK2D[] Electrics;

	private GameObject _go;
	private Transform _transform;
	private AFCollider _colliderz;

	private StateMachine _laserState;

	private float _startAngle;
	private float _endAngle;
	private float _sweepTimeElapsed;
	private float _damagerTimeRemaining;
	#endregion

	#region Unity Function
	void Awake()
	{
		Instance = this;
		_go = gameObject;
		_transform = transform;

		_colliderz = Laser.GetComponent<AFCollider>();
		_colliderz.Owner = this;
		_colliderz.onEnter = collide;

		_go.SetActive(false);

		TimeManager.RegisterPausedComponent(this);
	}

	void Update()
	{
		if (_laserState != null)
		{
			_laserState(Time.deltaTime);
		}
	}
	#endregion

	#region Activation
	/// <summary>
	/// Starts the special unless it is already running or the player is dead; sweepDown sweeps
	/// from above to below, otherwise from below to above.
	/// </summary>
	public static void Activate(bool sweepDown)
	{
		if (Instance._go.activeInHierarchy) return;
		if (Player.Live < 0) return;

		GameManager.ActivateSpecial();
		Instance._go.SetActive(true);
		Instance.InitializeActivation(sweepDown);
	}

	private void InitializeActivation(bool sweepDown)
	{
		AvatarSpecial.Activate();
		AvatarSpecial.OnShowAvatarFinish = BeginAnimation;
		RGSoundManager.PlaySFXOneShot("SpecialsAttack/SpecialAttackKujang");

		GameManager.IsSpecialActive = true;
		Player.Immune = true;

		_startAngle = sweepDown ? ARC_ANGLE : -ARC_ANGLE;
		_endAngle = -_startAngle;

		_colliderz.Coll.enabled = false;
		Laser.Scale = Vector2.one * MIN_THICK;
		Laser.Alpha = 0;
		Laser.Rotation = _startAngle;

		Vector2 p = Player.Position + LAUNCH_OFFSET;
		_transform.position = new Vector3(p.x, p.y, 0);

		for (int i = 0; i < Electrics.Length; i++)
		{
			Electrics[i].Alpha = 0;
		}

		CircleBack.Alpha = 0;
		CircleBack.Scale = Vector2.one * 1.5f;
		CircleFront.Alpha = 0;
		CircleFront.Scale = Vector2.one;

		Orb.Alpha = 0;
		Orb.Scale = Vector2.one * MIN_THICK;

		_sweepTimeElapsed = 0;
		_damagerTimeRemaining = DAMAGER_RATE;
		_laserState = null;
	}

	private void BeginAnimation()
	{
		Shield.Activate();

		SpecialAnimation.AnimateSpecial(NALA_ANIMATION_FRAMES, NALA_LOOP_ANIMATION_FRAMES, NALA_ANIMATION_FPS);
		SpecialAnimation.OnAnimationSpecialFinish = BeginActivation;
	}

	private void BeginActivation()
	{
		_laserState = GrowOrb;
	}
	#endregion

	#region States
	private void GrowOrb(float deltaTime)
	{
		Orb.Scale += Vector2.one * 1.5f * deltaTime * 2;
		if (Orb.Alpha < 1) Orb.Alpha += deltaTime * 4;
		if (CircleFront.Alpha < 1) CircleFront.Alpha += deltaTime * 4;
		if (CircleBack.Alpha < 1) CircleBack.Alpha += deltaTime * 4;

		if (Orb.Scale.x > 1.0f)
		{
			ScreenFlash.Flash();
			_colliderz.Coll.enabled = true;
			_laserState = ActivateLaser;
		}
	}

	private void ActivateLaser(float deltaTime)
	{
		Damager(deltaTime);

		Laser.Scale += new Vector2(1, MAX_THICK) * LASER_THICKING_SPEED * deltaTime;
		if (Laser.Alpha < 1) Laser.Alpha += deltaTime * LASER_THICKING_SPEED * 2;

		if (Laser.Scale.y >= MAX_THICK)
		{
			_laserState = SweepLaser;
		}
	}

	/// <summary>
	/// Turns the beam from the start angle to the end angle over the active time.
	/// </summary>
	private void SweepLaser(float deltaTime)
	{
		for (int i = 0; i < Electrics.Length; i++)
		{
			if (Electrics[i].Alpha < 1) Electrics[i].Alpha += deltaTime * 2;
		}

		_sweepTimeElapsed += deltaTime;
		float t = Easing.EaseOut(_sweepTimeElapsed / LASER_ACTIVE_TIME, EasingType.Sine);
		Laser.Rotation = MathHelper.Lerp(_startAngle, _endAngle, t);

		Damager(deltaTime);

		if (_sweepTimeElapsed >= LASER_ACTIVE_TIME)
		{
			_laserState = DeactivateLaser;
		}
	}

	private void DeactivateLaser(float deltaTime)
	{
		for (int i = 0; i < Electrics.Length; i++)
		{
			Electrics[i].Alpha -= deltaTime * LASER_THICKING_SPEED * 2;
		}

		if (CircleFront.Alpha > 0) CircleFront.Alpha -= deltaTime * LASER_THICKING_SPEED;
		if (CircleBack.Alpha > 0) CircleBack.Alpha -= deltaTime * LASER_THICKING_SPEED;
		if (Orb.Alpha > 0) Orb.Alpha -= deltaTime * LASER_THICKING_SPEED;

		Damager(deltaTime);

		Laser.Scale -= new Vector2(0, MAX_THICK * LASER_THICKING_SPEED * deltaTime);
		if (Laser.Alpha > 0) Laser.Alpha -= deltaTime * LASER_THICKING_SPEED;

		if (Laser.Scale.y <= MIN_THICK)
		{
			_laserState = null;
			_go.SetActive(false);
			_colliderz.Coll.enabled = false;

			SpecialAnimation.StopAnimationSpecial(NALA_ANIMATION_FRAMES);
			Shield.Deactivate();

			GameManager.IsSpecialActive = false;
			Player.Immune = false;
		}
	}

	/// <summary>
	/// Switches the beam's collider on and off so enemies inside it are entered, and hit, again.
	/// </summary>
	private void Damager(float deltaTime)
	{
		_damagerTimeRemaining -= deltaTime;
		if (_damagerTimeRemaining <= 0)
		{
			_colliderz.Coll.enabled = !_colliderz.Coll.enabled;
			_damagerTimeRemaining = DAMAGER_RATE;
		}
	}
	#endregion

	public void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		if (collisionObject.tag == "Enemy" || collisionObject.tag == "Boss")
		{
			Enemy enemy = collisionObject as Enemy;
			enemy.Damaged(DAMAGE);
		}
	}
}
