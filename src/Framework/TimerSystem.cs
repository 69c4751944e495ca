using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// Timers that advance with the engine's frames, run by a behaviour made on first use.
    /// </summary>
    public static class TimerSystem
    {
        private static readonly List<TimerObject> timers = new List<TimerObject>();
        private static GameObject runner;

        /// <summary>
        /// Fires after delay seconds, then every interval seconds until it has fired count times;
        /// a count of -1 repeats until stopped. The callback gets the timer. The frames here have
        /// no time scale, so ignoreTimeScale changes nothing.
        /// </summary>
        public static TimerObject Start(Action<object> callback, bool ignoreTimeScale, float delay, float interval = 0f, int count = 1)
        {
            if (runner == null)
            {
                runner = new GameObject("TimerSystem");
                runner.AddComponent<Runner>();
            }
            TimerObject timer = new TimerObject(callback, delay, interval, count);
            timers.Add(timer);
            return timer;
        }

        private class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (TimerObject timer in timers.ToArray())
                {
                    timer.Tick(Time.deltaTime);
                }
                timers.RemoveAll(t => t.isStopped);
            }
        }
    }

    public class TimerObject
    {
        private Action<object> callback;
        private readonly float interval;
        private readonly int count;
        private float elapsed;
        private float nextTime;
        private int fired;

        public bool isStopped { get; private set; }

        internal TimerObject(Action<object> callback, float delay, float interval, int count)
        {
            this.callback = callback;
            this.nextTime = delay;
            this.interval = interval;
            this.count = count;
        }

        internal void Tick(float deltaTime)
        {
            if (isStopped)
            {
                return;
            }
            elapsed += deltaTime;
            if (elapsed < nextTime)
            {
                return;
            }
            Action<object> call = callback;
            fired++;
            nextTime += interval;
            if (count > 0 && fired >= count)
            {
                Stop();
            }
            call(this);
        }

        /// <summary>
        /// It never fires again; with release it also lets go of its callback.
        /// </summary>
        public void Stop(bool release = true)
        {
            isStopped = true;
            if (release)
            {
                callback = null;
            }
        }
    }
}
