/*
 * Fires BurstCount full rings of BulletCount bullets in one call, each ring at a different decayed
 * speed, so they spread into concentric layers. One container holds the cached ring directions. It
 * is rebuilt only when Targeting.
 */
using UnityEngine;

public class CircleBurstDecayLauncher : BasicBurstDecayLauncher
{
	public int BulletCount = 20;
	private CircleBurstContainer _burst;
	
	
	
	public override void Initialize()
	{
		base.Initialize();
		
		_burst = new CircleBurstContainer();
		
		_burst.Angle = ShootAngle;
		_burst.CircleDirection = new Vector2[BulletCount];
		_burst.CircleAngle = new float[BulletCount];
		_burst = CacheAngleDirectionBurst(_burst);
	}
	
	protected override void Shoot()
	{
		if(Targeting)
		{
			CalculateDirectionAngle();
			_burst.Angle = ShootAngle;
			_burst = CacheAngleDirectionBurst(_burst);
		}
		
		_burst.BurstPool = BurstCount;
		while(_burst.BurstPool > 0)
		{
			for(int i = 0 ; i < BulletCount ; i++)
			{
				// BurstPool counts down from BurstCount, so the first ring uses the slowest speed
				// and the last ring uses BulletSpeed.
				SpawnBullet(_burst.CircleDirection[i],_burst.CircleAngle[i],_decaySpeeds[_burst.BurstPool-1]);
			}
			_burst.BurstPool--;
		}
	}
	
	private CircleBurstContainer CacheAngleDirectionBurst(CircleBurstContainer burst)
	{
		float fixOffsetAngle = 0;
		
		if(Targeting)
		{
			// Without targeting, the ring always starts at 0 degrees whatever ShootAngle is.
			fixOffsetAngle = burst.Angle;
		}
		
		float ang = 0;
		
		for(int i = 0 ; i < BulletCount ; i++)
		{
			// i * 360 is divided as integers before the offset is added, so 20 bullets give
			// 18-degree steps, while 7 give 0, 51, 102, 154 and so on.
			ang = i * 360/BulletCount + fixOffsetAngle;
			burst.CircleDirection[i] = new Vector2(Mathf.Cos(ang*Mathf.Deg2Rad),Mathf.Sin(ang*Mathf.Deg2Rad));
			burst.CircleAngle[i] = ang;
		}
		return burst;
	}
}
