/*
 * Moves this object's button sprite to follow one touch, pinned to one axis if asked and clamped
 * inside DragArea, while the Circle sprite scales up during the drag and back down after it.
 * DragStart begins a drag and records which finger began it. Update then moves the sprite for that
 * finger's Moved touches and ends the drag when the same finger ends or is cancelled. The circle
 * tween is built once in Start and replayed in both directions.
 */
using UnityEngine;
using Holoville.HOTween;

public class DragButton : MonoBehaviour 
{
	// ------------------------------------------
	// 
	// Inspector Variables
	// 
	// ------------------------------------------
	
	public UnitySpriteController Circle;
	
	public bool LockHorizontal;
	public bool LockVertical;
	public Rect DragArea;
	
	// ------------------------------------------
	// 
	// Private Variables
	// 
	// ------------------------------------------
	
	private int m_fingerID = -1;
	
	private RGButton m_button;
	private bool m_onDrag;
	
	private Tweener m_circleTweener;
	
	// ------------------------------------------
	// 
	// Awake, Start
	// 
	// ------------------------------------------
	void Awake()
	{
		m_button = GetComponent<RGButton>();
	}
	
	void Start()
	{
		m_circleTweener = HOTween.To(Circle, 0.5f, new TweenParms()
			.Prop("Scale", Vector2.one * 130.0f)
			.Ease(EaseType.EaseOutQuint));
		
		// Kept alive and paused so DragStart and Update can replay it forward and backward; a
		// tween killed on completion could not be reused.
		m_circleTweener.autoKillOnComplete = false;
		m_circleTweener.Pause();
	}
	
	// ------------------------------------------
	// 
	// Update
	// 
	// ------------------------------------------
	void Update()
	{
		if(m_onDrag)
		{
			foreach(Touch touch in Input.touches)
			{
				if(touch.phase == TouchPhase.Moved && touch.fingerId == m_fingerID)
				{
					Vector2 vec = Camera.main.ScreenToWorldPoint(touch.position);
					// LockVertical keeps the sprite's current x, so it moves only vertically;
					// LockHorizontal keeps y, so it moves only horizontally.
					if(LockVertical)
					{
						vec.x = m_button.SpriteController.CachedTransform.position.x;
					}
					if(LockHorizontal)
					{
						vec.y = m_button.SpriteController.CachedTransform.position.y;
					}
					vec.x = Mathf.Clamp(vec.x, DragArea.xMin, DragArea.xMax);
					vec.y = Mathf.Clamp(vec.y, DragArea.yMin, DragArea.yMax);
					
					
					// The Vector2 drops the world point's z, so the sprite is placed at z = 0.
					m_button.SpriteController.CachedTransform.position = vec;
					break;
				}
				else
				{
					if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						if(touch.fingerId == m_fingerID)
						{
							m_onDrag = false;
							m_circleTweener.PlayBackwards();
							break;
						}
					}
				}
			}
		}
	}
	
	void DragStart()
	{
		m_onDrag = true;
		m_circleTweener.PlayForward();
		
		// Takes the first touch in the Began phase this frame; if there is none, the previous
		// finger id (initially -1) stays.
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
			{
				m_fingerID = touch.fingerId;
				break;
			}
		}
	}
	
	void OnDrawGizmosSelected()
	{
		// Draw a green wire box around the drag area
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(DragArea.center, DragArea.size);
	}
}
