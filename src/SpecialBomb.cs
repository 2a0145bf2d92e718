/*
 * Runs the bomb special: a bomb is summoned near the player, thrown to a target point and turned
 * into a timed damaging explosion. The static Activate stores target and size on the single
 * Instance and calls Initialize, which chains AvatarSpecial and SpecialAnimation callbacks into
 * BeginAnimation and then BeginActivation. From there Update calls whichever phase method is held
 * in _bombState each frame, and each phase swaps in the next: GrowCircle, SummonBombIN,
 * LaunchBomb, ShowEffect, BombGrow, BombActive, DeactivateBomb. Phases share _easePercentage as a
 * 0-to-1 timer and drive the SpecialBombExplosion child and the SpecialBombInput guide circle.
 */
using UnityEngine;

public class SpecialBomb : MonoBehaviour
{
	#region Constants

	private const float NALA_ANIMATION_FPS = 0.1f;
	private const float ACTIVE_DURATION = 3.0f;
	
	private const float PROJECTILE_SPEED = 500.0f;
	/// <summary>
	/// Length of the eased circle phases, so GrowCircle and SummonBombIN each take 0.5 s.
	/// </summary>
	private const float CIRCLE_GROW_DURATION = 0.5f;

	/// <summary>
	/// Frame lists handed to SpecialAnimation: the in and summon-loop pair plays while summoning,
	/// the throw pair once the bomb is summoned, and the out list at teardown.
	/// </summary>
	private int[] NALA_IN_ANIMATION_FRAMES = { 0, 1, 2, 3, 4 };
	private int[] NALA_SUMMON_LOOP_ANIMATION_FRAMES = { 4, 9, 10, 11 };
	private int[] NALA_THROW_ANIMATION_FRAMES = { 5, 6 };
	private int[] NALA_THROW_LOOP_ANIMATION_FRAMES = { 6, 12, 13, 14 };
	private int[] NALA_OUT_ANIMATION_FRAMES = { 0, 8, 7 };

	/// <summary>
	/// Added to Player.Position to place the bomb and every effect that is stacked on it.
	/// </summary>
	private Vector2 BOMB_SUMMON_POSITION_OFFSET = new Vector2(0.0f, 100.0f);

	#endregion

	#region Members

	private GameObject _go;
	/// <summary>
	/// Current phase, called by Update with the frame's deltaTime; while null no phase runs, as
	/// between Initialize and the end of the avatar and summon animations.
	/// </summary>
	private StateMachine _bombState;
	private SpecialBombExplosion _explosion;

	#endregion

	#region Inspector Members

	public UnitySpriteController BombProjectile;
	public SpriteControllerTK2D CircleUp;
	public SpriteControllerTK2D CircleDown;
	public SpriteControllerTK2D Diagonal1;
	public SpriteControllerTK2D Diagonal2;
	public SpriteControllerTK2D Explosion;

	#endregion

	#region Input Values
	
	private Vector2 _targetPosition;
	private Vector2 _explosionTargetSize;
	/// <summary>
	/// Counts down from ACTIVE_DURATION only in BombActive, so the explosion stays active 3 s after
	/// it finishes growing.
	/// </summary>
	private float _activeTimeRemaining;

	#endregion

	#region Values

	/// <summary>
	/// Reset to 0 by Initialize, at the end of GrowCircle and at the end of LaunchBomb, so
	/// SummonBombIN and ShowEffect each start their easing from 0.
	/// </summary>
	private float _easePercentage;

	#endregion

	#region Inputs

	private SpecialBombInput _input;
	private UnitySpriteController _circle;
	private RotateFX _circleRotateFX;

	#endregion

	#region Static Members

	public static SpecialBomb Instance = null;

	/// <summary>
	/// Called from SpecialBombInput.Start and needs Instance already set by Awake; it caches the
	/// guide circle and its RotateFX, which LaunchBomb and the later phases animate.
	/// </summary>
	public static void AssignInput(SpecialBombInput input)
	{
		Instance._input = input;
		Instance._circle = input.BombCircleGuide;
		Instance._circleRotateFX = input.BombCircleGuide.GetComponent<RotateFX>();
	}

	#endregion

	void Awake ()
	{
		// The instance reached by the static Activate and AssignInput; the object is then
		// deactivated and stays off until Activate switches it on.
		Instance = this;
		_go = gameObject;

		_explosion = GetComponentInChildren<SpecialBombExplosion>();

		_go.SetActive(false);

		TimeManager.RegisterPausedComponent(this);
	}

	void Start()
	{
		// Hooks the end of the explosion flash animation to ShowDiagonal, so the diagonal streaks
		// appear once the animation started in GrowCircle finishes.
		Explosion.SpriteAnimator.AnimationCompleted = ShowDiagonal;
	}

