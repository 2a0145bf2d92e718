/*
 * Fires BulletCount bullets at once on a line across the aim, all travelling along the same
 * direction. The offsets from the launch point are cached in Initialize and rebuilt in Shoot only
 * when Targeting. An odd count adds a bullet at the launch point itself, and the rest come in
 * mirrored pairs.
 */
using UnityEngine;

public class LineLauncher : BasicLauncher
{
	public int BulletCount = 3;
	public int DistanceBetweenBullet = 30;
	public int BackwardDistance = 0;
	
	private int _countFromCenter;
	private bool _isOdd;
	
	private float _lineAngle;
	private Vector2[] _plusPositionOffset;
	private Vector2[] _minusPositionOffset;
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
		
		// Radians, because CacheAngleDirection feeds this straight to Sin and Cos.
		_lineAngle = ShootAngle * Mathf.Deg2Rad;

		_plusPositionOffset = new Vector2[BulletCount];
		_minusPositionOffset = new Vector2[BulletCount];	
		
		CacheAngleDirection();
	}
	
	protected override void Shoot()
	{
		if(Targeting)
		{
			CalculateDirectionAngle();

			// The angle is refreshed after CalculateDirectionAngle so the rebuilt offsets match
			// the new aim.
			_lineAngle = ShootAngle * Mathf.Deg2Rad;
			
			CacheAngleDirection();
		}
		
		if(_isOdd)
		{
			SpawnBullet(_direction,ShootAngle);
		}
		for(int i = 0 ; i < _countFromCenter ; i++)
		{
			SpawnBullet(_direction,ShootAngle,BulletSpeed,BulletLaunchPosition + _plusPositionOffset[i]);
			SpawnBullet(_direction,ShootAngle,BulletSpeed,BulletLaunchPosition + _minusPositionOffset[i]);
		}
	}
	
	private void CacheAngleDirection()
	{
		// (-sin, cos) is the aim turned 90 degrees; with ShootAngle 0 it is (0,1), so a 3-bullet
		// line with spacing 30 has side bullets at y = +30 and -30.
		float sig = -Mathf.Sin(_lineAngle);
		float cos = Mathf.Cos(_lineAngle);
		Vector2 linev;
		if(_isOdd)
		{
			for(int i = 0 ; i < _countFromCenter ; i++)
			{
				linev = new Vector2(sig * (i + 1) * DistanceBetweenBullet,cos *(i + 1) * DistanceBetweenBullet);
				// Each rank drops back a further BackwardDistance along _direction, turning the
				// line into a V.
				_plusPositionOffset[i] = linev - (i + 1) * BackwardDistance * _direction;
				_minusPositionOffset[i] = -linev - (i + 1) * BackwardDistance * _direction;
			}
		}
		else
		{
			// For even counts every pair moves half a spacing inward: 2 bullets with spacing 30
			// sit at ±15.
			Vector2 fixOffset = new Vector2(sig *DistanceBetweenBullet/2,cos * DistanceBetweenBullet/2);
			for(int i = 0 ; i < _countFromCenter ; i++)
			{
				linev = new Vector2(sig * (i + 1) * DistanceBetweenBullet,cos * (i + 1) * DistanceBetweenBullet);
				_plusPositionOffset[i] = linev -fixOffset - (i + 1) * BackwardDistance * _direction;
				_minusPositionOffset[i] = -linev + fixOffset - (i + 1) * BackwardDistance * _direction;
			}
		}
	}
}
