/*
 * A companion that hands Shoot to a timer built from ShootInterval; each time the timer fires
 * while gameplay runs, it sends one pooled RetaBullet rightwards from 50 units ahead of its
 * sprite.
 */
using UnityEngine;

public class RetaRakyan : Rakyan 
{
    
    public float ShootInterval = 0.1f;
    
    private Timer m_shootTimer;
    
    protected override void Awake ()
    {
        base.Awake ();
        
        // ShootInterval is read only here, so changing it after Awake does not change the timer.
        m_shootTimer = new Timer (ShootInterval, Shoot);
        m_shootTimer.Start();
        
        RGPoolManager.CreatePool ("RetaBullet", "Prefabs/GamePlay/RakyanBullet/RetaBullet");
        RGPoolManager.Preload ("RetaBullet", 15);
        
        TimeManager.RegisterPausedComponent (this);
    }
    
    protected override void Start ()
    {
        base.Start();
        
        RGPoolManager.Preload("FamiliarDeathFX", 1);
    }
    
    private void Update () 
    {
        m_shootTimer.Update(Time.deltaTime);
    }
    
    private void Shoot () 
    {
        if (!GameManager.IsGameplayRunning)
            return;
            
        (RGPoolManager.Spawn("RetaBullet") as PlayerBullet).Initialize(m_sprite.Position + new Vector2(50, 0), Vector2.right, 0);
    }
    
}
