/*
 * Flashes the renderer by toggling its visibility every BlinkingSpeed seconds through a repeating
 * Timer. It runs for BlinkingDuration seconds, or without end when Infinite is set, and StopFX
 * leaves the renderer visible.
 */
using UnityEngine;

public class BlinkFX : MonoBehaviour
{
	public bool StartImmideately;
	public bool Infinite;
	
	public float BlinkingDuration = 1.0f;
	public float BlinkingSpeed = 0.1f;
	
	private Renderer _renderer;
	
	private float _durationRemaining;
	private Timer _blinkTimer;
	
	private void Awake()
	{
		_renderer = renderer;
		
		// BlinkingSpeed is read only here, so changing it after Awake does not change the
		// interval.
		_blinkTimer = new Timer(BlinkingSpeed, Blink);
		TimeManager.RegisterPausedComponent(this);
	}
	
	private void Start ()
	{
		if (StartImmideately)
		{
			StartFX();
		}
	}
	
	private void Update ()
	{
		float deltaTime = Time.deltaTime;
		
		if (!Infinite)
		{
			_durationRemaining -= deltaTime;
			
			// Example: duration 1 and speed 0.1 give about ten toggles; after that StopFX runs
			// each frame, which keeps the renderer shown.
			if (_durationRemaining >= 0.0f)
			{
				_blinkTimer.Update(deltaTime);
			}
			else
			{
				StopFX();
			}
		}
		else
		{
			_blinkTimer.Update(deltaTime);
		}
	}
	
	private void Blink()
	{
		_renderer.enabled = !renderer.enabled;
	}
	
	public void StartFX()
	{
		_durationRemaining = BlinkingDuration;
		_blinkTimer.Start();
	}
	
	public void StopFX()
	{
		_blinkTimer.Stop();
		_renderer.enabled = true;
	}
}
