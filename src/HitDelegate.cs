/// <summary>
/// Called when the player is hit.
/// </summary>
public delegate void HitDelegate();
