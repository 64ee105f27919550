// Stand-in for the Unity engine (not rebuilt): Bounds and Rect (axis-aligned boxes).
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = new Vector3(size.x * 0.5f, size.y * 0.5f, size.z * 0.5f);
        }

        public Vector3 size => new Vector3(extents.x * 2f, extents.y * 2f, extents.z * 2f);
        public Vector3 min => new Vector3(center.x - extents.x, center.y - extents.y, center.z - extents.z);
        public Vector3 max => new Vector3(center.x + extents.x, center.y + extents.y, center.z + extents.z);

        public void Encapsulate(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
            hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
            center = new Vector3((lo.x + hi.x) * 0.5f, (lo.y + hi.y) * 0.5f, (lo.z + hi.z) * 0.5f);
            extents = new Vector3((hi.x - lo.x) * 0.5f, (hi.y - lo.y) * 0.5f, (hi.z - lo.z) * 0.5f);
        }
    }

    [Serializable]
    public struct Rect
    {
        /// <summary>
        /// Only width and height exist here, whereas Unity's Rect also has an x and y position.
        /// </summary>
        public float width, height;
    }
}
