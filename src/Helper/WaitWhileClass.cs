using System;
using UnityEngine;

namespace Helper
{
    public class WaitWhileClass : MonoBehaviour
    {
        internal Func<bool> Predicate { get; set; }

        // Nothing here counts time: the predicate keeps its own.
        public void ResetTime()
        {
        }

        void Update()
        {
            if (!Predicate()) Destroy(this);
        }
    }
}
