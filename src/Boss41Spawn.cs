/*
 * A minion that drifts left at Speed, fires a ring of evenly spaced bullets every two seconds, and
 * unspawns once it leaves the view. Before it appears, it plays a crack effect. The Crack sprite
 * steps its frames up to 5, then the minion's alpha fades in, then the frames step back down to 0,
 * after which the crack is hidden and the minion counts as spawned. Movement and shooting run
 * during the crack as well. Awake lowers health, ring size and bullet speed for Easy and Normal.
 * Without a Crack assigned, Cracking does nothing and the minion stays at alpha 0.
 */
using UnityEngine;

public class Boss41Spawn : BossMinion
{
    int BULLET_SPEED = 200;
    int BULLET_COUNT = 14;
    const float SHOOT_INTERVAL = 2.0f; 

    int HEALTH = 750;
    float _speed = 100.0f;
    public float Speed
    {
        get
        {
            return _speed;
        }
        set
        {
            _speed = value;
        }
    }

    Timer _shootTimer;

    SpriteControllerTK2D _crack;
    public SpriteControllerTK2D Crack
    {
        get
        {
            return _crack;
        }
        set
        {
            _crack = value;
        }
    }

    float _animationFrameTimeRemaining;
    bool _animateForward;
    bool _spawned;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            HEALTH = 250;
            BULLET_COUNT = 3;
            BULLET_SPEED = 150;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            HEALTH = 500;
            BULLET_COUNT = 6;
            BULLET_SPEED = 150;
        }

        _shootTimer = new Timer(SHOOT_INTERVAL, delegate()
        {
            float startAngle = UnityEngine.Random.Range(0, 360);
            float angle = 0;
            Vector2 direction = Vector2.zero;
            for(int i = 0; i < BULLET_COUNT; ++i)
            {
                // This is evaluated as (i*360)/BULLET_COUNT in integers, so the angles are
                // truncated. With 14 bullets, i = 1 gives 25 degrees and i = 2 gives 51, both
                // offset by a random start of 0..359.
                angle = i * 360/BULLET_COUNT + startAngle;
                direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                // Each bullet starts 15 units out from the centre along its own direction.
                EnemyBullet.Spawn("BossBulletBasic", BulletColors.Gray, direction, angle, _sprite.Position + direction * 15, BULLET_SPEED);
            }
        });
        _shootTimer.Start();
    }

	protected override void OnCreateObject()
	{
		// Takes the difficulty-adjusted value set once in Awake.
		_health = HEALTH;

        _animateForward = true;
        // Restores the shoot interval each time the minion is reused from the pool.
        _shootTimer.TimeInterval = SHOOT_INTERVAL;

        _sprite.Alpha = 0;
        _spawned = false;
	}

    protected override void OnDestroyObject()
	{
		base.OnDestroyObject ();

        // If the minion is removed before its crack finished, the crack is reset and hidden here.
        // The reference is then dropped, so a reused minion needs a new Crack.
        if (_spawned == false)
        {
            _crack.Sprite.spriteId = 0;
            _crack.CachedGameObject.SetActive(false);
        }

        _crack = null;
	}

	protected override void Update()
	{
        float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        Move(deltaTime);

        if (_spawned == false)
            Cracking(deltaTime);
	}

    void Move(float deltaTime)
    {
        _shootTimer.Update(deltaTime);

        _sprite.Position += -Vector2.right * deltaTime * _speed;
        if (_sprite.IsOutOfView)
            RGPoolManager.Unspawn(m_pooler);
    }

    void Cracking(float deltaTime)
    {
        if (_crack != null)
        {
            if (_animateForward == true)
            {
                if (_crack.CachedGameObject.activeInHierarchy == false)
                    _crack.CachedGameObject.SetActive(true);

                if (_crack.Sprite.spriteId < 5)
                {
                    _animationFrameTimeRemaining -= deltaTime;
                    if (_animationFrameTimeRemaining <= 0)
                    {
                        // Each crack frame lasts 0.025 s, so five steps take about 0.125 s. On a
                        // fresh object the counter starts at 0, so the first step happens at once.
                        _animationFrameTimeRemaining = 0.025f;
                        ++_crack.Sprite.spriteId;
                    }
                }
                else
                {
                    if(_sprite.Alpha < 1)
                        _sprite.Alpha += deltaTime * 3;
                    else
                    {
                        _crack.Sprite.spriteId = 5;
                        _animateForward = false;
                    }
                }
            }
            else
            {
                if (_crack.Sprite.spriteId > 0)
                {
                    _animationFrameTimeRemaining -= deltaTime;
                    if (_animationFrameTimeRemaining <= 0)
                    {
                        _animationFrameTimeRemaining = 0.025f;
                        --_crack.Sprite.spriteId;
                    }
                }
                else
                {
                    _crack.Sprite.spriteId = 0;
                    _crack.CachedGameObject.SetActive(false);
                    _spawned = true;
                }
            }
        }
    }
}
