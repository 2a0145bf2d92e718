/*
 * Grows a shield sprite from a near-zero scale to EndSize while fading it in, taking about a third
 * of a second of unscaled frame time.
 */
using UnityEngine;

public class ShieldFX: MonoBehaviour
{
    UnitySpriteController _sprite;
    Vector2 m_endSize = new Vector2(0.78125f, 0.78125f);

    public Vector2 EndSize
    {
        get
        {
            return m_endSize;
        }
        set
        {
            m_endSize = value;
        }
    }

    public UnitySpriteController Sprite
    {
        get
        {
            return _sprite;
        }
    }

    void Awake()
    {
        _sprite = GetComponent<UnitySpriteController>();
        TimeManager.RegisterPausedComponent(this);    
    }
	
	// Use this for initialization
	void Start ()
    {
        _sprite.Scale = new Vector2(0.01f, 0.01f);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (_sprite.Scale.y < m_endSize.y)
        {
            // Growth is EndSize times 3 per second, so from 0.01 the default 0.78125 size is
            // reached in roughly 0.33 seconds; the last step may overshoot slightly.
            _sprite.Scale += m_endSize * Time.deltaTime * 3.0f;

            if (_sprite.Alpha < 1.0f)
            {
                _sprite.Alpha += Time.deltaTime * 3.0f;
            }
        }
	}


}
