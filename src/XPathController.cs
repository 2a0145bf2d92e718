/*
 * Moves its transform along an XSpline by mapping elapsed time over duration to a spline parameter
 * from 0 to 1. Update advances time by frame time times speed and either starts a pass or moves.
 * Move handles looping, finishing and custom control, where customPosition sets the parameter
 * directly. Reversing direction mirrors the elapsed time so the object keeps its place, and
 * onStart and onFinish fire at the start and end of each pass.
 */
using UnityEngine;

public class XPathController : MonoBehaviour 
{
    public delegate void PathDelegate( XSpline path, Object owner);
	public PathDelegate onFinish;               //callback when the object stops moving and looping is off
    public PathDelegate onStart;			    //callback when the object starts moving

	public XSpline shape;					    //assign the spline
	public float speed=1f;					    //speed multiplier
	public float duration;                      //duration
	public bool looping;                        //looping
    public bool customControl;                  //custom position
    public float customPosition;                //custom position

    private bool m_oppositeDirection;           //revert path direction
    protected float m_time;

	protected Vector2 previousPosition;
    protected Transform _cachedTransform;

    public bool oppositeDirection
    {
        get { return m_oppositeDirection; }
        set
        {
            if (value != oppositeDirection)
            {
                m_oppositeDirection = value;
                // Mirrors elapsed time so the spline point stays put: with duration 4 and time 1,
                // time becomes 3, and 1 - 3/4 equals the old 1/4. A mirrored value equal to
                // duration resets to 0.
                this.m_time = this.duration - this.time;

                if (Mathf.Approximately(this.m_time, this.duration))
                {
                    m_time = 0;
                }
            }
        }
    }

    /// <summary>
    /// The fraction of the path covered, from 0 to 1, flipped when running in the opposite
    /// direction.
    /// </summary>
    public float position
    {
        get
        {
            if (this.oppositeDirection)
            {
                return 1 - this.m_time / this.duration;
            }
            else
            {
                return this.m_time / this.duration;
            }
        }

        set
        {
            m_time = duration * value;
            customPosition = value;
        }
    }

    public float time
    {
        get { return m_time; }
    }

	public bool isMoving=true;

    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }

            return _cachedTransform;
        }
    }

	void Update()
	{
        // The first frame snaps the object onto the spline before any movement.
        if (initialized == false)
        {
            previousPosition = shape.startPosition;
            SetPosition();

            initialized = true;
        }

		if (!isMoving)
		{
            return;
        }

        deltaTime = Time.deltaTime * speed;

        // Zero elapsed time counts as the start of a pass, which snaps to the start point and
        // fires onStart.
        if (Mathf.Approximately(time, 0))
        {
			MoveStart();
		}
		else
		{
			Move();
		}

        previousPosition = CachedTransform.position;

        m_time += deltaTime;
    }
	
	protected virtual void MoveStart()
	{
        if ( shape == null)
        {
            return;
        }

        CachedTransform.position = new Vector3(shape.startPosition.x, shape.startPosition.y, CachedTransform.position.z);
        previousPosition = shape.startPosition;

        // A customPosition above 0 starts the pass partway along, e.g. 0.5 of a 4 s duration
        // starts at 2 s.
        m_time = duration * customPosition;
        
		if (this.onStart!=null) this.onStart( this.shape, CachedTransform);
	}

    protected virtual void Move()
    {
        if (shape == null)
        {
            return;
        }

        if (customControl)
        {
            m_time = customPosition * duration;

            // Pulls time just below duration, so a custom position of 1 sits at the end without
            // triggering the finish branch.
            if (customPosition == 1)
            {
                m_time -= 0.001f;
            }
        }

		if (time >= duration )
		{
			if (looping)
			{
				if (this.onFinish!=null) this.onFinish( this.shape, CachedTransform);
				// Repeated subtraction wraps the overshoot: duration 2 and time 4.5 leave 0.5.
				while (time >= duration)
				{
					m_time -= duration;
				}

				if (this.onStart!=null) this.onStart( this.shape, CachedTransform );
			}
			else
			{
                m_time = duration;
                if (this.onFinish!=null) this.onFinish( this.shape, CachedTransform); 
				Stop();
			}
		}

        SetPosition();
	}

    void SetPosition()
    {
        // LinearEase(t, 0, 1, d) is t / d, so time 1 of duration 4 reads the spline at 0.25.
        float tPos = LinearEase(time, 0, 1, duration);

        if (oppositeDirection)
        {
            tPos = 1 - tPos;
        }
        
        Vector2 pos = shape.GetPosition(tPos);
        
        CachedTransform.position = new Vector3(pos.x, pos.y, CachedTransform.position.z);
    }

    private float LinearEase(float t, float b, float c, float d)
    {
        return b + (c * (t / d));
    }

    void HandleOrientation(Vector2 pos)
    {
    }

	/// <summary>
	/// This is also Unity's start message; calling it later restarts a pass from time zero.
	/// </summary>
	public void Start()
    {
        isMoving=true;
        m_time = 0;
    }

	public void Resume()
	{
        isMoving = true;
    }

	public void Stop()
	{
        isMoving=false;
    }

    public void ResetTime()
    {
        m_time = 0;
    }

    private bool initialized = false;
    protected float deltaTime;
}
