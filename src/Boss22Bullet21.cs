/*
 * Pooled, stationary explosion bullet that holds the 250x250 explosion size, flickers its renderer
 * every 0.02 s and flags itself for unspawn after 2 s of scaled time. The next Update then calls
 * Unspawn. _unspawning starts true and is cleared only in OnCreateObject, so an instance updated
 * before pool creation unspawns at once.
 */
using UnityEngine;

public class Boss22Bullet21 : EnemyBullet
{
	private Vector2 EXPLOSION_SIZE = new Vector2(250, 250);
	private Timer _flickrTimer;
	private Timer _activeTimer;
	private float FLICKR_RATE = 0.02f;
	private float ACTIVE_TIME = 2f;
	private bool _unspawning = true;

	public bool Active
	{ get { return _go.activeInHierarchy; } }

	protected override void Awake()
	{
		base.Awake();
		_vortexable = false;
		_flickrTimer = new Timer(FLICKR_RATE, delegate() {
			m_renderer.enabled = !m_renderer.enabled;
		});
		_flickrTimer.Start();
		_activeTimer = new Timer(ACTIVE_TIME, delegate() {
			m_sprite.Size = new Vector2(150f, 150f);
			_unspawning = true;
		});
		_activeTimer.Start();
	}
	
	protected override void OnCreateObject()
	{
		_unspawning = false;
		m_renderer.enabled = true;
	}
	
	protected override void OnDestroyObject()
	{
		m_sprite.Size = new Vector2(150f, 150f);
	}
	
	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
		if (!_unspawning)
		{
			// Compares only the width; any width other than 250 resets the whole size to the
			// explosion size.
			if (m_sprite.Size.x != EXPLOSION_SIZE.x)
			{ m_sprite.Size = EXPLOSION_SIZE; }
			_flickrTimer.Update(deltaTime);
			_activeTimer.Update(deltaTime);
		}
		else
		{
			Unspawn();
		}
	}
}
