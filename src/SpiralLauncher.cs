/*
 * Fires AngleCount bullets in an evenly spaced ring on each shot and turns the whole ring by
 * AngleSpeed degrees every time, so successive rings trace a spiral. The rotation builds up in
 * _angleOffset across calls, and this launcher does not aim.
 */
using UnityEngine;

public class SpiralLauncher : Launcher
{
	public SpriteControllerTK2D BulletType;
	public float BulletSpeed = 250;
	public bool ClockWise = true;
	public int AngleCount = 6;
	public float AngleSpeed = 5;

	private float _angleOffset = 0.0f;
    private float _angle;
    private Vector2 _shootDirection = Vector2.zero;
	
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

		// The sprite's object name replaces the serialized bullet name only when a sprite is
		// assigned.
		if(BulletType != null)
		_bulletName = BulletType.name;
	}
	
	protected override void Shoot()
    {
		if (ClockWise)
		{
            // The offset keeps growing without wrapping, which is harmless because Cos and Sin
            // accept any angle.
            _angleOffset += AngleSpeed;
        }
		else
		{
            _angleOffset -= AngleSpeed;
        }
        for (int i = 0; i < AngleCount; i++)
        {
            // i * 360 is divided as integers: 6 bullets give 60-degree steps, while 7 give 0, 51,
            // 102 and so on.
            _angle = i * 360 / AngleCount + _angleOffset;
            _shootDirection = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));
			// Each bullet starts Offset units out along its own direction.
			EnemyBullet.Spawn(_bulletName, _bulletTypeColor, _shootDirection, _angle, BulletLaunchPosition + _shootDirection * Offset, BulletSpeed);
        }
    }
}
