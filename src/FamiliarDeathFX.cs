/*
 * Pooled familiar death effect, a two-ring form of the enemy version. Initialize takes the scale
 * directly, resets both diagonal rings and replays the explosion's default clip. Update grows the
 * rings alone during a 0.25 s delay, then grows and fades them. The object unspawns once both
 * rings are transparent and the explosion object has been hidden by its completion callback.
 */
using UnityEngine;

public class FamiliarDeathFX : MonoBehaviour
{
	public SpriteControllerTK2D DiagonalCircle1;
	public SpriteControllerTK2D DiagonalCircle2;
	
	public SpriteControllerTK2D Explosion;
	
	private RGPooledObject m_pooler;
	
	private Transform m_cachedTransform;
	
	private float _delayRemainingTime;
	private const float DELAY = 0.25f;
	
	private float _speed1;
	private float _speed2;
	private float TOTAL_SPEED = 2.5f;
	private float SIZE_MODIFIER = 0.5f;
	
	private void Awake()
	{
		m_pooler = RGPoolManager.RegisterPoolObject(this);
		
		m_cachedTransform = transform;
		TimeManager.RegisterPausedComponent(this);
		// The explosion's animator is registered with TimeManager separately from this component.
		TimeManager.RegisterPausedAnimation(Explosion.SpriteAnimator);
	}
	
	private void Start()
	{
		Explosion.SpriteAnimator.AnimationCompleted = Hide;
	}
	
	public void Initialize(Vector2 position, float scale)
	{
		m_cachedTransform.position = new Vector3(position.x, position.y, 0);
		m_cachedTransform.localScale = new Vector3(scale, scale, 1);
		
		DiagonalCircle1.Alpha = 1;
		DiagonalCircle1.Scale = Vector2.one * 0.01f;
		// Random tilt of -15 to 14 whole degrees; the second ring is offset by a further 90
		// degrees.
		DiagonalCircle1.Rotation = Random.Range(-15, 15);
		_speed1 = Random.Range(0.8f, 3.0f);
		
		DiagonalCircle2.Alpha = 1;
		DiagonalCircle2.Scale = Vector2.one * 0.01f;
		DiagonalCircle2.Rotation = 90 + Random.Range(-15, 15);
		_speed2 = Random.Range(0.8f, 3.0f);
		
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
			// Growth rate is speed × 1.25 scale units per second, which is 1 to 3.75 for speeds
			// 0.8 to 3.
			DiagonalCircle1.Scale += Vector2.one * deltaTime * _speed1 * TOTAL_SPEED * SIZE_MODIFIER;
			DiagonalCircle2.Scale += Vector2.one * deltaTime * _speed2 * TOTAL_SPEED * SIZE_MODIFIER;
			return;
		}
		
		if (DiagonalCircle1.Alpha > 0)
		{
			DiagonalCircle1.Scale += Vector2.one * deltaTime * _speed1 * TOTAL_SPEED * SIZE_MODIFIER;
			// Fade rate is speed × 2.5 per second; a speed of 2 clears full alpha in 0.2 s.
			DiagonalCircle1.Alpha -= deltaTime * _speed1 * TOTAL_SPEED;
		}
		
		if (DiagonalCircle2.Alpha > 0)
		{
			DiagonalCircle2.Scale += Vector2.one * deltaTime * _speed2 * TOTAL_SPEED * SIZE_MODIFIER;
			DiagonalCircle2.Alpha -= deltaTime * _speed2 * TOTAL_SPEED;
		}
		
		if (DiagonalCircle1.Alpha <= 0 && DiagonalCircle2.Alpha <= 0 && !Explosion.CachedGameObject.activeInHierarchy)
		{
			RGPoolManager.Unspawn(m_pooler);
		}
	}
	
	private void Hide(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		Explosion.CachedGameObject.SetActive(false);
	}
}
