/*
 * Moves a pooled enemy bullet whose path bends under a constant vertical pull. Spawn takes an
 * instance from the pool and sets its frame, heading, speed, sprite rotation and gravity. Unless
 * the bullet is vortexed, Update adds gravity to the direction each frame, turns the sprite to the
 * new heading, moves it, and unspawns it once it leaves the live bound. Start sizes that bound by
 * difficulty.
 */
using UnityEngine;

public class Boss31Bullet11 : EnemyBullet
{
    private float _gravity;
    private bool _isDownGravity;
    // Use this for initialization
    private void Start()
    {
        // Easy gets a bound only a little larger than the area in use, so bullets are removed soon
        // after they leave it. Other difficulties allow a much wider margin.
        if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            _liveBound = new Rect(-60, -60, 1080, 760);
        }
        else
        {
            _liveBound = new Rect(-500, -500, 1560, 1340);
        }
    }

    public static Boss31Bullet11 Spawn(int frameIndex, Vector2 position, Vector2 direction, float angleDirection, float speed, float gravity, bool isDownGravity)
    {
        Boss31Bullet11 bullet = RGPoolManager.Spawn("Boss31Bullet11") as Boss31Bullet11;
        bullet.Position = position;
        bullet.Sprite.Sprite.spriteId = frameIndex;
        bullet.Direction = direction;
        bullet.Speed = speed;
        // The +180 offset matches the one Update applies, so the sprite does not jump when Update
        // first runs.
        bullet.m_sprite.Rotation = angleDirection + 180;
        bullet._gravity = gravity;
        bullet._isDownGravity = isDownGravity;
        AdjustColliderSize(bullet);
        return bullet;
    }

    protected override void OnCreateObject()
    {
        base.OnCreateObject();
    }

    protected override void Update()
    {
        if (_vortexed)
        {
            base.Update();
        }
        else
        {
            float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
            float newAngleRotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg;
            m_sprite.Rotation = newAngleRotation + 180;
            if(_isDownGravity)
            {
                // Gravity changes the direction vector, not the position, so the vector's length
                // grows and the real speed is m_speed × |direction|. For example, with direction
                // (1,0) and gravity 2, after one second the direction is (1,−2) and the bullet
                // moves at about 2.24 × m_speed.
                m_direction = new Vector2(m_direction.x, m_direction.y - _gravity * deltaTime);
            }
            else
            {
                m_direction = new Vector2(m_direction.x, m_direction.y + _gravity * deltaTime);
            }
            m_sprite.Position += m_direction * m_speed * deltaTime;

            // The bullet is tested after it moves, so it unspawns on the same frame it leaves the
            // bound.
            if (!_liveBound.Contains(m_sprite.Position))
            {
                Unspawn();
                return;
            }
        }
    }
}
