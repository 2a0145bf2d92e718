/*
 * Trail bullet that waits in place for WAIT_TIME seconds of scaled time, then switches sprite and
 * hands movement to the base update; a vortexed bullet skips the wait and moves at once.
 */
using UnityEngine;

public class Boss62Bullet312 : EnemyBullet {
	private Timer _waitTimer;
	private bool _move;
	
	private const float WAIT_TIME = 1.5f;
	
	void Start()
	{
		_waitTimer = new Timer(WAIT_TIME, delegate{
			_move = true;
			m_sprite.Sprite.spriteId = 62;
		});
		_waitTimer.Start();
	}
	
	protected override void OnCreateObject()
	{
		base.OnCreateObject();
		
		_move = false;
	}
		
	protected override void Update()
	{
		if (!_vortexed)
		{
			if (_move)
			{
				base.Update();
			}
			else
			{
				_waitTimer.Update(Time.deltaTime * TimeManager.GlobalSpeedMultiplier);
			}
		}
		else
		{
			base.Update();
		}
	}
}
