/*
 * Spins three emitters 100 units around the boss, each spraying basic bullets, and periodically
 * fires rings of slow Boss62Bullet21. After BIG_SHOOT_COUNT rings, big-ring firing stops and the
 * pattern advances once a 2.5 s timer runs out; the three emitters keep firing during that wait.
 * The boss does not hop in this pattern. _rotateTimer writes _launchAngles and _launchPositions,
 * and shoot reads them.
 */
using System;
using UnityEngine;

public class Boss62Pattern21 : BossWavePattern
{
    private float MOVE_SPEED = 10f;
    private float SHOOT_INTERVAL = 0.035f;
    private int BIG_BULLET_COUNT = 8;
    private const float BULLET_MAX_SPEED = 350f;
    private const float BULLET_MIN_SPEED = 200f;
    private const int BULLET_COUNT = 3;
    private const float BIG_SHOOT_INTERVAL = 2f;
    private const float BIG_BULLET_SPEED = 150f;
    private const float ROTATE_INTERVAL = 0.1f;
    private const float ANGLE_STEP = 5;
    private const int BIG_SHOOT_COUNT = 3;

    private Timer _shootTimer;
    private Timer _bigShootTimer;
    private Timer _rotateTimer;
    private Timer _nextWaveTimer;

    private float[] _launchAngles;
    private Vector2[] _launchPositions;
    private float _angleOffset;

    private int _launchIndex;
    private bool _active;
    private int _bigShootCount;

    protected override void Awake()
    {
        base.Awake();

        // The spray interval and ring size are 0.65 s and 3 on Easy, 0.15 s and 6 on Normal, and
        // 0.035 s and 8 on Hard.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SHOOT_INTERVAL = 0.65f;
            BIG_BULLET_COUNT = 3;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SHOOT_INTERVAL = 0.15f;
            BIG_BULLET_COUNT = 6;
        }
    }

    void Start()
    {
        _startPosition = new Vector2(1000 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        // Both arrays stay zero until the first rotate callback fills them.
        _launchAngles = new float[BULLET_COUNT];
        _launchPositions = new Vector2[BULLET_COUNT];

        StartPatternDelayTime = 0.5f;

        _shootTimer = new Timer(SHOOT_INTERVAL, shoot);
        _shootTimer.Start();

        // Ring bullets are spaced evenly around a random integer offset (120°, 60° or 45° apart).
        // After the third ring, _active turns off and the wait for the next pattern begins.
        _bigShootTimer = new Timer(BIG_SHOOT_INTERVAL, () =>
        {
            float _offsetAngle = UnityEngine.Random.Range(0, 360);

            for (int i = 0; i < BIG_BULLET_COUNT; i ++)
            {
                float _launchAngle = i * 360 / BIG_BULLET_COUNT + _offsetAngle;

                EnemyBullet.Spawn("Boss62Bullet21", 7, _launchAngle, _bossSprite.Position + new Vector2(-15, 0), BIG_BULLET_SPEED);
            }

            _bigShootCount ++;
            if(_bigShootCount == BIG_SHOOT_COUNT)
            {
                _active = false;
            }
        });
        _bigShootTimer.Start();

        // The emitters turn 5° per SHOOT_INTERVAL. That is about 143°/s on Hard and about 7.7°/s
        // on Easy. They sit at 0°, 120° and 240° plus the offset, 100 units from a point 15 left
        // of the boss.
        _rotateTimer = new Timer(SHOOT_INTERVAL, () =>
        {
            _angleOffset += ANGLE_STEP;

            Vector2 _dir;

            for (int i = 0; i < BULLET_COUNT; i++)
            {
                _launchAngles[i] = i * 360 / BULLET_COUNT + _angleOffset;

                _dir = new Vector2(Mathf.Cos(_launchAngles[i] * Mathf.Deg2Rad), Mathf.Sin(_launchAngles[i] * Mathf.Deg2Rad));
                _launchPositions[i] = _bossSprite.Position + new Vector2(-15, 0) + _dir * 100;
            }
        });
        _rotateTimer.Start();

        // This timer only ticks once _active is false, in UpdatePattern.
        _nextWaveTimer = new Timer(2.5f, _ownerWave.NextPattern);
        _nextWaveTimer.Start();
    }

    public override void Initialize()
    {
        base.Initialize();

        _active = true;
        _bigShootCount = 0;
    }

    protected override void OnStartArrivalOnce()
    {
        ((Boss62)_ownerBoss).Circle.Spawn(_bossSprite.Position + new Vector2(-15, 0), new Vector2(300, 300));
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // The rotate timer shares the shoot interval and is updated first. When both come due on
        // the same frame, the emitter positions are refreshed before the volley uses them.
        _rotateTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if (_active)
        {
            _bigShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        else
        {
            _nextWaveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void shoot()
    {
        for(int i= 0; i<BULLET_COUNT; i ++)
        {
            // Each emitter fires one bullet with effect 0 or 1 and an angle jitter of -22 to 21°.
            // The speed is a float between 200 and 350.
            EnemyBullet.Spawn("BossBulletBasic", UnityEngine.Random.Range(0, 2), _launchAngles[i] + UnityEngine.Random.Range(-22, 22),
                    _launchPositions[i], UnityEngine.Random.Range(BULLET_MIN_SPEED, BULLET_MAX_SPEED));
        
        }
    }
}
