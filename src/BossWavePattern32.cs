/*
 * A pattern base for a boss with two claws. MoveToNewPatternPosition eases the body and both claws
 * toward their start points by a quarter of each remaining gap per unit of speed and time. Only
 * when all three are within 10 units does it fire the arrival callbacks, drop immunity and switch
 * to DelayPattern.
 */
using UnityEngine;

public class BossWavePattern32 : BossWavePattern
{
	protected Boss32 _boss;
	protected Vector2[] _clawStartPositions;
	
	protected override void Awake()
	{
		base.Awake();
		_boss = _ownerBoss as Boss32;
		
		_clawStartPositions = new Vector2[2];
	}

	protected override void MoveToNewPatternPosition(float deltaTime)
	{
		int arrivedCount = 0;
		Vector2 direction = (_startPosition - _bossSprite.Position)/4f;
		
		_bossSprite.Position += direction * _moveToStartPosSpeed * deltaTime * TimeManager.GlobalSpeedMultiplier;
		
		if (Vector2.Distance(_startPosition, _bossSprite.Position) <= 10f)
		{
			arrivedCount++;
		}
		
		for (int i = 0; i < 2; i ++)
		{
			// The body always moves, but a claw stops once it is within 10 units and counts as
			// arrived.
			if (Vector2.Distance(_clawStartPositions[i], _boss.Claws[i].Position) > 10f)
			{
				direction = (_clawStartPositions[i] - _boss.Claws[i].Position)/4f;
				
				_boss.Claws[i].Position +=  direction * _moveToStartPosSpeed * deltaTime * TimeManager.GlobalSpeedMultiplier;
			}
			else
			{
				arrivedCount++;
			}
		}
		
		if (arrivedCount == 3)
		{
			if (null != _onStartPositionArrival)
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
