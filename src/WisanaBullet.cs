using UnityEngine;

/// <summary>
/// Homing missile: locks on to the nearest valid enemy in view, bends its heading toward it each
/// frame, spins its sprite and unspawns outside a fixed rectangle.
/// </summary>
public class WisanaBullet : PlayerBullet 
{
	private const float LEFT_BOUND = -270;
	private const float RIGHT_BOUND = 1230;
	private const float TOP_BOUND = 920;
	private const float BOTTOM_BOUND = -280;

	private Enemy m_currentTarget;
	/// <summary>
	/// x from -270 to 1230 and y from -280 to 920, i.e. 1500 by 1200.
	/// </summary>
	private Rect MISSILE_BOUND = new Rect(LEFT_BOUND, BOTTOM_BOUND, RIGHT_BOUND - LEFT_BOUND , TOP_BOUND - BOTTOM_BOUND); 

	public float TurnSpeed = 8f;
	public float RotateSpeed = 2f;

	protected override void Awake()
	{
		base.Awake();
		// Spawn hook clears the lock so a reused missile seeks anew.
		m_pooler.OnSpawnObject = () =>
		{
			m_currentTarget = null;
		};
    }

	protected override void Update()
    {
        float deltaTime = Time.deltaTime;
        if (m_currentTarget == null || m_currentTarget.IsDead)
        {
            SeekTarget();
        }
        else
        {
            Vector2 direction = (m_currentTarget.Position - m_sprite.Position);
            direction.Normalize();
            // Still can have a vector to turn, but missle will turn to that vector
            m_direction = m_direction + (direction * TurnSpeed * deltaTime);
            // Steering adds TurnSpeed * deltaTime of the target direction and renormalizes; at 60
            // fps with TurnSpeed 8 that is about 0.13 per frame, so the turn is gradual.
            m_direction.Normalize();
            if (m_currentTarget.Sprite.IsOutOfView)
            {
                m_currentTarget = null;
            }
        }
        m_sprite.Position += m_direction * Speed * deltaTime;
        // Spins 720 degrees per second at RotateSpeed 2, wrapped into 0 to 360; only the sprite's
        // look changes, not its heading.
        m_sprite.Rotation -= (360 * RotateSpeed) * Time.deltaTime;
        m_sprite.Rotation = Mathf.Repeat(m_sprite.Rotation, 360f);
        if (!MISSILE_BOUND.Contains(m_sprite.Position))
        {
            RGPoolManager.Unspawn(m_pooler);
        }
    }

    /// <summary>
    /// Skips minions that are invulnerable or dead, immune bosses and anything out of view. The
    /// lock moves to an enemy whenever it sets a new minimum distance under 2000, so the nearest
    /// wins and earlier ones win ties. With no candidate, the missile keeps its heading.
    /// </summary>
    void SeekTarget()
    {
        if (Enemy.ActiveEnemies == null || Enemy.ActiveEnemies.Count == 0)
        {
            // Do nothing
            return;
        }
        float nearest = 2000;
        float lastFrameNearest = 2000;
        foreach (Enemy enemy in Enemy.ActiveEnemies)
        {
            if (enemy is Minion && (!enemy.IsVulnerable || enemy.IsDead))
			{
				continue;
			}
			else if (enemy is Boss && (enemy as Boss).Immune)
			{
				continue;
			}
			else if (enemy.Sprite.IsOutOfView)
			{
				continue;
			}
			else
			{
				nearest = Mathf.Min(nearest, Vector2.Distance(m_sprite.Position, enemy.Position));
				// Closest target
				if (lastFrameNearest != nearest) m_currentTarget = enemy;
				lastFrameNearest = nearest;
			}

            
        }
    }
}
