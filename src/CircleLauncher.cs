/*
 * Fires BulletCount bullets in an evenly spaced ring at once. The ring is cached in Initialize and
 * rebuilt before a shot only when Targeting, which rotates it so the first bullet points along
 * ShootAngle.
 */
using UnityEngine;

public class CircleLauncher : BasicLauncher
{
	public int BulletCount = 20;
	
	private Vector2[] _circleDirection;
	private float[] _circleBulletAngle;
	
	public override void Initialize()
	{	
		base.Initialize();
		
		_circleDirection = new Vector2[BulletCount];
		_circleBulletAngle = new float[BulletCount];

		AngleDirection();
	}
	
	protected override void Shoot()
	{
		if(Targeting)
		{
			CalculateDirectionAngle();
			AngleDirection();
		}
		
		for(int i = 0 ; i < BulletCount ; i++)
		{
			SpawnBullet(_circleDirection[i],_circleBulletAngle[i]);
		}
	}

    private void AngleDirection()
    {
		float fixOffsetAngle = 0;

		if (Targeting)
		{
			// Without targeting, the ring starts at 0 degrees and ignores ShootAngle.
			fixOffsetAngle = ShootAngle;
        }

		float ang = 0;

		for (int i = 0; i < BulletCount; i++)
        {
			// i * 360 is divided as integers: 20 bullets give 0, 18, 36 and so on, and counts that
			// don't divide 360 are truncated per angle.
			ang = i * 360 / BulletCount + fixOffsetAngle;	
			
			_circleBulletAngle[i] = ang;
			_circleDirection[i] = new Vector2(Mathf.Cos(ang * Mathf.Deg2Rad), Mathf.Sin(ang * Mathf.Deg2Rad));
		}
    }
}
