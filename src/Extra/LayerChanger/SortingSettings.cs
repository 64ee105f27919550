/*
 * Sorting layer, sorting order and a shadow switch, serializable so they are edited as one group
 * in the Inspector.
 */
using System;

namespace Railways.Extra.LayerChanger
{
    [Serializable]
    public struct SortingSettings
    {
        public int sortingLayer;
        public int sortingOrder;
        public bool activeShadow;
    }
}
