/// <summary>
/// Called when a visual effect finishes its animation.
/// </summary>
public delegate void FXDelegate();
