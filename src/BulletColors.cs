/// <summary>
/// Named sprite ids (frames) of the basic boss bullet, passed straight as the int bulletFrame of
/// EnemyBullet.Spawn.
/// </summary>
public static class BulletColors
{
	/// <summary>
	/// Not settled by the code; frame 0 is taken as the plain grey bullet.
	/// </summary>
	public const int Gray = 0;
}
