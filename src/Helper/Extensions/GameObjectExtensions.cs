/*
 * WaitFor attaches a WaitForClass per call that removes itself and then runs the action;
 * AddWaitWhileClass attaches a WaitWhileClass holding the predicate and returns it to the caller.
 */
using System;
using UnityEngine;

namespace Helper.Extensions
{
    public static class GameObjectExtensions
    {
        public static void WaitFor(this GameObject gameObject, float seconds, Action action)
        {
            var wait = gameObject.AddComponent<WaitForClass>();
            wait.Wait = new WaitForClass.TimedWait(seconds, () =>
            {
                // The component is queued for destruction before the action runs, so it is removed
                // even if the action throws.
                UnityEngine.Object.Destroy(wait);
                action();
            });
            wait.Begin();
        }

        public static WaitWhileClass AddWaitWhileClass(this GameObject gameObject, Func<bool> predicate)
        {
            var waitWhile = gameObject.AddComponent<WaitWhileClass>();
            waitWhile.Predicate = predicate;
            return waitWhile;
        }
    }
}
