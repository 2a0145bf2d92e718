/*
 * Fires rings of Boss62Bullet12 outward from the player's current position every 4 s, while spare
 * circle 0 follows the player and the boss hops between random points. Start caches the boss and
 * builds the timers, and _onStartPattern spawns the circle at the player. The active timer
 * advances the wave after 10 s and removes the circle. OnStartArrivalOnce also subscribes
 * UnspawnCircle to Boss.OnWaveChange, and UnspawnCircle removes itself once it runs.
 */
using System;
using UnityEngine;

public class Boss62Pattern12 : BossWavePattern
{
    private float MOVE_SPEED = 10f;
    private int BULLET_COUNT = 6;
    private const float ACTIVE_DURATION = 10f;
    private const float MOVE_INTERVAL = 1.5f;
    private const float MOVE_DURATION = 0.75f;
    private const float SHOOT_INTERVAL = 4f;
    private const float BULLET_SPEED = 450f;

    private Timer _shootTimer;
    private Timer _activeTimer;

    private Timer _moveTimer;
    private float _easePercentage;
    private Vector2 _targetPosition, _currentPosition;
    private bool _move;
    private Boss62 _boss;

    protected override void Awake()
    {
        base.Awake();

        // The ring has 3 bullets on Easy, 5 on Normal and 6 on Hard. Awake sets this before any
        // shot is fired.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            BULLET_COUNT = 3;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            BULLET_COUNT = 5;
        }
    }

    void Start()
    {
        // Circles is read through the Boss62 cast, so this pattern works only under a Boss62.
        _boss = (Boss62)_ownerBoss;

        _startPosition = new Vector2(1000 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        _currentPosition = _startPosition;
        _targetPosition = _startPosition;

        StartPatternDelayTime = 0.5f;

        _shootTimer = new Timer(SHOOT_INTERVAL, shoot);
        _shootTimer.Start();

        // Hop targets use integer coordinates: x from 700 to 799 and y from 150 to 489.
        _moveTimer = new Timer(MOVE_INTERVAL, () =>
        {
            _move = true;
            _easePercentage = 0;

            _currentPosition = _targetPosition;
            _targetPosition = new Vector2(UnityEngine.Random.Range(700, 800), UnityEngine.Random.Range(150, 490));
        });
        _moveTimer.Start();

        _activeTimer = new Timer(ACTIVE_DURATION, () =>
        {
            _ownerWave.NextPattern();
            _boss.Circles[0].Unspawn();
        });
        _activeTimer.Start();

        _onStartPattern = () => {
            _boss.Circles[0].Spawn(Player.Position, new Vector2(250, 250));
        };
    }

    public override void Initialize()
    {
        base.Initialize();

        _move = false;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
    }

    protected override void OnStartArrivalOnce()
    {
        Boss.OnWaveChange += UnspawnCircle;
    }

    /// <summary>
    /// Unsubscribing inside the handler makes each subscription fire only once.
    /// </summary>
    private void UnspawnCircle()
    {
        _boss.Circles[0].Unspawn();
        Boss.OnWaveChange -= UnspawnCircle;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // Keeps the circle on the player every frame so it marks where the next ring will appear.
        _boss.Circles[0].Sprite.Position = Player.Position;
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if (_move && _easePercentage < 1)
        {
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;

            float _newX = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, Easing.EaseOut(_easePercentage, EasingType.Sine));
            float _newY = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, Easing.EaseOut(_easePercentage, EasingType.Sine));
            _bossSprite.Position = new Vector2(_newX, _newY);
        }
        else
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void shoot()
    {
        float _launchAngle = 0;
        float _randomOffset = UnityEngine.Random.Range(0, 360);

        int effectId = 5;
        for (int i = 0; i < BULLET_COUNT; i ++)
        {
            // i*360 is divided as integers before the random offset is added. With 5 bullets and
            // an offset of 10, the angles are 10, 82, 154, 226 and 298.
            _launchAngle = i * 360 / BULLET_COUNT + _randomOffset;

            // Effects alternate 5 and 8 by index. With an odd count such as 3 or 5, the first and
            // last bullets both use effect 5.
            if (i % 2 == 0)
            {
                effectId = 5;
            }
            else
            {
                effectId = 8;
            }

            // Every bullet in a ring starts at the player's position, not at the boss.
            EnemyBullet.Spawn("Boss62Bullet12", effectId, _launchAngle, Player.Position, BULLET_SPEED);
        }
    }
}
