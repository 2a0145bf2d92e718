/*
 * Animates a pooled portal open, keeps it open for ActiveDuration seconds, animates it closed and
 * returns it to the pool. Three StateMachine stages run from Update and hand over in a cycle.
 * IsActive is true only during the open stage, and SprayWaveManager spawns enemies from the portal
 * only while it reads true.
 */
using UnityEngine;

public class SprayPortal : MonoBehaviour
{
    /// <summary>
    /// Used as the number of seconds each sprite frame is shown.
    /// </summary>
    const float ANIMATION_FPS = 0.1f;

    RGPooledObject m_pooler;
    protected GameObject _go;
    SpriteControllerTK2D m_sprite;

    float _activeDuration = 1.0f;
    float _animationFrameTimeRemaining;
    float _activeTimeRemaining;
    bool _isActive;

    StateMachine _sprayPortalState;

    public Vector2 Position
    {
        get
        {
            return m_sprite.Position;
        }
        set
        {
            m_sprite.Position = value;
        }
    }

    public float ActiveDuration
    {
        get
        {
            return _activeDuration;
        }
        set
        {
            _activeDuration = value;
            // Setting the duration also restarts the countdown, so the manager's assignment right
            // after Spawn takes effect.
            _activeTimeRemaining = _activeDuration;
        }
    }
    
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
    }

    protected virtual void Awake()
    {
        m_pooler = RGPoolManager.RegisterPoolObject(this);
        _go = gameObject;
        m_sprite = GetComponent<SpriteControllerTK2D>();
        _isActive = false;
        _sprayPortalState = new StateMachine(Activating);
        TimeManager.RegisterPausedComponent(this);
    }
    
    protected virtual void Update()
    {
        if (_sprayPortalState != null)
        {
            _sprayPortalState(Time.deltaTime);
        }
    }

    void Activating(float deltaTime)
    {
        // Frames 0 to 5 form the opening. The first step happens at once because the frame timer
        // starts at 0, so opening takes about 0.4 seconds.
        if (m_sprite.Sprite.spriteId >= 5)
        {
            m_sprite.Sprite.spriteId = 5;
            _isActive = true;
            _sprayPortalState = new StateMachine(Active);
        }
        else
        {
            _animationFrameTimeRemaining -= Time.deltaTime;

            if (_animationFrameTimeRemaining <= 0)
            {
                _animationFrameTimeRemaining = ANIMATION_FPS;
                ++m_sprite.Sprite.spriteId;
            }
        }
    }

    void Active(float deltaTime)
    {
        _activeTimeRemaining -= deltaTime;

        if (_activeTimeRemaining <= 0)
        {
            _isActive = false;
            _sprayPortalState = new StateMachine(Deactivating);
        }
    }

    void Deactivating(float deltaTime)
    {
        // Once closed the portal is reset to its opening state and returned to the pool.
        if (m_sprite.Sprite.spriteId <= 0)
        {
            // Resetting here prepares the object for reuse, since Awake sets the opening stage
            // only once.
            _animationFrameTimeRemaining = 0;
            _activeTimeRemaining = _activeDuration;
            _sprayPortalState = new StateMachine(Activating);
            RGPoolManager.Unspawn(m_pooler);
        }
        else
        {
            _animationFrameTimeRemaining -= Time.deltaTime;

            if (_animationFrameTimeRemaining <= 0)
            {
                _animationFrameTimeRemaining = ANIMATION_FPS;
                --m_sprite.Sprite.spriteId;
            }
        }
    }
}
