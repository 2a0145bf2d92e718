/*
 * Base for the patterns of a boss made of two bodies. It keeps a start position for each body and
 * moves both toward them when a pattern begins. When both are within 10 units it signals arrival,
 * runs the one-time arrival hook, lifts the boss's immunity and hands control to the delay state.
 */
using UnityEngine;

public class BossWavePattern31 : BossWavePattern
{
    protected Boss31 _boss;
    protected Vector2[] _startPositions;

    protected override void Awake()
    {
        base.Awake();

        _boss = _ownerBoss as Boss31;

        _startPositions = new Vector2[2];
    }

    protected Vector2 CenterPosition
    {
        get
        {
            // Midpoint of the two bodies: half of the vector from body 1 to body 0, added to body
            // 1.
            var boss1to2 = _boss.Entities[0].Position - _boss.Entities[1].Position;
            return _boss.Entities[1].Position + (boss1to2 / 2);
        }
    }

    protected override void MoveToNewPatternPosition(float deltaTime)
    {
        int counter = 0;

        for (int i = 0; i < 2; ++i)
        {
            if (Vector2.Distance(_startPositions[i], _boss.Entities[i].Position) > 10)
            {
                // Each body covers a quarter of its remaining gap scaled by speed and time, so it
                // slows as it arrives.
                Vector2 distanceRate = (_startPositions[i] - _boss.Entities[i].Position) / 4;
                _boss.Entities[i].Position += distanceRate * _moveToStartPosSpeed * deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
			else
			{
				++counter;
			}
		}

		// Both bodies must be within 10 units on the same frame before the pattern moves on.
		if (counter == 2)
        {
            if (_onStartPositionArrival != null)
            {
                _onStartPositionArrival();
            }

            if (!_arrivedOnce)
            {
                OnStartArrivalOnce();
                _arrivedOnce = true;
            }

            _ownerBoss.Immune = false;

            _patternState = DelayPattern;
        }
    }
}
