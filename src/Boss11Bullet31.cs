/*
 * Spawns an invisible carrier bullet with no collider, together with ten BossBulletBasic bullets
 * that start with the same position, direction and speed. After TIME_TO_SPREAD, the still-active
 * children that are not vortexed are stopped. From then on the carrier, which keeps moving, places
 * them every frame on a ring around itself. The ring's radius grows to MAX_RADIUS, and it rotates
 * clockwise or counter-clockwise. Children that become inactive are nulled out rather than
 * removed, so each slot keeps its spacing on the ring. The static Spawn method is what fills the
 * child list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss11Bullet31 : EnemyBullet {
    private const int BULLET_COUNT = 10;
    private const float ROTATING_SPEED = 45f;
    private const float MAX_RADIUS = 100f;
    private const float TIME_TO_SPREAD = 0.3F;

    private List<EnemyBullet> _bullets;
    private float _offsetAngle;
    private float _angle;
    private float _radius;
    private float _timeToSpreadRemaining;
    private bool _isSpread;
    private bool _clockWise;

    protected override void Awake() {
        base.Awake();

        // The carrier is never drawn or hit and cannot be vortexed. Its live bound is widened past
        // the play area, to x −300..1260 and y −300..940, so the ring survives near the edges.
        _vortexable = false;
        _offsetAngle = 0f;
        _radius = 0f;
        _bullets = new List<EnemyBullet>();
        _liveBound = new Rect(-300f, -300f, 1560f, 1240f);
        _colliderz.Coll.enabled = false;
        m_sprite.renderer.enabled = false;
    }

    /// <summary>
    /// Resets the carrier's per-spawn state, because pooled instances are reused. frameIndex
    /// becomes each child's sprite id, and clockwise sets the ring's spin.
    /// </summary>
    public static void Spawn(int frameIndex, Vector2 direction, Vector2 position, float speed, bool clockwise) {
        Boss11Bullet31 boss11Bullet31 = RGPoolManager.Spawn("Boss11Bullet31") as Boss11Bullet31;
        boss11Bullet31.Direction = direction;
        boss11Bullet31.Speed = speed;
        boss11Bullet31.Position = position;
        boss11Bullet31._timeToSpreadRemaining = TIME_TO_SPREAD;
        boss11Bullet31._isSpread = false;
        boss11Bullet31._radius = 0f;
        boss11Bullet31._clockWise = clockwise;

        AdjustColliderSize(boss11Bullet31);

        for(int i = 0; i < BULLET_COUNT; i++) {
            EnemyBullet enemyBullet = RGPoolManager.Spawn("BossBulletBasic") as EnemyBullet;
            enemyBullet.Direction = direction;
            enemyBullet.Speed = speed;
            enemyBullet.Position = position;
            enemyBullet.Sprite.Sprite.spriteId = frameIndex;

            AdjustColliderSize(enemyBullet);

            boss11Bullet31._bullets.Add(enemyBullet);
        }
    }

    protected override void OnDestroyObject() {
        base.OnDestroyObject();

        // The list is emptied so the next Spawn on this pooled instance starts fresh. The child
        // bullets themselves are not unspawned here.
        _bullets.Clear();
    }

    protected override void Update() {
        base.Update();

        float delta = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if(!_isSpread) {
            _timeToSpreadRemaining -= delta;

            if(_timeToSpreadRemaining <= 0f) {
                // Backward walk: inactive children become null so their indices, and therefore
                // their ring angles, stay fixed. Vortexed children are left moving on their own.
                for(int i = _bullets.Count - 1; i >= 0; i--) {
                    EnemyBullet bullet = _bullets[i];

                    if(!bullet.GO.activeInHierarchy) {
                        _bullets[i] = null;
                    } else if(!bullet.Vortexed) {
                        bullet.Direction = Vector2.zero;
                        bullet.Speed = 0f;
                    }
                }

                _isSpread = true;
            }
        } else {
            if(_radius < MAX_RADIUS) {
                // The radius grows at 200 units per second, so it reaches 100 after 0.5 s and is
                // then clamped.
                _radius += 200f * delta;

                if(_radius >= MAX_RADIUS) {
                    _radius = MAX_RADIUS;
                }
            }

            // Clockwise lowers the offset angle. At 45°/s the ring turns once every 8 s, and the
            // offset is kept within 0..360.
            if(_clockWise) {
                _offsetAngle -= ROTATING_SPEED * delta;

                if(_offsetAngle < 0f) {
                    _offsetAngle += 360f;
                }
            } else {
                _offsetAngle += ROTATING_SPEED * delta;

                if(_offsetAngle >= 360f) {
                    _offsetAngle -= 360f;
                }
            }
            
            _angle = 0;

            for(int i = _bullets.Count - 1; i >= 0; i--) {
                // A slot nulled here is skipped by the next check in the same pass.
                if(_bullets[i] != null && !_bullets[i].GO.activeInHierarchy) {
                    _bullets[i] = null;
                }

                if(_bullets[i] != null && !_bullets[i].Vortexed) {
                    // Integer division over the full list count: with 10 slots each step is 36°.
                    // For example, slot 3 with offset 10 sits at 108 + 10 = 118°. Nulled slots
                    // leave gaps instead of closing up.
                    _angle = i * 360 / _bullets.Count + _offsetAngle;

                    Vector2 direction = new Vector2(Mathf.Cos(_angle * Mathf.Deg2Rad), Mathf.Sin(_angle * Mathf.Deg2Rad));
                    _bullets[i].Position = m_sprite.Position + (direction * _radius);
                }
            }
        }
    }
}
