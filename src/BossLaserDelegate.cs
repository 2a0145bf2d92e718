/// <summary>
/// Called with the boss laser that raised the event, e.g. when its beam is fully open.
/// </summary>
public delegate void BossLaserDelegate(BossBasicLaser laser);
