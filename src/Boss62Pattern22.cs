/*
 * Hops the boss between random points on the far right and fires one Boss62Bullet22 at the player
 * each time a hop finishes. Each bullet gets a reference to this pattern, which hands out lasers
 * from a 20-slot ring through GetLaser. _onStartPattern fires the first shot when the pattern
 * starts. After SHOOT_COUNT shots, one hop passes without a shot and the next hop advances the
 * wave. The lasers are cleared on arrival and again on the next wave change.
 */
using System;
using UnityEngine;

public class Boss62Pattern22 : BossWavePattern
{
    private float MOVE_SPEED = 10f;
    private float MOVE_INTERVAL = 2.25f;
    private float BULLET_SPEED = 500;
    private int SHOOT_COUNT = 4;

    private const float MOVE_DURATION = 0.75f;

    private Timer _moveTimer;
    private float _easePercentage;
    private Vector2 _targetPosition, _currentPosition;
    private bool _move;

    private BossBasicLaser[] _lasers;
    private int _laserIndex;

    private int _shootCount;

    protected override void Awake()
    {
        base.Awake();

        // Bullet speed, hop interval and shot count are 300, 2.75 s and 2 on Easy, 400, 2.5 s and
        // 3 on Normal, and 500, 2.25 s and 4 on Hard.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            BULLET_SPEED = 300;
            MOVE_INTERVAL = 2.75f;
            SHOOT_COUNT = 2;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_SPEED = 400;
            MOVE_INTERVAL = 2.5f;
            SHOOT_COUNT = 3;
        }
    }

    void Start()
    {
        _startPosition = new Vector2(1050 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        StartPatternDelayTime = 0.5f;

        // Each instance loads its own 20 lasers and registers them with the boss's items.
        _lasers = new BossBasicLaser[20];
        for (int i = 0; i < 20; i ++)
        {
            _lasers[i] = BossBasicLaser.LoadInstance("BossBasicLaser");
            _ownerBoss.BossItems.Add(_lasers[i].gameObject);
        }

        _moveTimer = new Timer(MOVE_INTERVAL, () =>
        {
            _move = true;
            _easePercentage = 0;

            _currentPosition = _targetPosition;
            _targetPosition = new Vector2(UnityEngine.Random.Range(850, 900), UnityEngine.Random.Range(150, 490));
        });
        _moveTimer.Start();

        _onStartPattern = shoot;
    }

    public override void Initialize()
    {
        base.Initialize();

        _move = false;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        _shootCount = 0;
    }

    protected override void OnStartArrivalOnce()
    {
        // Clears lasers left over from an earlier run, then subscribes a handler that removes
        // itself after one wave change.
        ClearLasers();
        Boss.OnWaveChange += ClearLasers;
    }

    private void ClearLasers()
    {
        for(int i = 0; i < _lasers.Length; i++)
        {
            _lasers[i].Unspawn();
        }
        Boss.OnWaveChange -= ClearLasers;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        if (_move && _easePercentage < 1)
        {
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;

            float _newX = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, Easing.EaseOut(_easePercentage, EasingType.Sine));
            float _newY = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, Easing.EaseOut(_easePercentage, EasingType.Sine));
            _bossSprite.Position = new Vector2(_newX, _newY);

            // This runs only on the frame the ease value first reaches 1. After that the hop
            // branch is skipped, so each hop fires at most once.
            if (_easePercentage >= 1)
            {
                shoot();
            }

        }
        else
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void shoot()
    {
        // With a SHOOT_COUNT of 4, counts 0–3 fire (the first from _onStartPattern). At count 4
        // the call only increments the count, giving one silent hop. The next call advances the
        // wave.
        if (_shootCount == SHOOT_COUNT)
        {
            _shootCount++;
            return;
        }
        else if (_shootCount > SHOOT_COUNT)
        {
            _ownerWave.NextPattern();
            return;
        }

        Vector2 _dir = Player.Position - _bossSprite.Position;
        _dir.Normalize();

        // This Spawn overload takes both a direction vector and an angle, here 0.
        Boss62Bullet22 _bullet = (Boss62Bullet22)EnemyBullet.Spawn("Boss62Bullet22", 7, _dir, 0, _bossSprite.Position, BULLET_SPEED);
        _bullet.Pattern = this;

        _shootCount++;
    }

    public BossBasicLaser GetLaser()
    {
        // Indices wrap modulo 20. At index 19 this returns laser 19 and resets to 0, so the 21st
        // call reuses the first laser.
        BossBasicLaser _laser = _lasers[_laserIndex];

        _laserIndex++;
        _laserIndex %= _lasers.Length;

        return _laser;
    }
}
