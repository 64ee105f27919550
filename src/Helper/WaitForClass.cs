/*
 * One-shot timer component: Begin loads Wait.Time, Update counts it down by frame time, and at
 * zero it stops and calls Wait.OnComplete once. Reset cancels without calling it; Wait must be set
 * before Begin.
 */
using System;
using UnityEngine;

namespace Helper
{
    public class WaitForClass : MonoBehaviour
    {
        float timeLeft;
        bool running;

        public TimedWait Wait { get; set; }

        public void Begin()
        {
            timeLeft = Wait.Time;
            running = true;
        }

        public void Reset()
        {
            running = false;
        }

        void Update()
        {
            if (!running) return;

            timeLeft -= Time.deltaTime;
            // A Time of 0 or less fires on the first Update after Begin.
            if (timeLeft > 0) return;

            running = false;
            Wait.OnComplete?.Invoke();
        }

        public class TimedWait
        {
            public float Time { get; }
            public Action OnComplete { get; }

            public TimedWait(float time, Action onComplete)
            {
                Time = time;
                OnComplete = onComplete;
            }
        }
    }
}
