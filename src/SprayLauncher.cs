/*
 * Fires SprayCount bullets at random angles within SprayAngle degrees of ShootAngle, each at a
 * random speed between MinSpeed and MaxSpeed. When Targeting, it first aims straight from its
 * sprite to the player, and it skips the whole shot if there is no player.
 */
using UnityEngine;

public class SprayLauncher : TargetingLauncher
{
	public SpriteControllerTK2D BulletType;
	public int SprayCount = 1;
	public float SprayAngle = 90;
	public float MaxSpeed = 300;
	public float MinSpeed = 100;
	
	private float _angle;
	private Vector2 _shootDirection = Vector2.zero;
	

	public string _bulletName = "";
	public string BulletName
	{
		get { return _bulletName; }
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

		if(BulletType != null)
		_bulletName = BulletType.name;
	}
	
	protected override void Shoot()
	{
		if(Targeting)
		{
			// With no player instance, no bullets are fired this tick.
			if(Player.Instance == null)
			{
				return;
			}
			
			_direction = Player.Position - _sprite.Position;
			_direction.Normalize();
			// The normalized vector from sprite to player becomes the aim, and Atan2 converts it
			// to degrees.
			ShootAngle = Mathf.Atan2(_direction.y,_direction.x) * Mathf.Rad2Deg;
		}
		
		for(int i = 0 ; i < SprayCount ; i++)
		{
			// Float Random.Range stays within half the spread on either side: SprayAngle 90 gives
			// up to 45 degrees each way.
			_angle = ShootAngle + Random.Range(-SprayAngle/2,SprayAngle/2);
			_shootDirection = new Vector2(Mathf.Cos(_angle*Mathf.Deg2Rad),Mathf.Sin(_angle* Mathf.Deg2Rad));
			EnemyBullet.Spawn(_bulletName, _bulletTypeColor, _shootDirection, _angle, BulletLaunchPosition + _shootDirection * Offset, Random.Range(MinSpeed,MaxSpeed));
		}
	}
}
