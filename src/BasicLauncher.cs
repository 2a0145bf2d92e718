/*
 * Fires a single bullet along the aim and supplies the SpawnBullet overloads that the derived
 * launchers share. The shorter overloads fill in BulletSpeed and BulletLaunchPosition. The full
 * overload moves the spawn point Offset units along the travel direction and passes the bullet
 * name and colour index to EnemyBullet.Spawn.
 */
using UnityEngine;

public class BasicLauncher : TargetingLauncher
{
	public SpriteControllerTK2D BulletType;
	public float BulletSpeed = 250;
	
	public string _bulletName = "";
	public string BulletName
	{
		get { return _bulletName;}
		set { _bulletName = value; }
	}
	
	public int _bulletTypeColor = 0;
	public int BulletTypeColor
	{
		get { return _bulletTypeColor; }
		set { _bulletTypeColor = value; }
	}
	
	public override void Initialize()
	{
		base.Initialize();

		// The assigned sprite's object name replaces the serialized name only when a sprite is
		// set; otherwise the existing _bulletName is kept.
		if(BulletType != null)
		_bulletName = BulletType.name;
	}
	
	protected override void Shoot()
	{
		if(Targeting)
		{
			CalculateDirectionAngle();
		}
		SpawnBullet(_direction,ShootAngle);
	}
	
	protected void SpawnBullet(Vector2 direction, float facingAngle)
	{
		SpawnBullet(direction, facingAngle, BulletSpeed);
	}
	
	protected void SpawnBullet(Vector2 direction, float facingAngle, float speed)
	{
		SpawnBullet(direction, facingAngle, speed, BulletLaunchPosition);
	}
	
	protected void SpawnBullet(Vector2 direction, float facingAngle, float speed, Vector2 position)
	{
		// For example, launching from (0,0) with direction (1,0) and Offset 20 spawns the bullet
		// at (20,0).
		EnemyBullet.Spawn(_bulletName, _bulletTypeColor, direction, facingAngle, position + direction * Offset, speed);
	}
}
