using UnityEngine;
using System.Collections;

/// <summary>
/// Minion that flashes red for 0.05 seconds on each hit. When health reaches zero it is marked
/// dead, plays a death sound, spawns a death effect sized to its sprite and returns to the pool;
/// hits are ignored while it is inactive, out of view or dead.
/// </summary>
public class BossMinion : Minion {
	protected override void Start()
	{
		base.Start();
		AdjustCollider();
	}
	
	public override void Damaged(int amount)
	{
		if (_go.activeInHierarchy && !_sprite.IsOutOfView && !_isDead)
		{
			StartCoroutine(damaged(amount));
		}
	}
	
	protected override IEnumerator damaged(int amount)
	{
		_health -= amount;
		
		if (_health <= 0 && !_isDead)
		{
			_isDead = true;
			RGSoundManager.PlaySFX("MonsterDie3");
			(RGPoolManager.Spawn("EnemyDeathFX") as EnemyDeathFX).Initialize(_sprite.Position, _sprite.Size);
			
			Unspawn();
			yield return null;
		}
		
		_sprite.Colors = Color.red;
		
		yield return new WaitForSeconds(0.05f);
	
		_sprite.Colors = Color.white;
	}
}
