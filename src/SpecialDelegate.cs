/// <summary>
/// Called when a special attack animation or avatar display finishes.
/// </summary>
public delegate void SpecialDelegate();
