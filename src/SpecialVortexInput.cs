using UnityEngine;

/// <summary>
/// Gesture for the vortex: during the barrier, a tap (a touch that ends within
/// SPECIAL_VORTEX_TAP_DISTANCE of where it began) opens the vortex at that point. Touches that
/// began before the barrier (the press that opened it) are not read.
/// </summary>
public class SpecialVortexInput : MonoBehaviour
{
	private const float SPECIAL_VORTEX_TAP_DISTANCE = 30;	// farthest a finger may move for a tap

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

				if ((t.position - _startPositions[t.fingerId]).magnitude <= SPECIAL_VORTEX_TAP_DISTANCE && GameManager.IsAllowedToUseSpecial)
				{
					SpecialVortex.Activate(Camera.main.ScreenToWorldPoint(t.position));
					break;
				}
			}
		}
	}
}
