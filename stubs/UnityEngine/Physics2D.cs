// Stand-in for the Unity engine (not rebuilt): 2D physics — colliders, Rigidbody2D, queries, trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;

        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void SetRotation(Quaternion rotation) => transform.rotation = rotation;
    }

    public abstract class Collider2D : Behaviour
    {
        static int serials;
        internal readonly int serial = ++serials;
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>(true);

        internal bool Live => this && enabled && gameObject.activeInHierarchy && !gameObject.IsAsset;

        // World shape: convex parts (1 point = circle, 2 = segment, 3+ = polygon), each inflated by the radius.
        internal abstract IEnumerable<(Vector2[] pts, float r)> Parts();

        internal Vector2 World(Vector2 local) => transform.TransformPoint(local + offset);

    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override IEnumerable<(Vector2[], float)> Parts()
        {
            var s = transform.lossyScale;
            yield return (new[] { World(Vector2.zero) }, radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;

        internal override IEnumerable<(Vector2[], float)> Parts()
        {
            float x = size.x / 2, y = size.y / 2;
            yield return (new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) }, edgeRadius);
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public float edgeRadius;

        public Vector2[] points { get => (Vector2[])m_Points.Clone(); set => m_Points = (Vector2[])value.Clone(); }
        public int pointCount => m_Points.Length;

        internal override IEnumerable<(Vector2[], float)> Parts()
        {
            for (int i = 0; i + 1 < m_Points.Length; i++)
                yield return (new[] { World(m_Points[i]), World(m_Points[i + 1]) }, edgeRadius);
        }
    }

    public struct RaycastHit2D
    {
        /// <summary>
        /// Only the collider is filled in, and a miss leaves it null; Unity's hit also reports
        /// point, normal, distance and fraction.
        /// </summary>
        public Collider2D collider { get; internal set; }
    }

    public class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Where(c => Distance(c, new[] { point }, radius) <= 0f).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            int n = 0;
            foreach (var c in OverlapCircleAll(point, radius, layerMask))
                if (n < results.Length) results[n++] = c;
            return n;
        }

        // Conservative advancement of the circle along the ray against each collider; the nearest hit.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var dir = direction.normalized;
            // An infinite distance is capped at 10000 units, and each collider gets at most 100
            // advancement steps, so a hit beyond either limit gives no collider; Unity sweeps the
            // full distance exactly.
            float max = float.IsInfinity(distance) ? 1e4f : distance, best = float.PositiveInfinity;
            var hit = new RaycastHit2D();
            foreach (var c in Colliders(layerMask))
            {
                float t = 0f;
                for (int i = 0; i < 100 && t <= max && t < best; i++)
                {
                    float d = Distance(c, new[] { origin + dir * t }, radius);
                    if (d > 1e-4f) { t += d; continue; }
                    best = t;
                    hit.collider = c;
                    break;
                }
            }
            return hit;
        }

        internal static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                // Bodies only move by velocity times the step, with no gravity, drag or collision
                // response, and this step never changes velocity, unlike Unity's Dynamic bodies.
                if (rb.bodyType != RigidbodyType2D.Static && rb.velocity != Vector2.zero) rb.position += rb.velocity * dt;
            }

            var cols = Object.FindObjectsOfType<Collider2D>().Where(c => c.Live).OrderBy(c => c.serial).ToArray();
            var parts = cols.Select(c => c.Parts().ToArray()).ToArray();
            var rbs = cols.Select(c => c.attachedRigidbody).ToArray();
            var boxes = parts.Select(Box).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider2D a = cols[i], b = cols[j]; // a pair where either is a trigger; parts of one body never pair
                    var (ba, bb) = (boxes[i], boxes[j]);
                    // Only pairs with a trigger are tracked, so solid colliders never block each
                    // other or send OnCollision messages; no Rigidbody2D is needed either, whereas
                    // Unity sends trigger messages only when one of the pair has one.
                    if (!a.isTrigger && !b.isTrigger || ba.x1 < bb.x0 || bb.x1 < ba.x0 || ba.y1 < bb.y0 || bb.y1 < ba.y0
                        || a.gameObject == b.gameObject || rbs[i] && rbs[i] == rbs[j]) continue;
                    if (parts[i].Any(p => parts[j].Any(q => PartDistance(p.pts, q.pts) <= p.r + q.r))) now.Add((a, b));
                }
            var before = touching;
            touching = now;
            foreach (var (a, b) in now)
            {
                string msg = before.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                if (a) a.gameObject.SendMessage(msg, b);
                if (b) b.gameObject.SendMessage(msg, a);
            }
            foreach (var (a, b) in before)
            {
                if (now.Contains((a, b))) continue;
                if (a && a.gameObject.activeInHierarchy) a.gameObject.SendMessage("OnTriggerExit2D", b);
                if (b && b.gameObject.activeInHierarchy) b.gameObject.SendMessage("OnTriggerExit2D", a);
            }
        }

        internal static (float x0, float y0, float x1, float y1) Box((Vector2[] pts, float r)[] parts)
        {
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var (pts, r) in parts)
                foreach (var p in pts)
                {
                    x0 = Math.Min(x0, p.x - r); y0 = Math.Min(y0, p.y - r);
                    x1 = Math.Max(x1, p.x + r); y1 = Math.Max(y1, p.y + r);
                }
            return (x0, y0, x1, y1);
        }

        // How far the collider is from the shape `pts` inflated by `r` (0 when they overlap).
        internal static float Distance(Collider2D c, Vector2[] pts, float r)
        {
            float best = float.PositiveInfinity;
            foreach (var (q, qr) in c.Parts())
                best = Math.Min(best, Math.Max(0f, PartDistance(pts, q) - qr - r));
            return best;
        }

        static float PartDistance(Vector2[] a, Vector2[] b)
        {
            if (a.Length > 2 && b.Any(p => Inside(p, a)) || b.Length > 2 && a.Any(p => Inside(p, b))) return 0f;
            float d = float.PositiveInfinity;
            foreach (var (a0, a1) in Edges(a))
                foreach (var (b0, b1) in Edges(b))
                    d = Math.Min(d, SegmentDistance(a0, a1, b0, b1));
            return d;
        }

        static IEnumerable<(Vector2, Vector2)> Edges(Vector2[] p)
        {
            if (p.Length == 1) yield return (p[0], p[0]);
            for (int i = 0; i + 1 < p.Length; i++) yield return (p[i], p[i + 1]);
            if (p.Length > 2) yield return (p[p.Length - 1], p[0]);
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        static bool Inside(Vector2 p, Vector2[] poly)
        {
            bool pos = false, neg = false;
            for (int i = 0; i < poly.Length; i++)
            {
                float c = Cross(poly[(i + 1) % poly.Length] - poly[i], p - poly[i]);
                pos |= c > 0; neg |= c < 0;
            }
            return !(pos && neg);
        }

        static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float l = Vector2.Dot(ab, ab);
            return l <= 0f ? a : a + ab * Mathf.Clamp01(Vector2.Dot(p - a, ab) / l);
        }

        static float SegmentDistance(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1)
        {
            Vector2 da = a1 - a0, db = b1 - b0;
            float d1 = Cross(da, b0 - a0), d2 = Cross(da, b1 - a0), d3 = Cross(db, a0 - b0), d4 = Cross(db, a1 - b0);
            if ((d1 > 0) != (d2 > 0) && (d3 > 0) != (d4 > 0) && d1 != 0 && d2 != 0 && d3 != 0 && d4 != 0) return 0f;
            return Math.Min(Math.Min((ClosestOnSegment(a0, b0, b1) - a0).magnitude, (ClosestOnSegment(a1, b0, b1) - a1).magnitude),
                Math.Min((ClosestOnSegment(b0, a0, a1) - b0).magnitude, (ClosestOnSegment(b1, a0, a1) - b1).magnitude));
        }
    }
}
