/*
 * Fires BulletCount bullets side by side on a line across the aim, all travelling the same way,
 * and repeats that line BurstCount times in one call at decaying speeds. The offsets from the
 * launch point are cached in one container. Initialize builds them from ShootAngle, and Shoot
 * rebuilds them only when Targeting. An odd count adds a bullet at the launch point itself.
 */
using UnityEngine;

public class LineBurstDecayLauncher : BasicBurstDecayLauncher
{
	public int BulletCount = 3;
	public int DistanceBetweenBullet = 30;
	public int BackwardDistance = 0;
	
	private int _countFromCenter;
	private bool _isOdd;
	
	private LineBurstContainer _burst;
	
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
		
		
		_burst = new LineBurstContainer();
		_burst.Direction = _direction;
		// LineAngle is in radians because CacheDirectionBurst passes it straight to Sin and Cos.
		_burst.LineAngle = ShootAngle * Mathf.Deg2Rad;
		_burst.PlusPositionOffset = new Vector2[_countFromCenter];
		_burst.MinusPositionOffset = new Vector2[_countFromCenter];	
		_burst = CacheDirectionBurst(_burst);
	}
	
	protected override void Shoot()
	{
		if(Targeting)
		{
			CalculateDirectionAngle();
			_burst.Direction = _direction;
			// Atan2 returns radians, which matches what CacheDirectionBurst expects.
			_burst.LineAngle = Mathf.Atan2(_direction.y,_direction.x);
			_burst = CacheDirectionBurst(_burst);
		}
		
		_burst.BurstPool = BurstCount;
		while(_burst.BurstPool > 0)
		{
			if(_isOdd)
			{
				// The centre bullet uses the overload that starts at BulletLaunchPosition with no
				// sideways offset.
				SpawnBullet(_burst.Direction,ShootAngle,_decaySpeeds[_burst.BurstPool-1]);
			}
			for(int i = 0 ; i < _countFromCenter ; i++)
			{
				SpawnBullet(_burst.Direction,ShootAngle,_decaySpeeds[_burst.BurstPool-1],BulletLaunchPosition + _burst.PlusPositionOffset[i]);
				SpawnBullet(_burst.Direction,ShootAngle,_decaySpeeds[_burst.BurstPool-1],BulletLaunchPosition + _burst.MinusPositionOffset[i]);
			}
			_burst.BurstPool--;
		}
	}
	
	private LineBurstContainer CacheDirectionBurst(LineBurstContainer burst)
	{
		// (-sin, cos) is the aim direction turned 90 degrees, which makes it the unit vector
		// running along the line of bullets.
		float sig =- Mathf.Sin(burst.LineAngle);
		float cos = Mathf.Cos(burst.LineAngle);
		Vector2 linev;
		if(_isOdd)
		{
			for(int i = 0 ; i < _countFromCenter ; i++)
			{
				linev = new Vector2(sig * (i + 1) * DistanceBetweenBullet,cos *(i + 1) * DistanceBetweenBullet);
				// Each rank of pairs drops back by a further BackwardDistance along _direction, so
				// BackwardDistance 10 with 5 bullets puts the outer pair 20 units behind the
				// centre and forms a V.
				burst.PlusPositionOffset[i] = linev - (i + 1) * BackwardDistance * _direction;
				burst.MinusPositionOffset[i] = -linev - (i + 1) * BackwardDistance * _direction;
			}
		}
		else
		{
			// For even counts every pair is moved half a spacing inward, so spacing 30 places
			// bullets at ±15 and ±45.
			Vector2 fixOffset = new Vector2(sig * DistanceBetweenBullet/2,cos * DistanceBetweenBullet/2);
			for(int i = 0 ; i < _countFromCenter ; i++)
			{
				linev = new Vector2(sig * (i + 1) * DistanceBetweenBullet, cos * (i + 1) * DistanceBetweenBullet);
				burst.PlusPositionOffset[i] = linev - fixOffset - (i + 1) * BackwardDistance * _direction;
				burst.MinusPositionOffset[i] = -linev + fixOffset  - (i + 1) * BackwardDistance * _direction;
			}
		}
		return burst;
	}
}
