/*
 * Base for scene controllers: InitializeScene calls InitOnce until that sets m_isInitializedOnce,
 * so overrides that call base get one-time setup before per-entry setup.
 */
using UnityEngine;

public class SceneController : MonoBehaviour
{
    private GameObject m_cachedGameobject;

    protected bool m_isInitializedOnce;

    /// <summary>
    /// Caches gameObject on first read.
    /// </summary>
    public GameObject CachedGameobject
    {
        get
        {
            if (m_cachedGameobject == null)
            {
                m_cachedGameobject = gameObject;
            }
            return m_cachedGameobject;
        }
    }

    protected virtual void InitOnce()
    {
        m_isInitializedOnce = true;
    }

    public virtual void InitializeScene()
    {
        if (!m_isInitializedOnce)
        {
            InitOnce();
        }
    }

    public virtual void OnLeaveScene()
    {

    }
}
