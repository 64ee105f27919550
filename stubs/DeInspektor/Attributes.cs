// Stand-in for DeInspektor (not the real plug-in): the inspector attributes the scripts carry; they do nothing here.
using System;
using UnityEngine;

namespace DG.DeInspektor.Attributes
{
    public enum DeButtonMode { OnlyInPlayMode }

    [AttributeUsage(AttributeTargets.Method)]
    public class DeMethodButtonAttribute : Attribute
    {
        public DeButtonMode mode;
    }

    public class DeImagePreviewAttribute : PropertyAttribute { }

    public class DeLayerAttribute : PropertyAttribute { }

    public class DeSortingLayerAttribute : PropertyAttribute { }
}
