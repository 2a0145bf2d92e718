/*
 * A companion that is pinned to the player's position each update and carries two claws; on death
 * it resets both claw lasers, plays a death effect at each claw and hides.
 */
using UnityEngine;

public class RawajaRakyan : Rakyan 
{
    
    public RawajaClaw RightClaw;
    
    public RawajaClaw LeftClaw;
    
    private Vector3 m_pos = Vector3.zero;

    protected override void Start ()
    {
        base.Start();
        
        // Two effects are preloaded, one for each claw in OnDead.
        RGPoolManager.Preload("FamiliarDeathFX", 2);
    }
    
    /// <summary>
    /// deltaMove and deltaTime are ignored; only x and y follow the player, and z is kept.
    /// </summary>
    protected override void _updatePosition (Vector2 deltaMove, float deltaTime)
    {
        m_pos.x = Player.Position.x;
        m_pos.y = Player.Position.y;
        m_pos.z = m_cachedTransform.localPosition.z;
        
        m_cachedTransform.localPosition = m_pos;
    }
    
    protected override void OnAlive()
    {
        m_cachedTransform.localPosition = new Vector3(Player.Position.x , Player.Position.y , m_cachedTransform.localPosition.z);
        m_cachedGameobject.SetActive(true);
    }
    
    protected override void OnDead ()
    {
        if (RightClaw != null && LeftClaw != null)
        {
            RightClaw.FamiliarLaser.Reset();
            LeftClaw.FamiliarLaser.Reset();
            
            (RGPoolManager.Spawn("FamiliarDeathFX") as FamiliarDeathFX).Initialize(RightClaw.transform.position, 0.8f);
            (RGPoolManager.Spawn("FamiliarDeathFX") as FamiliarDeathFX).Initialize(LeftClaw.transform.position, 0.8f);
        }
        
        m_cachedGameobject.SetActive(false);
    }
}
