/*
 * Controls a boss's entrance and death. It glides in from beyond the right side of the screen.
 * When killed, it sets off small explosions for two seconds, then a final crash hides the sprite,
 * fades the screen and stops gameplay. Its bullet pools are created per difficulty in Initialize.
 */
using UnityEngine;
using HoloFantasy;
using System.Xml.Serialization;
using Holoville.HOTween;

public class Boss21 : Boss {

    #region Declarations
    private const float TO_SCENE_SPEED = 10f;
    private Vector2 _toScenePosition;

    private float _timeBeforeVanish = 2f;
    private Timer _explosionTimer;
    #endregion

    #region System functions
    protected override void Awake() {
        base.Awake();
        // Each firing plays a sound and places an explosion at a random point within the sprite's
        // bounds; Random.Range(-w, w) / 2 spans plus or minus half the width.
        _explosionTimer = new Timer(0.125f, () => {
            RGSoundManager.PlaySFX("MonsterDie3");
            BossDeathExploFX deathExplosion = RGPoolManager.Spawn("BossDeathExploFX") as BossDeathExploFX;
            deathExplosion.Initialize(_sprite.Position + new Vector2(Random.Range(-_sprite.Size.x, _sprite.Size.x) / 2, Random.Range(-_sprite.Size.y, _sprite.Size.y) / 2));
        });
        _explosionTimer.Start();
    }

    protected override void Start() {
        Enemy.ActiveEnemies.Add(this);
        RGSoundManager.PlaySFXOneShot("Effect/RoarHarmony");
        // Starts one sprite width past x 960 and heads for half a width short of it.
        _sprite.Position = new Vector2(960 + _sprite.Size.x, 320f);
        _toScenePosition = new Vector2(960 - _sprite.Size.x / 2, 320f);

        RGPoolManager.CreatePool("BossDeathExploFX", "Prefabs/GamePlay/Effect/BossDeathExplosion");
        RGPoolManager.Preload("BossDeathExploFX", 7);
    }
    #endregion

    #region Boss implementation
    protected override void ToScene(float deltaTime) {
        Vector2 differenceVector = _toScenePosition - _sprite.Position;
        // Each frame moves a quarter of the remaining gap times TO_SCENE_SPEED × deltaTime, an
        // exponential approach. At 60 fps with multiplier 1, each frame closes about 4% of the
        // gap.
        differenceVector /= 4f;

        _sprite.Position += differenceVector * TO_SCENE_SPEED * deltaTime * TimeManager.GlobalSpeedMultiplier;
        // The 5-unit threshold ends a glide that would otherwise only approach the target without
        // reaching it.
        if(Vector2.Distance(_toScenePosition, _sprite.Position) <= 5) {
            _bossState = null;
			if(Boss.OnFinishToScene != null) {
				Boss.OnFinishToScene();
			}
        }
    }

    protected override void Dead(float deltaTime) {
        if(_timeBeforeVanish > 0) {
            _timeBeforeVanish -= deltaTime * TimeManager.GlobalSpeedMultiplier;
            // Runs once, on the frame the two-second countdown crosses zero.
            if(_timeBeforeVanish <= 0) {

                RGSoundManager.PlaySFXOneShot("Effect/BigCrash");
                RGSoundManager.PlaySFXOneShot("Roar");
                EnemyDeathFX fx = RGPoolManager.Spawn("EnemyDeathFX") as EnemyDeathFX;
                fx.Initialize(_sprite.Position, _sprite.Size * 2);
                _sprite.Visible = false;
                HUDManager.EndGameFadeOutScreen();
                GameManager.IsGameplayRunning = false;
            }
            // Explosions stop once the countdown is over, because this update sits inside the
            // countdown branch.
            _explosionTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }

        if(_isDead) {
            // While dead, the sprite sinks at 25 units/s on each axis, drifting left when flipped
            // and right otherwise.
            if(_sprite.FlipX) {
                _sprite.Position += new Vector2(-1f, -1f) * 25f * deltaTime * TimeManager.GlobalSpeedMultiplier;
            } else {
                _sprite.Position += new Vector2(1f, -1f) * 25f * deltaTime * TimeManager.GlobalSpeedMultiplier;
            }
        }
    }

    protected override void Initialize() {
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy) {
            // Easy creates no Boss21Bullet21 pool.
            CreateBossBullet("BossBulletBasic", 25);
            CreateBossBullet("Boss21Bullet31", 25);
        } else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            CreateBossBullet("BossBulletBasic", 50);
            CreateBossBullet("Boss21Bullet21", 10);
            CreateBossBullet("Boss21Bullet31", 55);
        } else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Hard) {
            CreateBossBullet("BossBulletBasic", 75);
            CreateBossBullet("Boss21Bullet21", 25);
            CreateBossBullet("Boss21Bullet31", 95);
        }
    }
    #endregion
}
