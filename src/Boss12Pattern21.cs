/*
 * Runs a timed boss phase that streams minions out of a crack, and on Normal and Hard also fires
 * player-aimed rings of bullets. When the boss first reaches its start position it spawns a circle
 * effect and activates three crack objects. A wave-change handler later removes the circle and
 * fades all the cracks. Minion spawning speeds up over the phase, and crack 0 plays a short frame
 * animation. After ACTIVE_TIME crack 0 fades and the wave moves on.
 */
using UnityEngine;
using System.Xml.Serialization;
using Holoville.HOTween;

public class Boss12Pattern21 : BossWavePattern {

    #region Declarations
    private float MOVE_SPEED = 10f;

    private float ACTIVE_TIME = 10f;
    private Timer _activeTimer;

    private float SHOOT_INTERVAL = 2f;
    private Timer _shootTimer;
    private int BULLET_SPEED = 400;
    private int BULLET_COUNT = 10;
    private float _angleOffset;
    private float _angle;
    private Vector2 LAUNCH_OFFSET = new Vector2(-50f, -10f);

    private float MAXSPEED = 300;
    private const float SPAWN_ANGLE = 60f;
    private const float MINSPEED = 100f;
    private Vector2 SPAWN_OFFSET = new Vector2(-110f, -10f);
    private Timer _spawnTimer;
    private float MAX_SPAWN_INTERVAL = 0.5f;
    private float MIN_SPAWN_INTERVAL = 0.1f;
    private float _spawnInterval = 0.5f;
    private Timer _spawnIntervalTimer;
    private float _animationFrameTimeRemaining;

    
    private Boss12 _boss;
    private bool _easy;
    #endregion

    #region System functions
    protected override void Awake() {
        base.Awake();
        _easy = false;
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            // Easy turns off the ring shots entirely through _easy; Hard keeps the declared
            // defaults.
            _easy = true;
            MAXSPEED = 200;
            MAX_SPAWN_INTERVAL = 0.65f;
            MIN_SPAWN_INTERVAL = 0.35f;
        } else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            SHOOT_INTERVAL = 4;
            BULLET_SPEED = 300;
            BULLET_COUNT = 6;
            MAXSPEED = 250f;
            MAX_SPAWN_INTERVAL = 0.5f;
            MIN_SPAWN_INTERVAL = 0.25f;
        }
    }

    private void Start() {
        _boss = _ownerBoss as Boss12;
        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        // Ends the phase: fades crack 0 over 0.35 s and hands control back to the wave.
        _activeTimer = new Timer(ACTIVE_TIME, () => {
            HOTween.To(_boss.Cracks[0], 0.35f, "Alpha", 0);
            _ownerWave.NextPattern();
        });
        _activeTimer.Start();
        
        _shootTimer = new Timer(SHOOT_INTERVAL, () => {
            if(Player.Instance != null) {
                // With no player, the previous _angleOffset is reused for this ring.
                Vector2 direction = Player.Position - (_bossSprite.Position + LAUNCH_OFFSET);
                direction.Normalize();
                _angleOffset = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            }
            for(int i = 0; i < BULLET_COUNT; i++) {
                // Spaces the ring evenly and rotates it so that bullet 0 points at the player. For
                // example, 6 bullets go at 0°, 60°, …, 300° plus the offset.
                _angle = i * 360 / BULLET_COUNT + _angleOffset;

                EnemyBullet.Spawn("BossBulletBasic", 61, new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad)), _angle, _bossSprite.Position + LAUNCH_OFFSET, BULLET_SPEED);
            }
        });
        _shootTimer.Start();

        _spawnTimer = new Timer(_spawnInterval, () => {
            // A heading of 180° ± 30° sends minions leftward; the sprite is rotated by that
            // deviation from 180°.
            float angle = 180f + Random.Range(-30f,30f);
            Boss12Spawn spawn = RGPoolManager.Spawn("Boss12Spawn") as Boss12Spawn;
            spawn.Sprite.Position =  _bossSprite.Position + SPAWN_OFFSET;
            spawn.Sprite.Rotation = angle - 180f;
            spawn.Speed = Random.Range(MINSPEED, MAXSPEED);
            spawn.Direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        });
        _spawnTimer.Start();

        // Every MAX_SPAWN_INTERVAL seconds this shortens the spawn gap by 0.05 s, down to
        // MIN_SPAWN_INTERVAL, and pushes the new gap into the spawn timer. On Hard, 0.5 reaches
        // the 0.1 floor after 8 steps, about 4 s.
        _spawnIntervalTimer = new Timer(MAX_SPAWN_INTERVAL, () => {
            _spawnInterval -= 0.05f;
            if(_spawnInterval < MIN_SPAWN_INTERVAL) {
                _spawnInterval = MIN_SPAWN_INTERVAL;
            }
            _spawnTimer.TimeInterval = _spawnInterval;
        });
        _spawnIntervalTimer.Start();

        // Sets itself to null at the end, so it runs only on the first arrival.
        _onStartPositionArrival = () => {
            _boss.Circle.Spawn(_bossSprite.Position, new Vector2(412.5f, 412.5f));
            for(int i = 0; i < 3; i++) {
                _boss.Cracks[i].CachedGameObject.SetActive(true);
            }
            _onStartPositionArrival = null;
        };
    }
    #endregion

    #region BossWavePattern implementation
    protected override void OnStartArrivalOnce() {
        // UnspawnCircle removes itself from the event when it runs, so each subscription handles a
        // single wave change.
        Boss.OnWaveChange += UnspawnCircle;
    }

    private void UnspawnCircle() {
        _boss.Circle.Unspawn();
        for(int i = 0; i < 3; i++) {
            HOTween.To(_boss.Cracks[i], 0.35f, "Alpha", 0);
        }
        Boss.OnWaveChange -= UnspawnCircle;
    }

    public override void Initialize() {
        base.Initialize();
        _boss.Cracks[0].Alpha = 1f;
        _boss.Cracks[0].Sprite.spriteId = 0;
        // Crack 0 is reset to opaque and to its first frame. It is placed where minions emerge:
        // the start position plus SPAWN_OFFSET.
        _boss.Cracks[0].Position = _startPosition + SPAWN_OFFSET;
        _spawnInterval = MAX_SPAWN_INTERVAL;
    }

    protected override void UpdatePattern(float deltaTime) {
        _activeTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        _spawnIntervalTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        if(_easy == false) {
            _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        _spawnTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        // Steps crack 0 forward one frame every 0.1 s of unscaled time until frame 5. The first
        // step comes on the first update because the field defaults to 0.
        if(_boss.Cracks[0].Sprite.spriteId < 5) {
            _animationFrameTimeRemaining -= deltaTime;
            if(_animationFrameTimeRemaining <= 0) {
                _animationFrameTimeRemaining = 0.1f;
                _boss.Cracks[0].Sprite.spriteId++;
            }
        }
    }
    #endregion
}
