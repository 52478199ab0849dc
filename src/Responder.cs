using System;
using System.Collections.Generic;

/// <summary>
/// Static event bus: listeners are registered per event, for one sender or for any sender.
/// </summary>
public static class Responder
{
    /// <summary>
    /// One registered listener. Sender is null for a listener of every sender; Owner, when set,
    /// is the object whose method Callback runs, and its destruction drops the listener.
    /// </summary>
    public class ContinuousEvent
    {
        public object Sender;
        public CEvent Event;
        public Type DataType;
        public Delegate Callback;
        public UnityEngine.Object Owner;
    }

    private static List<ContinuousEvent> listeners = new List<ContinuousEvent>();

    public static void Listen<T>(CEvent e, Action<T> callback, bool replace = true, bool bindToOwner = true)
    {
        Listen(null, e, callback, replace, bindToOwner);
    }

    /// <summary>
    /// replace drops the listeners already registered for this sender and event; bindToOwner
    /// drops this one once the Unity object that the callback belongs to is destroyed.
    /// </summary>
    public static void Listen<T>(object sender, CEvent e, Action<T> callback, bool replace = true, bool bindToOwner = true)
    {
        if (replace)
            listeners.RemoveAll(l => l.Event == e && ReferenceEquals(l.Sender, sender));
        listeners.Add(new ContinuousEvent
        {
            Sender = sender,
            Event = e,
            DataType = typeof(T),
            Callback = callback,
            Owner = bindToOwner ? callback.Target as UnityEngine.Object : null
        });
    }

    /// <summary>
    /// Calls the listeners of e registered for sender and those registered for any sender, in the
    /// order they were added. Listeners added during the call wait for the next one; removed ones
    /// are skipped.
    /// </summary>
    public static void Dispatch<T>(object sender, CEvent e, T data)
    {
        foreach (ContinuousEvent l in listeners.ToArray())
        {
            if (l.Event != e || (l.Sender != null && !ReferenceEquals(l.Sender, sender)) || !listeners.Contains(l))
                continue;
            if (!ReferenceEquals(l.Owner, null) && l.Owner == null)
            {
                listeners.Remove(l);
                continue;
            }
            Action<T> callback = l.Callback as Action<T>;
            if (callback != null)
                callback(data);
        }
    }

    public static void Remove<T>()
    {
        listeners.RemoveAll(l => l.DataType == typeof(T));
    }

    public static void Remove<T>(object sender)
    {
        listeners.RemoveAll(l => l.DataType == typeof(T) && ReferenceEquals(l.Sender, sender));
    }
}
