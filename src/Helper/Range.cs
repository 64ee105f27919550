/*
 * Float bounds pair; GetRandom draws uniformly between Minimum and Maximum, both ends inclusive.
 */
using System;

namespace Helper
{
    [Serializable]
    public struct Range
    {
        public float Minimum;
        public float Maximum;

        public float GetRandom() => UnityEngine.Random.Range(Minimum, Maximum);
    }
}
