using UnityEngine;

/// <summary>
/// Vortex special: opens a VortexHole where the gesture asked; while it is open it pulls in enemy
/// bullets, and grows a step (with a new clover ring) every GROW_INTERVAL; then it collapses and
/// leaves a VortexExplosion whose size and damage come from the bullets it absorbed.
/// SpecialVortexInput starts it during the barrier; it keeps the special contract:
/// ActivateSpecial, avatar, animation, shield, immunity, and both flags cleared at the end.
/// </summary>
public class SpecialVortex : MonoBehaviour
{
	#region Constants
	private const float NALA_ANIMATION_FPS =		0.1f;
	private int[] NALA_ANIMATION_FRAMES =			new int[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9};
	private int[] NALA_LOOP_ANIMATION_FRAMES =		new int[] {10, 11, 12, 13};

	private const float ACTIVE_DURATION =			3.0f;
	private const float GROW_INTERVAL =				0.75f;
	#endregion

	#region Members
	public static SpecialVortex Instance = null;

	public VortexHole Hole;

	private GameObject _go;
	private StateMachine _vortexState;

	private float _activeTimeRemaining;
	private float _growTimeRemaining;
	#endregion

	#region Unity Function
	void Awake()
	{
		Instance = this;
		_go = gameObject;

		RGPoolManager.CreatePool("VortexCloverFX", "Prefabs/GamePlay/Specials/Effects/VortexCloverFX");
		RGPoolManager.Preload("VortexCloverFX", 8);
		RGPoolManager.CreatePool("VortexElectricFX", "Prefabs/GamePlay/Specials/Effects/VortexElectricFX");
		RGPoolManager.Preload("VortexElectricFX", 30);

		_go.SetActive(false);

		TimeManager.RegisterPausedComponent(this);
	}

	void Update()
	{
		if (_vortexState != null)
		{
			_vortexState(Time.deltaTime);
		}
	}
	#endregion

	#region Activation
	/// <summary>
	/// Starts the special with the vortex at position, unless it is already running or the
	/// player is dead.
	/// </summary>
	public static void Activate(Vector2 position)
	{
		if (Instance._go.activeInHierarchy) return;
		if (Player.Live < 0) return;

		GameManager.ActivateSpecial();
		Instance._go.SetActive(true);
		Instance.InitializeActivation(position);
	}

	private void InitializeActivation(Vector2 position)
	{
		AvatarSpecial.Activate();
		AvatarSpecial.OnShowAvatarFinish = BeginAnimation;
		RGSoundManager.PlaySFXOneShot("SpecialsAttack/SpecialAttackVortex");

		GameManager.IsSpecialActive = true;
		Player.Immune = true;

		Hole.Initialize(position);

		_vortexState = null;
	}

	private void BeginAnimation()
	{
		Shield.Activate();

		SpecialAnimation.AnimateSpecial(NALA_ANIMATION_FRAMES, NALA_LOOP_ANIMATION_FRAMES, NALA_ANIMATION_FPS);
		SpecialAnimation.OnAnimationSpecialFinish = BeginActivation;
	}

	private void BeginActivation()
	{
		Hole.Show();
		_vortexState = Opening;
	}
	#endregion

	#region States
	private void Opening(float deltaTime)
	{
		Hole.RotateClover(deltaTime);

		if (Hole.Activating(deltaTime))
		{
			Hole.TriggerVortex();

			_activeTimeRemaining = ACTIVE_DURATION;
			_growTimeRemaining = GROW_INTERVAL;
			_vortexState = Absorbing;
		}
	}

	private void Absorbing(float deltaTime)
	{
		Hole.RotateClover(deltaTime);
		Hole.GrowVortex(deltaTime);

		_growTimeRemaining -= deltaTime;
		if (_growTimeRemaining <= 0)
		{
			Hole.TriggerVortex();
			_growTimeRemaining = GROW_INTERVAL;
		}

		_activeTimeRemaining -= deltaTime;
		if (_activeTimeRemaining <= 0)
		{
			Hole.DeactivateClover();
			_vortexState = Closing;
		}
	}

	private void Closing(float deltaTime)
	{
		if (Hole.Deactivating(deltaTime))
		{
			Hole.Hide();

			_vortexState = null;
			_go.SetActive(false);

			SpecialAnimation.StopAnimationSpecial(NALA_ANIMATION_FRAMES);
			Shield.Deactivate();

			GameManager.IsSpecialActive = false;
			Player.Immune = false;
		}
	}
	#endregion
}
