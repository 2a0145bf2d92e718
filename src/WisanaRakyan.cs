/*
 * A companion that fires like the Reta one, but with a shorter default interval, a 60-bullet pool,
 * and shots in a random forward spread with a random rotation.
 */
using UnityEngine;

public class WisanaRakyan : Rakyan 
{
    
    public float ShootInterval = 0.05f;
    
    private Timer m_shootTimer;
    
    protected override void Awake ()
    {
        base.Awake ();
        
        m_shootTimer = new Timer (ShootInterval, Shoot);
        m_shootTimer.Start();
        
        RGPoolManager.CreatePool ("WisanaBullet", "Prefabs/GamePlay/RakyanBullet/WisanaBullet");
        RGPoolManager.Preload ("WisanaBullet", 60);
        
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
        
        // A y between -0.5 and 0.5 against x of 1 gives up to about 26.6 degrees above or below
        // straight right after normalising; the integer Range for the rotation yields 0 to 359.
        Vector2 direction = new Vector2(1f, UnityEngine.Random.Range(-0.5f, 0.5f));
        direction.Normalize();
        
        (RGPoolManager.Spawn("WisanaBullet") as WisanaBullet).Initialize(m_sprite.Position + new Vector2(50, 0), direction, UnityEngine.Random.Range(0,360));
    }
    
}
