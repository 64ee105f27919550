/*
 * Picks a uniformly random element. The integer Random.Range excludes its maximum, so the index
 * stays within the array; an empty array throws.
 */
using UnityEngine;

namespace Helper
{
    public static class ArrayHelper
    {
        public static T SelectRandom<T>(T[] array) => array[Random.Range(0, array.Length)];
    }
}
