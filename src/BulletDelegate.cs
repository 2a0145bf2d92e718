/// <summary>
/// Called with the enemy bullet that raised the event, e.g. when it is unspawned.
/// </summary>
public delegate void BulletDelegate(EnemyBullet bullet);
