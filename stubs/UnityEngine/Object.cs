// Stand-in for Unity's scene objects: Object, GameObject, Component, Transform, RectTransform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    public class Object
    {
        [NonSerialized] internal bool destroyed, asset;
        [NonSerialized] string _name = "";
        public virtual string name { get => _name; set => _name = value ?? ""; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => a is null || b is null ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";
        internal Object CloneMemberwise() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);
        // Takes effect at the end of the frame (or after t seconds of game time).
        public static void Destroy(Object obj, float t = 0f) => World.DestroyLater(obj, t);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj is null) return;
            if (obj.asset && !allowDestroyingAssets) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            World.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject)?.transform ?? (target as Component)?.transform;
            // A child passes the mark up to its root here, whereas Unity accepts only root objects
            // and their components and logs a warning for any other.
            if (t != null) t.root.go.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly RectTransform tr;
        internal bool active = true, inScene, dying, keep;

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool scene)
        {
            this.name = name;
            tr = new RectTransform { go = this };
            comps.Add(tr);
            inScene = scene;
            if (scene) World.roots.Add(tr);
        }

        public Transform transform => tr;
        public bool activeSelf => active;
        // Active flags up to the root, whether or not the root is in the scene (used by lookups).
        internal bool ActiveChain => active && (tr.parentT == null || tr.parentT.go.ActiveChain);
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = tr; ; t = t.parentT)
                {
                    if (!t.go.active) return false;
                    if (t.parentT == null) return t.go.inScene;
                }
            }
        }
        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) World.ActivityChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            c.OnAdded();
            if (activeInHierarchy) World.Enable(c);
            return c;
        }
        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.ActiveChain) return;
                list.AddRange(g.GetComponents<T>());
                foreach (var c in g.tr.children) Walk(c.go);
            }
            Walk(this);
            return list.ToArray();
        }

        // Active objects only. "a/b" matches an object named b under one named a; "/a" starts at a root.
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            var segs = parts.Where(s => s.Length > 0).ToArray();
            if (segs.Length == 0) return null;
            foreach (var r in World.roots.ToArray())
                foreach (var g in World.Walk(r.go, !rooted))
                {
                    if (!g.activeInHierarchy || g.name != segs[0]) continue;
                    var hit = World.FindPath(g, segs, 1, true);
                    if (hit != null) return hit;
                }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal int bornFrame;
        internal virtual void OnAdded() { }

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    // Every Transform is a RectTransform; the rect state lives here, RectTransform exposes it.
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        internal Vector2 anchored, size = new Vector2(100, 100), piv = new Vector2(0.5f, 0.5f),
            aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f);
        internal float z;
        internal Vector3 scale = Vector3.one;

        internal Transform() { }
        internal Vector2 Size => parentT == null ? size : Vector2.Scale(parentT.Size, aMax - aMin) + size;
        internal Rect LocalRect { get { var s = Size; return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y); } }
        // Where anchoredPosition is measured from, in the parent's local space.
        internal Vector2 AnchorRef
        {
            get
            {
                if (parentT == null) return Vector2.zero;
                var pr = parentT.LocalRect;
                return pr.position + Vector2.Scale(pr.size, aMin + Vector2.Scale(aMax - aMin, piv));
            }
        }

        public Transform parent => parentT;
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
        // Includes inactive children; "a/b" walks down by names.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var seg in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == seg);
                if (t == null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot parent a Transform under its own child."); return; }
            Vector3 wp = position, ws = lossyScale;
            bool was = go.activeInHierarchy, scene = root.go.inScene;
            Siblings?.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            else { go.inScene = scene; if (scene) World.roots.Add(this); }
            if (worldPositionStays)
            {
                var ps = p == null ? Vector3.one : p.lossyScale;
                scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                position = wp;
            }
            bool now = go.activeInHierarchy;
            if (was != now) World.ActivityChanged(go, now);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        internal List<Transform> Siblings => parentT != null ? parentT.children : go.inScene ? World.roots : null;
        public int GetSiblingIndex() => Math.Max(0, Siblings?.IndexOf(this) ?? 0);
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            if (s == null) return;
            s.Remove(this);
            s.Insert(Math.Clamp(index, 0, s.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Vector3 localPosition
        {
            get { var p = AnchorRef + anchored; return new Vector3(p.x, p.y, z); }
            set { anchored = (Vector2)value - AnchorRef; z = value.z; }
        }
        public Vector3 position
        {
            // World position comes only from the parents' positions and scales, because this stub
            // has no rotation; in Unity a rotated parent also turns the child's offset.
            get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
            set
            {
                if (parentT == null) { localPosition = value; return; }
                var s = parentT.lossyScale;
                var l = value - parentT.position;
                localPosition = new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
            }
        }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 lossyScale => parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale);
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => anchored; set => anchored = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Vector2 pivot { get => piv; set => piv = value; }
        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        public Rect rect => LocalRect;
        public Vector2 offsetMin => anchored - Vector2.Scale(size, piv);
        public Vector2 offsetMax => anchored + Vector2.Scale(size, Vector2.one - piv);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        [NonSerialized] internal bool live; // OnEnable sent and no OnDisable since
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!value) World.Disable(this);
                else if (awoken && go.activeInHierarchy) World.Enable(this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy && !destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return World.StartRoutine(this, routine);
        }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    public class YieldInstruction { }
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
        public virtual void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This is always true here, so a coroutine waiting on one is never held back; in Unity
        /// isDone stays false until the operation finishes.
        /// </summary>
        public bool isDone { get; } = true;
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator e;
        internal bool done;
        internal object wait;
        internal int resumeFrame;
        internal double until;
    }
}
