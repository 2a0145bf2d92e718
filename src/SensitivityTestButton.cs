/*
 * Lets one finger drag a sprite. DragStart claims the first touch that has just begun. Update then
 * moves the sprite by that finger's movement, scaled by the saved Sensitivity and clamped to
 * DragArea. The drag ends when that touch ends or is cancelled. A reusable tween grows Circle
 * while dragging and reverses on release.
 */
using UnityEngine;
using Holoville.HOTween;

public class SensitivityTestButton : MonoBehaviour 
{
    public UnitySpriteController Circle;
    public Rect DragArea;

    private UnitySpriteController m_sprite;
    private bool m_onDrag;
    private int m_fingerID = -1;
    private Tweener m_circleTweener;

    void Awake()
    {
        m_sprite = GetComponent<UnitySpriteController>();
    }

    void Start()
    {
        m_circleTweener = HOTween.To(Circle, 0.5f, new TweenParms().Prop("Scale", Vector2.one * 130).Ease(EaseType.EaseOutQuint));
        // Keeping the tweener alive after it completes lets PlayForward and PlayBackwards reuse it
        // for every drag.
        m_circleTweener.autoKillOnComplete = false;
        m_circleTweener.Pause();
    }

    void Update()
    {
        if (m_onDrag)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Moved)
                {
                    if (touch.fingerId == m_fingerID)
                    {
                        Vector2 pos = m_sprite.CachedTransform.position;
                        // deltaPosition is in screen pixels and is added straight to the world
                        // position; e.g. a 10-pixel move at Sensitivity 1.5 shifts the sprite 15
                        // units before clamping.
                        pos += touch.deltaPosition * (SaveDataManager.GeneralData.Sensitivity);
                        pos.x = Mathf.Clamp(pos.x, DragArea.xMin, DragArea.xMax);
                        pos.y = Mathf.Clamp(pos.y, DragArea.yMin, DragArea.yMax);
                        m_sprite.CachedTransform.position = pos;
                        break;
                    }
                }

                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    if (touch.fingerId == m_fingerID)
                    {
                        m_onDrag = false;
                        m_circleTweener.PlayBackwards();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// If no touch began this frame, m_fingerID keeps its previous value, which is -1 before the
    /// first drag.
    /// </summary>
    void DragStart()
    {
        m_onDrag = true;
        m_circleTweener.PlayForward();
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                m_fingerID = touch.fingerId;
                break;
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(DragArea.center, DragArea.size);
    }
}
