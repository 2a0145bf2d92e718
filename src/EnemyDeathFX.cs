/*
 * Pooled enemy death effect. Initialize positions and scales the object, resets three expanding
 * rings and starts a random explosion clip. Update grows the rings alone for a short delay, then
 * keeps growing them while they fade. The object unspawns once every ring is transparent and the
 * explosion has been hidden by its AnimationCompleted callback, and the rings are reset only in
 * Initialize.
 */
using UnityEngine;

public class EnemyDeathFX : MonoBehaviour
{
	public SpriteControllerTK2D Circle;
	public SpriteControllerTK2D DiagonalCircle1;
	public SpriteControllerTK2D DiagonalCircle2;
	
	public SpriteControllerTK2D Explosion;
	
	private RGPooledObject m_pooler;
	
	private Transform m_cachedTransform;
	
	private float _delayRemainingTime;
	private const float DELAY = 0.25f;
	
	private float _circleSpeed;
	private float _speed1;
	private float _speed2;
	/// <summary>
	/// Multiplies all growth and fade rates; SIZE_MODIFIER is also added to the overall scale and
	/// halves ring growth.
	/// </summary>
	private float TOTAL_SPEED = 2.5f;
	private float SIZE_MODIFIER = 0.5f;
	private void Awake()
	{
		m_pooler = RGPoolManager.RegisterPoolObject(this);
		
		m_cachedTransform = transform;
		TimeManager.RegisterPausedComponent(this);
		
	}
	
	private void Start()
	{
		Explosion.SpriteAnimator.AnimationCompleted = Hide;
	}
	
	public void Initialize(Vector2 position, Vector2 enemySize)
	{
		// The larger enemy side is measured against 275, plus 0.5; for example, a 550x275 enemy
		// gives max(2, 1) + 0.5 = 2.5.
		float scale = Mathf.Max(enemySize.x/275, enemySize.y/275)+ SIZE_MODIFIER;
		
		m_cachedTransform.position = new Vector3(position.x, position.y, 0);
		m_cachedTransform.localScale = new Vector3(scale, scale, 1);
		
		Circle.Alpha = 1;
		Circle.Scale = Vector2.one * 0.01f;
		_circleSpeed = Random.Range(1.0f, 1.5f);
		
		DiagonalCircle1.Alpha = 1;
		DiagonalCircle1.Scale = Vector2.one * 0.01f;
		// Integer Random.Range gives -15 to 14 degrees, and the second ring sits about 90 degrees
		// from the first.
		DiagonalCircle1.Rotation = Random.Range(-15, 15);
		_speed1 = Random.Range(0.8f, 3.0f);
		
		DiagonalCircle2.Alpha = 1;
		DiagonalCircle2.Scale = Vector2.one * 0.01f;
		DiagonalCircle2.Rotation = 90 + Random.Range(-15, 15);
		_speed2 = Random.Range(0.8f, 3.0f);
		
		Explosion.CachedGameObject.SetActive(true);
		Explosion.SpriteAnimator.Play("DeathExplosion" + Random.Range(1, 4));
		
		_delayRemainingTime = DELAY;
	}
	
	private void Update()
	{
		float deltaTime = Time.deltaTime;
		
		if (_delayRemainingTime > 0)
		{
			_delayRemainingTime -= deltaTime;
			// During the delay the rings only grow; the plain circle grows 1.25 to 1.875 scale
			// units per second.
			Circle.Scale += Vector2.one * deltaTime * _circleSpeed * TOTAL_SPEED * SIZE_MODIFIER;
			DiagonalCircle1.Scale += Vector2.one * deltaTime * _speed1 * TOTAL_SPEED * SIZE_MODIFIER;
			DiagonalCircle2.Scale += Vector2.one * deltaTime * _speed2 * TOTAL_SPEED * SIZE_MODIFIER;
			return;
		}
		
		if (Circle.Alpha > 0)
		{
			Circle.Scale += Vector2.one * deltaTime * _circleSpeed * TOTAL_SPEED * SIZE_MODIFIER;
			// The plain circle fades at a fixed 2.5 per second, about 0.4 s from full. The
			// diagonal rings fade at 2 to 7.5 per second, depending on their speed.
			Circle.Alpha -= deltaTime * TOTAL_SPEED;
		}
		
		if (DiagonalCircle1.Alpha > 0)
		{
			DiagonalCircle1.Scale += Vector2.one * deltaTime * _speed1 * TOTAL_SPEED * SIZE_MODIFIER;
			DiagonalCircle1.Alpha -= deltaTime * _speed1 * TOTAL_SPEED;
		}
		
		if (DiagonalCircle2.Alpha > 0)
		{
			DiagonalCircle2.Scale += Vector2.one * deltaTime * _speed2 * TOTAL_SPEED * SIZE_MODIFIER;
			DiagonalCircle2.Alpha -= deltaTime * _speed2 * TOTAL_SPEED;
		}
		
		if (Circle.Alpha <= 0 && DiagonalCircle1.Alpha <= 0 && DiagonalCircle2.Alpha <= 0 && !Explosion.CachedGameObject.activeInHierarchy)
		{
			RGPoolManager.Unspawn(m_pooler);
		}
	}
	
	private void Hide(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		Explosion.CachedGameObject.SetActive(false);
	}
}
