// Stand-in for the Unity engine (not rebuilt): renderers, sprites, materials, shaders, particles, gizmos (state only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static Shader Find(string name) => new Shader { name = name };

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
        internal Renderer owner;
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }

        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            name = source.name;
            foreach (var p in source.props) props[p.Key] = p.Value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public bool HasProperty(string name) => props.ContainsKey(Shader.PropertyToID(name));
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => props[nameID] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => props.TryGetValue(nameID, out var v) ? (Color)v : Color.white;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => props[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => props.TryGetValue(nameID, out var v) ? (float)v : 0f;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public Bounds bounds => new Bounds(
            new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0f),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite
        {
            texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
            pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
            name = texture?.name ?? ""
        };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID, sortingOrder;
        public string sortingLayerName = "Default";
        Material mat;

        public Material sharedMaterial { get => mat; set => mat = value; }

        public Material material
        {
            get
            {
                if (mat == null || mat.owner != this) mat = new Material(mat) { owner = this };
                return mat;
            }
            set => mat = value;
        }

        public bool isVisible => enabled && gameObject.activeInHierarchy;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        protected Bounds WorldBounds(Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            var b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
            b.Encapsulate(transform.TransformPoint(new Vector3(hi.x, lo.y, 0f)));
            b.Encapsulate(transform.TransformPoint(new Vector3(lo.x, hi.y, 0f)));
            b.Encapsulate(transform.TransformPoint(hi));
            return b;
        }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public SpriteDrawMode drawMode;
        public Vector2 size = Vector2.one;

        public override Bounds bounds =>
            drawMode != SpriteDrawMode.Simple ? WorldBounds(new Bounds(Vector3.zero, size))
            : sprite ? WorldBounds(sprite.bounds) : new Bounds(transform.position, Vector3.zero);
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public bool useWorldSpace = true, loop;
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];

        public void SetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, this.positions.Length);
            Array.Copy(positions, this.positions, n);
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, this.positions.Length);
            Array.Copy(this.positions, positions, n);
            return n;
        }

        public override Bounds bounds
        {
            get
            {
                if (positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 W(Vector3 p) => useWorldSpace ? p : transform.TransformPoint(p);
                var b = new Bounds(W(positions[0]), Vector3.zero);
                foreach (var p in positions) b.Encapsulate(W(p));
                return b;
            }
        }
    }

    public sealed class ParticleSystem : Component
    {
        bool playing, paused;
        public MainModule main => new MainModule(this);
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing;

        public void Play() => Play(true);
        public void Play(bool withChildren) { playing = true; paused = false; Children(withChildren, p => p.Play(false)); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { playing = paused = false; Children(withChildren, p => p.Stop(false)); }
        public void Pause() { if (playing) paused = true; }
        public void Clear() { }

        void Children(bool withChildren, Action<ParticleSystem> act)
        {
            if (!withChildren) return;
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true))
                if (p != this) act(p);
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public Color startColor { get => ps.startColor; set => ps.startColor = value; }
        }

        Color startColor = Color.white;
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
