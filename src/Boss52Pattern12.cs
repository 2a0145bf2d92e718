/*
 * Pattern that holds its position while firing rings of bullets and dropping bombs at random
 * spots. Each bomb position is redrawn until it is at least 100 units from each of the last three
 * bombs and at least 200 from the boss. The last three positions are kept in a three-slot ring
 * buffer. Once BOMB_COUNT bombs are placed, the wave is told to advance. Initialize resets the
 * buffer and counter and relies on Start having allocated the buffer.
 */
using UnityEngine;

public class Boss52Pattern12 : BossWavePattern
{
    const float MOVE_SPEED = 10f;
    
    /// <summary>
    /// These defaults hold for difficulties other than Easy and Normal, which override them in
    /// Awake before Start reads them into the timers.
    /// </summary>
    float SHOOT_INTERVAL = 0.75f;
    float BOMB_INTERVAL = 1f;

    float BULLET_SPEED = 300f;
    int BULLET_COUNT = 20;

    int BOMB_COUNT = 11;

    Timer _shootTimer;
    Timer _bombTimer;
    Vector2[] _positionCache;
    int _positionCacheIndex = 0;

    int _bombCount = 0;

    protected override void Awake()
    {
        base.Awake();

        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 2.5f;
            BOMB_INTERVAL = 3f;

            BULLET_SPEED = 200f;
            BULLET_COUNT = 6;

            BOMB_COUNT = 5;
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 1.5f;
            BOMB_INTERVAL = 2f;

            BULLET_SPEED = 250f;
            BULLET_COUNT = 12;

            BOMB_COUNT = 7;
        }
    }

    void Start()
    {
        _startPosition = new Vector2(850 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        _positionCache = new Vector2[3];

        //Bullet
        _shootTimer = new Timer(SHOOT_INTERVAL, delegate 
        {
            //Shoot all ..
            float offset = UnityEngine.Random.Range(0, 360);
            float angle = 0;
            for (int i = 0; i < BULLET_COUNT; i++)
            {
                // i * 360 / BULLET_COUNT is integer math. The counts 20, 12 and 6 divide 360
                // evenly, giving 18, 30 and 60 degree steps, and the random offset rotates the
                // whole ring.
                angle = i * 360 / BULLET_COUNT + offset;
                EnemyBullet.Spawn("BossBulletBasic", 63, new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)), angle, _bossSprite.Position, BULLET_SPEED);
            }
        });
        _shootTimer.Start();

        //Bomb
        _bombTimer = new Timer(BOMB_INTERVAL, delegate 
        {
            // _bombCount is compared before it is incremented, so the wave advance is requested on
            // the call after the BOMB_COUNT-th bomb.
            if(_bombCount == BOMB_COUNT)
            {
                _ownerWave.NextPattern();
            }

            bool same;
            Vector2 bombPosition;

            // Rejection sampling over x 200-760 and y 200-440. Initialize fills the cache with
            // (-200, -200), more than 500 units from any candidate, so unused slots never block.
            do
            {
                bombPosition = new Vector2(UnityEngine.Random.Range(200, 760), UnityEngine.Random.Range(200, 440));
                same = false;

                for (int i = 0; i < _positionCache.Length; i++)
                {
                    if (Vector2.Distance(_positionCache[i], bombPosition) < 100)
                    {
                        same = true;
                        break;
                    }
                }


                if(Vector2.Distance(_bossSprite.Position, bombPosition) < 200)
                {
                    same = true;
                }

            } while (same);

            // Overwrites the oldest slot; the index wraps 0, 1, 2, 0.
            _positionCache[_positionCacheIndex] = bombPosition;
            Boss52Bullet12.Spawn(9, bombPosition);

            _positionCacheIndex++;
            _positionCacheIndex %= _positionCache.Length;

            _bombCount++;
        });

        _bombTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        _positionCacheIndex = 0;
        for (int i = 0; i < _positionCache.Length; i++)
        {
            _positionCache[i] = new Vector2(-200, -200);
        }

        _bombCount = 0;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _bombTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }
}
