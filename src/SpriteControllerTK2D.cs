/*
 * Wraps a tk2d sprite and its transform behind 2D properties. The position, rotation and scale
 * setters change only the axes they cover and keep the others, while Depth edits just z.
 * Components are looked up in Awake, and most properties read those cached fields directly, so
 * they assume Awake has run.
 */
using UnityEngine;

public class SpriteControllerTK2D : MonoBehaviour 
{
#region Private Variables
	private GameObject m_cachedGameobject;
	private Transform m_cachedTransform;
	private tk2dBaseSprite m_tk2dBaseSprite;
	private tk2dSpriteAnimator m_tk2dSpriteAnimator;
	private Renderer m_cachedRenderer;
	private Vector3 m_position = Vector3.zero;
	private Vector3 m_rotation = Vector3.zero;
	private Vector3 m_scale = Vector3.zero;
	private Vector3 m_spriteScale = Vector3.zero;
	/// <summary>
	/// Holds the alpha that Colors keeps. It starts at 1, and only the Alpha setter changes it.
	/// </summary>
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
	
	public tk2dBaseSprite Sprite
	{
		get
		{
			return m_tk2dBaseSprite;
		}
	}
	
	public tk2dSpriteAnimator SpriteAnimator
	{
		get
		{
			return m_tk2dSpriteAnimator;
		}
	}
	
	public Vector2 Position 
	{
		get
		{
			return (Vector2)m_cachedTransform.localPosition;
		}
		set
		{
			m_position.x = value.x;
			m_position.y = value.y;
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
	
	/// <summary>
	/// Reads and writes the same localScale as Scale, through its own scratch vector.
	/// </summary>
	public Vector2 SpriteScale
	{
		get
		{
			return (Vector2)m_cachedTransform.localScale;
		}
		set
		{	
			m_spriteScale.x = value.x;
			m_spriteScale.y = value.y;
			m_spriteScale.z = m_cachedTransform.localScale.z;
			m_cachedTransform.localScale = m_spriteScale;
		}
	}
	
	/// <summary>
	/// Scale multiplied by the x and y of the current sprite's untrimmedBoundsData[1]. For example,
	/// a value of 2 with Scale 3 gives width 6, and setting width 6 sets Scale back to 3.
	/// </summary>
	public Vector2 Size
	{
		get
		{
			Vector2 a = (Vector2)m_tk2dBaseSprite.CurrentSprite.untrimmedBoundsData[1];
			
			return new Vector2(Scale.x * a.x, Scale.y * a.y);
		}
		set
		{	
			Vector2 a = (Vector2)m_tk2dBaseSprite.CurrentSprite.untrimmedBoundsData[1];
			
			Scale = new Vector2(value.x / a.x, value.y / a.y);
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
	
	public bool FlipX
	{
		get
		{
			return m_tk2dBaseSprite.FlipX;
		}
		set
		{
			m_tk2dBaseSprite.FlipX = value;
		}
	}

	public bool FlipY
	{
		get
		{
			return m_tk2dBaseSprite.FlipY;
		}
		set
		{
			m_tk2dBaseSprite.FlipY = value;
		}
	}
	
	/// <summary>
	/// Keeps the alpha held in m_color, not the one passed in: after Alpha = 0.5, setting an opaque
	/// red yields red at alpha 0.5.
	/// </summary>
	public Color Colors
	{
		get
		{
			return m_tk2dBaseSprite.color;
		}
		set
		{
			float a = m_color.a;
			
			m_color = value;
			
			m_color.a = a;
			
			m_tk2dBaseSprite.color = m_color;
		}
	}
	
	/// <summary>
	/// Clamped to 0..1 and stored in m_color, so later Colors calls keep it.
	/// </summary>
	public float Alpha
	{
		get
		{
			return m_tk2dBaseSprite.color.a;
		}
		set
		{
			m_color = m_tk2dBaseSprite.color;
			m_color.a = Mathf.Clamp(value, 0.0f, 1.0f);
			m_tk2dBaseSprite.color = m_color;
		}
	}
	
	public bool Visible
	{
		get
		{
			return m_cachedRenderer.enabled;
		}
		set
		{
			m_cachedRenderer.enabled = value;
		}
	}
	
	/// <summary>
	/// Uses Camera.main viewport coordinates, where the visible area is 0..1 on x and y. Only the
	/// transform's position is tested, not the sprite's bounds.
	/// </summary>
	public bool IsOutOfView
	{
		get
		{
			Vector3 viewPos = Camera.main.WorldToViewportPoint(CachedTransform.position);
	        return viewPos.x < 0.0f || viewPos.x > 1.0f || viewPos.y < 0.0f || viewPos.y > 1.0f;
		}
	}
#endregion

#region Unity Methods
	private void Awake()
	{
		m_cachedGameobject = gameObject;
		m_cachedTransform = transform;
		m_cachedRenderer = renderer;
		m_tk2dBaseSprite = GetComponent<tk2dBaseSprite>();
		m_tk2dSpriteAnimator = GetComponent<tk2dSpriteAnimator>();
	}
#endregion

#region Public Methods
	public void SetSprite(string name)
	{
		m_tk2dBaseSprite.SetSprite(name);
	}
#endregion
}
