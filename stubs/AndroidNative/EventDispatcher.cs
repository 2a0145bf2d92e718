// Stand-in for the Android Native plug-in's event system (EventDispatcher, CEvent, the two
// listener delegate kinds) and its SA_Singleton<T> base: listeners by event name, called in the
// order added, on a copy of the list so a listener may remove itself while being called.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void EventHandlerFunction();
public delegate void DataEventHandlerFunction(CEvent e);

/// <summary>What a data listener receives: the dispatched data and the object that sent it.</summary>
public class CEvent
{
	public CEvent(object data, EventDispatcher dispatcher)
	{
		this.data = data;
		this.dispatcher = dispatcher;
	}

	public object data { get; private set; }
	public EventDispatcher dispatcher { get; private set; }
}

public class EventDispatcher : MonoBehaviour
{
	private readonly Dictionary<string, List<Delegate>> m_listeners = new Dictionary<string, List<Delegate>>();

	public void addEventListener(string eventName, EventHandlerFunction handler) { Add(eventName, handler); }
	public void addEventListener(string eventName, DataEventHandlerFunction handler) { Add(eventName, handler); }

	public void removeEventListener(string eventName, EventHandlerFunction handler) { Remove(eventName, handler); }
	public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Remove(eventName, handler); }

	public void dispatch(string eventName) { dispatch(eventName, null); }

	public void dispatch(string eventName, object data)
	{
		List<Delegate> list;
		if (!m_listeners.TryGetValue(eventName, out list))
			return;
		CEvent e = new CEvent(data, this);
		foreach (Delegate handler in list.ToArray())
		{
			DataEventHandlerFunction withData = handler as DataEventHandlerFunction;
			if (withData != null)
				withData(e);
			else
				((EventHandlerFunction)handler)();
		}
	}

	// A handler already listening to the event is not added twice.
	private void Add(string eventName, Delegate handler)
	{
		List<Delegate> list;
		if (!m_listeners.TryGetValue(eventName, out list))
			m_listeners[eventName] = list = new List<Delegate>();
		if (!list.Contains(handler))
			list.Add(handler);
	}

	// Delegates are equal when they have the same kind, target and method.
	private void Remove(string eventName, Delegate handler)
	{
		List<Delegate> list;
		if (m_listeners.TryGetValue(eventName, out list))
			list.Remove(handler);
	}
}

/// <summary>
/// One instance per type, created on first use as a component of its own persistent GameObject
/// (named after the type), as the plug-in does.
/// </summary>
public abstract class SA_Singleton<T> : EventDispatcher where T : MonoBehaviour
{
	private static T s_instance;

	public static T instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject holder = new GameObject(typeof(T).Name);
				UnityEngine.Object.DontDestroyOnLoad(holder);
				s_instance = holder.AddComponent<T>();
			}
			return s_instance;
		}
	}
}
