// Stands in for the Unity engine's player loop: life-cycle messages, coroutines, frames, Time, Input, scene loading.
// The host drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        public static event Action FrameTick;
        public static event Action OnReset;
        public static bool QuitRequested;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Component> pendingWake = new List<Component>(), pendingStart = new List<Component>();
        static readonly List<(int index, AsyncOperation op)> pendingLoads = new List<(int, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int building;

        // Every live scene object (not registered prefabs), in creation order.
        public static GameObject[] GameObjects => objects.ToArray();
        public static void RegisterScene(int index, Action builder) => scenes[index] = builder;

        // A GameObject registered here becomes a prefab: out of the scene, never woken; Instantiate makes live copies.
        public static void RegisterResource(string path, Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                MakeAsset(go);
                go.transform.SetParent(null, false);
            }
            resources[path] = obj;
        }

        static void MakeAsset(GameObject go)
        {
            go.asset = true;
            int i = IndexOf(objects, go);
            if (i >= 0) objects.RemoveAt(i);
            foreach (var ch in go.transform.children) MakeAsset(ch.gameObject);
        }

        // Components added while a builder runs wait; afterwards each gets Awake then OnEnable, in the order added.
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building > 0) return;
            while (pendingWake.Count > 0)
            {
                var list = pendingWake.ToArray();
                pendingWake.Clear();
                foreach (var c in list) { c.deferred = false; Wake(c); }
            }
        }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
        public static void RunSeconds(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-3));

        static void Frame()
        {
            Time.Advance();
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var c in list)
                {
                    if (c.started || !c.enabledCalled || c.destroyed) continue;
                    c.started = true;
                    if (Send(c, "Start") is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                }
            }
            Broadcast("Update");
            Broadcast("LateUpdate");
            // Coroutines resume after LateUpdate here; in Unity, those waiting on null or
            // WaitForSeconds resume after Update and before LateUpdate.
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.wait == null || c.wait()) c.Run();
            }
            coroutines.RemoveAll(c => c.done);
            FrameTick?.Invoke();
            while (pendingLoads.Count > 0)
            {
                var (index, op) = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadNow(index);
                op.isDone = true;
            }
            Input.EndFrame();
        }

        static void Broadcast(string msg)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.comps.ToArray())
                    if (c.started && c.enabledCalled && !c.destroyed && Message(c.GetType(), msg) != null) Send(c, msg);
            }
        }

        // Scene loads run at the end of the frame: every root not kept by DontDestroyOnLoad goes, then the builder runs.
        internal static void RequestLoad(int index, AsyncOperation op) => pendingLoads.Add((index, op));

        static void LoadNow(int index)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null && !go.keep) DestroyNow(go);
            if (scenes.TryGetValue(index, out var builder)) Build(builder);
            else Debug.LogError("Scene " + index + " is not registered");
        }

        // Drops everything: objects (kept ones and prefabs too), coroutines, registrations, input, time, PlayerPrefs cache.
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) Kill(go, false);
            foreach (var o in resources.Values) if (o is GameObject go) Kill(go, false); else if (o != null) o.destroyed = true;
            objects.Clear(); resources.Clear(); scenes.Clear(); coroutines.Clear();
            pendingWake.Clear(); pendingStart.Clear(); pendingLoads.Clear();
            building = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Clear();
            PlayerPrefs.Drop();
            OnReset?.Invoke();
        }

        internal static int IndexOf<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }

        // ---- life cycle ----
        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = m;
        }

        static object Send(Component c, string name)
        {
            var m = Message(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static void Added(Component c)
        {
            if (building > 0) { c.deferred = true; pendingWake.Add(c); }
            else Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.deferred || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            }
            if (!c.enabledCalled && (!(c is Behaviour b) || b.enabled))
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
                if (!c.started) pendingStart.Add(c);
            }
        }

        static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Send(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Disable(b);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now && !was) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.comps.ToArray()) Wake(c);
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
        }

        // Deactivation calls OnDisable and stops the object's coroutines.
        static void Deactivate(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                Disable(c);
                (c as MonoBehaviour)?.StopAllCoroutines();
            }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var p = go.transform.parentT;
                if (p != null) { p.children.RemoveAt(IndexOf(p.children, go.transform)); go.transform.parentT = null; }
                Kill(go, true);
            }
            else if (o is Transform) Debug.LogError("Can't destroy a Transform");
            else if (o is Component c)
            {
                Disable(c);
                (c as MonoBehaviour)?.StopAllCoroutines();
                if (c.awoken) Send(c, "OnDestroy");
                int i = IndexOf(c.gameObject.comps, c);
                if (i >= 0) c.gameObject.comps.RemoveAt(i);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject go, bool messages)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (messages) { (c as MonoBehaviour)?.StopAllCoroutines(); if (c.awoken) Send(c, "OnDestroy"); }
                c.destroyed = true;
            }
            foreach (var ch in go.transform.children.ToArray()) Kill(ch.gameObject, messages);
            go.destroyed = true;
            int i = IndexOf(objects, go);
            if (i >= 0) objects.RemoveAt(i);
        }

        // ---- Instantiate: copy the hierarchy, copy fields (references inside the copy point to the copies), then wake ----
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("Instantiate: not a GameObject or Component");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = null;
            Build(() =>
            {
                root = CopyTree(src, map);
                root.name = src.name + "(Clone)";
                foreach (var kv in map)
                    if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);
                if (parent != null) root.transform.SetParent(parent, false);
                if (place) { root.transform.position = position; root.transform.rotation = rotation; }
            });
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { activeSelf = src.activeSelf, tag = src.tag };
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            map[src.transform] = go.transform;
            foreach (var c in src.comps.Skip(1)) map[c] = go.AddComponent(c.GetType());
            foreach (var ch in src.transform.children)
            {
                var cg = CopyTree(ch.gameObject, map);
                cg.transform.parentT = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Every field except NonSerialized, Coroutine and delegate ones is copied, private
            // ones included; Unity's Instantiate copies only serialized fields (public or marked
            // SerializeField) and leaves the rest at their initial values.
            for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !typeof(Coroutine).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        // Arrays, lists and dictionaries are copied (their Object elements remapped); other values are shared.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v?.GetType();
            if (v is Array a && a.Rank == 1)
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
                return b;
            }
            if (v is IList l && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (var x in l) n.Add(CopyValue(x, map));
                return n;
            }
            // Dictionaries are copied here with their entries unchanged; Unity does not serialize
            // dictionaries, so in its copies such a field keeps its initial value.
            if (v is IDictionary d && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var n = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in d) n[e.Key] = e.Value;
                return n;
            }
            return v;
        }
    }

    // ---- coroutines ----
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> wait;
        internal bool done;

        // Runs until the next yield; a yielded IEnumerator runs nested at once and the outer one waits for it.
        internal void Run()
        {
            while (!done)
            {
                if (stack.Count == 0) { done = true; return; }
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); done = true; return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                if (e.Current is IEnumerator sub) { stack.Push(sub); continue; }
                wait = WaitFor(e.Current);
                return;
            }
        }

        static Func<bool> WaitFor(object y)
        {
            int f = Time.frameCount;
            switch (y)
            {
                case WaitForSeconds w:
                    double until = Time.t + w.seconds;
                    return () => Time.frameCount > f && Time.t >= until - 1e-5;
                case Coroutine c: return () => c.done;
                case AsyncOperation a: return () => a.isDone;
                default: return () => Time.frameCount > f;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        double until = -1;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.ut + seconds;
                if (Time.ut < until - 1e-5) return true;
                until = -1;
                return false;
            }
        }
    }

    public static class Time
    {
        internal static double t, ut;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        public static float deltaTime { get; private set; } = EngineHost.FrameTime;
        public static float unscaledDeltaTime { get; private set; } = EngineHost.FrameTime;

        internal static void Advance()
        {
            frameCount++;
            // Every frame lasts exactly FrameTime unscaled seconds; Unity measures the real time
            // that passed between frames.
            unscaledDeltaTime = EngineHost.FrameTime;
            deltaTime = unscaledDeltaTime * timeScale;
            t += deltaTime;
            ut += unscaledDeltaTime;
        }

        internal static void Reset() { t = ut = 0; frameCount = 0; timeScale = 1f; deltaTime = unscaledDeltaTime = EngineHost.FrameTime; }
    }

    // ---- input: the host sets it; down/up/key flags last one frame ----
    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public Touch(Vector2 position, TouchPhase phase, Vector2 deltaPosition = default)
        {
            this.position = position; this.phase = phase; this.deltaPosition = deltaPosition;
        }
    }

    public static class Input
    {
        static bool down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];

        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 can be pressed here, so other buttons always report false; Unity reports
        /// the right and middle buttons as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        // Host side.
        public static void PressMouse() { down = true; }
        public static void ReleaseMouse() { up = true; }
        public static void PressKey(KeyCode key) => keys.Add(key);

        // The touches of this frame. After the frame, ended ones go and the rest become Stationary.
        // With simulateMouseWithTouches the first touch also moves, presses and releases the mouse.
        public static void SetTouches(params Touch[] list)
        {
            touches = list;
            if (!simulateMouseWithTouches || list.Length == 0) return;
            mousePosition = list[0].position;
            if (list[0].phase == TouchPhase.Began) PressMouse();
            else if (list[0].phase == TouchPhase.Ended || list[0].phase == TouchPhase.Canceled) ReleaseMouse();
        }

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
            touches = touches.Where(x => x.phase != TouchPhase.Ended && x.phase != TouchPhase.Canceled)
                .Select(x => new Touch(x.position, TouchPhase.Stationary)).ToArray();
        }

        internal static void Clear() { EndFrame(); touches = new Touch[0]; mousePosition = Vector3.zero; simulateMouseWithTouches = true; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            EngineHost.RequestLoad(sceneBuildIndex, op);
            return op;
        }
    }
}
