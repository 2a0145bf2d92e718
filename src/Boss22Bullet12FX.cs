/*
 * Pulsing circle effect run as a delegate state machine that Update calls with globally scaled
 * time. Spawn activates it at zero alpha and twice the 200x200 target scale, then enters Spawning.
 * Spawning fades in and shrinks to the target, then hands over to Glowing, which pulses the glow
 * alpha between 0.25 and 1. UnspawnByFade switches to Unspawning, which fades out while growing
 * and then deactivates the object.
 */
using UnityEngine;

public class Boss22Bullet12FX : MonoBehaviour
{
	private UnitySpriteController m_sprite;
	public UnitySpriteController Sprite
	{ get { return m_sprite; } }

	public UnitySpriteController Glow;
	private GameObject _go;
	public GameObject GO
	{ get { return _go; } }

	private float MIN_ALPHA = 0.25f;
	private float MAX_ALPHA = 1f;
	private float SPEED = 2f;
	private float _alpha;
	private bool _isForward = true;

	private StateMachine _state;

	private Vector2 _targetSize;

	private void Awake()
	{
		_go = gameObject;
		m_sprite = GetComponent<UnitySpriteController>();
		_targetSize = new Vector2(200, 200);

		TimeManager.RegisterPausedComponent(this);
	}

	private void Start()
	{	
	}

	private void Update()
	{
		if (_state != null)
		{ _state(Time.deltaTime * TimeManager.GlobalSpeedMultiplier); }
	}

	private void Spawning(float deltaTime)
	{
		if (m_sprite.Alpha < 1f)
		{
			// Alpha rises at 3 per second, so it is fully opaque after about 0.33 s. The glow
			// copies it only while fading in.
			m_sprite.Alpha += deltaTime * 3f;
			Glow.Alpha = m_sprite.Alpha;
		}
		// Scale shrinks by 400 per second. Going from 400 to within 10 of 200 takes (400-210)/400
		// ≈ 0.475 s, then the scale snaps to the exact target.
		m_sprite.Scale -= _targetSize * deltaTime * 2f;
		if (m_sprite.Scale.x - _targetSize.x < 10)
		{
			m_sprite.Scale = _targetSize;
			_state = Glowing;
		}
	}
	
	private void Unspawning(float deltaTime)
	{
		if (m_sprite.Alpha > 0f)
		{
			m_sprite.Alpha -= deltaTime * 2f;
			Glow.Alpha = m_sprite.Alpha;
		}
		m_sprite.Scale += _targetSize * deltaTime * 2f;
		// Each fade step gives the glow the same alpha as the sprite, so the object deactivates
		// once the sprite alpha reaches zero.
		if (m_sprite.Alpha <= 0f && Glow.Alpha <= 0f)
		{ UnspawnDirectly(); }
	}

	private void Glowing(float deltaTime)
	{
		if (_isForward)
		{
			_alpha += SPEED * deltaTime;
			if (_alpha > MAX_ALPHA)
			{
				// Reflects the overshoot back below the peak instead of clamping, e.g. 1.04
				// becomes 0.96; the branch at MIN_ALPHA mirrors this at the bottom.
				_alpha = MAX_ALPHA - Mathf.Abs(_alpha - MAX_ALPHA);
				_isForward = false;
			}
		}
		else
		{
			_alpha -= SPEED * deltaTime;
			if (_alpha < MIN_ALPHA)
			{
				_alpha = MIN_ALPHA + Mathf.Abs(_alpha - MIN_ALPHA);
				_isForward = true;
			}
		}
		Glow.Alpha = _alpha;
	}

	/// <summary>
	/// Returns itself so the caller can keep the reference in one expression.
	/// </summary>
	public Boss22Bullet12FX Spawn(Vector2 position)
	{
		_go.SetActive(true);
		m_sprite.Position = position;
		m_sprite.Alpha = 0f;
		Glow.Alpha = 0f;
		m_sprite.Scale = _targetSize * 2f;
		_state = Spawning;
		return this;
	}

	public void UnspawnDirectly()
	{
		_go.SetActive(false);
	}

	public void UnspawnByFade()
	{
		_state = Unspawning;
	}
}
