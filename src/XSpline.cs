using UnityEngine;

/// <summary>
/// Path through the world positions of this object's children, in hierarchy order, as a
/// Catmull-Rom curve that passes through every child. With no children the path is the object's
/// own position; with two it is a straight line.
/// </summary>
public class XSpline : MonoBehaviour
{
    #region Public Properties

    /// <summary>
    /// Where the path begins (t = 0).
    /// </summary>
    public Vector2 startPosition
    {
        get { return GetPosition(0f); }
    }

    #endregion

    #region Path

    /// <summary>
    /// World position at fraction t of the path, t clamped to 0..1. Each span between two
    /// neighbouring points takes an equal share of t.
    /// </summary>
    public Vector2 GetPosition(float t)
    {
        Transform root = transform;
        // Children moved along this path (XPathScroll members, which the encyclopedia parents
        // here) are not points of it.
        System.Collections.Generic.List<Vector2> points = new System.Collections.Generic.List<Vector2>();
        foreach (Transform child in root)
        {
            if (child.GetComponent<XPathController>() == null)
            {
                points.Add((Vector2)child.position);
            }
        }
        int count = points.Count;

        if (count == 0)
        {
            return (Vector2)root.position;
        }
        if (count == 1)
        {
            return points[0];
        }

        t = Mathf.Clamp01(t);

        int spans = count - 1;
        float scaled = t * spans;
        int span = Mathf.Min((int)scaled, spans - 1);
        float u = scaled - span;

        // The end points are repeated as their own outer neighbours.
        Vector2 p0 = points[Mathf.Max(span - 1, 0)];
        Vector2 p1 = points[span];
        Vector2 p2 = points[span + 1];
        Vector2 p3 = points[Mathf.Min(span + 2, count - 1)];

        return CatmullRom(p0, p1, p2, p3, u);
    }

    /// <summary>
    /// Puts target on this path with a controller running once over 1 second.
    /// </summary>
    public XPathController IsPathFor(GameObject target)
    {
        return IsPathFor(target, 1f, false);
    }

    /// <summary>
    /// Gives target an XPathController on this path (reusing the one it has, for pooled objects),
    /// restarted from the beginning with the given duration in seconds and looping.
    /// </summary>
    public XPathController IsPathFor(GameObject target, float duration, bool looping)
    {
        XPathController controller = target.GetComponent<XPathController>();
        if (controller == null)
        {
            controller = target.AddComponent<XPathController>();
        }

        controller.shape = this;
        controller.duration = duration;
        controller.looping = looping;
        controller.customControl = false;
        controller.customPosition = 0f;
        controller.oppositeDirection = false;
        controller.ResetTime();
        controller.Resume();

        return controller;
    }

    #endregion

    #region Helpers

    private static Vector2 CatmullRom(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float u)
    {
        float u2 = u * u;
        float u3 = u2 * u;

        return 0.5f * ((2f * p1) +
                       (p2 - p0) * u +
                       (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 +
                       (3f * p1 - p0 - 3f * p2 + p3) * u3);
    }

    #endregion
}
