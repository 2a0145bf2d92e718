/*
 * Runs a Rakyan variant that commands five ArunaPinix familiars. Start sets up and preloads the
 * pools for familiars, their bullets and the death effect, then spawns the group. OnAlive respawns
 * the group. OnDead unspawns every familiar, plays a death effect and hides itself, replacing the
 * base OnDead rather than calling it.
 */
using UnityEngine;

public class ArunaRakyan : Rakyan
{
	private int FUNNEL_COUNT = 5;

	protected override void Start()
	{
		base.Start();

		//Preload
		RGPoolManager.Preload("FamiliarDeathFX", 6);

		RGPoolManager.CreatePool("ArunaPinix", "Prefabs/GamePlay/Rakyan/ArunaPinix");
		RGPoolManager.Preload("ArunaPinix", FUNNEL_COUNT);

		RGPoolManager.CreatePool("ArunaBullet", "Prefabs/GamePlay/RakyanBullet/ArunaBullet");
		RGPoolManager.Preload("ArunaBullet", 10 * FUNNEL_COUNT);

		//Spawn Funnel
		SpawnPinix();
	}

	void SpawnPinix()
	{
		for (int i = 0; i < FUNNEL_COUNT; i++)
		{
			ArunaPinix familiar = RGPoolManager.Spawn("ArunaPinix") as ArunaPinix;
			// Integer division spaces them 72 degrees apart: 0, 72, 144, 216, 288. A count that
			// doesn't divide 360 leaves a gap.
			familiar.Initialize(m_sprite.Position, i * (360/FUNNEL_COUNT));
		}
	}

	protected override void OnAlive()
	{
		base.OnAlive();

		SpawnPinix();
	}

	protected override void OnDead()
	{
		//Despawn Pinix
		RGPoolManager.UnspawnAll("ArunaPinix");

		//Dead FX
		FamiliarDeathFX _deathFX = RGPoolManager.Spawn("FamiliarDeathFX") as FamiliarDeathFX;
		_deathFX.Initialize(m_sprite.Position, 1f);

		m_cachedGameobject.SetActive(false);
	}
}
