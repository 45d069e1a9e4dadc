// Stand-in for theLiquidFire's NotificationCenter (global namespace), written from src/Observer.cs and
// src/Poster.cs: any object can observe a notification name, from any sender or from one sender, and post a
// notification with EventArgs to the handlers. Handlers that belong to a destroyed Unity object are dropped
// instead of called (the engine stand-in's Reset destroys objects without OnDisable).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>EventArgs that carry a text.</summary>
public class MessageEventArgs : EventArgs
{
	public readonly string message;

	public MessageEventArgs(string message)
	{
		this.message = message;
	}
}

public class NotificationCenter
{
	public static readonly NotificationCenter instance = new NotificationCenter();

	// notification name -> sender (or the any-sender key) -> handlers
	readonly Dictionary<string, Dictionary<object, List<EventHandler>>> m_Table = new Dictionary<string, Dictionary<object, List<EventHandler>>>();
	static readonly object AnySender = new object();

	NotificationCenter()
	{
	}

	/// <summary>Observes notificationName posted by sender, or by anyone when sender is null.</summary>
	public void AddObserver(EventHandler handler, string notificationName, object sender = null)
	{
		if (handler == null || string.IsNullOrEmpty(notificationName)) return;
		Dictionary<object, List<EventHandler>> bySender;
		if (!m_Table.TryGetValue(notificationName, out bySender)) m_Table[notificationName] = bySender = new Dictionary<object, List<EventHandler>>(ReferenceComparer.Instance);
		object key = sender ?? AnySender;
		List<EventHandler> list;
		if (!bySender.TryGetValue(key, out list)) bySender[key] = list = new List<EventHandler>();
		if (!list.Contains(handler)) list.Add(handler);
	}

	public void RemoveObserver(EventHandler handler, string notificationName, object sender = null)
	{
		Dictionary<object, List<EventHandler>> bySender;
		List<EventHandler> list;
		if (handler == null || notificationName == null || !m_Table.TryGetValue(notificationName, out bySender)) return;
		if (bySender.TryGetValue(sender ?? AnySender, out list)) list.Remove(handler);
	}

	public void PostNotification(string notificationName, object sender = null, EventArgs e = null)
	{
		Dictionary<object, List<EventHandler>> bySender;
		if (notificationName == null || !m_Table.TryGetValue(notificationName, out bySender)) return;
		List<EventHandler> handlers = new List<EventHandler>();
		List<EventHandler> list;
		if (sender != null && bySender.TryGetValue(sender, out list)) handlers.AddRange(Alive(list));
		if (bySender.TryGetValue(AnySender, out list)) handlers.AddRange(Alive(list));
		foreach (EventHandler handler in handlers) handler(sender, e);
	}

	static List<EventHandler> Alive(List<EventHandler> list)
	{
		list.RemoveAll(h => Gone(h.Target));
		return new List<EventHandler>(list);
	}

	static bool Gone(object target)
	{
		Component c = target as Component;
		if ((object)c != null) return c == null || c.gameObject == null;
		Object o = target as Object;
		return (object)o != null && o == null;
	}

	sealed class ReferenceComparer : IEqualityComparer<object>
	{
		public static readonly ReferenceComparer Instance = new ReferenceComparer();
		public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
		public int GetHashCode(object obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
	}
}

/// <summary>The notification calls on any object: the object is the observer or the sender.</summary>
public static class NotificationExtensions
{
	public static void AddObserver(this object obj, EventHandler handler, string notificationName)
	{
		NotificationCenter.instance.AddObserver(handler, notificationName);
	}

	public static void AddObserver(this object obj, EventHandler handler, string notificationName, object sender)
	{
		NotificationCenter.instance.AddObserver(handler, notificationName, sender);
	}

	public static void RemoveObserver(this object obj, EventHandler handler, string notificationName)
	{
		NotificationCenter.instance.RemoveObserver(handler, notificationName);
	}

	public static void RemoveObserver(this object obj, EventHandler handler, string notificationName, object sender)
	{
		NotificationCenter.instance.RemoveObserver(handler, notificationName, sender);
	}

	public static void PostNotification(this object obj, string notificationName)
	{
		NotificationCenter.instance.PostNotification(notificationName, obj);
	}

	public static void PostNotification(this object obj, string notificationName, EventArgs e)
	{
		NotificationCenter.instance.PostNotification(notificationName, obj, e);
	}
}
