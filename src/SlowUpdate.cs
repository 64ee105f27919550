/*
 * Repeats an Action on a timer through a component added to a GameObject: the action runs at once
 * and then after each interval, each coroutine starting the next through PerformAction while
 * IsRunning holds. Stop, or disabling the component, ends the cycle, and Begin starts it again.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Railways
{
    public class SlowUpdate : MonoBehaviour
    {
        Action Action = default;
        float UpdateTime = default;

        WaitForSeconds waitForSeconds = default;

        public bool IsRunning { get; private set; }

        public static SlowUpdate Call(GameObject gameObect, Action action, float updateTime)
        {
            var info = gameObect.AddComponent<SlowUpdate>();
            info.Action = action;
            // Adds up to 0.02 s of random jitter, so instances started together with the same
            // interval drift onto different frames.
            info.UpdateTime = updateTime + UnityEngine.Random.Range(0, 0.02f);
            info.Begin();

            return info;
        }

        public void Begin()
        {
            if (IsRunning) return;

            // Built once from UpdateTime; WaitForSeconds uses scaled time, so Time.timeScale
            // stretches the interval.
            waitForSeconds = new WaitForSeconds(UpdateTime);
            IsRunning = true;
            PerformAction();
        }

        public void Stop()
        {
            StopAllCoroutines();
            IsRunning = false;
        }

        public void Restart()
        {
            // Runs the action immediately and resets the interval; a stopped instance is left
            // stopped.
            if (IsRunning)
            {
                StopAllCoroutines();
                PerformAction();
            }
        }

        void OnDisable()
        {
            Stop();
        }

        void PerformAction()
        {
            if (!IsRunning) return;

            StartCoroutine(PerformActionEnumerator());
        }

        IEnumerator PerformActionEnumerator()
        {
            Action?.Invoke();
            yield return waitForSeconds;

            PerformAction();
        }
    }
}
