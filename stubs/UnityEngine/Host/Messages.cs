// Host side of the headless Unity 4 stand-in: finds a script's message method by name, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Headless
{
  internal static class Messages
  {
    private static readonly Dictionary<string, MethodInfo> s_cache = new Dictionary<string, MethodInfo>();

    /// <summary>The most derived method of that name with no or one parameter, public or private, declared below MonoBehaviour.</summary>
    public static MethodInfo Find(Type type, string name)
    {
      string key = type.FullName + "." + name;
      MethodInfo found;
      if (s_cache.TryGetValue(key, out found)) return found;
      for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
      {
        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
          {
            if (found == null || m.GetParameters().Length < found.GetParameters().Length) found = m;
          }
        }
      }
      s_cache[key] = found;
      return found;
    }
  }
}
