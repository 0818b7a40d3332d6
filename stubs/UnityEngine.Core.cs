// Stands in for Unity's object model: Object, GameObject, Component, Transform, RectTransform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;
        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => name + " (" + GetType().Name + ")";

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => EngineHost.Clone(original, parent, true, position, rotation);

        // Destroys at once.
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            var t = go.transform;
            while (t.parentT != null) t = t.parentT;
            t.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool keep, asset;
        public IReadOnlyList<Component> components => comps;
        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            comps.Add(transform);
            EngineHost.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public bool activeInHierarchy => !asset && !destroyed && activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed || activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return MakeRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            comps.Add(c);
            EngineHost.Added(c);
            return c;
        }

        // A RectTransform replaces the plain Transform, keeping its place in the hierarchy.
        RectTransform MakeRect()
        {
            if (transform is RectTransform r) return r;
            var old = transform;
            var rt = new RectTransform { gameObject = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, parentT = old.parentT };
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch.parentT = rt;
            if (old.parentT != null) old.parentT.children[EngineHost.IndexOf(old.parentT.children, old)] = rt;
            comps[0] = transform = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();

        IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform.children.ToArray())
                foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
        }

        /// <summary>
        /// Only a whole name matches, first in creation order; Unity also takes paths separated by
        /// '/', which match nothing here.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        // Life-cycle state: waiting for a build to end, Awake called, OnEnable called (and no OnDisable since), Start called.
        internal bool deferred, awoken, enabledCalled, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool en = true;
        public bool enabled
        {
            get => en;
            set { if (en == value) return; en = value; EngineHost.EnabledChanged(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            EngineHost.coroutines.Add(c);
            c.Run();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in EngineHost.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true; }
    }

    // Positions: world = parent world + parent lossy scale * local, componentwise. Rotation is stored (Euler), not applied to positions.
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        static float Div(float v, float s, float old) => s == 0f ? old : v / s;
        static Vector3 Div(Vector3 v, Vector3 s, Vector3 old) => new Vector3(Div(v.x, s.x, old.x), Div(v.y, s.y, old.y), Div(v.z, s.z, old.z));

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
            set => localPosition = parentT == null ? value : Div(value - parentT.position, parentT.lossyScale, localPosition);
        }
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles
        {
            // World angles are the parent's and the local Euler angles added componentwise; Unity
            // multiplies the rotations, which agrees only when both turn about the same single
            // axis.
            get => parentT == null ? localEulerAngles : parentT.eulerAngles + localEulerAngles;
            set => localEulerAngles = parentT == null ? value : value - parentT.eulerAngles;
        }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale, we = eulerAngles;
            if (parentT != null) parentT.children.RemoveAt(EngineHost.IndexOf(parentT.children, this));
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
                localScale = p == null ? ws : Div(ws, p.lossyScale, localScale);
            }
            EngineHost.ActiveChanged(gameObject, was);
        }

        public int childCount => children.Count;
        public int GetChildCount() => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is here; in Unity, SetSiblingIndex also reorders
            // root objects in the scene.
            if (parentT == null) return;
            var list = parentT.children;
            list.RemoveAt(EngineHost.IndexOf(list, this));
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
    }

    // anchoredPosition is the local position's x, y; rect has the size sizeDelta around the pivot.
    public class RectTransform : Transform
    {
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        /// <summary>
        /// Anchors are not modelled, so the size is sizeDelta itself; in Unity sizeDelta equals the
        /// rect's size only when the anchors meet at one point.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
