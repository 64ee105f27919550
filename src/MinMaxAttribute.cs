/*
 * A PropertyAttribute for fields, constructed from a float minimum and maximum.
 */
using UnityEngine;

namespace Railways
{
    public class MinMaxAttribute : PropertyAttribute
    {
        public MinMaxAttribute(float min, float max)
        {
        }
    }
}
