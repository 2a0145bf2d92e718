/// <summary>
/// Small math helpers shared by the movement and easing code.
/// </summary>
public static class MathHelper
{
	/// <summary>
	/// Linear interpolation from from (t = 0) to to (t = 1). t is not clamped, so a value past 1
	/// goes beyond to; the callers clamp or ease t themselves.
	/// </summary>
	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}
}
