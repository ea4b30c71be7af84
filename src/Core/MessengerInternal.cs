/*
 * Keeps one process-wide table from event name to a multicast delegate of all that event's
 * listeners. Adding combines a handler into the entry, and removing takes it out and deletes the
 * key once nothing is left. So a present key always means at least one listener, which
 * OnBroadcasting relies on to enforce REQUIRE_LISTENER. GetInvocationList returns the listeners
 * typed, for the caller to invoke one by one.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Core
{
    /// <summary>
    /// Whether a broadcast needs at least one listener.
    /// </summary>
    public enum MessengerMode
    {
        DONT_REQUIRE_LISTENER,
        REQUIRE_LISTENER
    }

    /// <summary>
    /// The listeners of every event, kept by event name.
    /// </summary>
    internal static class MessengerInternal
    {
        public static readonly MessengerMode DEFAULT_MODE = MessengerMode.REQUIRE_LISTENER;

        private static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

        public static void AddListener(string eventType, Delegate handler)
        {
            Delegate listeners;
            eventTable.TryGetValue(eventType, out listeners);
            // A missing key leaves listeners null, and Combine(null, h) gives h. The same handler
            // added twice is called twice. A handler of a different delegate type from the stored
            // one makes Combine throw.
            eventTable[eventType] = Delegate.Combine(listeners, handler);
        }

        public static void RemoveListener(string eventType, Delegate handler)
        {
            Delegate listeners;
            if (eventTable.TryGetValue(eventType, out listeners))
            {
                listeners = Delegate.Remove(listeners, handler);
                if (listeners == null)
                {
                    eventTable.Remove(eventType);
                }
                else
                {
                    eventTable[eventType] = listeners;
                }
            }
        }

        public static void OnBroadcasting(string eventType, MessengerMode mode)
        {
            if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
            {
                throw new InvalidOperationException(string.Format("Broadcasting message {0} but no listener found.", eventType));
            }
        }

        public static T[] GetInvocationList<T>(string eventType, MessengerMode mode)
        {
            Delegate listeners;
            if (eventTable.TryGetValue(eventType, out listeners))
            {
                // Cast<T> throws here if T is not the delegate type stored for this event.
                return listeners.GetInvocationList().Cast<T>().ToArray();
            }
            return new T[0];
        }
    }
}
