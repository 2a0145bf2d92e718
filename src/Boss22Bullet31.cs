/*
 * Bullet that eases from its spawn point to a target over a duration the caller gives, then waits
 * there. Once Sucked is set, it flies at a fixed speed along a direction chosen at spawn and
 * unspawns near CENTER. While vortexed, it hands movement to the base EnemyBullet update instead.
 */
using UnityEngine;

public class Boss22Bullet31 : EnemyBullet
{
	private const float SUCK_SPEED = 150f;
	private Vector2 CENTER = new Vector2(480, 320);
	private float _moveDuration;
	private Vector2 _startPosition;
	private Vector2 _target;
	private float _easePercentage;
	private bool _sucked;
	public bool Sucked
	{
		get { return _sucked; }
		// The setter ignores value, so any assignment, including false, switches suction on and
		// sets the speed to 150.
		set
		{
			_sucked = true;
			m_speed = SUCK_SPEED;
		}
	}

	public static Boss22Bullet31 Spawn(Vector2 position, Vector2 target, float moveDuration, int frameIndex)
	{
		Boss22Bullet31 ret = RGPoolManager.Spawn("Boss22Bullet31") as Boss22Bullet31;
		ret.Position = position;
		ret.Sprite.Sprite.spriteId = frameIndex;
		ret._startPosition = position;
		ret._target = target;
		ret._moveDuration = moveDuration;
		// The direction points from the target, not from the spawn point, toward (480,320), and it
		// is fixed at spawn.
		ret.m_direction = ret.CENTER - target;
		ret.m_direction.Normalize();

		AdjustColliderSize(ret);
		return ret;
	}

	private void Start()
	{	
	}
	
	protected override void OnCreateObject()
	{
		base.OnCreateObject();
		_sucked = false;
		// A zero speed keeps the position under easing control until suction begins.
		m_speed = 0;
		_easePercentage = 0f;
	}
	
	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
		if (!_vortexed)
		{
			if (!_sucked)
			{
				if (_easePercentage < 1)
				{
					_easePercentage += deltaTime / _moveDuration;
					float tEaseValue = Easing.EaseOut(_easePercentage, EasingType.Sine);
					float xPosition = MathHelper.Lerp(_startPosition.x, _target.x, tEaseValue);
					float yPosition = MathHelper.Lerp(_startPosition.y, _target.y, tEaseValue);
					m_sprite.Position = new Vector2(xPosition, yPosition);
				}
			}
			else
			{
				m_sprite.Position += m_direction * m_speed * deltaTime;
				// Unspawns within 20 units of CENTER. A bullet 400 units away at 150 per second
				// gets there in about 2.5 s.
				if (Vector2.Distance(m_sprite.Position, CENTER) < 20f)
				{ Unspawn(); }
			}
		}
		else
		{
			base.Update();
		}
	}
}
