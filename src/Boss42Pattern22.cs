/*
 * Runs a boss wave pattern that fires paired rings of curving Boss42Bullet22 shots around the boss
 * every 0.1 s. UpdatePattern steps through repeating phases. First it shoots at a fixed ring angle
 * until the angle-wait timer sets _rotate, then it shoots while the ring angle turns until the
 * angle-move timer sets _wait. A pause on the wait timer then picks a new random angle and sprite
 * pair and counts a loop. Start builds the timers and Initialize resets the phase fields, and the
 * pattern hands control to its wave once the loop count reaches LOOP_COUNT.
 */
using UnityEngine;


public class Boss42Pattern22 : BossWavePattern
{
    private const float SHOOT_INTERVAL = 0.1f;
    private const int BULLET_SPEED = 400;
    private const int LOOP_COUNT = 4;
    private const float ANGLE_MOVE_TIME = 3f;
    private const float ANGLE_WAIT_TIME = 2f;
    private const float WAIT_TIME = 1f;

    private Timer _shootTimer;
    private Timer _angleWaitTimer;
    private Timer _angleMoveTimer;
    private Timer _waitTimer;

    private bool _wait;
    private bool _rotate;
    private float _angleOffset;
    private float _angle;

    private int _index1;
    private int _index2;
    private int _loopCounter;

    private float MOVE_SPEED = 10f;
    /// <summary>
    /// Defaults used when the difficulty is neither Easy nor Normal; Awake lowers them for those
    /// two.
    /// </summary>
    private int BULLET_COUNT = 8;
    private float ANGLE_OFFSET_STEP = 2f;

    public Boss42Pattern22()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            BULLET_COUNT = 3;
            // On Easy the ring turns 0.1 degrees per shot, about 3 degrees over the 30 shots of a
            // 3 s move phase. Normal uses 1 degree and the default is 2.
            ANGLE_OFFSET_STEP = Boss42Pattern22.SHOOT_INTERVAL;
            return;
        }
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_COUNT = 6;
            ANGLE_OFFSET_STEP = 1f;
        }
    }

    private void Start()
    {
        _startPosition = new UnityEngine.Vector2(550f, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;

        _shootTimer = new Timer(SHOOT_INTERVAL, delegate ()
        {
            if (_rotate)
            {
                // Even loops turn the ring one way and odd loops the other, so consecutive bursts
                // alternate direction.
                if (_loopCounter % 2 == 0)
                {
                    _angleOffset += ANGLE_OFFSET_STEP;
                }
                else
                {
                    _angleOffset -= ANGLE_OFFSET_STEP;
                }
                if (_angleOffset >= 360f)
                {
                    _angleOffset -= 360f;
                }
                if (_angleOffset < 0f)
                {
                    _angleOffset += 360f;
                }
            }
            UnityEngine.Vector2 lhs = default(UnityEngine.Vector2);
            // Half the ring spacing in integer math: 8 bullets give 22, 6 give 30 and 3 give 60
            // degrees. Each left-turning shot is therefore offset from its right-turning partner
            // by about half a gap.
            float d = (float)(360 / BULLET_COUNT / 2);
            for (int i = 0; i < BULLET_COUNT; i++)
            {
                _angle = (float)(i * 360 / BULLET_COUNT) + _angleOffset;
                lhs = new UnityEngine.Vector2(UnityEngine.Mathf.Cos(_angle * 0.017453292f), UnityEngine.Mathf.Sin(_angle * 0.017453292f));
                // Each shot starts 60 units out from the boss along its own angle, using the same
                // angle as its initial heading.
                Boss42Bullet22.Spawn(_index1, _bossSprite.Position + lhs * 60f, _angle, 400f, false);
                float num = _angle + d;
                lhs = new UnityEngine.Vector2(UnityEngine.Mathf.Cos(num * 0.017453292f), UnityEngine.Mathf.Sin(num * 0.017453292f));
                Boss42Bullet22.Spawn(_index2, _bossSprite.Position + lhs * 60f, num, 400f, true);
            }
        });
        _shootTimer.Start();

        _angleMoveTimer = new Timer(ANGLE_MOVE_TIME, delegate ()
        {
            _wait = true;
            // After the fourth wait has counted a loop, the move phase that ends next moves to the
            // next pattern instead of pausing again.
            if (_loopCounter == LOOP_COUNT)
            {
                _wait = false;
                _ownerWave.NextPattern();
            }
        });
        _angleMoveTimer.Start();

        _waitTimer = new Timer(WAIT_TIME, delegate ()
        {
            _wait = false;
            _rotate = false;
            _angleOffset = UnityEngine.Random.Range(0, 360);
            _index1 = UnityEngine.Random.Range(45, 50);
            // Rerolls until the two sprite indices differ. Integer Random.Range excludes its upper
            // bound, so both values come from 45 to 49.
            do
            {
                _index2 = UnityEngine.Random.Range(45, 50);
            }
            while (_index1 == _index2);
            _loopCounter++;
        });
        _waitTimer.Start();

        _angleWaitTimer = new Timer(ANGLE_WAIT_TIME, delegate ()
        {
            _rotate = true;
        });
        _angleWaitTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();
        _wait = false;
        _rotate = false;
        _loopCounter = 0;
        _angleOffset = UnityEngine.Random.Range(0, 360);
        _index1 = UnityEngine.Random.Range(45, 50);
        do
        {
            _index2 = UnityEngine.Random.Range(45, 50);
        }
        while (_index1 == _index2);
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // Shooting continues in both active phases, but only one of the angle-wait and angle-move
        // timers advances, chosen by _rotate. During the wait phase nothing fires.
        if (!_wait)
        {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            if (_rotate)
            {
                _angleMoveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
                return;
            }
            _angleWaitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
            return;
        }
        else
        {
            _waitTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }
}
