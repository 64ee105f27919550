/*
 * While running, each Update calls Check and, when the result differs from the last value under
 * the default comparer, calls OnChange with the new value and then the old one.
 */
using System;
using System.Collections.Generic;

namespace Helper
{
    public class InvokeOnChange<T>
    {
        T lastValue;
        bool running;

        public Func<T> Check { get; set; }
        public Action<T, T> OnChange { get; set; }

        public void Start(T initialValue)
        {
            lastValue = initialValue;
            running = true;
        }

        public void Stop()
        {
            running = false;
        }

        public void Update()
        {
            // Before Start or after Stop, Update does nothing, so Check is not called then.
            if (!running) return;

            T value = Check();
            if (EqualityComparer<T>.Default.Equals(value, lastValue)) return;

            T old = lastValue;
            // The new value is stored before the callback, so an Update made inside the callback
            // sees no change.
            lastValue = value;
            OnChange?.Invoke(value, old);
        }
    }
}
