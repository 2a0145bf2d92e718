using UnityEngine;

/// <summary>
/// Touch button. When a touch begins inside this object's collider, the method named FunctionName
/// is called on Target by name (public or private, with this button's GameObject as the argument
/// if it takes one). Disabling the component disables the button.
/// </summary>
public class RGButton : MonoBehaviour
{
#region Inspector Variables
	public GameObject Target;
	public string FunctionName;
#endregion

#region Private Variables
	private UnitySpriteController m_spriteController;
#endregion

#region Public Properties
	/// <summary>
	/// The sprite controller on the button's own GameObject. It is looked up on first use if Awake
	/// has not run yet (e.g. on a button that has never been active).
	/// </summary>
	public UnitySpriteController SpriteController
	{
		get
		{
			if (m_spriteController == null)
			{
				m_spriteController = GetComponent<UnitySpriteController>();
			}

			return m_spriteController;
		}
	}
#endregion

#region MonoBehaviour
	private void Awake()
	{
		m_spriteController = GetComponent<UnitySpriteController>();
	}

	/// <summary>
	/// Fires on press: each touch that began this frame inside the collider sends one message. The
	/// z of the touch point is ignored. The checks are repeated per touch, since a handler may
	/// disable or hide the button.
	/// </summary>
	private void Update()
	{
		Camera mainCamera = Camera.main;
		if (mainCamera == null)
			return;

		foreach (Touch touch in Input.touches)
		{
			if (touch.phase != TouchPhase.Began)
				continue;

			Collider buttonCollider = collider;
			if (!enabled || !gameObject.activeInHierarchy || buttonCollider == null || !buttonCollider.enabled)
				return;

			Vector3 point = mainCamera.ScreenToWorldPoint(touch.position);
			Bounds bounds = buttonCollider.bounds;
			if (point.x >= bounds.min.x && point.x <= bounds.max.x &&
				point.y >= bounds.min.y && point.y <= bounds.max.y)
			{
				Click();
			}
		}
	}
#endregion

#region Handling
	/// <summary>
	/// FunctionName is read here, at click time, since screens change it while running.
	/// </summary>
	private void Click()
	{
		if (Target == null || string.IsNullOrEmpty(FunctionName))
			return;

		Target.SendMessage(FunctionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
#endregion
}
