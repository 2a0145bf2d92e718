/*
 * Fires lines of BulletCount bullets across the aim, one line every BurstDelay, through the
 * inherited burst queue. Non-targeting bursts share the offset arrays built once in Initialize.
 * Targeting bursts get new arrays built from the aim at queue time, so a queued line keeps its
 * shape after later re-aims. Each shot reads BulletLaunchPosition and ShootAngle when it fires, so
 * the line follows the launcher if it moves.
 */
using UnityEngine;

public class LineBurstLauncher : BasicBurstLauncher
{
	public int BulletCount = 3;
	public int DistanceBetweenBullet = 30;
	public int BackwardDistance = 0;
	
	private int _countFromCenter;
	private bool _isOdd;
	
	private LineBurstContainer _burst;
	
	private LineBurstContainer _nonTargetingBurstCache;
	public override void Initialize()
	{
		base.Initialize();
		
		if(BulletCount % 2 == 1)
		{
			_countFromCenter = (BulletCount-1)/2;
			_isOdd = true;
		}
		else
		{
			_countFromCenter = BulletCount/2;
			_isOdd = false;
		}
		
		// This local shadows the field of the same name, and its result is stored only in
		// _nonTargetingBurstCache.
		LineBurstContainer _burst = new LineBurstContainer();
		_burst.Direction = _direction;
		_burst.LineAngle = ShootAngle * Mathf.Deg2Rad;
		_burst.PlusPositionOffset = new Vector2[_countFromCenter];
		_burst.MinusPositionOffset = new Vector2[_countFromCenter];	
		_nonTargetingBurstCache = CacheDirectionBurst(_burst);
	}
	
	protected override void Shoot()
	{
		LineBurstContainer _burst = new LineBurstContainer();
		_burst.LineAngle = ShootAngle * Mathf.Rad2Deg;
		// The direction is captured before targeting runs; the targeting branch replaces it after
		// CalculateDirectionAngle.
		_burst.Direction = _direction;
		_burst.BurstPool = BurstCount;
		_burst.BurstTimeRemaining = 0;
		
		if(Targeting)
		{
			CalculateDirectionAngle();
			// Atan2 gives radians, as CacheDirectionBurst requires.
			_burst.LineAngle = Mathf.Atan2(_direction.y,_direction.x);
			_burst.Direction = _direction;
			// New arrays per targeting burst stop a new aim from rewriting lines that are still
			// queued.
			_burst.PlusPositionOffset = new Vector2[_countFromCenter];
			_burst.MinusPositionOffset = new Vector2[_countFromCenter];	
		
			_burstContainer.Add(CacheDirectionBurst(_burst));
		}
		else {
			// These arrays are shared by reference with every non-targeting burst, not copied.
			_burst.PlusPositionOffset = _nonTargetingBurstCache.PlusPositionOffset;
			_burst.MinusPositionOffset = _nonTargetingBurstCache.MinusPositionOffset;
			_burstContainer.Add(_burst);
		}
	}
	
	protected override void Burst(BasicBurstContainer burst)
	{
		// The cast depends on this class's Shoot queuing only LineBurstContainer records.
		LineBurstContainer burstContainer = burst as LineBurstContainer;

		if(_isOdd)
			{
				SpawnBullet(burstContainer.Direction,ShootAngle);
			}
			for(int i = 0 ; i < _countFromCenter ; i++)
			{
				// Offsets are added to the launch position at fire time, so each shot starts from
				// wherever the launcher is then.
				SpawnBullet(burstContainer.Direction,ShootAngle,BulletSpeed,BulletLaunchPosition + burstContainer.PlusPositionOffset[i]);
				SpawnBullet(burstContainer.Direction,ShootAngle,BulletSpeed,BulletLaunchPosition + burstContainer.MinusPositionOffset[i]);
			}
	}
	
	private LineBurstContainer CacheDirectionBurst(LineBurstContainer burst)
	{
		// (-sin, cos) turns the aim 90 degrees to give the direction along the line of bullets.
		float sig = -Mathf.Sin(burst.LineAngle);
		float cos = Mathf.Cos(burst.LineAngle);
		Vector2 linev;
		if(_isOdd)
		{
			for(int i = 0 ; i < _countFromCenter ; i++)
			{
				linev = new Vector2(sig * (i + 1) * DistanceBetweenBullet, cos * (i + 1) * DistanceBetweenBullet);
				// Each rank drops back a further BackwardDistance along the aim, shaping the line
				// into a V when the distance is non-zero.
				burst.PlusPositionOffset[i] = linev - (i + 1) * BackwardDistance * _direction;
				burst.MinusPositionOffset[i] =- linev - (i + 1) * BackwardDistance * _direction;
			}
		}
		else
		{
			// For even counts every pair moves half a spacing inward: 2 bullets with spacing 30
			// sit at ±15.
			Vector2 fixOffset = new Vector2(sig *DistanceBetweenBullet/2,cos *DistanceBetweenBullet/2);
			for(int i = 0 ; i < _countFromCenter ; i++)
			{
				linev = new Vector2(sig * (i + 1) * DistanceBetweenBullet,cos * (i + 1) * DistanceBetweenBullet);
				burst.PlusPositionOffset[i] = linev -fixOffset - (i + 1) * BackwardDistance * _direction;
				burst.MinusPositionOffset[i] =- linev + fixOffset - (i + 1) * BackwardDistance * _direction;
			}
		}
		return burst;
	}
}
