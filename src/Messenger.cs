using System;
using System.Collections.Generic;

/// <summary>
/// String-keyed event bus. A handler is kept once per event; dispatch works on a copy, so handlers may
/// add or remove listeners while it runs.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, List<Action>> m_events = new Dictionary<string, List<Action>>();

    public static void AddListener(string eventType, Action handler)
    {
        List<Action> list;
        if (!m_events.TryGetValue(eventType, out list))
        {
            list = new List<Action>();
            m_events[eventType] = list;
        }
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        List<Action> list;
        if (m_events.TryGetValue(eventType, out list))
        {
            list.Remove(handler);
        }
    }

    public static void DispatchEvent(string eventType)
    {
        List<Action> list;
        if (m_events.TryGetValue(eventType, out list))
        {
            foreach (Action handler in list.ToArray())
            {
                handler();
            }
        }
    }

    /// <summary>
    /// Drops every listener; called before each scene load.
    /// </summary>
    public static void Cleanup()
    {
        m_events.Clear();
    }
}
