// Stand-in for UnityEngine.Object (Unity 4): names, Instantiate, Destroy, and Unity's null for destroyed objects.
using System;

namespace UnityEngine
{
  /// <summary>
  /// Named engine objects whose == and bool conversion treat a destroyed object as null, as Unity's
  /// do; copying and destroying pass to Headless, and DontDestroyOnLoad marks the root GameObject.
  /// </summary>
  public class Object
  {
    [SerializeField] private string m_name = "";
    internal bool m_destroyed;

    public string name { get { return m_name; } set { m_name = value; } }

    public static bool operator ==(Object x, Object y)
    {
      bool xNull = ReferenceEquals(x, null) || x.m_destroyed;
      bool yNull = ReferenceEquals(y, null) || y.m_destroyed;
      if (xNull || yNull) return xNull && yNull;
      return ReferenceEquals(x, y);
    }

    public static bool operator !=(Object x, Object y) { return !(x == y); }

    public static implicit operator bool(Object exists) { return exists != null; }

    public override string ToString() { return name + " (" + GetType().Name + ")"; }

    public static Object Instantiate(Object original)
    {
      return Headless.Cloner.Instantiate(original);
    }

    /// <summary>Destroyed at the end of the frame, as in Unity.</summary>
    public static void Destroy(Object obj) { Headless.Engine.DestroyLater(obj); }

    public static void DestroyObject(Object obj) { Destroy(obj); }

    public static void DestroyImmediate(Object obj) { Headless.Engine.DestroyNow(obj); }

    /// <summary>The object's root outlives level loads.</summary>
    public static void DontDestroyOnLoad(Object target)
    {
      GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
      if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
    }
  }
}
