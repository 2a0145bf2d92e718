/*
 * Boss attack that marks bomb sites with circles one by one, then fires a bomb at each marked
 * site. SetTarget, run from Initialize, picks spread-out targets. UpdatePattern first ticks the
 * circle timer until every target has its circle, then ticks the shoot timer, which pairs each
 * bomb with the circle at the same index. After the last bomb is fired, the pattern waits until
 * every bomb is inactive and then advances the wave.
 */
using UnityEngine;

public class Boss22Pattern12 : BossWavePattern
{
    private float MOVE_SPEED = 10;
    private const float SHOOT_INTERVAL = 0.2f;
    private const float CIRCLE_INTERVAL = 0.5f;

    /// <summary>
    /// 12 on Hard, 7 on Normal and 4 on Easy. It must not exceed the boss's twelve pooled circles.
    /// </summary>
    private int BOMB_COUNT = 12;

    private Timer _shootTimer;
    private Timer _circleTimer;
    private int _bombCount;
    private int _circleCount;
    private Vector2[] _targets;
    private Boss22Bullet12[] _bullets;

    private bool _circleSpawned;

    private Boss22 _boss;

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
            BOMB_COUNT = 4;
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
            BOMB_COUNT = 7;
    }

    private void Start()
    {
        _boss = _ownerBoss as Boss22;

        _startPosition = new Vector2(GameManager.DefaultResolution.x + 40 - _bossSprite.Size.x,
            GameManager.DefaultResolution.y / 2);
        _moveToStartPosSpeed = MOVE_SPEED;

        // Sized from the difficulty-adjusted count set in Awake. SetTarget, called from
        // Initialize, writes into _targets, so it relies on this having run.
        _targets = new Vector2[BOMB_COUNT];
        _bullets = new Boss22Bullet12[BOMB_COUNT];

        // Each 0.2 s tick fires bomb _bombCount from the boss toward its target and links it to
        // the circle that marks that target.
        _shootTimer = new Timer(SHOOT_INTERVAL, () =>
        {
            _bullets[_bombCount] = Boss22Bullet12.Spawn(_bossSprite.Position, _targets[_bombCount]);
            _bullets[_bombCount].Circle = _boss.DitaCircles[_bombCount];

            _bombCount++;
        });
        _shootTimer.Start();

        // Each 0.5 s tick shows the next circle. With 12 bombs, marking takes 6 s before any bomb
        // is fired.
        _circleTimer = new Timer(CIRCLE_INTERVAL, () =>
        {
            _boss.DitaCircles[_circleCount].Spawn(_targets[_circleCount]);

            _circleCount++;
            if (_circleCount == BOMB_COUNT)
                _circleSpawned = true;
        });
        _circleTimer.Start();
    }

    protected override void OnStartArrivalOnce()
    {
        // ClearCircles removes itself after one call, so each subscription fades the circles on
        // just the next wave change.
        Boss.OnWaveChange += ClearCircles;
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

        SetTarget();
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_bombCount < BOMB_COUNT)
        {
            if (_circleSpawned)
            {
                _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            }
            else
            {
                _circleTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            }
        }
        else
        {
            // Advances only when all BOMB_COUNT bombs report inactive.
            int counter = 0;
            for (int i = 0; i < BOMB_COUNT; i++)
            {
                if (_bullets[i].Active == false)
                    counter++;
            }

            if (counter == BOMB_COUNT)
            {
                _ownerWave.NextPattern();
            }
        }
    }

    private void SetTarget()
    {
        _bombCount = 0;
        _circleCount = 0;
        _circleSpawned = false;

        // Each target is redrawn until it is at least 150 units from every earlier one, with up to
        // 50 rejections. When those run out, the last draw is kept even if it is too close.
        // Targets lie within x 50 to 899 and y 50 to 589.
        bool valid = false;

        int chances = 50;

        for (int i = 0; i < BOMB_COUNT; i++)
        {
            chances = 50;

            do
            {
                valid = true;
                _targets[i] = new Vector2(Random.Range(50, 900),
                                                    Random.Range(50, 590));

                for (int j = 0; j < i; j++)
                {
                    if (Vector2.Distance(_targets[i], _targets[j]) < 150)
                    {
                        valid = false;
                        chances--;
                        break;
                    }
                }
            } while (valid == false && chances > 0);
        }
    }
}
