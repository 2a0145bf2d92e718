/*
 * Shows a flash object for 0.1 seconds when Flash is called, through a static reference to the
 * instance that woke last.
 */
using UnityEngine;

public class ScreenFlash: MonoBehaviour
{
    static ScreenFlash Instance;

    GameObject m_cachedGameobject;
    float m_duration;
    
    void Awake()
    {
        Instance = this;
        m_cachedGameobject = gameObject;
        m_cachedGameobject.SetActive(false);
    }

	void Update ()
    {
        // Update only runs while the object is active, so the countdown covers just the visible
        // time.
        m_duration -= Time.deltaTime;

        if (m_duration <= 0)
        {
            m_cachedGameobject.SetActive(false);
        }
	}

    public static void Flash()
    {
        Instance.m_duration = 0.1f;
        Instance.m_cachedGameobject.SetActive(true);
    }
}
