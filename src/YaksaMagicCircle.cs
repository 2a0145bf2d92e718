using UnityEngine;

/// <summary>
/// Magic circle effect run by a per-frame state delegate. Spawn shows it at zero alpha and double
/// size. Spawning fades it in at 3 per second and shrinks it to the requested size, snapping within
/// 10 and then clearing the state so it holds still. Unspawn fades it at 1 per second, grows it by
/// three target sizes per second, and deactivates it at zero alpha.
/// </summary>
public class YaksaMagicCircle : MonoBehaviour
{
	private SpriteControllerTK2D m_sprite;
	public SpriteControllerTK2D Sprite
	{
		get{ return m_sprite; }
	}
	
	private GameObject _go;
	
	public bool Active
	{
		get{ return _go.activeInHierarchy; }
	}
	
	private StateMachine _state;
	
	private Vector2 _targetSize;
	
	void Awake()
	{
		_go = gameObject;
		m_sprite = GetComponent<SpriteControllerTK2D>();
		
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
		}
		
		m_sprite.Size -= _targetSize * deltaTime * 2;
		if (m_sprite.Size.x - _targetSize.x < 10)
		{
			m_sprite.Size = _targetSize;
			
			_state = null;
		}
	}
	
	private void Unspawning(float deltaTime)
	{
		m_sprite.Alpha -= deltaTime;
		
		m_sprite.Size += _targetSize * deltaTime * 3;
		
		if (m_sprite.Alpha <= 0)
		{
			_go.SetActive(false);
		}
	}
	
	public void Spawn(Vector2 position, Vector2 size)
	{
		_go.SetActive(true);
		
		m_sprite.Position = position;
		m_sprite.Size = size * 2;
		_targetSize = size;
		m_sprite.Alpha = 0;
		
		_state = Spawning;
	}
	
	public void Unspawn()
	{
		_state = Unspawning;
	}
}
