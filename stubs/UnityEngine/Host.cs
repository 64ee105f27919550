// Stand-in for the Unity engine (not rebuilt): the engine's frame loop, messages, cloning, and the host surface (Engine, Prefab).
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Prefab
    {
        public static GameObject Build(string name, Action<GameObject> setup = null)
        {
            Engine.assetMode++;
            try
            {
                var go = new GameObject(name);
                setup?.Invoke(go);
                return go;
            }
            finally { Engine.assetMode--; }
        }
    }

    public static class Engine
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Engine).Assembly;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(), unstarted = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> messages = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static Scene activeScene = new Scene { buildIndex = -1 };
        internal static int? pendingScene;
        internal static int defer, assetMode;
        static float fixedAcc;
        static bool initialized;
        static List<MethodInfo> initMethods;

        public static bool Quitted { get; internal set; }
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static string DataPath { get => Application.persistentDataPath; set => Application.persistentDataPath = value; }

        // ---- host surface ----

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = build;

        public static void Step(float seconds = 1f / 60f)
        {
            Time.frameCount++;
            if (Input.releaseFrame >= 0 && Time.frameCount >= Input.releaseFrame) { Input.held = false; Input.releaseFrame = -1; }
            Time.udt = seconds;
            Time.ut += seconds;
            Time.dt = Math.Min(seconds, Time.maximumDeltaTime) * Time.timeScale;
            Time.t += Time.dt;
            RunStarts();
            for (fixedAcc += Time.dt; fixedAcc >= Time.fixedDeltaTime * 0.9999f; fixedAcc -= Time.fixedDeltaTime)
            {
                Time.ft += Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    Call(0);
                    Physics2D.Step(Time.fixedDeltaTime);
                }
                finally { Time.inFixed = false; }
            }
            RunStarts();
            Call(1);
            RunCoroutines(false);
            Call(2);
            RunCoroutines(true);
            for (var due = Due(); due.Length > 0; due = Due())
                foreach (var d in due) DestroyNow(d.obj);
            if (pendingScene is int s) LoadSceneNow(s);
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / dt)); i < n && !Quitted; i++) Step(dt);
        }

        public static void LoadSceneNow(int buildIndex)
        {
            pendingScene = null;
            if (!scenes.TryGetValue(buildIndex, out var build)) { Debug.LogError($"Scene with build index {buildIndex} couldn't be loaded: not registered"); return; }
            if (!initialized)
            {
                initialized = true;
                // Every [RuntimeInitializeOnLoadMethod] method runs here, before the first
                // registered scene is built, whatever load type its attribute names. Unity's
                // default load type, AfterSceneLoad, instead runs the method after the first scene
                // has loaded and its objects have received Awake.
                foreach (var m in initMethods ??= FindInitializers()) Invoke(m, null, null);
            }
            foreach (var go in objects.ToArray())
                if (go.Live && go.transform.parent == null && !go.persistent) DestroyNow(go);
            activeScene = new Scene { buildIndex = buildIndex };
            defer++;
            try { build(); }
            finally { defer--; }
            foreach (var go in objects.ToArray())
                if (go.Live && go.transform.parent == null) Wake(go);
            SceneManager.RaiseLoaded(activeScene);
        }

        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); unstarted.Clear(); coroutines.Clear(); destroys.Clear(); scenes.Clear(); OpenedUrls.Clear(); Errors.Clear();
            activeScene = new Scene { buildIndex = -1 };
            pendingScene = null;
            defer = assetMode = 0;
            initialized = Quitted = false;
            Time.frameCount = 0;
            Time.dt = Time.udt = Time.t = Time.ut = Time.ft = fixedAcc = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.held = false;
            Input.downFrame = Input.upFrame = Input.releaseFrame = -1;
            Input.mousePosition = Vector3.zero;
            Screen.SetResolution(1080, 1920, true);
            SceneManager.ClearEvents();
            Physics2D.Reset();
        }

        public static void Press(Vector2 screenPx)
        {
            Input.mousePosition = screenPx;
            Input.held = true;
            Input.downFrame = Time.frameCount + 1;
            Input.releaseFrame = -1;
        }

        public static void Move(Vector2 screenPx) => Input.mousePosition = screenPx;

        public static void Release() => Input.upFrame = Input.releaseFrame = Math.Max(Time.frameCount + 1, Input.downFrame + 1);

        public static void SetField(object target, string fieldName, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(fieldName, All);
                if (f == null) continue;
                var ft = f.FieldType;
                if (value != null && !ft.IsInstanceOfType(value))
                {
                    if (value is IEnumerable e && (ft.IsArray || typeof(IList).IsAssignableFrom(ft)))
                    {
                        var items = e.Cast<object>().ToArray();
                        var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                        var arr = Array.CreateInstance(et, items.Length);
                        for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                        value = ft.IsArray ? arr : Activator.CreateInstance(ft, arr);
                    }
                    else value = ft.IsEnum ? Enum.ToObject(ft, value) : Convert.ChangeType(value, ft);
                }
                f.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().FullName, fieldName);
        }

        // ---- messages ----

        static MethodInfo Lookup(Type type, string name, bool withArg)
        {
            if (messages.TryGetValue((type, name, withArg), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(Object); t = t.BaseType)
            {
                var ms = t.GetMethods(All).Where(x => x.Name == name && x.GetParameters().Length <= 1).ToArray();
                m = ms.FirstOrDefault(x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
            }
            return messages[(type, name, withArg)] = m;
        }

        internal static void Send(Object target, string name, object arg = null, bool withArg = false)
        {
            var m = Lookup(target.GetType(), name, withArg);
            if (m != null && Invoke(m, target, m.GetParameters().Length == 1 ? new[] { arg } : null) is IEnumerator e && target is MonoBehaviour mb)
                mb.StartCoroutine(e);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }

        static readonly string[] frameMessages = { "FixedUpdate", "Update", "LateUpdate" };

        static void Call(int k)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.frame[k] is MethodInfo m && mb.started && !mb.destroyed && mb.isEnabled && mb.go.activeInHierarchy) Invoke(m, mb, null);
        }

        static void RunStarts()
        {
            foreach (var mb in unstarted.ToArray())
                if (mb.destroyed) unstarted.Remove(mb);
                else if (mb.isEnabled && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    unstarted.Remove(mb);
                    Send(mb, "Start");
                }
        }

        internal static void Wake(GameObject go)
        {
            if (defer > 0 || !go.Live) return;
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) WakeOne(mb);
            }
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.active) Wake(t.gameObject);
        }

        internal static void WakeOne(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.frame = frameMessages.Select(n => Lookup(mb.GetType(), n, false)).ToArray();
                behaviours.Add(mb);
                unstarted.Add(mb);
                Send(mb, "Awake");
            }
            if (mb.isEnabled && !mb.enableCalled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.enableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Sleep(GameObject go)
        {
            foreach (var c in coroutines)
                if (c.owner.transform.IsChildOf(go.transform)) c.done = true;
            SleepTree(go);
        }

        static void SleepTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Send(mb, "OnDisable");
                }
            foreach (var t in go.transform.children.ToArray()) SleepTree(t.gameObject);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{mb.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { c.done = true; Debug.LogException(ex); return; }
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                if (e.Current is IEnumerator sub) { c.stack.Push(sub); continue; }
                c.wait = e.Current;
                c.resumeFrame = Time.frameCount + 1;
                if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) c.done = true;
                else if (endOfFrame || Time.frameCount >= c.resumeFrame && c.wait switch
                {
                    WaitForSeconds _ => Time.time >= c.until,
                    CustomYieldInstruction y => !y.keepWaiting,
                    Coroutine k => k.done,
                    _ => true,
                }) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destruction ----

        static (Object obj, float time)[] Due()
        {
            var due = destroys.Where(d => d.time <= Time.time).ToArray();
            destroys.RemoveAll(d => d.time <= Time.time);
            return due;
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o) || o.dying) return;
            o.dying = true;
            if (o is GameObject go)
            {
                var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                if (go.Live)
                {
                    if (go.activeInHierarchy) Sleep(go);
                    foreach (var g in tree)
                        foreach (var c in g.components.ToArray())
                            if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                }
                go.transform.parentTr?.children.Remove(go.transform);
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (var c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) behaviours.Remove(mb);
                    }
                }
            }
            else if (o is Component c)
            {
                if (c is Transform) { o.dying = false; Debug.LogError("Can't destroy Transform component"); return; }
                if (c is MonoBehaviour mb && c.go.Live)
                {
                    foreach (var k in coroutines) if (k.owner == mb) k.done = true;
                    if (mb.enableCalled) { mb.enableCalled = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, (Vector3 pos, Quaternion rot)? at)
        {
            if (Object.Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Instantiating an Object that is neither a GameObject nor a Component makes a
                // shallow member-wise copy here, so the clone and the original share every
                // reference-type field. Unity instead copies serialized data, so a
                // ScriptableObject clone gets its own copies of serialized lists and nested
                // serializable objects.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", All).Invoke(original, null);
                copy.id = ++Object.nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            defer++;
            try
            {
                root = CloneTree(src, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                root.name = src.name + "(Clone)";
                var t = root.transform;
                t.SetParent(parent, false);
                if (at != null || parent == null)
                {
                    var (pos, rot) = at ?? (src.transform.position, src.transform.rotation);
                    t.position = pos;
                    t.rotation = rot;
                }
            }
            finally { defer--; }
            Wake(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(assetMode > 0, src.name, src.transform is RectTransform) { active = src.active, layer = src.layer, tag = src.tag };
            Transform a = src.transform, b = g.transform;
            b.lpos = a.lpos; b.lrot = a.lrot; b.lscale = a.lscale;
            if (a is RectTransform ra && b is RectTransform rb) { rb.sizeDelta = ra.sizeDelta; }
            map[src] = g;
            map[a] = b;
            foreach (var c in src.components.Skip(1))
            {
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                k.go = g;
                if (k is Behaviour kb) kb.isEnabled = ((Behaviour)c).isEnabled;
                g.components.Add(k);
                map[c] = k;
            }
            foreach (var child in a.children)
            {
                var cb = CloneTree(child.gameObject, map).transform;
                cb.parentTr = b;
                b.children.Add(cb);
            }
            return g;
        }

        static bool Core(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(ValueType) && !Core(t); t = t.BaseType)
            {
                // For types declared in this stub assembly, every non-readonly field is copied
                // into the clone, including private fields that are neither public nor marked
                // [SerializeField]. Unity copies only serialized fields, so fields that Unity
                // would leave at their initializer values carry the source's values here.
                bool stub = t.Assembly == stubs;
                foreach (var f in t.GetFields(All))
                    if (!f.IsInitOnly && (stub || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && Serializable(f.FieldType)))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == stubs) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Assembly == stubs) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out var nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = r;
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                map[v] = r;
                foreach (var x in (IList)v) r.Add(CopyValue(x, map));
                return r;
            }
            if (t.Assembly != stubs && !Serializable(t)) return v;
            var n = t.IsValueType || t.GetConstructor(All & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType) map[v] = n;
            CopyFields(v, n, map);
            return n;
        }

        // ---- [RuntimeInitializeOnLoadMethod] ----

        static List<MethodInfo> FindInitializers()
        {
            var name = stubs.GetName().Name;
            bool Refs(Assembly a) => a == stubs || a.GetReferencedAssemblies().Any(r => r.Name == name);
            var asms = AppDomain.CurrentDomain.GetAssemblies().Where(Refs).ToList();
            foreach (var a in asms.ToArray())
                foreach (var r in a.GetReferencedAssemblies())
                {
                    try
                    {
                        var l = Assembly.Load(r);
                        if (Refs(l) && !asms.Contains(l)) asms.Add(l);
                    }
                    catch (Exception) { }
                }
            return asms.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0)
                .ToList();
        }
    }
}
