/*
 * Pooled boss bullet that eases from its spawn point to a target, then shrinks together with its
 * attached circle effect until it swaps to an explosion frame. It then flickers for a fixed time
 * and unspawns. Update runs these phases in order, driven by _easePercentage, _exploded and
 * _unspawning. The shrink phase reads Circle without a null check, so Circle must be assigned
 * before the move ends.
 */
using UnityEngine;

public class Boss22Bullet12 : EnemyBullet
{
	private Boss22Bullet12FX _circle;
	public Boss22Bullet12FX Circle
	{ get { return _circle; } set { _circle = value; } }
	private Timer _flickrTimer;
	private Timer _activeTimer;
	private Vector2 _startPosition;
	private Vector2 _target;
	private Vector2 EXPLOSION_SIZE = new Vector2(250, 250);
	private float _easePercentage;
	private float FLICKR_RATE = 0.02f;
	private float ACTIVE_TIME = 3f;
	private bool _exploded;
	private bool _unspawning;
	private RotateFX _rotateFX;
	private float MOVE_DURATION = 3f;

	public bool Active
	{ get { return _go.activeInHierarchy; } }

	/// <summary>
	/// Takes an instance from the pool, shows frame 13 and records the start and target points that
	/// Update eases between.
	/// </summary>
	public static Boss22Bullet12 Spawn(Vector2 position, Vector2 target)
	{
		Boss22Bullet12 ret = RGPoolManager.Spawn("Boss22Bullet12") as Boss22Bullet12;
		ret.Position = position;
		ret.Sprite.Sprite.spriteId = 13;
		ret._startPosition = position;
		ret._target = target;

		AdjustColliderSize(ret);
		return ret;
	}

	protected override void Awake()
	{
		base.Awake();
		_rotateFX = GetComponent<RotateFX>();
		_vortexable = false;
		// Toggles the renderer every 0.02 s of scaled time, but only once Update starts feeding it
		// after the explosion.
		_flickrTimer = new Timer(FLICKR_RATE, delegate() {
			m_renderer.enabled = !m_renderer.enabled;
		});
		_flickrTimer.Start();
		// After 3 s of post-explosion time, restores the 150x150 size and flags the bullet, so the
		// next Update calls Unspawn.
		_activeTimer = new Timer(ACTIVE_TIME, delegate() {
			m_sprite.Size = new Vector2(150f, 150f);
			_unspawning = true;
		});
		_activeTimer.Start();
	}

	/// <summary>
	/// Resets per-use state on pool reuse; the renderer is re-enabled because the flicker may have
	/// left it off.
	/// </summary>
	protected override void OnCreateObject()
	{
		base.OnCreateObject();
		_rotateFX.RotateSpeed = 2f;
		_exploded = false;
		_easePercentage = 0f;
		_unspawning = false;
		m_renderer.enabled = true;
	}

	/// <summary>
	/// Lets an attached circle fade out on its own and restores the default size for the next use.
	/// </summary>
	protected override void OnDestroyObject()
	{
		if (_circle != null)
		{ _circle.UnspawnByFade(); }
		m_sprite.Size = new Vector2(150f, 150f);
	}

	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
		if (_easePercentage < 1)
		{
			// Progress reaches 1 after MOVE_DURATION seconds; at 60 fps each frame adds about
			// 0.0167/3, so about 180 frames. The sine ease-out slows the bullet as it nears the
			// target.
			_easePercentage += deltaTime / MOVE_DURATION;
			float tEaseValue = Easing.EaseOut(_easePercentage, EasingType.Sine);
			float xPosition = MathHelper.Lerp(_startPosition.x, _target.x, tEaseValue);
			float yPosition = MathHelper.Lerp(_startPosition.y, _target.y, tEaseValue);
			m_sprite.Position = new Vector2(xPosition, yPosition);
		}
		else if (!_unspawning)
		{
			if (!_exploded)
			{
				_rotateFX.RotateSpeed = 6f;
				_circle.Sprite.Scale -= new Vector2(200, 200) * 2f * deltaTime;
				// Size shrinks by 300x270 per second, so from a width of 150 it falls below 10 in
				// about (150-10)/300 ≈ 0.47 s.
				m_sprite.Size -= new Vector2(150, 135) * 2f * deltaTime;
				if (m_sprite.Size.x < 10f)
				{
					_circle.UnspawnDirectly();
					m_sprite.Sprite.spriteId = 9;
					m_sprite.Size = EXPLOSION_SIZE;
					_exploded = true;
				}
			}
			else
			{
				// The timers advance only in the exploded phase, so both the flicker and the
				// active time start counting at the explosion.
				_flickrTimer.Update(deltaTime);
				_activeTimer.Update(deltaTime);
			}
		}
		else
		{
			Unspawn();
		}
	}
}
