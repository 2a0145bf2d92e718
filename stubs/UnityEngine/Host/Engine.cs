// Host side of the headless Unity 4 stand-in: the scene, the life cycle of scripts, the frame loop and the player's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Headless
{
  public static class Engine
  {
    private static readonly List<GameObject> s_objects = new List<GameObject>();
    private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
    private static readonly List<Component> s_tickers = new List<Component>();
    private static readonly List<Object> s_destroyQueue = new List<Object>();
    private static readonly SortedDictionary<int, Finger> s_fingers = new SortedDictionary<int, Finger>();
    private static string s_pendingLevel;

    private class Finger
    {
      public Vector2 Position, Last;
      public TouchPhase Phase;
      public float Time;
    }

    public static string LevelName { get; private set; }
    public static bool QuitRequested { get; set; }

    /// <summary>The folder holding Resources/ and Levels/ (copied beside the program).</summary>
    public static string ContentRoot { get { return AppContext.BaseDirectory; } }

    #region Scene
    internal static void Register(GameObject go) { s_objects.Add(go); }

    internal static List<GameObject> SceneObjects()
    {
      s_objects.RemoveAll(o => o.m_destroyed);
      return new List<GameObject>(s_objects);
    }

    /// <summary>A component class by name: the game's own, else UnityEngine's; null if none.</summary>
    internal static Type ComponentType(string className)
    {
      Assembly asm = typeof(Engine).Assembly;
      return asm.GetType(className) ?? asm.GetType("UnityEngine." + className);
    }

    internal static Component CreateComponent(GameObject go, Type type, bool addRequired = true)
    {
      if (type == typeof(Transform)) return go.transform;
      if (addRequired) foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (go.GetComponent(req.m_Type0) == null) CreateComponent(go, req.m_Type0);
      Component c = (Component)Activator.CreateInstance(type, true);
      c.m_gameObject = go;
      c.name = go.name;
      go.m_components.Add(c);
      if (c is AudioSource || c is ParticleSystem) s_tickers.Add(c);
      return c;
    }

    /// <summary>Awake and OnEnable for a component on an active scene object.</summary>
    internal static void Wake(Component c)
    {
      if (c.m_gameObject.m_isAsset || !c.m_gameObject.activeInHierarchy || c.m_awoken) return;
      c.m_awoken = true;
      AudioSource source = c as AudioSource;
      if (source != null && source.playOnAwake && source.enabled) source.Play();
      MonoBehaviour b = c as MonoBehaviour;
      if (b == null) return;
      s_behaviours.Add(b);
      Send(b, "Awake");
      if (b.m_enabled && !b.m_destroyed) Send(b, "OnEnable");
    }

    /// <summary>Makes a built tree part of the scene and wakes it in file order.</summary>
    internal static void Adopt(GameObject root)
    {
      List<GameObject> all = new List<GameObject>();
      Flatten(root, all);
      foreach (GameObject go in all)
      {
        go.m_isAsset = false;
        Register(go);
      }
      if (root.activeInHierarchy) ActiveChanged(root, true);
    }

    private static void Flatten(GameObject go, List<GameObject> all)
    {
      all.Add(go);
      foreach (Transform child in go.transform.m_children.ToArray()) Flatten(child.gameObject, all);
    }

    internal static void ActiveChanged(GameObject go, bool active)
    {
      if (go.m_isAsset) return;
      foreach (Component c in go.m_components.ToArray())
      {
        if (c.m_destroyed) continue;
        if (active)
        {
          if (!c.m_awoken) Wake(c);
          else if (c is MonoBehaviour && ((MonoBehaviour)c).m_enabled) Send(c, "OnEnable");
        }
        else if (c is MonoBehaviour)
        {
          MonoBehaviour b = (MonoBehaviour)c;
          if (b.m_awoken && b.m_enabled) Send(b, "OnDisable");
          b.StopAllCoroutines();
        }
      }
      foreach (Transform child in go.transform.m_children.ToArray())
        if (child.gameObject.m_activeSelf) ActiveChanged(child.gameObject, active);
    }

    internal static void EnabledChanged(Behaviour b)
    {
      if (b is MonoBehaviour && b.m_awoken && b.m_gameObject.activeInHierarchy)
        Send(b, b.m_enabled ? "OnEnable" : "OnDisable");
    }
    #endregion

    #region Destroy
    internal static void DestroyLater(Object obj)
    {
      if (!ReferenceEquals(obj, null)) s_destroyQueue.Add(obj);
    }

    internal static void DestroyNow(Object obj)
    {
      if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
      GameObject go = obj as GameObject;
      // A Transform skips the component branch below and is only flagged destroyed. Unity refuses
      // to destroy a Transform and logs an error instead.
      Component c = obj as Component;
      if (go != null)
      {
        if (go.activeInHierarchy) ActiveChanged(go, false);
        DestroyTree(go);
        if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
      }
      else if (c != null && !(c is Transform))
      {
        if (c is MonoBehaviour && c.m_awoken && ((MonoBehaviour)c).m_enabled && c.m_gameObject.activeInHierarchy) Send(c, "OnDisable");
        if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
        if (c is MonoBehaviour && c.m_awoken) Send(c, "OnDestroy");
        c.m_destroyed = true;
        c.m_gameObject.m_components.Remove(c);
      }
      else obj.m_destroyed = true;
    }

    private static void DestroyTree(GameObject go)
    {
      foreach (Component c in go.m_components.ToArray())
      {
        if (c is MonoBehaviour)
        {
          ((MonoBehaviour)c).StopAllCoroutines();
          if (c.m_awoken) Send(c, "OnDestroy");
        }
        c.m_destroyed = true;
      }
      go.m_destroyed = true;
      foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.gameObject);
    }
    #endregion

    #region Calls
    /// <summary>
    /// Calls the script's method of that name, with the argument if it takes one; a method that
    /// returns IEnumerator runs as a coroutine. False if the script has no such method.
    /// </summary>
    internal static bool Send(Component c, string message, object arg = null)
    {
      MethodInfo m = Messages.Find(c.GetType(), message);
      if (m == null) return false;
      object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
      if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
        Call(() => ((MonoBehaviour)c).StartCoroutine((IEnumerator)m.Invoke(c, args)));
      else
        Call(() => m.Invoke(c, args));
      return true;
    }

    /// <summary>Runs a script's callback; an exception is printed and the frame goes on, as Unity logs it.</summary>
    internal static void Call(Action action)
    {
      try { action(); }
      catch (Exception e) { Report(e); }
    }

    internal static void Report(Exception e)
    {
      while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
      // The first frame in the game's own scripts tells where, else the first frame.
      string[] frames = (e.StackTrace ?? "").Split('\n');
      string where = Array.Find(frames, f => f.Contains("/src/")) ?? frames[0];
      where = where.Trim();
      Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + where);
    }
    #endregion

    #region Coroutines
    /// <summary>Moves a coroutine on to its next yield, once a frame at most.</summary>
    internal static void Resume(Coroutine c)
    {
      if (c.m_done) return;
      if (!c.m_owner.m_gameObject.activeInHierarchy)
      {
        c.m_done = true;
        return;
      }
      if (Time.time < c.m_resumeTime || (c.m_waitFor != null && !c.m_waitFor.m_done) || c.m_lastFrame == Time.frameCount) return;
      c.m_lastFrame = Time.frameCount;
      c.m_waitFor = null;
      bool more = false;
      try { more = c.m_routine.MoveNext(); }
      catch (Exception e) { Report(e); }
      if (!more)
      {
        c.m_done = true;
        return;
      }
      object yielded = c.m_routine.Current;
      if (yielded is WaitForSeconds) c.m_resumeTime = Time.time + ((WaitForSeconds)yielded).m_seconds;
      else if (yielded is Coroutine) c.m_waitFor = (Coroutine)yielded;
    }
    #endregion

    #region Frames
    /// <summary>One frame of 1/60 s: Start, physics, Update, coroutines, tweens, sounds, then destroys and level loads.</summary>
    public static void Step()
    {
      // Unity's Time.time follows the real clock, and frame length varies. Here every frame adds
      // the same Time.FrameTime, so game time depends only on how many times Step runs. Run rounds
      // its seconds to whole frames: 0.1 s at 1/60 s makes 6 frames.
      Time.time += Time.FrameTime;
      Time.frameCount++;
      BuildTouches();

      s_behaviours.RemoveAll(b => b.m_destroyed);
      MonoBehaviour[] behaviours = s_behaviours.ToArray();
      foreach (MonoBehaviour b in behaviours)
      {
        if (b.m_destroyed || b.m_started || !b.isActiveAndEnabled) continue;
        b.m_started = true;
        Send(b, "Start");
      }

      // As in Unity, Start runs before the frame's physics, so a trigger met on the first frame reaches a started script.
      Triggers.Step();
      // Unity follows the Update pass with LateUpdate on every script; nothing in this method
      // sends LateUpdate.
      foreach (MonoBehaviour b in behaviours)
      {
        if (b.m_destroyed || !b.m_started || !b.isActiveAndEnabled) continue;
        if (b.m_update == null)
        {
          MethodInfo m = Messages.Find(b.GetType(), "Update");
          b.m_update = m == null || m.ReturnType != typeof(void) ? () => { } : (Action)Delegate.CreateDelegate(typeof(Action), b, m);
        }
        Call(b.m_update);
      }
      foreach (MonoBehaviour b in s_behaviours.ToArray())
      {
        if (b.m_coroutines.Count == 0) continue;
        foreach (Coroutine c in b.m_coroutines.ToArray()) Resume(c);
        b.m_coroutines.RemoveAll(c => c.m_done);
      }

      Holoville.HOTween.HOTween.Step(Time.FrameTime);

      s_tickers.RemoveAll(t => t.m_destroyed);
      // Unity stops an AudioSource whose object is deactivated. Here every live source advances
      // whatever the activity of its object, and deactivating an object doesn't stop its sound.
      foreach (Component t in s_tickers.ToArray())
      {
        if (t is AudioSource) ((AudioSource)t).Advance(Time.FrameTime);
        else ((ParticleSystem)t).Advance(Time.FrameTime);
      }

      while (s_destroyQueue.Count > 0)
      {
        Object[] queue = s_destroyQueue.ToArray();
        s_destroyQueue.Clear();
        foreach (Object o in queue) DestroyNow(o);
      }

      if (s_pendingLevel != null)
      {
        string level = s_pendingLevel;
        s_pendingLevel = null;
        LoadLevel(level);
      }
      EndFrameInput();
    }

    public static void Run(float seconds)
    {
      int frames = (int)Math.Round(seconds / Time.FrameTime);
      for (int i = 0; i < frames && !QuitRequested; i++) Step();
    }

    internal static void RequestLevel(string name) { s_pendingLevel = name; }

    /// <summary>Destroys every scene object and instantiates Levels/name.json.</summary>
    public static void LoadLevel(string name)
    {
      foreach (GameObject go in SceneObjects())
        if (go.transform.parent == null && !go.m_dontDestroyOnLoad) DestroyNow(go);
      s_objects.RemoveAll(o => o.m_destroyed);
      s_behaviours.RemoveAll(b => b.m_destroyed);
      s_destroyQueue.Clear();
      string file = Path.Combine(ContentRoot, "Levels", name + ".json");
      if (!File.Exists(file))
      {
        Console.WriteLine("Error: level '" + name + "' could not be loaded: no file Levels/" + name + ".json");
        return;
      }
      LevelName = name;
      Console.WriteLine("[level] " + name);
      PrefabLoader.LoadLevel(file);
    }

    /// <summary>Forgets everything: a fresh engine for the next run or test.</summary>
    public static void Reset()
    {
      foreach (GameObject go in SceneObjects())
        if (go.transform.parent == null) DestroyNow(go);
      s_objects.Clear();
      s_behaviours.Clear();
      s_tickers.Clear();
      s_destroyQueue.Clear();
      s_fingers.Clear();
      s_pendingLevel = null;
      LevelName = null;
      QuitRequested = false;
      Time.time = 0;
      Time.frameCount = 0;
      Input.s_touches = new Touch[0];
      Input.s_keysDown.Clear();
      TouchScreenKeyboard.s_open = null;
      Resources.ClearCache();
      Triggers.Clear();
      Holoville.HOTween.HOTween.Kill();
      UnityEngine.Random.Restart();
      Device.Online = Device.OnlineAtStart();
      AndroidInAppPurchaseManager.ForgetPaidForTest();
    }
    #endregion

    #region Input
    public static void TouchDown(int finger, float x, float y)
    {
      if (Dialogs.IsOpen) return;
      s_fingers[finger] = new Finger { Position = new Vector2(x, y), Last = new Vector2(x, y), Phase = TouchPhase.Began };
    }

    public static void TouchMove(int finger, float x, float y)
    {
      Finger f;
      if (!s_fingers.TryGetValue(finger, out f)) return;
      f.Position = new Vector2(x, y);
      if (f.Phase != TouchPhase.Began) f.Phase = TouchPhase.Moved;
    }

    public static void TouchUp(int finger)
    {
      Finger f;
      if (s_fingers.TryGetValue(finger, out f)) f.Phase = TouchPhase.Ended;
    }

    public static void PressKey(KeyCode key) { if (!Dialogs.IsOpen) Input.s_keysDown.Add(key); }

    /// <summary>The app goes to the background (true) or comes back: OnApplicationPause on every script.</summary>
    public static void ApplicationPause(bool paused)
    {
      Console.WriteLine(paused ? "[app paused]" : "[app resumed]");
      foreach (MonoBehaviour b in s_behaviours.ToArray())
        if (!b.m_destroyed) Send(b, "OnApplicationPause", paused);
    }

    /// <summary>Types the text into the open on-screen keyboard, lets the game read it for 0.1 s, then closes it; false if none is open.</summary>
    public static bool Type(string text)
    {
      TouchScreenKeyboard k = TouchScreenKeyboard.s_open;
      if (k == null || k.done) return false;
      k.text = text;
      Run(0.1f);
      k.done = true;
      k.active = false;
      return true;
    }

    private static void BuildTouches()
    {
      List<Touch> touches = new List<Touch>();
      foreach (KeyValuePair<int, Finger> p in s_fingers)
      {
        Finger f = p.Value;
        f.Time += Time.FrameTime;
        touches.Add(new Touch { fingerId = p.Key, position = f.Position, deltaPosition = f.Position - f.Last, deltaTime = f.Time, phase = f.Phase });
        f.Time = 0;
      }
      Input.s_touches = touches.ToArray();
    }

    private static void EndFrameInput()
    {
      List<int> ended = new List<int>();
      foreach (KeyValuePair<int, Finger> p in s_fingers)
      {
        if (p.Value.Phase == TouchPhase.Ended || p.Value.Phase == TouchPhase.Canceled) ended.Add(p.Key);
        p.Value.Phase = TouchPhase.Stationary;
        p.Value.Last = p.Value.Position;
      }
      foreach (int f in ended) s_fingers.Remove(f);
      Input.s_keysDown.Clear();
    }
    #endregion
  }
}
