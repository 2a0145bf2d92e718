/*
 * A pooled bullet that flies left with growing speed, curving slowly up or down. The direction is
 * chosen at random each time it is spawned, and the bullet despawns past the left edge. While it
 * is vortexed, the base class moves it instead.
 */
using UnityEngine;

// Array52, 2,
// Bullet Penguin 2 bullet jatuh pake gravitasi
public class Boss52Bullet22 : EnemyBullet
{
    // GRAVITY, TURN_FORCE -> ubah kecepatan
    private const float GRAVITY = 150f;
    private const float TURN_FORCE = 0.025f;

    //Gimana cara dia bergerak
    private bool _turnUp; 

    // Spawn
    public static Boss52Bullet22 Spawn(Vector2 position) 
    {
        Boss52Bullet22 newBullet = RGPoolManager.Spawn("Boss52Bullet22") as Boss52Bullet22;
        newBullet.Position = position;
        newBullet.Direction = new Vector2(1.0f, 0);
        newBullet.Sprite.Rotation = 0f;
        newBullet.Speed = 0;
        AdjustColliderSize(newBullet);
        return newBullet;
    }

    // Reset diri saat spawn
    protected override void OnCreateObject() 
    {
        base.OnCreateObject();
        if (Random.Range(0, 2) == 0)
        {
            _turnUp = false;
            m_sprite.Sprite.spriteId = 63;
        }
        else
        {
            m_sprite.Sprite.spriteId = 64;
            _turnUp = true;
        }
    }

	protected override void Update () 
	{
        if (!_vortexed)
        {
            float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

            // Speed starts at 0 from Spawn and rises 150 per second, so after 2 s of unscaled time
            // it is 300.
            m_speed += GRAVITY * deltaTime;

            // The direction is not normalised, so the y drift of 0.025 per second also slightly
            // lengthens the step. Because position moves along the negated direction, _turnUp
            // lowers y here to make the bullet climb.
            if (_turnUp) m_direction -= new Vector2(0, TURN_FORCE) * deltaTime;
            else m_direction += new Vector2(0, TURN_FORCE) * deltaTime;

            m_sprite.Rotation = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg;
            m_sprite.Position += m_direction * -m_speed * deltaTime;

            // The only way this bullet leaves the pool while not vortexed is by crossing x < -15.
            if (m_sprite.Position.x < -15)
            {
                Unspawn();
            }
        }
        else
        {
            base.Update();
        }
    }
}
