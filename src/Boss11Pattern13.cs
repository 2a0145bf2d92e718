/*
 * A boss pattern that only fires on Hard: on the other difficulties it hands over to the next
 * pattern as soon as the boss reaches its position. On Hard it fires three cartridges of five
 * paired Boss11Bullet13 bullets, each cartridge with a fresh random speed and amplitude. Meanwhile
 * a separate timer keeps spraying mirrored BossBulletBasic pairs up and down. UpdatePattern
 * advances either the shot timer or the burst timer, depending on whether the cartridge is empty.
 */
using UnityEngine;

public class Boss11Pattern13 : BossWavePattern
{
    private const float TIME_TO_SHOOT = 0.5f;
    private const float SHOOT_INTERVAL = 0.1f;
    private const float BURST_INTERVAL = 0.3f;
    private const int BULLET_TO_SHOOT = 5;
    private const int BURST_TO_SHOOT = 3;

    private int _bulletCartridge;
    private int _burstToShoot;
    private float _speed;
    private int _amplitude;

    private Timer _shootTimer;
    private Timer _burstShootTimer;
    private Timer _safeAreaShootTimer;

    private float MOVE_SPEED = 10.0f;
    private Vector2 BULLET_DIRECTION = -Vector2.right;

    private void Start()
    {
        _startPosition = new Vector2(910f, 320f);
        _moveToStartPosSpeed = MOVE_SPEED;
        // Half a second passes between arriving and the first shot.
        StartPatternDelayTime = TIME_TO_SHOOT;

        _burstShootTimer = new Timer(
            BURST_INTERVAL,
            new Timer.TimerHandler(burst)
        );
        _burstShootTimer.Start();

        _shootTimer = new Timer(
            SHOOT_INTERVAL,
            new Timer.TimerHandler(shoot)
        );
        _shootTimer.Start();

        _safeAreaShootTimer = new Timer(
            SHOOT_INTERVAL,
            new Timer.TimerHandler(safeAreaShoot)
        );
        _safeAreaShootTimer.Start();

        _onStartPositionArrival = new BossDelegate(delegate() {
            if (SaveDataManager.GeneralData.CurrentDifficulty != Difficulty.Hard) {
                _ownerWave.NextPattern();
            }
        });
    }

    public override void Initialize()
    {
        base.Initialize();
        _burstToShoot = BURST_TO_SHOOT;
        _bulletCartridge = BULLET_TO_SHOOT;
        // Int overloads give a speed of 200–399 and an amplitude of 30–149.
        _speed = Random.Range(200, 400);
        _amplitude = Random.Range(30, 150);
    }

    protected override void UpdatePattern(float deltaTime)
    {
        // The burst timer only runs while the cartridge is empty, so it acts as the pause between
        // cartridges.
        if (_bulletCartridge > 0)
        {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        else
        {
            _burstShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        _safeAreaShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }

    private void shoot()
    {
        Boss11Bullet13 bullet;
        bullet = EnemyBullet.Spawn(
          "Boss11Bullet13",
          0,
          BULLET_DIRECTION,
          0,
          _bossSprite.Position,
          _speed
        ) as Boss11Bullet13;
        // The two bullets share start height, speed and amplitude; they differ only in IsUp.
        bullet.YPos = _bossSprite.Position.y;
        bullet.IsUp = true;
        bullet.Amplitude = _amplitude;

        bullet = EnemyBullet.Spawn(
          "Boss11Bullet13",
          1,
          BULLET_DIRECTION,
          0,
          _bossSprite.Position,
          _speed
        ) as Boss11Bullet13;
        bullet.YPos = _bossSprite.Position.y;
        bullet.IsUp = false;
        bullet.Amplitude = _amplitude;

        _bulletCartridge--;
    }

    private void burst()
    {
        // The refill matches BULLET_TO_SHOOT. Starting from 3 bursts, the pattern ends on the
        // third refill, after three cartridges.
        _bulletCartridge = 5;
        _burstToShoot--;
        _speed = Random.Range(200, 400);
        _amplitude = Random.Range(30, 150);

        if (_burstToShoot <= 0)
        {
            _ownerWave.NextPattern();
        }
    }

    private void safeAreaShoot()
    {
        float speed = Random.Range(250, 350);

        // An upward direction with a random horizontal tilt; the second bullet mirrors it downward
        // at the same speed.
        Vector2 dir = new Vector2(Random.Range(-1f, 1f), 1f);
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        EnemyBullet.Spawn(
            "BossBulletBasic",
            50,
            dir,
            angle,
            _bossSprite.Position,
            speed
        );

        angle = Mathf.Atan2(-dir.y, dir.x) * Mathf.Rad2Deg;

        EnemyBullet.Spawn(
            "BossBulletBasic",
            54,
            new Vector2(dir.x, -dir.y),
            angle,
            _bossSprite.Position,
            speed
        );
    }
}
