using UnityEngine;

/// <summary>
/// Gesture for the vortex: during the barrier, a tap (a touch that ends within
/// SPECIAL_VORTEX_TAP_DISTANCE of where it began) opens the vortex at that point.
/// </summary>
public class SpecialVortexInput : SpecialGestureInput
{
	private const float SPECIAL_VORTEX_TAP_DISTANCE = 30;	// farthest a finger may move for a tap

	protected override bool OnGesture(Vector2 start, Vector2 end)
	{
		if ((end - start).magnitude > SPECIAL_VORTEX_TAP_DISTANCE) return false;

		SpecialVortex.Activate(Camera.main.ScreenToWorldPoint(end));
		return true;
	}
}
