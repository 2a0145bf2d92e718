/*
 * Pattern that fires rings of Boss52Bullet31 from 25 units right of the boss. A ring fires once at
 * pattern start through _onStartPattern and again each time the 4.5 second timer fires. The
 * direction flag passed to the bullets alternates with each volley.
 */
using UnityEngine;

public class Boss52Pattern31 : BossWavePattern 
{
    const float MOVE_SPEED = 10f;

    const float SHOOT_INTERVAL = 4.5f;

    int BULLET_COUNT = 5;

    Timer _shootTimer;

    bool _onDelay;

    bool _cw;

    protected override void Awake()
    {
        base.Awake();

        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            // Normal fires 3 bullets per volley; other difficulties keep 5.
            BULLET_COUNT = 3;
        }
    }

    void Start ()
    {
        _startPosition = new Vector2(950 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        StartPatternDelayTime = 1f;

        _shootTimer = new Timer(SHOOT_INTERVAL, Shoot);
        _shootTimer.Start();

        _onStartPattern = Shoot;
    }

    protected override void OnStartArrivalOnce()
    {
        (_ownerBoss as Boss52).Circle.Spawn(_bossSprite.Position + new Vector2(35f, 0), new Vector2(400, 400));
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    protected override void UpdatePattern( float deltaTime )
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }

    void Shoot()
    {
        Vector2 norm;

        float angle;

        Vector2 position = _bossSprite.Position + new Vector2(25, 0);
        for (int i = 0; i < BULLET_COUNT; i++)
        {
            // Integer division; 5 bullets give 72 degree steps and 3 give 120.
            angle = i * 360 / BULLET_COUNT;

            norm = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));

            // The second argument is the spawn point pushed MOVE_SPEED (10) units along this
            // bullet's ring direction.
            Boss52Bullet31.Spawn(position, position + MOVE_SPEED * norm, norm, _cw);
        }

        _cw = !_cw;
    }
}
