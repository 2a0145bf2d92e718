/*
 * Pulses a sprite's alpha up and down between MinAlpha and MaxAlpha at FadeSpeed per second, only
 * while the component is enabled; StartFX and StopFX toggle that, and Start sets it from
 * StartImmidiately.
 */
using UnityEngine;

public class GlowFX : MonoBehaviour 
{
	public float MaxAlpha = 1f;
	public float MinAlpha;
	public float FadeSpeed = 1f;
	public bool StartImmidiately;
	
	private bool m_glowUp;
	private UnitySpriteController m_spriteController;
	
	void Awake()
	{
		m_spriteController = GetComponent<UnitySpriteController>();
		TimeManager.RegisterPausedComponent(this);
	}
	
	void Start()
	{
		this.enabled = StartImmidiately;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_glowUp)
		{
			m_spriteController.Alpha += FadeSpeed * Time.deltaTime;
			// Nothing clamps the value here, so alpha can pass MaxAlpha or MinAlpha by up to one
			// frame's step before the direction flips.
			if(m_spriteController.Alpha >= MaxAlpha) m_glowUp = false;
		}
		else
		{
			m_spriteController.Alpha -= FadeSpeed * Time.deltaTime;
			if(m_spriteController.Alpha <= MinAlpha) m_glowUp = true;
		}
	}
	
	public void ResetFX()
	{
		m_spriteController.Alpha = 0f;
		m_glowUp = false;
	}
	
	public void StartFX()
	{
		this.enabled = true;
	}
	
	public void StopFX()
	{
		this.enabled = false;
	}
}
