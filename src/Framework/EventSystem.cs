/*
 * Maps each integer event id to a list of handlers, made on the first Register of that id.
 * Broadcast calls them all with one message.
 */
using System;
using System.Collections.Generic;

namespace Framework
{
    public static class EventSystem
    {
        private static readonly Dictionary<int, List<Action<object>>> handlers = new Dictionary<int, List<Action<object>>>();

        public static void Register(int id, Action<object> handler)
        {
            if (!handlers.TryGetValue(id, out List<Action<object>> list))
            {
                list = new List<Action<object>>();
                handlers.Add(id, list);
            }
            list.Add(handler);
        }

        /// <summary>
        /// Every handler of the id gets the message, in the order they registered.
        /// </summary>
        public static void Broadcast(int id, object msg = null)
        {
            if (handlers.TryGetValue(id, out List<Action<object>> list))
            {
                // A copy is walked, so a handler may register more handlers for the same id during
                // a broadcast. Those first run on the next Broadcast.
                foreach (Action<object> handler in list.ToArray())
                {
                    handler(msg);
                }
            }
        }
    }
}
