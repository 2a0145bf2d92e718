/*
 * A minion that flies toward a slot passed to it through UpdatePosition, locks onto that slot once
 * within 10 units, and only then fires bullets aimed at the player on a randomised timer. Each
 * reuse from the pool re-rolls its shooting interval, restores its health and picks one of five
 * looks held by Boss31. It fades in over half a second and returns itself to the pool once it
 * leaves the view.
 */
using UnityEngine;

public class Boss31Spawn : BossMinion
{
    private const float SPEED = 400f;
    private const float BULLET_SPEED = 250;

	private bool _onOrbit;

    /// <summary>
    /// Negating zero still gives zero, so the minion stays still until UpdatePosition sets a
    /// direction.
    /// </summary>
    private Vector2 _direction = -Vector2.zero;

    private int HEALTH = 500;

	private float MAX_SHOOT_INTERVAL = 4;
	private float MIN_SHOOT_INTERVAL = 2;

	private Timer _shootTimer;

    public bool Dead
    {
        get { return _isDead; }
    }

    protected override void Awake()
    {
        base.Awake();

		// On Normal the minion gets 400 health and fires every 4 to 8 seconds; other difficulties
		// keep 500 health and 2 to 4 seconds.
		if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
		{
			HEALTH = 400;

			MAX_SHOOT_INTERVAL *= 2;
			MIN_SHOOT_INTERVAL *= 2;
		}

        _shootTimer = new Timer(UnityEngine.Random.Range(MIN_SHOOT_INTERVAL, MAX_SHOOT_INTERVAL),
				() =>
                {
                    // With no player the bullet goes straight left at angle 0.
                    Vector2 direction = -Vector2.right;
                    float angle = 0;

                    if (Player.Instance != null)
                    {
                        direction = Player.Position - _sprite.Position;
                        direction.Normalize();

                        angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                    }

                    // The integer Range picks a bullet frame from 55 to 59.
                    EnemyBullet.Spawn("BossBulletBasic", UnityEngine.Random.Range(55, 60), direction, angle, _sprite.Position, BULLET_SPEED);
                });

		_shootTimer.Start();
    }

    protected override void Start()
    {
        base.Start();

        _health = HEALTH;
    }

    protected override void OnCreateObject()
    {
		base.OnCreateObject();

        // Awake runs only once per component, so a pooled minion re-rolls its interval here on
        // each reuse.
        _shootTimer.TimeInterval = UnityEngine.Random.Range(MIN_SHOOT_INTERVAL, MAX_SHOOT_INTERVAL);

        _isDead = false;

        _onOrbit = false;

        _sprite.Alpha = 0;
        _health = HEALTH;

        // The integer Range returns 0 to 4, which covers all five keys below.
        int index = UnityEngine.Random.Range(0, 5);

        string[] keys = { "sphere", "apparation", "jelangkung", "keblakmini", "banaspati"};

        _sprite.Sprite.SetSprite(Boss31.MinionSpriteCollections[keys[index]], 0);
        _sprite.SpriteAnimator.Library = Boss31.MinionSpriteAnimations[keys[index]];
	}
	
	public void UpdatePosition(Vector2 position)
	{
		if (!_onOrbit)
		{
			// While travelling, the heading is recomputed on every call, so the minion follows a
			// slot that moves.
			_direction = position - _sprite.Position;
			_direction.Normalize();
			
			if (Vector2.Distance(position, _sprite.Position) < 10)
			{
				_onOrbit = true;
				_sprite.Position = position;
			}

		}
		else
		{
			_sprite.Position = position;
		}
	}
	
	protected override void Update()
	{
		float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if (_sprite.Alpha < 1)
        {
            // Alpha rises by 2 per second, so the minion is fully visible after 0.5 seconds.
            _sprite.Alpha += deltaTime * 2;
        }

		if (!_onOrbit)
		{
			_sprite.Position += _direction * deltaTime * SPEED;
		}
		else
		{
            // The shooting timer only advances once the minion is locked onto its slot.
            _shootTimer.Update(deltaTime);
		}

        if (_sprite.IsOutOfView)
        {
            RGPoolManager.Unspawn(m_pooler);
        }
	}
}
