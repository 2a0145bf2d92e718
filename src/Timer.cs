/// <summary>
/// Countdown driven by the caller's Update(deltaTime). While started, it subtracts time and, on
/// reaching zero, invokes Fire and reloads the full interval. A non-repeating timer stops counting
/// after its first fire until Reset is called or TimeInterval is set. New timers start stopped, and
/// Start and Stop leave the remaining time unchanged.
/// </summary>
public class Timer
{

	private float m_timeRemaining;
	private float m_timeInterval;
	public TimerHandler m_fire;
	
	//Timer Control Handlers
    private bool m_runTimer;
    private bool m_isRepeating;
	private bool m_fired;
	
	public delegate void TimerHandler();
	
	public Timer(float interval, TimerHandler fireMethod, bool isRepeating)
	{
		m_fire = fireMethod;
		m_timeInterval = interval;
		m_timeRemaining = m_timeInterval;
		m_isRepeating = isRepeating;
	}
	
	public Timer(float interval, TimerHandler fireMethod) : this(interval, fireMethod, true) {}
	
	public float TimeInterval { get{ return m_timeInterval; } set { m_timeInterval = value; m_timeRemaining = m_timeInterval; m_fired = false; } }
	public TimerHandler Fire{ get{ return m_fire; } set { m_fire = value; } }
    
	public void Update(float deltaTime)
	{
		if (!m_runTimer)
		{
			return;
		}
		
        if (!m_fired || m_isRepeating)
        {
            m_timeRemaining -= deltaTime;
            if (m_timeRemaining <= 0)
            {
                if (m_fire != null)
                {
					m_fire();
                }
				
				m_fired = true;
                // Overshoot is dropped: an interval of 0.1 with a 0.15 step fires once and
                // restarts at 0.1, not 0.05.
                m_timeRemaining = m_timeInterval;
            }
        }
    }
	
	public void Reset()
	{
		m_timeRemaining = m_timeInterval;
		m_fired = false;
	}
	
	public void Start()
	{
		m_runTimer = true;
	}
	
	public void Stop()
	{
		m_runTimer = false;
	}
}
