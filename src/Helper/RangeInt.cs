/*
 * Integer bounds whose GetRandom adds one, so Maximum itself can be drawn.
 */
using System;

namespace Helper
{
    [Serializable]
    public struct RangeInt
    {
        public int Minimum;
        public int Maximum;

        public int GetRandom() => UnityEngine.Random.Range(Minimum, Maximum + 1);
    }
}
