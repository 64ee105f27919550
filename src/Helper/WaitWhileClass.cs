using System;
using UnityEngine;

namespace Helper
{
    public class WaitWhileClass : MonoBehaviour
    {
        internal Func<bool> Predicate { get; set; }

        public float ElapsedTime { get; private set; }

        public void ResetTime()
        {
            ElapsedTime = 0;
        }

        void Update()
        {
            ElapsedTime += Time.deltaTime;
            if (!Predicate()) Destroy(this);
        }
    }
}
