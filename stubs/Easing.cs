// Stand-in for the small Easing helper the game's scripts use (static class Easing, enum
// EasingType): easing curves on a progress t, clamped to 0..1, as extension methods on float.
using System;

public enum EasingType
{
	Linear,
	Sine,
	Cubic
}

public static class Easing
{
	/// <summary>Starts slow and speeds up: 0 at t = 0, 1 at t = 1.</summary>
	public static float EaseIn(this float t, EasingType type)
	{
		t = Clamp01(t);
		switch (type)
		{
			case EasingType.Sine:
				return 1f - (float)Math.Cos(t * Math.PI / 2.0);
			case EasingType.Cubic:
				return t * t * t;
			default:
				return t;
		}
	}

	/// <summary>Starts fast and slows down: the EaseIn curve mirrored, 1 - EaseIn(1 - t).</summary>
	public static float EaseOut(this float t, EasingType type)
	{
		t = Clamp01(t);
		switch (type)
		{
			case EasingType.Sine:
				return (float)Math.Sin(t * Math.PI / 2.0);
			case EasingType.Cubic:
				float u = 1f - t;
				return 1f - u * u * u;
			default:
				return t;
		}
	}

	private static float Clamp01(float t)
	{
		return t < 0f ? 0f : (t > 1f ? 1f : t);
	}
}
