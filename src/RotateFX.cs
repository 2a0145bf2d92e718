/*
 * Spins a sprite at RotateSpeed turns per second in the chosen direction and keeps the angle in
 * [0, 360). It drives a SpriteControllerTK2D when one is on the same object, and a
 * UnitySpriteController otherwise. It passes itself to TimeManager.RegisterPausedComponent, and it
 * starts disabled unless StartImmidiately is set.
 */
using UnityEngine;

public class RotateFX : MonoBehaviour
{
    public bool RotateClockwise = true;
    public float RotateSpeed = 1;
    public bool StartImmidiately;
    private UnitySpriteController m_spriteController;
    private SpriteControllerTK2D m_spriteControllertk2d;

    void Awake()
    {
        m_spriteController = GetComponent<UnitySpriteController>();
        m_spriteControllertk2d = GetComponent<SpriteControllerTK2D>();
        TimeManager.RegisterPausedComponent(this);
    }

    void Start()
    {

        enabled = StartImmidiately;
    }

    void Update()
    {
        // The TK2D controller takes priority; the Unity controller is used, and then required,
        // only when no TK2D controller exists.
        if (m_spriteControllertk2d != null)
        {
            if (RotateClockwise)
            {
                m_spriteControllertk2d.Rotation -= 360 * RotateSpeed * Time.deltaTime;
            }
            else
            {
                m_spriteControllertk2d.Rotation += 360 * RotateSpeed * Time.deltaTime;
            }
            m_spriteControllertk2d.Rotation = Mathf.Repeat(m_spriteControllertk2d.Rotation, 360);
        }
        else
        {
            if (RotateClockwise)
            {
                m_spriteController.Rotation -= 360 * RotateSpeed * Time.deltaTime;
            }
            else
            {
                m_spriteController.Rotation += 360 * RotateSpeed * Time.deltaTime;
            }
            m_spriteController.Rotation = Mathf.Repeat(m_spriteController.Rotation, 360);
        }
    }

    public void StartFX() { this.enabled = true; }
    public void StopFX() { this.enabled = false; }
}
