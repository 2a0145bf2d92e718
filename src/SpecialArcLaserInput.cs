using UnityEngine;

/// <summary>
/// Gesture for the arc laser: during the barrier, one swipe up or down of at least
/// SPECIAL_ARC_LASER_SWIPE_DISTANCE fires the beam, sweeping the way of the swipe. Touches that
/// began before the barrier (the press that opened it) are not read.
/// </summary>
public class SpecialArcLaserInput : MonoBehaviour
{
	private const float SPECIAL_ARC_LASER_SWIPE_DISTANCE = 100;	// distance minimum for a swipe up or down to count

	private Vector2[] _startPositions = new Vector2[5];
	private bool[] _isReading = new bool[5];

	void Update()
	{
		// Every finger up (or lifting this frame) means the press that opened the barrier is over.
		bool released = true;
		foreach (Touch t in Input.touches)
		{
			if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) released = false;
		}

		if (released)
		{
			SpecialInputManager.MouseReleasedAfterBarrierActivation = true;
		}

		foreach (Touch t in Input.touches)
		{
			if (t.fingerId >= 5) continue;

			if (t.phase == TouchPhase.Began)
			{
				_startPositions[t.fingerId] = t.position;
				_isReading[t.fingerId] = GameManager.IsAllowedToUseSpecial && SpecialInputManager.MouseReleasedAfterBarrierActivation;
			}

			if (t.phase == TouchPhase.Ended && _isReading[t.fingerId])
			{
				_isReading[t.fingerId] = false;

				float swipe = (t.position - _startPositions[t.fingerId]).y;
				if (Mathf.Abs(swipe) >= SPECIAL_ARC_LASER_SWIPE_DISTANCE && GameManager.IsAllowedToUseSpecial)
				{
					SpecialArcLaser.Activate(swipe < 0);
					break;
				}
			}
		}
	}
}
