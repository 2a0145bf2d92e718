/*
 * Spins a sprite each frame and, when its first child has a sprite controller, pulses that glow
 * between MinAlpha and MaxAlpha while the circle is fully opaque. Awake caches both controllers,
 * and the members below rely on them; StartFX and StopFX switch the per-frame work on and off.
 * Each load method plays a HOTween Sequence that grows or fades the circle and then starts a scene
 * load in its callback. AnimateScaleAndLoadScene and AnimateVanishAndLoadScene also store the
 * angle in SceneManager.LastCircleRotation, which SetRotation later restores.
 */
using UnityEngine;
using Holoville.HOTween;

public class MagicCircleUI : MonoBehaviour
{
    /// <summary>
    /// Turns per second: Update multiplies it by 360, so 1 gives one full revolution each second.
    /// </summary>
    public float RotateSpeed = 1;
    public bool RotateClockwise;
    public float MaxAlpha = 1.0f;
    public float MinAlpha = 0.0f;
    public float FadeSpeed = 1;
    public bool StartImmidiately = true;

    /// <summary>
    /// Direction of the glow pulse: true raises the glow alpha toward MaxAlpha, false lowers it
    /// toward MinAlpha.
    /// </summary>
    private bool m_glowUp = false;
    private bool m_isGlow = true;
    private UnitySpriteController m_glow;
    private UnitySpriteController m_spriteController;

    public bool IsGlow { 
        get 
        { 
            return m_isGlow; 
        } 
        // Any assignment, true or false, hides the glow and makes the pulse rise again from zero.
        set 
        { 
            m_isGlow = value;
            m_glowUp = true;
            m_glow.Alpha = 0;
        } 
    }
    public UnitySpriteController Glow { get { return m_glow; } }
    public UnitySpriteController SpriteController { get { return m_spriteController; } }
    public float TotalAlpha {
        get
        {
            return m_spriteController.Alpha;
        }
        // Setting the circle's alpha also caps the glow so it is not left brighter than the
        // circle; e.g. setting 0.3 while the glow is at 0.6 drops the glow to 0.3.
        set
        {
            m_spriteController.Alpha = value;
            if (m_glow != null)
            {
                if (m_spriteController.Alpha <= m_glow.Alpha)
                {
                    m_glow.Alpha = m_spriteController.Alpha;
                }
            }
        }
    }

    void Awake()
    {
        m_spriteController = GetComponent<UnitySpriteController>();
        // The glow is optional and only the first child is checked; with no child, m_glow stays
        // null, which Update and TotalAlpha test for.
        if (transform.childCount > 0)
        {
            m_glow = transform.GetChild(0).GetComponent<UnitySpriteController>();
        }
    }

    void Start ()
    {
        enabled = StartImmidiately;
    }
	
	void Update ()
    {
        if (RotateClockwise)
        {
            m_spriteController.Rotation -= 360 * RotateSpeed * Time.deltaTime;
        }
        else
        {
            m_spriteController.Rotation += 360 * RotateSpeed * Time.deltaTime;
        }
        // Repeat wraps the angle into [0, 360): 365 becomes 5 and -10 becomes 350.
        m_spriteController.Rotation = Mathf.Repeat(m_spriteController.Rotation, 360);

        if ((m_isGlow) && (m_glow != null))
        {
            // The glow only pulses while the circle is fully opaque, so during a fade tween it
            // holds its last alpha.
            if (Mathf.Approximately(m_spriteController.Alpha, 1f))
            {
                if (m_glowUp)
                {
                    m_glow.Alpha += FadeSpeed * Time.deltaTime;
                    if (m_glow.Alpha >= MaxAlpha)
                    {
                        m_glowUp = false;
                    }
                }
                else
                {
                    m_glow.Alpha -= FadeSpeed * Time.deltaTime;
                    if (m_glow.Alpha <= MinAlpha)
                    {
                        m_glowUp = true;
                    }
                }
            }
        }
	}

    public void AnimateScaleAndLoadScene(string sceneName, float duration, Vector2 size)
    {
        AnimateScaleAndLoadScene(sceneName, duration, size, false);
    }

    public void AnimateScaleAndLoadScene(string sceneName, float duration, Vector2 size, bool destroyCurrentScene)
    {
        Sequence s = new Sequence();

        // The callback runs only after the scale tween completes, so the scene load starts once
        // the circle has reached the target size.
        s.Append(HOTween.To(m_spriteController, duration, new TweenParms().Prop("Scale", size).Ease(EaseType.EaseOutQuint)));
        s.AppendCallback(delegate()
        {
            SaveRotation();
            SceneManager.LoadingIcon.SetActive(true);
            // The loading icon is placed at this circle's parent position, so this object needs a
            // parent.
            SceneManager.LoadingIcon.transform.localPosition = transform.parent.localPosition;
            SceneManager.LoadScene(sceneName, destroyCurrentScene);
        });

        s.Play();
    }

    public void AnimateVanishAndLoadScene(string sceneName, float duration)
    {
        AnimateVanishAndLoadScene(sceneName, duration, false);
    }

    public void AnimateVanishAndLoadScene(string sceneName, float duration, bool destroyCurrentScene)
    {
        Sequence s = new Sequence();

        s.Append(HOTween.To(m_spriteController, duration, new TweenParms().Prop("Scale", new Vector2(2048, 2048)).Prop("Alpha", 0f).Ease(EaseType.EaseOutQuint)));
        s.AppendCallback(delegate()
        {
            SaveRotation();
            SceneManager.LoadingIcon.SetActive(true);
            SceneManager.LoadingIcon.transform.localPosition = new Vector3(480,320,0);
            SceneManager.LoadScene(sceneName, destroyCurrentScene);
        });

        s.Play();
    }

    public void AnimateVanishAndLoadOtherScene(string sceneName, float duration)
    {
        Sequence s = new Sequence();

        s.Append(HOTween.To(m_spriteController, duration, new TweenParms().Prop("Scale", new Vector2(2048, 2048)).Prop("Alpha", 0f).Ease(EaseType.EaseOutQuint)));
        s.AppendCallback(delegate()
        {
            // This path clears sounds and calls Application.LoadLevel directly; it does not use
            // SceneManager, the loading icon or SaveRotation.
            RGSoundManager.Clear();
            Application.LoadLevel(sceneName);
        });

        s.Play();
    }

    public void AnimateVanishAndLoadMainScene(string sceneName, float duration)
    {
        Sequence s = new Sequence();

        s.Append(HOTween.To(m_spriteController, duration, new TweenParms().Prop("Scale", new Vector2(2048, 2048)).Prop("Alpha", 0f).Ease(EaseType.EaseOutQuint)));
        s.AppendCallback(delegate()
        {
            SceneManager.LoadingIcon.SetActive(true);
            SceneManager.LoadingIcon.transform.localPosition = new Vector3(480, 320, 0);
            RGSoundManager.Clear();
            SceneManager.LoadCertainSceneInMainScene(sceneName);
        });

        s.Play();
    }

    public void SaveRotation()
    {
        SceneManager.LastCircleRotation = m_spriteController.Rotation;
    }

    /// <summary>
    /// Restores the angle saved by SaveRotation and hides the glow, so the pulse starts again from
    /// zero alpha.
    /// </summary>
    public void SetRotation()
    {
        if (m_glow != null)
        {
            m_glow.Alpha = 0;
        }
        m_spriteController.Rotation = SceneManager.LastCircleRotation;
    }

    public void StartFX() { this.enabled = true; }
    public void StopFX() { this.enabled = false; }
}
