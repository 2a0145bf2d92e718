/*
 * Runs a timed boss phase that fires minions leftward from two fixed points at x 930, and on
 * Normal and Hard also fires player-aimed bullet rings. Cracks 1 and 2 are reset at those two
 * points in Initialize and animated together. This class changes their alpha and frame but never
 * calls SetActive, which Boss12Pattern21's arrival callback does for all three cracks. After
 * ACTIVE_TIME both cracks fade and the wave advances.
 */
using UnityEngine;
using System.Xml.Serialization;
using Holoville.HOTween;

public class Boss12Pattern22 : BossWavePattern {

    #region Declarations
    private float MOVE_SPEED = 10f;

    private float ACTIVE_TIME = 8f;
    private Timer _activeTimer;

    private float SHOOT_INTERVAL = 2f;
    private Timer _shootTimer;
    private int BULLET_SPEED = 400;
    private int BULLET_COUNT = 10;
    private float _angleOffset;
    private float _angle;
    private Vector2 LAUNCH_OFFSET = new Vector2(-50f, -10f);

    private float SPAWN_INTERVAL = 0.2f;
    private float MAXSPEED = 400;
    private const float SPAWN_ANGLE = 25f;
    private const float MINSPEED = 200f;
    private Vector2 SPAWN_POSITION1 = new Vector2(930f, 540f);
    private Vector2 SPAWN_POSITION2 = new Vector2(930f, 100f);
    private Timer _spawnTimer;
    private float _animationFrameTimeRemaining;

    private Boss12 _boss;
    private bool _easy;
    #endregion

    #region System functions
    protected override void Awake() {
        base.Awake();
        _easy = false;
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            // Easy skips the ring shots through _easy, and spawns minions less often and more
            // slowly; Hard keeps the defaults.
            _easy = true;
            SPAWN_INTERVAL = 0.6f;
            MAXSPEED = 250f;
        } else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            SHOOT_INTERVAL = 4;
            BULLET_SPEED = 300;
            BULLET_COUNT = 6;
            SPAWN_INTERVAL = 0.35f;
            MAXSPEED = 300f;
        }
    }

    private void Start() {
        _boss = _ownerBoss as Boss12;
        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        // Ends the phase after 8 s of scaled time, fading both cracks over 0.35 s.
        _activeTimer = new Timer(ACTIVE_TIME, () => {
            HOTween.To(_boss.Cracks[1], 0.35f, "Alpha", 0);
            HOTween.To(_boss.Cracks[2], 0.35f, "Alpha", 0);
            _ownerWave.NextPattern();
        });
        _activeTimer.Start();

        // This is the same aimed ring as in Boss12Pattern21: bullet 0 points at the player and the
        // rest are spaced 360/BULLET_COUNT apart. With 10 bullets they are 36° apart.
        _shootTimer = new Timer(SHOOT_INTERVAL, () => {
            if(Player.Instance != null) {
                Vector2 direction = Player.Position - (_bossSprite.Position + LAUNCH_OFFSET);
                direction.Normalize();
                _angleOffset = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            }
            for(int i = 0; i < BULLET_COUNT; i++) {
                _angle = i * 360 / BULLET_COUNT + _angleOffset;

                EnemyBullet.Spawn("BossBulletBasic", 61, new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad)), _angle, _bossSprite.Position + LAUNCH_OFFSET, BULLET_SPEED);
            }
        });
        _shootTimer.Start();

        _spawnTimer = new Timer(SPAWN_INTERVAL, () => {
            // Each tick spawns two minions, one at each position. Each gets its own heading of
            // 180° ± 12.5° and its own random speed.
            float angle = 180f + Random.Range(-SPAWN_ANGLE / 2, SPAWN_ANGLE / 2);
            Boss12Spawn spawn = RGPoolManager.Spawn("Boss12Spawn") as Boss12Spawn;
            spawn.Sprite.Position = SPAWN_POSITION1;
            spawn.Sprite.Rotation = angle - 180f;
            spawn.Speed = Random.Range(MINSPEED, MAXSPEED);
            spawn.Direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));

            angle = 180f + Random.Range(-SPAWN_ANGLE / 2, SPAWN_ANGLE / 2);
            spawn = RGPoolManager.Spawn("Boss12Spawn") as Boss12Spawn;
            spawn.Sprite.Position = SPAWN_POSITION2;
            spawn.Sprite.Rotation = angle - 180f;
            spawn.Speed = Random.Range(MINSPEED, MAXSPEED);
            spawn.Direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        });
        _spawnTimer.Start();
    }
    #endregion

    #region BossWavePattern implementation
    public override void Initialize() {
        base.Initialize();
        _boss.Cracks[1].Alpha = 1f;
        _boss.Cracks[2].Alpha = 1f;
        _boss.Cracks[1].Sprite.spriteId = 0;
        _boss.Cracks[2].Sprite.spriteId = 0;
        // The cracks sit exactly at the two minion spawn points.
        _boss.Cracks[1].Position = SPAWN_POSITION1;
        _boss.Cracks[2].Position = SPAWN_POSITION2;
    }

    protected override void UpdatePattern(float deltaTime) {
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if(_easy == false) {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        _spawnTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        // Only crack 1's frame is tested and advanced; crack 2 copies it so the two stay in step.
        // Frames advance every 0.1 s of unscaled time, up to frame 5.
        if(_boss.Cracks[1].Sprite.spriteId < 5) {
            _animationFrameTimeRemaining -= deltaTime;
            if(_animationFrameTimeRemaining <= 0) {
                _animationFrameTimeRemaining = 0.1f;
                _boss.Cracks[1].Sprite.spriteId++;
                _boss.Cracks[2].Sprite.spriteId = _boss.Cracks[1].Sprite.spriteId;
            }
        }
    }
    #endregion
}
