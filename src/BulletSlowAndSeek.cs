/*
 * A bullet that brakes to a stop, then regains its starting speed and turns once towards the
 * player before flying on in a straight line through EnemyBullet's movement.
 */
using UnityEngine;

public class BulletSlowAndSeek : EnemyBullet {
   
    public float SlowRate = 200;
    
    private bool m_slowing;
    
    private float m_originialSpeed;
    
    private void Start()
    {
        m_slowing = true;
        // Read once in Start, so the restored speed is whatever Speed was at that point.
        m_originialSpeed = Speed;
    }
    
    protected override void OnCreateObject()
    { 
        base.OnCreateObject();
        m_slowing = true;
    }
    
    protected override void Update()
    {
        if (m_slowing)
        {
            // For example, speed 250 and SlowRate 200 stop the bullet after 1.25 seconds of game
            // time.
            m_speed -= SlowRate * Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
            
            if(m_speed <= 0)
            {
                m_speed = m_originialSpeed;
                m_slowing = false;
                
                // Without a player, the turn is skipped and base.Update does not run this frame.
                if (Player.Instance == null) return;
                
                m_direction = Player.Position - m_sprite.Position;
                m_direction.Normalize();
                m_sprite.Rotation = Mathf.Atan2 (m_direction.y, m_direction.x) * Mathf.Rad2Deg + 180;
            }
        }
        
        base.Update();
    }
}
