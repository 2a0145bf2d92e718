/// <summary>
/// Per-frame update of the boss wave that is currently running.
/// </summary>
public delegate void BossWaveUpdate(float deltaTime);