	/// <summary>
	/// Resets every piece for a new run; called only from Activate after target and size are
	/// stored. Clearing _bombState matters because DeactivateBomb turns the object off while still
	/// being the current phase.
	/// </summary>
	private void Initialize()
	{
		_input.OverrideCircleGuide = true;

		RGSoundManager.PlaySFXOneShot("SpecialsAttack/Special Attack-Spiral Bomb");

		// The run now waits: the avatar callback starts BeginAnimation, whose summon animation
		// callback then starts the phase loop.
		AvatarSpecial.Activate();
		AvatarSpecial.OnShowAvatarFinish = BeginAnimation;

		GameManager.IsSpecialActive = true;

		Player.Immune = true;

		// Input sizes are fractions; times 960 they become sprite scale, so size 0.5 gives a
		// target of 480.
		_explosion.InitializeBomb(_targetPosition, _explosionTargetSize * 960);

		BombProjectile.Visible = false;
		BombProjectile.Alpha   = 0.0f;

		CircleUp.Visible = false;
		CircleDown.Visible = false;
		Diagonal1.Visible = false;
		Diagonal2.Visible = false;
		Explosion.Visible = false;

		CircleUp.Alpha	 = 0.0f;
		CircleDown.Alpha = 0.0f;

		_activeTimeRemaining = ACTIVE_DURATION;

		_easePercentage = 0.0f;

		_bombState = null;
	}
	
	void Update ()
	{
		if (_bombState != null)
		{
			_bombState(Time.deltaTime);
		}
	}

	private void BeginAnimation()
	{
		Shield.Activate();

		BombProjectile.Position = Player.Position + BOMB_SUMMON_POSITION_OFFSET;

		CircleUp.Visible = true;
		CircleDown.Visible = true;

		CircleUp.Position = BombProjectile.Position;
		CircleDown.Position = BombProjectile.Position;

		Diagonal1.Position = BombProjectile.Position;
		Diagonal2.Position = BombProjectile.Position;

		Explosion.Position = BombProjectile.Position;

		SpecialAnimation.AnimateSpecial(NALA_IN_ANIMATION_FRAMES, NALA_SUMMON_LOOP_ANIMATION_FRAMES, NALA_ANIMATION_FPS);
		SpecialAnimation.OnAnimationSpecialFinish = BeginActivation;
	}

	private void BeginActivation()
	{
		_bombState = GrowCircle;
	}

	/// <summary>
	/// Scales both circles from 0.01 to 1 over 0.5 s with cubic ease-out while fading them in at 4
	/// per second, fully visible after 0.25 s. On completion it shows the projectile, restarts the
	/// flash animation from sprite 16 and moves on to SummonBombIN.
	/// </summary>
	private void GrowCircle(float deltaTime)
	{
		if (_easePercentage < 1.0f)
		{
			_easePercentage += deltaTime / CIRCLE_GROW_DURATION;

			float easePercent = Easing.EaseOut(_easePercentage, EasingType.Cubic);

			float scale = MathHelper.Lerp(0.01f, 1.0f, easePercent);
			CircleUp.Scale   = new Vector2(scale, scale);
			CircleDown.Scale = CircleUp.Scale;
		}
		else
		{
			_easePercentage = 0.0f;
			BombProjectile.Visible = true;

			Explosion.Visible = true;
			Explosion.Sprite.spriteId = 16;
			Explosion.SpriteAnimator.Play();

			_bombState = SummonBombIN;
		}

		if (CircleUp.Alpha < 1)
		{
			CircleUp.Alpha += deltaTime * 4.0f;
			CircleDown.Alpha = CircleUp.Alpha;
		}
	}

	private void ShowDiagonal(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		Diagonal1.Visible = true;
		Diagonal1.Alpha   = 1.0f;
		Diagonal1.Scale   = Vector2.one / 2.0f;
		
		Diagonal2.Visible = true;
		Diagonal2.Alpha   = 1.0f;
		Diagonal2.Scale   = Vector2.one / 2.0f;

		Explosion.Visible = false;
	}

	/// <summary>
	/// Splits the circles 50 units above and below the projectile over 0.5 s, shrinks and fades any
	/// shown diagonals, and fades the projectile in at 1 per second. Circles fade at 5 per second
	/// once the projectile passes alpha 0.5; the phase ends when the projectile reaches alpha 1,
	/// about 1 s in, hiding the helpers and starting the throw animation.
	/// </summary>
	private void SummonBombIN(float deltaTime)
	{
		if (_easePercentage < 1.0f)
		{
			_easePercentage += deltaTime / CIRCLE_GROW_DURATION;

			float easePercent = Easing.EaseOut(_easePercentage, EasingType.Cubic);

			float circleUpPosY = MathHelper.Lerp(BombProjectile.Position.y, BombProjectile.Position.y + 50, easePercent);
			float circleDownPosY = MathHelper.Lerp(BombProjectile.Position.y, BombProjectile.Position.y - 50, easePercent);

			CircleUp.Position = new Vector2(CircleUp.Position.x, circleUpPosY);
			CircleDown.Position = new Vector2(CircleUp.Position.x, circleDownPosY);
		}

		if (BombProjectile.Alpha > 0.5f)
		{
			CircleUp.Alpha -= deltaTime * 5;
			CircleDown.Alpha -= deltaTime * 5;
		}
		
		if (Diagonal1.Visible && Diagonal1.Alpha > 0)
		{
			Diagonal1.Alpha -= deltaTime * 1.5f;
			Diagonal2.Alpha  = Diagonal1.Alpha;

			Diagonal1.Scale += Vector2.one * deltaTime;
			Diagonal2.Scale = Diagonal1.Scale;
		}

		if (BombProjectile.Alpha < 1.0f)
		{
			BombProjectile.Alpha += deltaTime;
		}
		else
		{
			CircleUp.Visible = false;
			CircleDown.Visible = false;

			Diagonal1.Visible = false;
			Diagonal2.Visible = false;

			SpecialAnimation.AnimateCustom(NALA_THROW_ANIMATION_FRAMES, NALA_THROW_LOOP_ANIMATION_FRAMES);

			_bombState = LaunchBomb;
		}
	}

