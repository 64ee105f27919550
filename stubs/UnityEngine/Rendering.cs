// Stand-in for the Unity engine (not rebuilt): renderers, sprites, materials, shaders, particles, gizmos (state only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            foreach (var p in source.props) props[p.Key] = p.Value;
        }

        public void SetFloat(int nameID, float value) => props[nameID] = value;
    }

    public sealed class Texture2D : Object { }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public Bounds bounds => new Bounds(
            new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0f),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

        /// <summary>
        /// The texture argument is dropped and the sprite keeps no texture, unlike Unity, where
        /// sprite.texture returns it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite
        {
            rect = rect, pixelsPerUnit = pixelsPerUnit, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
        };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID, sortingOrder;
        public Material sharedMaterial { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipY;

        public Bounds bounds
        {
            get
            {
                if (!sprite) return new Bounds(transform.position, Vector3.zero);
                Vector3 lo = sprite.bounds.min, hi = sprite.bounds.max;
                var b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(new Vector3(hi.x, lo.y, 0f)));
                b.Encapsulate(transform.TransformPoint(new Vector3(lo.x, hi.y, 0f)));
                b.Encapsulate(transform.TransformPoint(hi));
                return b;
            }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, this.positions, Math.Min(positions.Length, this.positions.Length));
    }

    public sealed class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;

        public void Play() => Play(true);
        /// <summary>
        /// Play and Stop only set a flag; no particles are emitted or cleared as in Unity.
        /// </summary>
        public void Play(bool withChildren) { playing = true; Children(withChildren, p => p.Play(false)); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { playing = false; Children(withChildren, p => p.Stop(false)); }

        void Children(bool withChildren, Action<ParticleSystem> act)
        {
            if (!withChildren) return;
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true))
                if (p != this) act(p);
        }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        /// <summary>
        /// Gizmo calls draw nothing here, unlike Unity's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
