using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled enemy base. Awake registers with the pool and hooks its spawn and unspawn callbacks, so
/// each spawn adds the minion to Enemy.ActiveEnemies with death cleared and colour reset, and each
/// unspawn removes it. Damaged runs the damaged coroutine only while active, in view and alive;
/// here that coroutine does nothing, and subclasses supply the effect.
/// </summary>
public class Minion : Enemy {
	// Pooling
	protected RGPooledObject m_pooler;
	
	protected override void Awake()
	{
		base.Awake();
		
		m_pooler = RGPoolManager.RegisterPoolObject(this);
		m_pooler.OnSpawnObject = new PoolDelegate(OnCreateObject);
		m_pooler.OnUnspawnObject = new PoolDelegate(OnDestroyObject);
	}
	
	protected virtual void OnCreateObject()
	{
		Enemy.ActiveEnemies.Add(this);
		_isDead = false;
		_sprite.Colors = Color.white;
	}
	
	protected virtual void OnDestroyObject()
	{
		Enemy.ActiveEnemies.Remove(this);
	}
	
	public void Unspawn()
	{
        RGPoolManager.Unspawn(m_pooler);
	}
	
	public override void Damaged(int amount)
	{
		if (_go.activeInHierarchy && !_sprite.IsOutOfView && !_isDead)
		{
			StartCoroutine(damaged(amount));
		}
	}
	
	protected virtual IEnumerator damaged(int amount)
	{
		yield return null;
	}
}