	/// <summary>
	/// Moves the projectile a fraction of its remaining distance each frame, so it slows as it
	/// closes: at deltaTime 0.02 a step covers 0.02 × 10 / 3, about 6.7% of the gap. Within 10
	/// units it moves to ShowEffect and sets the guide spin back to 0.5.
	/// </summary>
	private void LaunchBomb(float deltaTime)
	{
		Vector2 projectileSpeed = (_targetPosition - BombProjectile.Position) / 3;
		
		BombProjectile.Position += projectileSpeed * deltaTime * 10;
		_circleRotateFX.RotateSpeed += deltaTime * 1.5f;

		float distance = Vector2.Distance(BombProjectile.Position, _targetPosition);

		if (distance <= 10.0f)
		{
			_easePercentage = 0.0f;
			_circleRotateFX.RotateSpeed = 0.5f;
			_bombState = ShowEffect;
		}
	}

	/// <summary>
	/// Over 0.3 s collapses the guide circle from the explosion size to scale 1 while spinning it
	/// faster, then hides the projectile, snaps the circle to 1.85 times the size, flashes the
	/// screen and shows the explosion; size 0.5 goes 256, then 1, then 473.6.
	/// </summary>
	private void ShowEffect(float deltaTime)
	{
		_circleRotateFX.RotateSpeed += deltaTime * 100;

		if (_easePercentage < 1.0f)
		{
			_easePercentage += deltaTime / 0.3f;

			float easePercent = Easing.EaseOut(_easePercentage, EasingType.Cubic);

			float circleScale = MathHelper.Lerp(_explosionTargetSize.x * 512, 1, easePercent);
			_circle.Scale = new Vector2(circleScale, circleScale);
		}
		else
		{
			BombProjectile.Visible = false;
			_circle.Scale = _explosionTargetSize * 512 * 1.85f;
			
			_circleRotateFX.RotateSpeed = 0.05f;

			ScreenFlash.Flash();

			_explosion.Show();

			_bombState = BombGrow;
		}
	}

	/// <summary>
	/// Grows the explosion until Grow reports the target reached; collider toggling already runs
	/// during growth, and the guide keeps widening at 256 per second.
	/// </summary>
	private void BombGrow(float deltaTime)
	{
		_explosion.Damager(deltaTime);

		// guide circle
		_circle.Scale += Vector2.one * 256 * deltaTime;

		if (_explosion.Grow(deltaTime))
		{
			_bombState = BombActive;
		}
	}

	/// <summary>
	/// Runs damage, shake and sparks until the 3 s timer ends; the guide widens and fades at 1 per
	/// second only while it still has alpha.
	/// </summary>
	private void BombActive(float deltaTime)
	{
		_explosion.Damager(deltaTime);
		_explosion.Shaker(deltaTime);
		_explosion.Electrica(deltaTime);

		if (_input.BombCircleGuide.Alpha > 0)
		{
			_circle.Scale += Vector2.one * 256 * deltaTime;
			_input.BombCircleGuide.Alpha -= deltaTime;
		}

		_activeTimeRemaining -= deltaTime;

		if (_activeTimeRemaining <= 0.0f)
		{
			_bombState = DeactivateBomb;
		}
	}

	/// <summary>
	/// Waits for the explosion fade, then undoes what Initialize set: shield, special flag,
	/// immunity and guide override. Update stops once the object is inactive, so this phase stays
	/// set until Initialize clears it.
	/// </summary>
	private void DeactivateBomb(float deltaTime)
	{
		if (_explosion.Fade(deltaTime))
		{
			_explosion.Hide();

			SpecialAnimation.StopAnimationSpecial(NALA_OUT_ANIMATION_FRAMES);

			Shield.Deactivate();
		
			GameManager.IsSpecialActive = false;
			Player.Immune = false;

			_go.SetActive(false);
			_circleRotateFX.RotateSpeed = 0.5f;

			_input.OverrideCircleGuide = false;
		}
	}

	/// <summary>
	/// Entry point from SpecialBombInput; ignored when Player.Live is negative. Target and size
	/// must be stored before Initialize, which passes them on to the explosion.
	/// </summary>
	public static void Activate(Vector2 targetPosition, Vector2 size)
	{
		if (Player.Live < 0) return;

		GameManager.ActivateSpecial();
		Instance._go.SetActive(true);
		Instance._targetPosition = targetPosition;
		Instance._explosionTargetSize = size;

		Instance.Initialize();
	}

}
