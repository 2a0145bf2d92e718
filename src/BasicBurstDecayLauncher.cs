/*
 * Fires BurstCount bullets at once along the same line, each slower than the last, so they string
 * out as they travel.
 */
using UnityEngine;

public class BasicBurstDecayLauncher : BasicLauncher
{
	public int BurstCount = 3;
	public float BurstDecay = 0.75f;
	
	protected float[] _decaySpeeds;
	
	public override void Initialize()
	{
		base.Initialize();
		_decaySpeeds = new float[BurstCount];
		_decaySpeeds[0] = BulletSpeed;
		for(int i = 1 ; i < BurstCount ; i++)
		{
			// The speeds form a geometric series: BulletSpeed 250 with BurstDecay 0.75 gives 250,
			// 187.5 and 140.625.
			_decaySpeeds[i] = _decaySpeeds[i-1] * BurstDecay;
		}
	}
	
	protected override void Shoot()
	{
		if(Targeting)
		{
			CalculateDirectionAngle();
		}
		
		// Counting down spawns the slowest bullet first and the full-speed one last.
		for(int i = BurstCount; i > 0; i--)
		{
			SpawnBullet(_direction,ShootAngle,_decaySpeeds[i-1]);
		}
	}
}
