using UnityEngine;

/// <summary>
/// One-finger gesture of a special during the barrier: each touch that begins while specials are
/// allowed is read from where it began to where it ends. Touches that began before the barrier
/// (the press that opened it) are not read.
/// </summary>
public abstract class SpecialGestureInput : MonoBehaviour
{
	private Vector2[] _startPositions = new Vector2[5];
	private bool[] _isReading = new bool[5];

	/// <summary>A finger went from start to end; true when it set the special off.</summary>
	protected abstract bool OnGesture(Vector2 start, Vector2 end);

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

				if (GameManager.IsAllowedToUseSpecial && OnGesture(_startPositions[t.fingerId], t.position))
				{
					break;
				}
			}
		}
	}
}
