// Stand-in for the Unity engine (not rebuilt): UnityEvent and UnityAction delegates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>(); // copied by Instantiate, like persistent listeners

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var c in calls.ToArray())
            {
                try { c(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
