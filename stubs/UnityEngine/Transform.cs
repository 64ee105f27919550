// Stand-in for the Unity engine (not rebuilt): Transform and RectTransform (hierarchy and TRS math).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentTr;
        internal Vector3 lpos, lscale = Vector3.one;
        internal Quaternion lrot = Quaternion.identity;

        internal Transform() { }

        public Transform parent { get => parentTr; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public int GetSiblingIndex() => parentTr == null ? 0 : parentTr.children.IndexOf(this);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            parentTr?.children.Remove(this);
            parentTr = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                lscale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (!gameObject.Live) return;
            if (!was && gameObject.activeInHierarchy) Engine.Wake(gameObject);
            else if (was && !gameObject.activeInHierarchy) Engine.Sleep(gameObject);
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 position { get => parentTr == null ? lpos : parentTr.TransformPoint(lpos); set => lpos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        public Quaternion rotation { get => parentTr == null ? lrot : parentTr.rotation * lrot; set => lrot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        public Vector3 lossyScale => parentTr == null ? lscale : Vector3.Scale(parentTr.lossyScale, lscale);
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Matrix4x4 localToWorldMatrix => parentTr == null ? Matrix4x4.TRS(lpos, lrot, lscale) : parentTr.localToWorldMatrix * Matrix4x4.TRS(lpos, lrot, lscale);

        public Vector3 TransformPoint(Vector3 p)
        {
            p = lpos + lrot * Vector3.Scale(p, lscale);
            return parentTr == null ? p : parentTr.TransformPoint(p);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTr != null) p = parentTr.InverseTransformPoint(p);
            p = Quaternion.Inverse(lrot) * (p - lpos);
            return new Vector3(Div(p.x, lscale.x), Div(p.y, lscale.y), Div(p.z, lscale.z));
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Reads and writes the x and y of the local position directly, with no anchors or pivot,
        /// unlike Unity, where anchoredPosition is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => lpos; set => lpos = new Vector3(value.x, value.y, lpos.z); }
        /// <summary>
        /// Only stores the value in this stub; in Unity, setting it also resizes the rect relative
        /// to its anchors.
        /// </summary>
        public Vector2 sizeDelta { get; set; }
    }
}
