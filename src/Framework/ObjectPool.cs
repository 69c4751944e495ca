using System;
using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// Hands out objects, reusing those handed back. Any hook may be null.
    /// </summary>
    public class ObjectPool
    {
        private readonly Func<object> construct;
        private readonly Action<object> destroy;
        private readonly Action<object> enabled;
        private readonly Action<object> disabled;
        // Every object the pool made, and those handed back for reuse.
        private readonly List<object> made = new List<object>();
        private readonly Stack<object> kept = new Stack<object>();

        public ObjectPool(Func<object> construct, Action<object> destroy, Action<object> enabled, Action<object> disabled)
        {
            this.construct = construct;
            this.destroy = destroy;
            this.enabled = enabled;
            this.disabled = disabled;
        }

        public object Get()
        {
            object obj;
            if (kept.Count > 0)
            {
                obj = kept.Pop();
            }
            else
            {
                obj = construct();
                made.Add(obj);
            }
            enabled?.Invoke(obj);
            return obj;
        }

        public void Remove(object obj)
        {
            disabled?.Invoke(obj);
            kept.Push(obj);
        }

        /// <summary>
        /// Forgets every object the pool made, handed out or kept; with destroyObjects, each goes
        /// through the destroy hook first.
        /// </summary>
        public void Clear(bool destroyObjects)
        {
            if (destroyObjects && destroy != null)
            {
                foreach (object obj in made)
                {
                    destroy(obj);
                }
            }
            made.Clear();
            kept.Clear();
        }
    }
}
