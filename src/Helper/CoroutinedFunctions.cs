/*
 * Runs an action after a delay via a coroutine on a Runner component from AutoInstanstiate;
 * WaitForSeconds uses scaled time, so a pause delays the action.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Helper
{
    public static class CoroutinedFunctions
    {
        public static void WaitFor(float seconds, Action action)
        {
            AutoInstanstiate<Runner>.Instance.StartCoroutine(Wait(seconds, action));
        }

        static IEnumerator Wait(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        class Runner : MonoBehaviour { }
    }
}
