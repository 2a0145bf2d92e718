/*
 * Wraps a Unity SpriteRenderer and its transform with 2D properties, adding a pivot offset to
 * Position and expressing flips as negative scale. Awake caches the components and the renderer's
 * color, and the properties use those caches directly.
 */
using UnityEngine;

public class UnitySpriteController : MonoBehaviour {
#region Private Variables
	private GameObject m_cachedGameobject;
	private Transform m_cachedTransform;
	private SpriteRenderer m_sprite;
	/// <summary>
	/// Pivot times the sprite rect size in pixels; added when reading Position and subtracted when
	/// writing it.
	/// </summary>
	private Vector2 m_offset;
	private Vector2 m_pivot;
	private Vector3 m_position = Vector3.zero;
	private Vector3 m_rotation = Vector3.zero;
	private Vector3 m_scale = Vector3.zero;
	private Color m_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
#endregion

#region Public Properties
	public GameObject CachedGameObject
	{
		get
		{
			if(m_cachedGameobject == null)
			{
				m_cachedGameobject = gameObject;
			}
			
			return m_cachedGameobject;
		}
	}
	
	public Transform CachedTransform
	{
		get
		{
			if(m_cachedTransform == null)
			{
				m_cachedTransform = transform;
			}
			
			return m_cachedTransform;
		}
	}

	public SpriteRenderer CachedSprite
	{
		get
		{
			return m_sprite;
		}
	}
	
	/// <summary>
	/// E.g. Pivot (0.5, 0.5) on a 64 by 32 rect gives offset (32, 16). Setting Position (100, 100)
	/// puts localPosition at (68, 84), and reading it returns (100, 100); z is kept.
	/// </summary>
	public Vector2 Position 
	{
		get
		{
			m_position = m_cachedTransform.localPosition;
			m_position.x += m_offset.x;
			m_position.y += m_offset.y;
			return (Vector2)m_position;
		}
		set
		{
			m_position.x = value.x - m_offset.x;
			m_position.y = value.y - m_offset.y;
			m_position.z = m_cachedTransform.localPosition.z;
			m_cachedTransform.localPosition = m_position;
		}
	}

	public float Rotation
	{
		get
		{
			return m_cachedTransform.localEulerAngles.z;
		}
		set
		{
			m_rotation.x = m_cachedTransform.localEulerAngles.x;
			m_rotation.y = m_cachedTransform.localEulerAngles.y;
			m_rotation.z = value;
			m_cachedTransform.localEulerAngles = m_rotation;
		}
	}
	
	public Vector2 Scale
	{
		get
		{
			return (Vector2)m_cachedTransform.localScale;
		}
		set
		{	
			m_scale.x = value.x;
			m_scale.y = value.y;
			m_scale.z = m_cachedTransform.localScale.z;
			m_cachedTransform.localScale = m_scale;
		}
	}

	public Vector2 Size
	{
		get
		{
			// Size uses the sprite rect's pixel width and height, as Pivot does.
			return new Vector2(Scale.x * m_sprite.sprite.rect.width, Scale.y * m_sprite.sprite.rect.height);
		}
		set
		{	
			Scale = new Vector2(value.x / m_sprite.sprite.rect.width, value.y / m_sprite.sprite.rect.height);
		}
	}

	public float Depth
	{
		get
		{
			return m_cachedTransform.localPosition.z;
		}
		set
		{
			m_position.x = m_cachedTransform.localPosition.x;
			m_position.y = m_cachedTransform.localPosition.y;
			m_position.z = value;
			m_cachedTransform.localPosition = m_position;	
		}
	}
	
	/// <summary>
	/// The flip is the sign of localScale.x, and the setter keeps its magnitude, so scale x 2
	/// becomes -2 when flipped and 2 again when unflipped. Setting Scale with a positive x also
	/// clears the flip.
	/// </summary>
	public bool FlipX
	{
		get
		{
			return m_cachedTransform.localScale.x < 0.0f;
		}
		set
		{
			float abs = Mathf.Abs(m_cachedTransform.localScale.x);
				
			if(value == true)
			{
				abs *= -1;
			}
				
			m_scale.x = abs;
			m_scale.y = m_cachedTransform.localScale.y;
			m_scale.z = m_cachedTransform.localScale.z;
			m_cachedTransform.localScale = m_scale;
		}
	}
	
	public bool FlipY
	{
		get
		{
			return m_cachedTransform.localScale.y < 0.0f;
		}
		set
		{
			float abs = Mathf.Abs(m_cachedTransform.localScale.y);
				
			if(value == true)
			{
				abs *= -1;
			}
				
			m_scale.x = m_cachedTransform.localScale.x;
			m_scale.y = abs;
			m_scale.z = m_cachedTransform.localScale.z;
			m_cachedTransform.localScale = m_scale;
		}
	}

	/// <summary>
	/// Keeps the alpha held in m_color, which Awake takes from the renderer and only the Alpha
	/// setter changes.
	/// </summary>
	public Color Colors
	{
		get
		{
			return m_sprite.color;
		}
		set
		{
			float a = m_color.a;
			
			m_color = value;
			
			m_color.a = a;
		
			m_sprite.color = m_color;
		}
	}
	
	public float Alpha
	{
		get
		{
			return m_sprite.color.a;
		}
		set
		{
			m_color = m_sprite.color;
			m_color.a = Mathf.Clamp(value, 0.0f, 1.0f);
			m_sprite.color = m_color;
		}
	}
	
	/// <summary>
	/// Toggles the renderer only; the GameObject stays active.
	/// </summary>
	public bool Visible
	{
		get
		{
			return m_sprite.enabled;
		}
		set
		{
			m_sprite.enabled = value;
		}
	}
	
	/// <summary>
	/// The offset is computed from the sprite assigned when Pivot is set, and is not recomputed if
	/// the sprite later changes.
	/// </summary>
	public Vector2 Pivot
	{
		get
		{
			return m_pivot;
		}
		set
		{	
			m_pivot = value;
			
			m_offset = new Vector2((value.x * m_sprite.sprite.rect.width), (value.y * m_sprite.sprite.rect.height));
		}
	}
#endregion

#region Unity Methods
	private void Awake()
	{
		m_cachedGameobject = gameObject;
		m_cachedTransform = transform;
		m_sprite = GetComponent<SpriteRenderer>();
		m_color = m_sprite.color;
	}
#endregion
}
