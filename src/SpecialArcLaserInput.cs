using UnityEngine;

/// <summary>
/// Gesture for the arc laser: during the barrier, one swipe up or down of at least
/// SPECIAL_ARC_LASER_SWIPE_DISTANCE fires the beam, sweeping the way of the swipe.
/// </summary>
public class SpecialArcLaserInput : SpecialGestureInput
{
	private const float SPECIAL_ARC_LASER_SWIPE_DISTANCE = 100;	// distance minimum for a swipe up or down to count

	protected override bool OnGesture(Vector2 start, Vector2 end)
	{
		float swipe = (end - start).y;
		if (Mathf.Abs(swipe) < SPECIAL_ARC_LASER_SWIPE_DISTANCE) return false;

		SpecialArcLaser.Activate(swipe < 0);
		return true;
	}
}
