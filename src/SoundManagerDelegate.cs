/// <summary>
/// Called when a sound clip finishes playing or fading.
/// </summary>
public delegate void SoundManagerDelegate();
