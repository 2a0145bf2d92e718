/*
 * Pooled one-shot explosion. Each spawn picks a random rotation and one of three DeathExplosion
 * clips, Initialize places it, and it returns itself to the pool when the clip completes.
 */
using UnityEngine;

public class BossDeathExploFX : MonoBehaviour
{
	private RGPooledObject m_pooler;
	
	private SpriteControllerTK2D m_sprite;
	
	private void Awake()
	{
		m_pooler = RGPoolManager.RegisterPoolObject(this);
		m_pooler.OnSpawnObject = OnCreateObject;
		
		m_sprite = GetComponent<SpriteControllerTK2D>();
		m_sprite.SpriteAnimator.AnimationCompleted = Finish;
		
		TimeManager.RegisterPausedComponent(this);
	}
	
	public void Initialize(Vector2 position)
	{
		m_sprite.Position = position;
	}
	
	private void OnCreateObject()
	{
		m_sprite.Rotation = Random.Range(0, 360);

		// Integer Random.Range excludes the upper bound, so the suffix is 1, 2 or 3.
		m_sprite.SpriteAnimator.Play("DeathExplosion" + Random.Range(1, 4));
	}
	
	private void Finish(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		RGPoolManager.Unspawn(m_pooler);
	}
}
