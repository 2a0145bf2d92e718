/*
 * Boss attack that drops circles on the player's current position at fixed intervals; each circle
 * waits, shrinks, then turns into an explosion bullet at its spot. UpdatePattern ticks the spawn
 * timer until every slot has been used, then checks for completion. Every frame it also runs the
 * countdown and shrink of each active circle in the boss's shared pool. The wave advances once
 * every slot holds an explosion bullet that has gone inactive.
 */
using UnityEngine;

public class Boss22Pattern21 : BossWavePattern
{
    private float MOVE_SPEED = 10;
    /// <summary>
    /// Hard defaults are 10 circles 0.5 s apart, each waiting 1 s. Normal uses 8, 1 s and 1.5 s;
    /// Easy uses 4, 1.5 s and 1.75 s.
    /// </summary>
    private float CIRCLE_INTERVAL = 0.5f;
    private int BOMB_COUNT = 10;
    private float CIRCLE_EXPLODE_TIME = 1;

    private Timer _circleSpawnTimer;
    private float[] _circleExplodeTimeRemaining;
    private Boss22Bullet21[] _bullets;
    private int _circleCount;
    private bool _circleSpawned;

    private Boss22 _boss;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            BOMB_COUNT = 4;
            CIRCLE_INTERVAL = 1.5f;
            CIRCLE_EXPLODE_TIME = 1.75f;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BOMB_COUNT = 8;
            CIRCLE_INTERVAL = 1.0f;
            CIRCLE_EXPLODE_TIME = 1.5f;
        }
    }

    private void Start()
    {
        _boss = _ownerBoss as Boss22;

        _circleExplodeTimeRemaining = new float[BOMB_COUNT];
        _bullets = new Boss22Bullet21[BOMB_COUNT];

        _startPosition = new Vector2(GameManager.DefaultResolution.x + 40 - _bossSprite.Size.x,
            GameManager.DefaultResolution.y / 2);
        _moveToStartPosSpeed = MOVE_SPEED;

        _circleSpawnTimer = new Timer(CIRCLE_INTERVAL, () =>
        {
            // With no player the slot is skipped but still counted, so that circle never appears.
            if (Player.Instance != null)
            {
                _boss.DitaCircles[_circleCount].Spawn(Player.Position);
                _circleExplodeTimeRemaining[_circleCount] = CIRCLE_EXPLODE_TIME;
            }
            _circleCount++;

            if (_circleCount == BOMB_COUNT)
                _circleSpawned = true;
        });
        _circleSpawnTimer.Start();

        // A longer delay applies before the first start. ResetDelay shortens it to 0.5 s after the
        // pattern starts once, then unsubscribes.
        StartPatternDelayTime = 1.05f;
    }

    protected override void OnStartArrivalOnce()
    {
        Boss.OnWaveChange += ClearCircles;
        _onStartPattern += ResetDelay;


        _boss.Circle.Spawn(_bossSprite.Position, new Vector2(250, 250));
    }

    private void ResetDelay()
    {
        StartPatternDelayTime = 0.5f;
        _onStartPattern -= ResetDelay;
    }

    private void ClearCircles()
    {
        for (int i = 0; i < BOMB_COUNT; i++)
            _boss.DitaCircles[i].UnspawnByFade();

        Boss.OnWaveChange -= ClearCircles;
    }

    public override void Initialize()
    {
        base.Initialize();

        _circleCount = 0;
        _circleSpawned = false;
        _bullets = new Boss22Bullet21[BOMB_COUNT];
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_circleSpawned == false)
        {
            _circleSpawnTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        else
        {
            int counter = 0;
            for (int i = 0; i < BOMB_COUNT; i++)
            {
                // Null slots, where nothing has exploded yet, are not counted, so the wave waits
                // until every circle has exploded and its bullet has finished.
                if (_bullets[i] != null && _bullets[i].Active == false)
                    counter++;
            }

            if (counter == BOMB_COUNT)
            {
                _ownerWave.NextPattern();
            }
        }

        for (int i = 0; i < BOMB_COUNT; i++)
        {
            Boss22Bullet12FX dc = _boss.DitaCircles[i];

            if (dc.GO.activeInHierarchy == false)
                continue;

            // Wait phase: the remaining time only drops while the circle is active.
            if (_circleExplodeTimeRemaining[i] > 0)
            {
                _circleExplodeTimeRemaining[i] -= deltaTime * TimeManager.GlobalSpeedMultiplier;
                continue;
            }

            // Shrinks by 400 units per second, not scaled by the game speed multiplier; at 60 fps
            // that is about 6.7 per frame.
            dc.Sprite.Scale -= new Vector2(200, 200) * 2 * deltaTime;

            // Below 10 the circle becomes an explosion bullet at its position and is hidden at
            // once, which also drops it from this loop.
            if (dc.Sprite.Scale.x < 10)
            {
                _bullets[i] = EnemyBullet.Spawn("Boss22Bullet21", 9, Vector2.zero, 0,
                    dc.Sprite.Position, 0) as Boss22Bullet21;

                dc.UnspawnDirectly();
            }
        }
    }
}
