using UnityEngine;

/// <summary>
/// Circle effect with a glow layer, run by a per-frame state delegate that stays null until Spawn.
/// Spawning fades it in and shrinks it to the requested scale, then Glowing pulses the glow.
/// UnspawnByFade fades it out while it grows and deactivates it at zero alpha. It hides itself in
/// Start and registers with TimeManager for pausing.
/// </summary>
public class CharaMagicCircle : MonoBehaviour
{
	private UnitySpriteController m_sprite;
	public UnitySpriteController Sprite
	{
		get{ return m_sprite; }
	}
	
	public UnitySpriteController Glow;
	
	private GameObject _go;
	
	public bool Active
	{
		get{ return _go.activeInHierarchy; }
	}
	
	/// <summary>
	/// Spawn does not reset _alpha or _isForward, so each new glow picks up where the last one
	/// stopped.
	/// </summary>
	private float _alpha;
	
	private const float MIN_ALPHA = 0.25f;
	private const float MAX_ALPHA = 1;
	private const float SPEED = 1;
	private bool _isForward = true;
	
	private StateMachine _state;
	
	private Vector2 _targetSize;
	
	void Awake()
	{
		_go = gameObject;
		m_sprite = GetComponent<UnitySpriteController>();
		
		TimeManager.RegisterPausedComponent(this);
	}
	
	void Start()
	{
		_go.SetActive(false);
	}
	
	void Update()
	{
		if (_state != null)
		{
			_state(Time.deltaTime * TimeManager.GlobalSpeedMultiplier);
		}
	}
	
	private void Spawning(float deltaTime)
	{
		if (m_sprite.Alpha < 1)
		{
			m_sprite.Alpha += deltaTime * 3;
			Glow.Alpha = m_sprite.Alpha;
		}
		
		m_sprite.Scale -= _targetSize * deltaTime * 2;
		// From double size, shrinking at twice the target per second: a target of 100 starts at
		// 200, falls below 110 after about 0.45 seconds, then snaps to 100.
		if (m_sprite.Scale.x - _targetSize.x < 10)
		{
			m_sprite.Scale = _targetSize;
			
			_state = Glowing;
		}
	}
	
	private void Unspawning(float deltaTime)
	{
		if (m_sprite.Alpha > 0)
		{
			m_sprite.Alpha -= deltaTime;
			Glow.Alpha = m_sprite.Alpha;
		}
		
		m_sprite.Scale += _targetSize * deltaTime * 2;
		
		if (m_sprite.Alpha <= 0 && Glow.Alpha <= 0)
		{
			_go.SetActive(false);
		}
	}
	
	private void Glowing(float deltaTime)
	{
		if (_isForward)
		{
			_alpha += SPEED * deltaTime;
			if (_alpha > MAX_ALPHA)
			{
				// Overshoot is reflected back: 0.98 plus a 0.05 step gives 1.03, which becomes
				// 0.97, and the direction flips.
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
	
	public void Spawn(Vector2 position, Vector2 size)
	{
		_go.SetActive(true);
		
		m_sprite.Position = position;
		m_sprite.Alpha = 0;
		Glow.Alpha = 0;
		m_sprite.Scale = size * 2;
		_targetSize = size;
		
		_state = Spawning;
	}
	
	public void UnspawnByFade()
	{
		_state = Unspawning;
	}
}
