/*
 * Fires a fan of BulletCount bullets spread across AttackAngle degrees, centred on ShootAngle.
 * Initialize works out the step between neighbours and whether one bullet sits on the centre line,
 * then fills the paired plus and minus direction and angle caches. Shoot rebuilds those caches
 * only when Targeting, after CalculateDirectionAngle. It then spawns the centre bullet for odd
 * counts and one mirrored pair per step out from the centre.
 */
using UnityEngine;

public class AngleLauncher : BasicLauncher
{
	public int BulletCount = 3;
	public float AttackAngle = 90;
	
	private float _angleDiv;
	private int _countFromCenter;
	private float _evenAngleOffset;
	private bool _isOdd;
	
	private Vector2[] _plusDirection;
	private Vector2[] _minusDirection;
	
	private float[] _plusAngle;
	private float[] _minusAngle;
	
	public override void Initialize()
	{
		base.Initialize();
		
		// This is the angle between neighbouring bullets, so the outermost pair lands exactly on
		// the fan's edges; for example, 3 bullets over 90 degrees gives a 45-degree step.
		_angleDiv = AttackAngle/(BulletCount-1);
		
		if(BulletCount % 2 == 1)
		{
			_countFromCenter = (BulletCount-1)/2;
			_isOdd = true;
		}
		else
		{
			_countFromCenter = BulletCount/2;
			// With an even count no bullet sits on the centre line, so every pair is pulled half a
			// step inward: 4 bullets over 90 degrees gives a 30-degree step, a 15-degree offset,
			// and bullets at ±15 and ±45.
			_evenAngleOffset = _angleDiv/2;
			_isOdd = false;
		}
		_plusDirection = new Vector2[BulletCount];
		_minusDirection = new Vector2[BulletCount];
		
		_plusAngle = new float[BulletCount];
		_minusAngle = new float[BulletCount];
		
		CacheAngleDirection();
	}
	
	protected override void Shoot()
	{
		if(Targeting)
		{
			CalculateDirectionAngle();
			CacheAngleDirection();
		}
		
		if(_isOdd)
		{
			SpawnBullet(_direction,ShootAngle);
		}
		for(int i = 0 ; i < _countFromCenter ; i++)
		{
			SpawnBullet(_plusDirection[i],_plusAngle[i]);
			SpawnBullet(_minusDirection[i],_minusAngle[i]);
		}
	}
	
	private void CacheAngleDirection()
	{
		float ang;
		
		if(_isOdd)
		{
			for(int i = 0 ; i < _countFromCenter ; i++)
			{
				// Odd counts step outward from the centre bullet by whole steps: 3 bullets over 90
				// degrees gives ShootAngle, +45 and -45.
				ang = ShootAngle + _angleDiv*(i+1);
				_plusDirection[i] = new Vector2(Mathf.Cos(ang*Mathf.Deg2Rad),Mathf.Sin(ang*Mathf.Deg2Rad));
				_plusAngle[i] = ang;
				
				ang = ShootAngle - _angleDiv*(i+1);
				_minusDirection[i] = new Vector2(Mathf.Cos(ang*Mathf.Deg2Rad),Mathf.Sin(ang*Mathf.Deg2Rad));
				_minusAngle[i] = ang;
			}
		}
		else
		{
			for(int i = 0 ; i < _countFromCenter ; i++)
			{
				ang = ShootAngle + _angleDiv*(i+1) - _evenAngleOffset;
				_plusDirection[i] = new Vector2(Mathf.Cos(ang*Mathf.Deg2Rad),Mathf.Sin(ang*Mathf.Deg2Rad));
				_plusAngle[i] = ang;
				
				ang = ShootAngle - _angleDiv*(i+1) + _evenAngleOffset;
				_minusDirection[i] = new Vector2(Mathf.Cos(ang*Mathf.Deg2Rad),Mathf.Sin(ang*Mathf.Deg2Rad));
				_minusAngle[i] = ang;
			}
		}
	}
}
