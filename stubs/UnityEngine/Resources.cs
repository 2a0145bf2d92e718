// Stand-in for UnityEngine.Resources and TextAsset (Unity 4): prefabs and data from Resources/<path>.json; blank placeholders for art and sound.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
  public class TextAsset : Object
  {
    public string text { get; internal set; }
  }

  public static class Resources
  {
    private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

    internal static void ClearCache() { s_cache.Clear(); }

    public static Object Load(string path) { return Load(path, typeof(Object)); }

    public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

    /// <summary>A data file, not a prefab: its JSON is a list, or an object with none of name, components, children.</summary>
    private static bool IsData(string file)
    {
      if (!File.Exists(file)) return false;
      Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JToken.Parse(File.ReadAllText(file)) as Newtonsoft.Json.Linq.JObject;
      return o == null || (o["name"] == null && o["components"] == null && o["children"] == null);
    }

    /// <summary>
    /// TextAsset: the file's text (also for Load(path) of a data file). GameObject or a component type: the prefab, an asset that wakes
    /// nothing until instantiated (a component type gives that component of its root). Other asset
    /// types (art, sound, tk2d data): a blank placeholder named by the path. Missing files give null.
    /// </summary>
    public static Object Load(string path, Type systemTypeInstance)
    {
      if (path == null) return null;
      string key = systemTypeInstance.FullName + ":" + path;
      Object cached;
      if (s_cache.TryGetValue(key, out cached) && cached != null) return cached;

      Object result = null;
      string file = Path.Combine(Headless.Engine.ContentRoot, "Resources", path + ".json");
      if (systemTypeInstance == typeof(TextAsset) || (systemTypeInstance == typeof(Object) && IsData(file)))
      {
        if (File.Exists(file)) result = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
      }
      else if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance))
      {
        if (File.Exists(file))
        {
          GameObject prefab = Headless.PrefabLoader.LoadPrefab(file, Path.GetFileName(path));
          result = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(systemTypeInstance);
        }
      }
      else if (!systemTypeInstance.IsAbstract && systemTypeInstance.GetConstructor(Type.EmptyTypes) != null)
      {
        result = (Object)Activator.CreateInstance(systemTypeInstance);
        result.name = path;
      }
      if (result != null) s_cache[key] = result;
      return result;
    }
  }
}
