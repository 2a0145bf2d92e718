/*
 * Drives a boss attack with two bullet streams: a rapid random spray to the left runs throughout,
 * and after a start delay an alternating seek stream fires until a set number of bullets is spent,
 * then the owning wave moves on. Difficulty overwrites the tuning fields in Awake, before Start
 * builds the timers from them. Every timer advances only in UpdatePattern, scaled by the global
 * speed multiplier.
 */
using UnityEngine;
using System.Xml.Serialization;
using Holoville.HOTween;

public class Boss12Pattern12 : BossWavePattern {

    #region Declarations
    private float MOVE_SPEED = 10f;

    private const float SPRAY_ANGLE = 150f;
    private Timer _sprayShootTimer;
    private float SPRAY_SHOOT_INTERVAL = 0.02f;
    private float MAXSPEED = 400;
    private const float MINSPEED = 200f;
    private Vector2 SPRAY_LAUNCH_OFFSET = new Vector2(-50f,-10f);

    private Timer _seekShootTimer;
    private Timer _seekShootStarterTimer;
    private const float SEEK_SHOOT_INTERVAL = 0.05f;
    private float START_SEEK = 5f;
    private int BULLET_TO_SHOOT = 8;
    private float BULLET_SPEED = 1000f;
    private Vector2 SEEK_LAUNCH_OFFSET = new Vector2(-60f, 90f);

    private int _bulletToShoot;
    private bool _launchUp;
    private bool _shootSeek;
    #endregion

    #region System functions
    protected override void Awake() {
        base.Awake();
        // Hard keeps the declared defaults; only Easy and Normal overwrite them.
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            SPRAY_SHOOT_INTERVAL = 0.125f;
            MAXSPEED = 300;
            BULLET_TO_SHOOT = 2;
            BULLET_SPEED = 300;
        } else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            // Normal fires the spray at the same 0.05 s rate as the seek stream.
            SPRAY_SHOOT_INTERVAL = SEEK_SHOOT_INTERVAL;
            MAXSPEED = 350;
            BULLET_TO_SHOOT = 4;
            BULLET_SPEED = 500;
        }
    }

    private void Start() {
        _startPosition = new Vector2(1000f - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;

        _sprayShootTimer = new Timer(SPRAY_SHOOT_INTERVAL, () => {
            // A heading of 180° ± 75° fans the spray over a 150° arc to the left. The launch point
            // is jittered by up to 10 units on each axis, and the speed is drawn between MINSPEED
            // and MAXSPEED.
            EnemyBullet.Spawn("BossBulletBasic", 61, 180f + Random.Range(-75f, 75f), _bossSprite.Position + SPRAY_LAUNCH_OFFSET + new Vector2(Random.Range(-10,10),Random.Range(-10,10)), Random.Range(MINSPEED, MAXSPEED));
        });

        // Only raises the flag; UpdatePattern then ticks the seek timer instead of this one.
        _seekShootStarterTimer = new Timer(START_SEEK, () => {
            _shootSeek = true;
        });
        _seekShootTimer = new Timer(SEEK_SHOOT_INTERVAL, shoot);

        _sprayShootTimer.Start();
        _seekShootStarterTimer.Start();
        _seekShootTimer.Start();
    }
    #endregion

    #region BossWavePattern implementation
    public override void Initialize() {
        base.Initialize();
        _shootSeek = false;
        // Resets the seek delay flag and the bullet count each time the pattern starts.
        _bulletToShoot = BULLET_TO_SHOOT;
    }

    protected override void UpdatePattern(float deltaTime) {
        _sprayShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        if(_shootSeek) {
            _seekShootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        } else {
            _seekShootStarterTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }
    #endregion

    #region Instance Functions

    private void shoot() {
        // When the count set in Initialize is spent, the wave is asked for its next pattern.
        if(_bulletToShoot <= 0) {
            _ownerWave.NextPattern();
        }
        Vector2 direction;
        float angle = 0f;
        if(_launchUp) {
            // Integer Random.Range excludes its upper bound, so this gives 0..89° and the other
            // branch gives 270..359°. _launchUp flips after every shot, so the two ranges
            // alternate.
            angle = 45 + Random.Range(-45, 45);
        } else {
            angle = 315 + Random.Range(-45, 45);
        }
        direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        EnemyBullet.Spawn("Boss11Bullet12", 53, direction, angle, _bossSprite.Position + SEEK_LAUNCH_OFFSET, BULLET_SPEED);
        _launchUp = !_launchUp;
        _bulletToShoot--;
    }

    #endregion
}
