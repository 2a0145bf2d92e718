/*
 * A wave pattern that holds the boss in place behind its magic circle while Boss42Spawn minions
 * enter from below and fly up-left. Every SPAWN_INTERVAL, a minion spawns at a random x with a
 * speed of 150..300 and a shoot delay that gets shorter the farther right it starts. After ten
 * seconds the circle fades and the wave moves to its next pattern.
 */
using UnityEngine;

public class Boss42Pattern12 : BossWavePattern
{
    const float MOVE_SPEED = 10;
    const float ACTIVE_TIME = 10;

    Timer _activeTimer;

    const float MAXSPEED = 300;
    const float MINSPEED = 150;

    float SPAWN_INTERVAL = 0.1f;

    Timer _spawnTimer;
    Vector2 _direction;

    protected override void Awake()
    {
        base.Awake();

        // Hard keeps 0.1 s between minions, while Easy and Normal space them out.
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            SPAWN_INTERVAL = 0.75f;
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SPAWN_INTERVAL = 0.35f;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The y coordinate reuses MINSPEED, so the start position is at y 150.
        _startPosition = new Vector2(1000 - _bossSprite.Size.x, MINSPEED);
        _moveToStartPosSpeed = MOVE_SPEED;

        _activeTimer = new Timer(ACTIVE_TIME, delegate ()
        {
            (_ownerBoss as Boss42).Circle.UnspawnByFade();
            _ownerWave.NextPattern();
        });
        _activeTimer.Start();

        // Normalised to a 45-degree up-left heading, which matches the -45 sprite rotation.
        _direction = new Vector2(-1, 1);
        _direction.Normalize();

        StartPatternDelayTime = 3;

        _spawnTimer = new Timer(SPAWN_INTERVAL, delegate ()
        {
            Boss42Spawn spawn = RGPoolManager.Spawn("Boss42Spawn") as Boss42Spawn;
            spawn.Sprite.Position = new Vector2(UnityEngine.Random.Range(700, 1600), -100);
            spawn.Sprite.Rotation = -45;
            spawn.Speed = UnityEngine.Random.Range(MINSPEED, MAXSPEED);
            spawn.Direction = _direction;
            // The base delay falls from 3 s at x 700 to 0 at x 1600, plus a random 0.1..1 s. For
            // example, x 1150 gives (1 - 0.5) * 3 = 1.5 s before the random part.
            spawn.TimeToShoot = (1-((spawn.Sprite.Position.x - 700) / 900)) * 3 + UnityEngine.Random.Range(0.1f, 1);
        });
        _spawnTimer.Start();

        _onStartPattern = delegate ()
        {
            (_ownerBoss as Boss42).Circle.Spawn(_bossSprite.Position, new Vector2(400, 400));
        };
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _spawnTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
    }
}
