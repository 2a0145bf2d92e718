/*
 * Fires a bomb bullet that flies normally, and after TIME_BEFORE_EXPLODE starts to shrink. Once
 * its width is 10 or less it releases BURST_COUNT waves of BossBulletBasic fans aimed left,
 * centred on 180°. Each wave is slower than the previous one. The bomb then restores its size and
 * unspawns. The fan angles and wave speeds are computed once, in Awake.
 */
using UnityEngine;

public class Boss11Bullet32 : EnemyBullet {
    private const int BURST_COUNT = 3;
    private const float ATTACK_ANGLE = 90;
    private const float TIME_BEFORE_EXPLODE = 0.75f;
    private const float BURST_DECAY = 0.75f;
    
    /// <summary>
    /// Normal difficulty lowers this to 3; others keep 5.
    /// </summary>
    private int BULLET_COUNT = 5;

    private float _angleDiv;
    private int _countFromCenter;
    private float _timeBeforExplodeRemaining;
    private float _angle;
    private Vector2[] _plusDirection;
    private Vector2[] _minusDirection;
    private float[] _plusAngle;
    private float[] _minusAngle;
    private float[] _decaySpeeds;

    protected override void Awake() {
        base.Awake();

        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal) {
            BULLET_COUNT = 3;
        }

        _vortexable = false;
        // With 5 bullets, the step is 90/4 = 22.5° and there are 2 bullets per side: 157.5° and
        // 135°, then 202.5° and 225°. A centre bullet at 180° completes the fan. With 3 bullets,
        // the step is 45°, giving 135°, 180° and 225°. Only the first _countFromCenter entries of
        // each array are filled.
        _angleDiv = ATTACK_ANGLE / (BULLET_COUNT - 1);
        _countFromCenter = (BULLET_COUNT - 1) / 2;
        _plusDirection = new Vector2[BULLET_COUNT];
        _minusDirection = new Vector2[BULLET_COUNT];
        _plusAngle = new float[BULLET_COUNT];
        _minusAngle = new float[BULLET_COUNT];

        float angle = 0;
        
        for(int i = 0; i < _countFromCenter; i++) {
            angle = 180 - (_angleDiv * (i + 1));
            _plusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
            _plusAngle[i] = angle;

            angle = 180 + (_angleDiv * (i + 1));
            _minusDirection[i] = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
            _minusAngle[i] = angle;
        }

        _decaySpeeds = new float[BURST_COUNT];
        // Wave speeds start from m_speed as it stands during Awake, not from the speed given at
        // spawn. Each later wave is 0.75 times the last; for example, 400 gives 400, 300 and 225.
        _decaySpeeds[0] = m_speed;

        for(int i = 1; i < BURST_COUNT; i++) {
            _decaySpeeds[i] = _decaySpeeds[i - 1] * BURST_DECAY;
        }

        _timeBeforExplodeRemaining = TIME_BEFORE_EXPLODE;
    }

    protected override void OnCreateObject() {
        base.OnCreateObject();

        // Pooled instances are reused, so the fuse is reset on each spawn.
        _timeBeforExplodeRemaining = TIME_BEFORE_EXPLODE;
    }

    protected override void Update() {
        base.Update();

        float delta = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        _timeBeforExplodeRemaining -= delta;

        if(_timeBeforExplodeRemaining <= 0f) {
            // Shrinks 300 units per second on each axis. Starting from 150, the width reaches 10
            // after about 0.47 s.
            m_sprite.Size -= new Vector2(150, 150) * delta * 2;

            if(m_sprite.Size.x <= 10) {
                for(int i = 0; i < BURST_COUNT; i++) {
                    EnemyBullet.Spawn("BossBulletBasic", 54, new Vector2(-1, 0), 0f, m_sprite.Position, _decaySpeeds[i]);

                    for(int j = 0; j < _countFromCenter; j++) {
                        EnemyBullet.Spawn("BossBulletBasic", 54, _plusDirection[j], _plusAngle[j], m_sprite.Position, _decaySpeeds[i]);
                        EnemyBullet.Spawn("BossBulletBasic", 54, _minusDirection[j], _minusAngle[j], m_sprite.Position, _decaySpeeds[i]);
                    }
                }

                // The size is restored before unspawning so that a reused instance starts at full
                // size again.
                m_sprite.Size = new Vector2(150, 150);
                Unspawn();
            }
        }
    }
}
