/*
 * Player death effect with a single scene instance, reached through the static Spawn. Awake stores
 * the instance and Start deactivates the object. Spawn reactivates it at a given position, resets
 * three rings and replays the explosion. Update grows the rings for 0.25 s, then grows and fades
 * them, and deactivates the object once all are transparent and the explosion has been hidden by
 * its completion callback.
 */
using UnityEngine;

public class PlayerDeathFX : MonoBehaviour
{
	public SpriteControllerTK2D Circle;
	public SpriteControllerTK2D DiagonalCircle1;
	public SpriteControllerTK2D DiagonalCircle2;
	
	public SpriteControllerTK2D Explosion;
	
	private float _delayRemainingTime;
	private const float DELAY = 0.25f;
	
	private float _circleSpeed;
	private float _speed1;
	private float _speed2;
	
	private Vector2 DIAGONAL_ORI_SIZE = new Vector2(1.7f, 1.7f);
	private float TOTAL_SPEED = 2.5f;
	
	private Transform _transform;
	private GameObject _go;
	
	private Vector2 _position;
	
	/// <summary>
	/// Spawn dereferences this, so it must be called after a PlayerDeathFX has run Awake.
	/// </summary>
	private static PlayerDeathFX Instance = null;
	public static void Spawn(Vector2 position)
	{
		Instance._position = position;
		Instance.Initialize();
	}
	
	private void Awake()
	{
		Instance = this;
		
		_go = gameObject;
		_transform = transform;
		TimeManager.RegisterPausedComponent(this);
		TimeManager.RegisterPausedAnimation(Explosion.SpriteAnimator);
	}
	
	private void Start()
	{
		Explosion.SpriteAnimator.AnimationCompleted = Hide;
		_go.SetActive(false);
	}
	
	private void Initialize()
	{
		_go.SetActive(true);
		_transform.position = new Vector3(_position.x, _position.y, 0);
		
		Circle.Alpha = 1;
		Circle.Scale = Vector2.one * 0.01f;
		
		DiagonalCircle1.Alpha = 1;
		DiagonalCircle1.Scale = Vector2.one * 0.01f;
		
		DiagonalCircle2.Alpha = 1;
		DiagonalCircle2.Scale = Vector2.one * 0.01f;
		
		Explosion.CachedGameObject.SetActive(true);
		Explosion.SpriteAnimator.Play();
		
		_delayRemainingTime = DELAY;
	}
	
	private void Update()
	{
		float deltaTime = Time.deltaTime;
		
		if (_delayRemainingTime > 0)
		{
			_delayRemainingTime -= deltaTime;
			Circle.Scale += Vector2.one * deltaTime * TOTAL_SPEED;
			// Growth is fixed here: 2.5 per second for the circle and 1.7 × 2.5 = 4.25 for the
			// diagonal rings.
			DiagonalCircle1.Scale += DIAGONAL_ORI_SIZE * deltaTime * TOTAL_SPEED;
			DiagonalCircle2.Scale += DIAGONAL_ORI_SIZE * deltaTime * TOTAL_SPEED;
			return;
		}
		
		if (Circle.Alpha > 0)
		{
			Circle.Scale += Vector2.one * deltaTime * TOTAL_SPEED;
			// All rings fade at 2.5 per second, so each is clear 0.4 s after the delay ends.
			Circle.Alpha -= deltaTime * TOTAL_SPEED;
		}
		
		if (DiagonalCircle1.Alpha > 0)
		{
			DiagonalCircle1.Scale += DIAGONAL_ORI_SIZE * deltaTime * TOTAL_SPEED;
			DiagonalCircle1.Alpha -= deltaTime * TOTAL_SPEED;
		}
		
		if (DiagonalCircle2.Alpha > 0)
		{
			DiagonalCircle2.Scale += DIAGONAL_ORI_SIZE * deltaTime * TOTAL_SPEED;
			DiagonalCircle2.Alpha -= deltaTime * TOTAL_SPEED;
		}
		
		if (Circle.Alpha <= 0 && DiagonalCircle1.Alpha <= 0 && DiagonalCircle2.Alpha <= 0 && !Explosion.CachedGameObject.activeInHierarchy)
		{
			_go.SetActive(false);
		}
	}
	
	private void Hide(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		Explosion.CachedGameObject.SetActive(false);
	}
}
