/*
 * Spawns LaserCount lasers from the "Laser" pool, spread evenly around a full turn starting at
 * StartAngle, and copies this launcher's sweep, lifetime, colour and placement settings into each
 * one. Each container gets Init with the launch position and colour first, then its properties,
 * and Initialize last.
 */
using UnityEngine;

public class LaserLauncher : Launcher 
{

    public float LaserLength = 1000;

	public float LaserLife = -1;

	public float StartAngle = 180;
	public float TravelAngle = 90;
	public float AngleSpeed = 25;
	public bool ClockWise = true;
	public LaserColors LaserColor = LaserColors.Blue;
		
	public int LaserCount = 1;
	
	public float LaserActivationTime;
	
	protected Transform _transform;
    protected GameObject _gameObject;

	protected override void Awake()
	{
		base.Awake();
		_transform = transform;
		_gameObject = gameObject;
		
	}

	protected override void Shoot()
	{
		float fixAngle = 0;
		for(int i = 0 ; i < LaserCount ; i++)
		{
			// Integer division spaces the lasers evenly: 3 lasers get offsets of 0, 120 and 240
			// degrees.
			fixAngle = i*360/LaserCount;
            
            LaserBulletContainer container = RGPoolManager.Spawn("Laser") as LaserBulletContainer;
			container.Init(BulletLaunchPosition,LaserColor);
			container.StartAngle = StartAngle + fixAngle;
            container.TravelAngle = TravelAngle;
            container.AngleSpeed = AngleSpeed;
            container.ClockWise = ClockWise;
			container.LaserLife = LaserLife;
			container.LaserActivationTime = LaserActivationTime;
            container.OwnerSprite = _sprite;
			container.Offset = Offset;
			container.LaunchPosition = LaunchPosition;
			// Only the length is replaced; the laser's current height is kept.
			container.LaserSize = new Vector2(LaserLength, container.LaserSize.y);
            container.Initialize();
		}		
	}
}
