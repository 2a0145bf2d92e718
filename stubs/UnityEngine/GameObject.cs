// Stand-in for UnityEngine.GameObject (Unity 4): components, activation, Find, SendMessage, legacy shortcuts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public sealed class GameObject : Object
  {
    internal readonly List<Component> m_components = new List<Component>();
    internal bool m_activeSelf = true;
    /// <summary>True for a prefab loaded from Resources: it never wakes until instantiated.</summary>
    internal bool m_isAsset;
    internal bool m_dontDestroyOnLoad;
    private Transform m_transform;

    /// <summary>
    /// This is a plain field, so any string is accepted. Unity's tag setter throws for a tag that
    /// is not defined in the project.
    /// </summary>
    public string tag = "Untagged";
    public int layer;

    public GameObject() : this("New Game Object") { }

    public GameObject(string name) : this(name, false) { }

    public GameObject(string name, params Type[] components) : this(name, false)
    {
      foreach (Type t in components) AddComponent(t);
    }

    internal GameObject(string name, bool isAsset)
    {
      this.name = name;
      m_isAsset = isAsset;
      m_transform = new Transform();
      m_transform.m_gameObject = this;
      m_components.Add(m_transform);
      if (!isAsset) Headless.Engine.Register(this);
    }

    public Transform transform { get { return m_transform; } }
    public GameObject gameObject { get { return this; } }

    public bool activeSelf { get { return m_activeSelf; } }

    public bool activeInHierarchy
    {
      get
      {
        for (Transform t = m_transform; t != null; t = t.parent)
          if (!t.gameObject.m_activeSelf) return false;
        return !m_destroyed;
      }
    }

    public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

    public void SetActive(bool value)
    {
      if (m_activeSelf == value) return;
      bool wasActive = activeInHierarchy;
      m_activeSelf = value;
      bool isActive = activeInHierarchy;
      if (wasActive != isActive) Headless.Engine.ActiveChanged(this, isActive);
    }

    #region Components
    public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

    public Component GetComponent(Type type)
    {
      foreach (Component c in m_components)
        if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
      return null;
    }

    public T[] GetComponents<T>() where T : Component
    {
      List<T> list = new List<T>();
      foreach (Component c in m_components)
        if (!c.m_destroyed && c is T) list.Add((T)c);
      return list.ToArray();
    }

    public T GetComponentInChildren<T>() where T : Component
    {
      T[] all = GetComponentsInChildren<T>();
      return all.Length > 0 ? all[0] : null;
    }

    public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

    public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
    {
      List<T> list = new List<T>();
      Collect(this, includeInactive, list);
      return list.ToArray();
    }

    private static void Collect<T>(GameObject go, bool includeInactive, List<T> list) where T : Component
    {
      if (!includeInactive && !go.m_isAsset && !go.activeInHierarchy) return;
      if (!includeInactive && go.m_isAsset && !go.m_activeSelf) return;
      list.AddRange(go.GetComponents<T>());
      for (int i = 0; i < go.m_transform.childCount; i++)
        Collect(go.m_transform.GetChild(i).gameObject, includeInactive, list);
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

    /// <summary>The class is looked up by name among the game's classes, then UnityEngine's.</summary>
    public Component AddComponent(string className)
    {
      Type type = Headless.Engine.ComponentType(className);
      if (type == null)
      {
        Debug.LogError("Can't add component because class '" + className + "' doesn't exist!");
        return null;
      }
      return AddComponent(type);
    }

    public Component AddComponent(Type type)
    {
      Component c = Headless.Engine.CreateComponent(this, type);
      Headless.Engine.Wake(c);
      return c;
    }
    #endregion

    #region Messages
    /// <summary>Calls the method of that name, public or private, with the value or with no argument, on every script of this object.</summary>
    public void SendMessage(string methodName, object value, SendMessageOptions options)
    {
      bool received = false;
      // Unity sends no message to an inactive object. This loop checks only that each script isn't
      // destroyed, so scripts on an inactive object are still called.
      foreach (Component c in m_components.ToArray())
        if (c is MonoBehaviour && !c.m_destroyed) received |= Headless.Engine.Send(c, methodName, value);
      if (!received && options == SendMessageOptions.RequireReceiver)
        Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }
    #endregion

    #region Legacy shortcuts
    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Collider collider { get { return GetComponent<Collider>(); } }
    public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    #endregion

    /// <summary>Finds an active scene object by name, or by a path of names separated by '/'.</summary>
    public static GameObject Find(string name)
    {
      string[] parts = name.Trim('/').Split('/');
      foreach (GameObject go in Headless.Engine.SceneObjects())
      {
        if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
        Transform t = go.transform;
        bool match = true;
        for (int i = parts.Length - 2; i >= 0 && match; i--)
        {
          t = t.parent;
          match = t != null && t.name == parts[i];
        }
        if (match && (!name.StartsWith("/") || t.parent == null)) return go;
      }
      return null;
    }
  }
}
