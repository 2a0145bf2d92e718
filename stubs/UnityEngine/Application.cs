// Stand-in for UnityEngine.Application, PlayerPrefs and Debug (Unity 4).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
  public static class Application
  {
    /// <summary>The folder of the environment variable GAME_DATA_PATH, else a folder under the user's home.</summary>
    public static string persistentDataPath
    {
      get
      {
        string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        if (string.IsNullOrEmpty(path))
          path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");
        Directory.CreateDirectory(path);
        return path;
      }
    }

    /// <summary>At the end of the frame every object is destroyed and Levels/name.json is loaded.</summary>
    public static void LoadLevel(string name) { Headless.Engine.RequestLevel(name); }

    /// <summary>
    /// Unity closes the player here; this stub only prints a line and sets QuitRequested, which
    /// ends the frame loop of Engine.Run.
    /// </summary>
    public static void Quit()
    {
      Console.WriteLine("[quit]");
      Headless.Engine.QuitRequested = true;
    }

    /// <summary>
    /// Unity opens the address in the device's browser; this stub only prints it.
    /// </summary>
    public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
  }

  /// <summary>Kept as JSON in PlayerPrefs.json under persistentDataPath, written on each change.</summary>
  public static class PlayerPrefs
  {
    private static Dictionary<string, object> s_values;
    private static string s_file;

    private static Dictionary<string, object> Values
    {
      get
      {
        string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        if (s_values == null || s_file != file)
        {
          s_file = file;
          s_values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
        }
        return s_values;
      }
    }

    private static void Set(string key, object value)
    {
      Values[key] = value;
      Save();
    }

    public static void Save() { File.WriteAllText(s_file ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonConvert.SerializeObject(Values)); }

    public static void SetInt(string key, int value) { Set(key, value); }
    public static void SetString(string key, string value) { Set(key, value); }
    public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && !(v is string) ? Convert.ToInt32(v) : defaultValue; }
    public static string GetString(string key) { return GetString(key, ""); }
    public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
    public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
  }

  public static class Debug
  {
    public static void Log(object message) { Console.WriteLine(message); }
    public static void LogError(object message) { Console.WriteLine("Error: " + message); }
  }

  /// <summary>Editor gizmos: nothing is drawn headless.</summary>
  public static class Gizmos
  {
    public static Color color { get; set; }
    public static void DrawWireCube(Vector3 center, Vector3 size) { }
    public static void DrawWireSphere(Vector3 center, float radius) { }
  }
}
