// Stand-in for the Unity 4 attributes and small enums src/ uses, and SystemInfo (the stand-in device's id).
using System;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute { }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class HideInInspector : Attribute { }

  [AttributeUsage(AttributeTargets.All)]
  public sealed class ExecuteInEditMode : Attribute { }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute
  {
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
  }

  public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

  public static class SystemInfo
  {
    /// <summary>A stable identifier of this machine, as a device's would be.</summary>
    public static string deviceUniqueIdentifier
    {
      get
      {
        uint hash = 2166136261;
        foreach (char c in Environment.MachineName) hash = (hash ^ c) * 16777619;
        return hash.ToString("x8");
      }
    }
  }
}
