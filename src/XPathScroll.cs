/*
 * Scrolls a set of child objects along a shared spline with touch drags and inertia.
 * InitializePath gives each child in Childs a custom-controlled path controller and a start offset
 * spaced by DistanceBetweenMember. Each Update turns the first touch into a global offset, decays
 * it with friction after release, and clamps it. It then writes each child's start plus offset,
 * clamped to 0 to 1, into its controller, so children beyond the path's range pile up at its ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class XPathScroll : MonoBehaviour
{
    public Vector2 DragCircleCenter = Vector2.zero;
    public float InnerDragCircle = 200f;
    public float OuterDragCircle = 500f;
    public float FrictionCoefficient = 0.95f;
    public float DistanceBetweenMember = 0.2f;
    public float MaxDistance = 1f;
    public float Sensitivity = 1f;
    public float GlobalPositionOffset;
    public float MinDistance;
    public bool InvertX;
    public bool InvertY;

    private Vector2 _scrollSpeed = Vector2.zero;
    private List<GameObject> _childs;
    private List<XPathScrollMember> _members;
    private int _xInv = 1;
    private int _yInv = 1;
    private float _lowerBound = 1;
    private XSpline _scrollPath;
    private bool _onDrag;
    private Camera m_camera;

    public List<GameObject> Childs { get { return _childs; } }

    /// <summary>
    /// The lists are created in Awake, so Childs can be filled before InitializePath is called.
    /// </summary>
    void Awake()
    {
        _scrollPath = GetComponent<XSpline>();
        _members = new List<XPathScrollMember>();
        _childs = new List<GameObject>();
    }

    void Start()
    {
        // Starts at the upper bound MinDistance, so the scroll begins unscrolled.
        GlobalPositionOffset = MinDistance;
        m_camera = Camera.main;

        if (InvertX)
        {
            _xInv = -1;
        }

        if (InvertY)
        {
            _yInv = -1;
        }
    }

    public void InitializePath()
    {
        for (int i = 0; i < _childs.Count; i++)
        {
            XPathScrollMember member = new XPathScrollMember();

            _members.Add(member);

            member.PC = _scrollPath.IsPathFor(_childs[i]);
            member.PC.customControl = true;

            member.StartPosition = DistanceBetweenMember * i;
            member.AbsolutePosition = member.StartPosition;
            member.PC.customPosition = Mathf.Clamp(member.AbsolutePosition, 0, 1);
        }

        // The lower bound lets the last member reach MaxDistance: 10 members spaced 0.2 with
        // MaxDistance 1 give 1 - 1.8 = -0.8.
        _lowerBound = ((DistanceBetweenMember * (_members.Count - 1)) - MaxDistance) * -1;
    }

    void Update()
    {
        #region get input

        if (Input.touchCount >= 1) 
        {
            Touch touch = Input.touches[0];
            
            if (touch.phase == TouchPhase.Began)
            {
                Vector2 worldPoint = m_camera.ScreenToWorldPoint(touch.position);
                Vector2 d= worldPoint - DragCircleCenter;
                
                // A drag starts only when the touch lands in the ring between the inner and outer
                // radii around DragCircleCenter, in world units; a touch elsewhere cancels
                // inertia.
                if ((d.magnitude >= InnerDragCircle) && (d.magnitude <= OuterDragCircle))
                {
                    _onDrag = true;
                }
                else
                {
                    _scrollSpeed = Vector2.zero;
                }
            }
            
            if (touch.phase == TouchPhase.Moved)
            {
                if (_onDrag)
                {
                    // Horizontal and vertical movement feed a single offset: a 50-pixel right drag
                    // with sensitivity 1 adds 0.05.
                    GlobalPositionOffset += ((((touch.deltaPosition.x * _xInv) + (touch.deltaPosition.y * _yInv)) / 1000) * Sensitivity);
                    // Speed in pixels per second divided by 100, kept for inertia after release.
                    _scrollSpeed = touch.deltaPosition / touch.deltaTime / 100;
                }
            }
            
            if (touch.phase == TouchPhase.Ended)
            {
                _onDrag = false;
            }
        }

        #endregion

        #region scroll inertia
        if (!_onDrag)
        {
            if (_scrollSpeed.x != 0 || _scrollSpeed.y != 0)
            {
                // Friction shrinks the speed each frame, by about 5% at 0.95, and the speed stops
                // once its magnitude falls to 1 or below.
                _scrollSpeed *= FrictionCoefficient;
                
                GlobalPositionOffset += ((((_scrollSpeed.x * _xInv) + (_scrollSpeed.y * _yInv)) / 1000) * Sensitivity);
                
                if (_scrollSpeed.magnitude <= 1f)
                {
                    _scrollSpeed = Vector2.zero;
                }
            }
        }
        #endregion

        // With the bounds from InitializePath above, an offset of -0.8 puts the last member at 1.8
        // - 0.8 = 1.0, the end of the path.
        GlobalPositionOffset = Mathf.Clamp(GlobalPositionOffset, _lowerBound, MinDistance);

        #region set childs path
        foreach (XPathScrollMember member in _members)
        {
            member.AbsolutePosition = (member.StartPosition + GlobalPositionOffset);
            member.PC.customPosition = Mathf.Clamp(member.AbsolutePosition, 0, 1);
        }
        #endregion
    }

    /// <summary>
    /// Draws the drag ring in the editor, with the inner radius in white and the outer in red.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(DragCircleCenter, InnerDragCircle);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(DragCircleCenter, OuterDragCircle);
    }
}
