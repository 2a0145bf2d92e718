// Host side of the headless Unity 4 stand-in: Instantiate, a deep copy of a hierarchy with every component and its
// serialized fields (public, or marked SerializeField); references inside the copied hierarchy point to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Headless
{
  internal static class Cloner
  {
    private static readonly object Skip = new object();

    public static Object Instantiate(Object original)
    {
      if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
      GameObject go = original as GameObject;
      Component comp = original as Component;
      GameObject source = go ?? comp.gameObject;
      Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
      List<Component[]> pairs = new List<Component[]>();
      GameObject copy = CloneObject(source, null, map, pairs);
      copy.name = source.name + "(Clone)";
      copy.transform.localPosition = source.transform.position;
      copy.transform.localEulerAngles = source.transform.eulerAngles;
      Engine.Adopt(copy);
      return go != null ? (Object)copy : map[comp];
    }

    private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
    {
      GameObject copy = new GameObject(source.name, true);
      copy.tag = source.tag;
      copy.layer = source.layer;
      copy.m_activeSelf = source.m_activeSelf;
      if (parent != null) copy.transform.SetParent(parent, false);
      map[source] = copy;
      foreach (Component c in source.m_components)
      {
        if (c.m_destroyed) continue;
        Component cc = c is Transform ? copy.transform : Engine.CreateComponent(copy, c.GetType(), false);
        if (c is Behaviour) ((Behaviour)cc).m_enabled = ((Behaviour)c).m_enabled;
        map[c] = cc;
        pairs.Add(new[] { c, cc });
      }
      foreach (Transform child in source.transform.m_children) CloneObject(child.gameObject, copy.transform, map, pairs);
      if (parent == null)
        foreach (Component[] p in pairs) CopyFields(p[0], p[1], map, 0);
      return copy;
    }

    private static bool IsEngineBase(Type t)
    {
      return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
    }

    /// <summary>Copies the fields Unity serializes, from the most derived class down to MonoBehaviour.</summary>
    private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
    {
      for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
      {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          if (f.IsInitOnly || f.IsNotSerialized) continue;
          if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
          object value = CloneValue(f.GetValue(source), f.FieldType, map, depth);
          if (value != Skip) f.SetValue(target, value);
        }
      }
    }

    private static object CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth)
    {
      if (typeof(Delegate).IsAssignableFrom(type) || depth > 7) return Skip;
      if (value == null) return null;
      Object o = value as Object;
      if (o != null)
      {
        Object mapped;
        return map.TryGetValue(o, out mapped) ? mapped : o;
      }
      // Every struct is copied as it stands, including structs without Serializable that Unity
      // would not keep. Object references held inside a struct keep pointing at the originals
      // instead of being mapped to the copies.
      if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
      if (type.IsArray)
      {
        Array src = (Array)value;
        Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
        for (int i = 0; i < src.Length; i++)
        {
          object v = CloneValue(src.GetValue(i), type.GetElementType(), map, depth + 1);
          if (v != Skip) dst.SetValue(v, i);
        }
        return dst;
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
      {
        IList dst = (IList)Activator.CreateInstance(type);
        foreach (object item in (IList)value)
        {
          object v = CloneValue(item, type.GetGenericArguments()[0], map, depth + 1);
          dst.Add(v == Skip ? null : v);
        }
        return dst;
      }
      if (type.IsClass && type.IsSerializable && !type.IsGenericType)
      {
        // Unity serializes such an object as the field's declared class, so a subclass loses its
        // own data. This copy is made of the value's runtime class and gets that class's
        // serialized fields.
        object copy = value.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
          ? Activator.CreateInstance(value.GetType(), true) : RuntimeHelpers.GetUninitializedObject(value.GetType());
        CopyFields(value, copy, map, depth + 1);
        return copy;
      }
      return Skip;
    }
  }
}
