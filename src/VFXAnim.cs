/*
 * Plays a pooled sprite animation on each spawn. When the clip completes, it runs the optional
 * OnAnimationFinish callback and returns the object to the pool. Subclasses can override Awake and
 * OnCreateObject.
 */
using UnityEngine;

public class VFXAnim: MonoBehaviour
{
    protected RGPooledObject m_pooler;
    protected GameObject m_cachedGameobject;
    protected SpriteControllerTK2D m_sprite;
    protected FXDelegate m_onAnimationFinish;

    public SpriteControllerTK2D Sprite
    {
        get
        {
            return m_sprite;
        }
    }

    public FXDelegate OnAnimationFinish
    {
        get
        {
            return m_onAnimationFinish;
        }
        set
        {
            // The callback is never cleared here, so it stays set for later reuses of this object
            // until it is replaced.
            m_onAnimationFinish = value;
        }
    }

    protected virtual void Awake()
    {
        m_pooler = RGPoolManager.RegisterPoolObject(this);
        m_pooler.OnSpawnObject = OnCreateObject;
        m_cachedGameobject = gameObject;
        m_sprite = GetComponent<SpriteControllerTK2D>();
        TimeManager.RegisterPausedComponent(this);
    }

    void Start()
    {
        m_sprite.SpriteAnimator.AnimationCompleted = onAnimFinish;
    }

    protected virtual void OnCreateObject()
    {
        m_sprite.SpriteAnimator.Play();
    }

    void onAnimFinish(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        if (OnAnimationFinish != null)
        {
            OnAnimationFinish();
        }

        RGPoolManager.Unspawn(m_pooler);
    }
}
