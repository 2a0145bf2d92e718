/*
 * Fires BurstCount shots one after another, BurstDelay apart, instead of all in one frame. Shoot
 * only queues a burst record, with the direction taken at that moment. Update advances every
 * queued record by scaled time, fires one shot when its timer runs out, and drops the record once
 * its pool is empty. Subclasses override Burst to change what a single shot spawns.
 */
using UnityEngine;
using System.Collections.Generic;

public class BasicBurstLauncher : BasicLauncher
{
	public int BurstCount = 3;
	public float BurstDelay = 0.15f;
	
	protected List<BasicBurstContainer> _burstContainer;
	
	public override void Initialize()
	{
		base.Initialize();
		_burstContainer = new List<BasicBurstContainer>();
	}
	
	protected override void Shoot()
	{
		if(Targeting)
		{
			CalculateDirectionAngle();
		}
		
		BasicBurstContainer _burst = new BasicBurstContainer();
		_burst.Direction = _direction;
		_burst.BurstPool = BurstCount;
		// A zero timer makes the first shot fire on the next Update instead of waiting BurstDelay.
		_burst.BurstTimeRemaining = 0;
		
		_burstContainer.Add(_burst);
	}
	
	public override void Update()
	{
		base.Update();
		
		// Walking backwards lets finished bursts be removed without skipping the entry that
		// follows them.
		for(int i = _burstContainer.Count - 1; i >= 0; i--)
		{
			BasicBurstContainer burst = _burstContainer[i];
			
			// Burst timing follows the game-wide speed multiplier as well as frame time.
			burst.BurstTimeRemaining -= Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
			if(burst.BurstTimeRemaining <= 0 && burst.BurstPool > 0)
			{
				Burst(burst);
				burst.BurstPool--;
				burst.BurstTimeRemaining = BurstDelay;
			}
			if(burst.BurstPool <= 0)
			{
				_burstContainer.Remove(burst);
			}
		}
	}
	
	protected virtual void Burst(BasicBurstContainer burst)
	{
		// The direction comes from when the burst was queued, but the facing angle is read live
		// when each shot fires.
		SpawnBullet(burst.Direction,ShootAngle);
	}
}
