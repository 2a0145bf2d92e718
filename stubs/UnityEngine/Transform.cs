// Stand-in for UnityEngine.Transform (Unity 4): hierarchy, local and world position, euler angles and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Transform : Component, IEnumerable
  {
    [SerializeField] private Vector3 m_localPosition = Vector3.zero;
    [SerializeField] private Vector3 m_localEulerAngles = Vector3.zero;
    [SerializeField] private Vector3 m_localScale = Vector3.one;
    private Transform m_parent;
    internal readonly List<Transform> m_children = new List<Transform>();

    public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
    /// <summary>
    /// Euler angles are stored and returned exactly as set, so a z of -90 reads back as -90; Unity
    /// keeps a quaternion and reads such an angle back as 270.
    /// </summary>
    public Vector3 localEulerAngles { get { return m_localEulerAngles; } set { m_localEulerAngles = value; } }
    public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
    public Quaternion localRotation { get { return Quaternion.Euler(m_localEulerAngles); } set { m_localEulerAngles = value.eulerAngles; } }

    public Vector3 position
    {
      get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
      set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
    }

    public Quaternion rotation
    {
      get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
      set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
    }

    public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

    public Vector3 lossyScale
    {
      get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
    }

    public Vector3 TransformPoint(Vector3 point)
    {
      Vector3 p = localRotation * Vector3.Scale(point, m_localScale) + m_localPosition;
      return m_parent == null ? p : m_parent.TransformPoint(p);
    }

    public Vector3 InverseTransformPoint(Vector3 point)
    {
      Vector3 p = m_parent == null ? point : m_parent.InverseTransformPoint(point);
      p = Quaternion.Inverse(localRotation) * (p - m_localPosition);
      return new Vector3(Divide(p.x, m_localScale.x), Divide(p.y, m_localScale.y), Divide(p.z, m_localScale.z));
    }

    private static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }

    /// <summary>Setting the parent keeps the world position, rotation and scale, as in Unity.</summary>
    public Transform parent
    {
      get { return m_parent; }
      set { SetParent(value, true); }
    }

    public void SetParent(Transform newParent, bool worldPositionStays)
    {
      Vector3 pos = position;
      Quaternion rot = rotation;
      Vector3 scale = lossyScale;
      bool wasActive = gameObject.activeInHierarchy;
      if (m_parent != null) m_parent.m_children.Remove(this);
      m_parent = newParent;
      if (m_parent != null) m_parent.m_children.Add(this);
      if (worldPositionStays)
      {
        position = pos;
        rotation = rot;
        Vector3 ps = m_parent == null ? Vector3.one : m_parent.lossyScale;
        m_localScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
      }
      bool isActive = gameObject.activeInHierarchy;
      if (wasActive != isActive && !gameObject.m_isAsset) Headless.Engine.ActiveChanged(gameObject, isActive);
    }

    public Transform root { get { return m_parent == null ? this : m_parent.root; } }
    public int childCount { get { return m_children.Count; } }
    public Transform GetChild(int index) { return m_children[index]; }

    /// <summary>Finds a child by name, or a descendant by a path of names separated by '/'.</summary>
    public Transform Find(string name)
    {
      Transform t = this;
      foreach (string part in name.Split('/'))
      {
        Transform found = null;
        foreach (Transform c in t.m_children)
          if (c.name == part && !c.m_destroyed) { found = c; break; }
        if (found == null) return null;
        t = found;
      }
      return t;
    }

    /// <summary>
    /// Enumerates a copy of the child list, so reparenting or destroying children inside a foreach
    /// skips none of them; Unity's enumerator reads the live list by index, so such a loop skips
    /// children there.
    /// </summary>
    public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
  }
}
