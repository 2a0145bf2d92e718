// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity 4), with coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Component : Object
  {
    internal GameObject m_gameObject;
    internal bool m_awoken;
    internal bool m_started;
    internal System.Action m_update;

    public GameObject gameObject { get { return m_gameObject; } }
    public Transform transform { get { return m_gameObject.transform; } }
    public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
    public new string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

    public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
    public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
    public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
    public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }

    public Renderer renderer { get { return m_gameObject.renderer; } }
    public Collider collider { get { return m_gameObject.collider; } }
    public AudioSource audio { get { return m_gameObject.audio; } }
    public ParticleSystem particleSystem { get { return m_gameObject.particleSystem; } }
  }

  public class Behaviour : Component
  {
    internal bool m_enabled = true;

    public bool enabled
    {
      get { return m_enabled; }
      set
      {
        if (m_enabled == value) return;
        m_enabled = value;
        Headless.Engine.EnabledChanged(this);
      }
    }

    public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
  }

  public class MonoBehaviour : Behaviour
  {
    internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

    /// <summary>Runs the routine at once up to its first yield; the engine resumes it each frame.</summary>
    public Coroutine StartCoroutine(IEnumerator routine)
    {
      Coroutine c = new Coroutine(this, routine);
      m_coroutines.Add(c);
      // Unity refuses to start a coroutine on an inactive object and logs an error. Here Resume
      // marks such a coroutine done without running any of it, and nothing is printed.
      Headless.Engine.Resume(c);
      return c;
    }

    public void StopAllCoroutines()
    {
      foreach (Coroutine c in m_coroutines) c.m_done = true;
      m_coroutines.Clear();
    }
  }

  public class YieldInstruction { }

  public sealed class Coroutine : YieldInstruction
  {
    internal readonly MonoBehaviour m_owner;
    internal readonly IEnumerator m_routine;
    internal bool m_done;
    internal float m_resumeTime;
    internal Coroutine m_waitFor;
    internal int m_lastFrame = -1;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
      m_owner = owner;
      m_routine = routine;
    }
  }

  public sealed class WaitForSeconds : YieldInstruction
  {
    internal readonly float m_seconds;
    public WaitForSeconds(float seconds) { m_seconds = seconds; }
  }
}
