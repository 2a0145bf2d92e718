using UnityEngine;

public class SpecialLaserInput : MonoBehaviour {
	private Vector2[] _startPositions = new Vector2[5];
	private Vector2[] _endPositions = new Vector2[5];
	
	private int _swipeRightCounter;
	
	private const float SPECIAL_LASER_SWIPE_DISTANCE =	100;		// distance minimum for swipe right to count
	private const float SPECIAL_LASER_WAIT_THRESHOLD =	0.5f;		// time waited for the next swipe
	
	private float _rightCounterWaitTimeRemaining = SPECIAL_LASER_WAIT_THRESHOLD;
	
	void Update () {
		float deltaTime = Time.deltaTime;
		
		foreach (Touch t in Input.touches) {
			// Only fingerIds 0 to 4 are tracked, matching the size of the position arrays.
			if (t.fingerId >= 5) continue;

			if (t.phase == TouchPhase.Began) {
				_startPositions[t.fingerId] = t.position;
			}
			if (t.phase == TouchPhase.Ended) {
				_endPositions[t.fingerId] = t.position;
				// Only the horizontal travel counts, so a diagonal swipe with enough rightward
				// movement also registers.
				if ((_endPositions[t.fingerId] - _startPositions[t.fingerId]).x > SPECIAL_LASER_SWIPE_DISTANCE) {
					_swipeRightCounter++;
					// When specials are not allowed, the counter stays at 2 or more, and the next
					// valid right swipe fires once they are allowed again.
					if (_swipeRightCounter >= 2) {
						if (GameManager.IsAllowedToUseSpecial) {
						SpecialLaser.Activate();
						_swipeRightCounter = 0;
						break;
						}
					}

				}
			}
		}
		
		// if we have swipe right
		if (_swipeRightCounter > 0) {
			_rightCounterWaitTimeRemaining -= deltaTime;
			
			// The window runs from the time left by the last reset, not from the latest swipe.
			if (_rightCounterWaitTimeRemaining <= 0) {
				_rightCounterWaitTimeRemaining = SPECIAL_LASER_WAIT_THRESHOLD;
				_swipeRightCounter = 0;
			}
		}
	}
}
