/*
 * Queues rings of BulletCount bullets that fire one after another, BurstDelay apart, through the
 * inherited burst timer. Non-targeting rings share the arrays computed once in Initialize.
 * Targeting rings each get new arrays built from the aim at queue time, so a ring already in the
 * queue keeps its angle when later shots re-aim.
 */
using UnityEngine;

public class CircleBurstLauncher : BasicBurstLauncher
{
	public int BulletCount = 20;
	
	private CircleBurstContainer _nonTargetingBurstCache;
	
	public override void Initialize()
	{
		base.Initialize();
		CircleBurstContainer _burst = new CircleBurstContainer();
		_burst.Angle = ShootAngle;
		_burst.CircleDirection = new Vector2[BulletCount];
		_burst.CircleAngle = new float[BulletCount];
		_nonTargetingBurstCache = CacheAngleDirectionBurst(_burst);
	}
	
	protected override void Shoot()
	{
		CircleBurstContainer _burst = new CircleBurstContainer();
		_burst.Angle = ShootAngle;
		_burst.BurstPool = BurstCount;
		_burst.BurstTimeRemaining = 0;
		if(Targeting)
		{
			CalculateDirectionAngle();
			_burst.Angle = ShootAngle;
			// Fresh arrays stop a new aim from overwriting the directions of rings that are still
			// waiting in the queue.
			_burst.CircleDirection = new Vector2[BulletCount];
			_burst.CircleAngle = new float[BulletCount];
			_burstContainer.Add(CacheAngleDirectionBurst(_burst));
		}
		else
		{
			// Arrays are reference types, so every non-targeting burst reads the same cached ring
			// instead of a copy.
			_burst.CircleDirection = _nonTargetingBurstCache.CircleDirection;
			_burst.CircleAngle = _nonTargetingBurstCache.CircleAngle;
			_burstContainer.Add(_burst);
		}
		
		
	}
	
	protected override void Burst(BasicBurstContainer burst)
	{
		// The cast depends on this class's Shoot queuing only CircleBurstContainer records.
		CircleBurstContainer burstContainer = burst as CircleBurstContainer;
		
		for(int i = 0 ; i < BulletCount ; i++)
		{
			SpawnBullet(burstContainer.CircleDirection[i],burstContainer.CircleAngle[i]);
		}
	}
	
	private CircleBurstContainer CacheAngleDirectionBurst(CircleBurstContainer burst)
	{
		float fixOffsetAngle = 0;
		
		if(Targeting)
		{
			fixOffsetAngle = burst.Angle;
		}
		
		float ang = 0;
		
		for(int i = 0 ; i < BulletCount ; i++)
		{
			// Integer division truncates each angle separately; with 7 bullets this gives 0, 51,
			// 102, 154 and so on.
			ang = i * 360/BulletCount + fixOffsetAngle;
			burst.CircleDirection[i] = new Vector2(Mathf.Cos(ang*Mathf.Deg2Rad),Mathf.Sin(ang*Mathf.Deg2Rad));
			burst.CircleAngle[i] = ang;
		}
		return burst;
	}
}
