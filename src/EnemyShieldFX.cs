/*
 * Pooled shield bubble that follows a Minion. Each spawn resets it to invisible in the Active
 * state, and Initialize sets the owner, the lifetime and a square target size taken from the
 * owner's larger side. Update then runs the current state delegate.
 */
using UnityEngine;

public class EnemyShieldFX : MonoBehaviour
{
	private RGPooledObject m_pooler;
	
	private SpriteControllerTK2D m_sprite;
	
	private Minion _owner;
	
	private float _duration;
	private Vector2 _targetSize;
	
	private StateMachine _shieldState;
	
	private void Awake()
	{
		m_pooler = RGPoolManager.RegisterPoolObject(this);
		m_pooler.OnSpawnObject = OnCreateObject;
		
		m_sprite = GetComponent<SpriteControllerTK2D>();
		
		TimeManager.RegisterPausedComponent(this);
	}
	
	public void Initialize(Minion owner, float duration)
	{
		_owner = owner;
		_duration = duration;
		
		float bestBig = Mathf.Max(owner.Size.x, owner.Size.y);
		
		_targetSize = new Vector2(bestBig, bestBig);
	}
	
	private void OnCreateObject()
	{
		m_sprite.Alpha = 0;
		m_sprite.Size = Vector2.one * 0.01f;
		
		_shieldState = new StateMachine(Active);
	}
	
	private void Update()
	{
		if (_shieldState != null)
		{
			_shieldState(Time.deltaTime);
		}
	}
	
	private void Active(float deltaTime)
	{
		// A missing owner or a hidden owner sprite ends the shield early, the same as running out
		// of duration.
		if (_owner == null || !_owner.Sprite.CachedGameObject.activeInHierarchy)
		{
			_shieldState = new StateMachine(Vanish);
		}
		else
		{
			_duration -= deltaTime;
			
			if (_duration > 0)
			{
				m_sprite.Position = _owner.Position;
			}
			else
			{
				_shieldState = new StateMachine(Vanish);
			}
		}
		
		// This also runs on the frame the state switches. Size reaches the target in about 0.5 s,
		// and alpha reaches 1 in the same time.
		if (m_sprite.Size.y < _targetSize.y)
		{
			m_sprite.Size += _targetSize * deltaTime * 2;
			
			if (m_sprite.Alpha < 1)
			{
				m_sprite.Alpha += deltaTime * 2;
			}
		}
	}
	
	private void Vanish(float deltaTime)
	{
		// Expands at twice the Active rate while fading at 2 per second, so it unspawns about 0.5
		// s after starting from full alpha.
		m_sprite.Size += _targetSize * deltaTime * 4;
		
		if (m_sprite.Alpha > 0)
		{
			m_sprite.Alpha -= deltaTime * 2;
		}
		
		if (m_sprite.Alpha <= 0)
		{
			RGPoolManager.Unspawn(m_pooler);
		}
	}
}
