/*
 * A claw that orbits the point (0, 0) of its sprite position at radius 75, swinging between the
 * lower and upper halves and firing its laser after each swing. A swing eases over 2.5 seconds. At
 * its end, the laser is activated if gameplay is running, and the next swing starts only once the
 * laser reports it is inactive. Start places the laser and its orb level with the claw's side and
 * builds ten effect sprites along the beam for the laser to use.
 */
using System;
using UnityEngine;

public class RawajaClaw : MonoBehaviour
{
    private const float ORBIT_RADIUS = 75f;
    
    private const float MOVE_DURATION = 2.5f;
    
    private SpriteControllerTK2D m_sprite;
    
    public Vector2 Position
    {
        get { return m_sprite.Position; }
    }
    
    public bool Up;
    
    private Vector2 m_orbitPosition;
    
    private float m_easePercentage = 0f;
    
    private int m_targetOrbitAngle;
    
    private int m_currentOrbitAngle;
    
    private bool m_onMove;
    
    private bool m_onWait;
    
    public RawajaLaser FamiliarLaser;
    
    public SpriteControllerTK2D FamiliarLaserOrb;
    
    private Vector2 LASER_POSITION_OFFSET = new Vector2(60, 0);
    
    private void Awake ()
    {
        m_sprite = GetComponent<SpriteControllerTK2D>();
        
        // Up chooses the first swing: lower claws go from 360 to 270 (bottom), and upper claws go
        // from 180 to 90 (top).
        if (!Up)
        {
            m_targetOrbitAngle = 270;
            m_currentOrbitAngle = 360;
        }
        else
        {
            m_targetOrbitAngle = 90;
            m_currentOrbitAngle = 180;
        }
        
        m_sprite.Position = new Vector2(Mathf.Cos(m_currentOrbitAngle * Mathf.Deg2Rad), Mathf.Sin(m_currentOrbitAngle * Mathf.Deg2Rad)) * ORBIT_RADIUS;
        
        TimeManager.RegisterPausedAnimation(GetComponent<tk2dSpriteAnimator>());
        TimeManager.RegisterPausedComponent(this);
    }
    
    private void Start ()
    {
        if (Up)
            FamiliarLaser.Position = new Vector2(0, ORBIT_RADIUS) + LASER_POSITION_OFFSET;
        else
            FamiliarLaser.Position = new Vector2(0, -ORBIT_RADIUS) + LASER_POSITION_OFFSET;
            
        FamiliarLaserOrb.Position = FamiliarLaser.Position;
        FamiliarLaserOrb.Scale = new Vector2(0.001f, 0.001f);
        FamiliarLaserOrb.Alpha = 0f;
        
        for (int i = 0; i < 10; i++)
        {
            GameObject effectGO = Instantiate(Resources.Load("Prefabs/GamePlay/Effect/RawajaFX")) as GameObject;
            
            SpriteControllerTK2D FX = effectGO.GetComponent<SpriteControllerTK2D>();
            FX.CachedTransform.parent = m_sprite.CachedTransform.parent;
            // Effects are spaced by half a sprite width plus 20, starting 100 to the right; a
            // 40-wide sprite gives offsets 100, 140 and so on up to 460.
            FX.Position = FamiliarLaser.Position + new Vector2(i * (FX.Sprite.GetBounds().size.x / 2 + 20) + 100, 0);
            // A random start frame from 0 to 5 keeps the effects from animating in step.
            FX.SpriteAnimator.PlayFromFrame(UnityEngine.Random.Range(0, 6));
            FX.Alpha = 0f;
            
            TimeManager.RegisterPausedAnimation(FX.SpriteAnimator);
            
            FamiliarLaser.FXes.Add(FX);
        }
    }
    
    private void Update ()
    {
        if (m_onWait)
        {
            // If gameplay had stopped at the end of a swing, that swing's laser is not fired; once
            // gameplay runs again, the next swing starts.
            if (!GameManager.IsGameplayRunning)
                return;
            else
                m_onWait = false;
        }
        
        float deltaTime = Time.deltaTime;
        if (m_onMove)
        {
            m_easePercentage += deltaTime / MOVE_DURATION;

            float easedAlpha = Easing.EaseOut(m_easePercentage, EasingType.Sine);
            float currentOrbitAngle = MathHelper.Lerp (m_currentOrbitAngle, m_targetOrbitAngle, easedAlpha);
            // Repeat keeps the angle in 0 to 360; for example, -45 on the swing from 90 to -90
            // becomes 315.
            currentOrbitAngle = Mathf.Repeat(currentOrbitAngle, 360);
            
            if (m_easePercentage >= 1f)
            {
                if (GameManager.IsGameplayRunning)
                    FamiliarLaser.Activate();
                else
                    m_onWait = true;
                
                m_onMove = false;
                m_easePercentage = 0f;
                Up = !Up;
                
                // Later swings pass the left side when rising (270 to 90) and the right side when
                // falling (90 to -90).
                if (Up)
                {
                    m_targetOrbitAngle = 90;
                    m_currentOrbitAngle = 270;
                }
                else
                {
                    m_targetOrbitAngle = -90;
                    m_currentOrbitAngle = 90;
                }
            }
            
            m_sprite.Position = new Vector2(Mathf.Cos(currentOrbitAngle * Mathf.Deg2Rad), Mathf.Sin(currentOrbitAngle * Mathf.Deg2Rad)) * ORBIT_RADIUS;
        }
        else if (!FamiliarLaser.IsActive)
            m_onMove = true;
    }
}
