/*
 * Shorthands: seconds.WaitFor(action) defers to CoroutinedFunctions, and SetAlpha returns the
 * Color struct with its alpha replaced, leaving the caller's value unchanged.
 */
using System;
using UnityEngine;

namespace Helper
{
    public static class HelperExtensions
    {
        public static void WaitFor(this float seconds, Action action)
        {
            CoroutinedFunctions.WaitFor(seconds, action);
        }

        public static Color SetAlpha(this Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
