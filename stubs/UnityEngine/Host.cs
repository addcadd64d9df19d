// Stand-in for the Unity player loop: the world of objects, frames, lifecycle messages, coroutines,
// Instantiate's cloning, and the host's input and screen (Host).
#pragma warning disable SYSLIB0050 // reads [Serializable] and [NonSerialized] as Unity's serializer does
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Runs a scene without the Unity player. Host drives frames and simulates clicks, drags and
    /// typing on objects found by name paths. World keeps the roots, live behaviours, coroutines
    /// and pending destructions, and each frame calls Start, Update, coroutine steps, LateUpdate,
    /// the Tick event and then due destructions in that order. Cloner copies hierarchies for
    /// Instantiate.
    /// </summary>
    public static class Host
    {
        static string assetsPath;
        // The folder that is Application.dataPath: found by walking up to a folder holding Assets/Resources.
        public static string AssetsPath
        {
            get
            {
                if (assetsPath != null) return assetsPath;
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources")))
                        return assetsPath = Path.Combine(dir.FullName, "Assets");
                return null;
            }
        }
        public static event Action Tick;
        public static bool QuitRequested { get; internal set; }

        public static void Reset()
        {
            foreach (var r in World.roots.ToArray()) World.DestroyNow(r.go);
            World.roots.Clear();
            World.behaviours.Clear();
            World.routines.Clear();
            World.doomed.Clear();
            Resources.cache.Clear();
            Time.Reset();
            Input.Reset();
            EventSystem.current = null;
            QuitRequested = false;
            PlayerPrefs.Reload();
        }

        public static void Frame() => World.Frame();
        public static void Frames(int n) { for (int i = 0; i < n; i++) World.Frame(); }
        public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / Time.FrameLength - 1e-3));
        // Frames until done() or maxSeconds of game time; sleeps ~1 ms a frame so background work progresses.
        public static bool RunUntil(Func<bool> done, float maxSeconds = 10)
        {
            double end = Time.unscaled + maxSeconds;
            while (!done())
            {
                if (Time.unscaled >= end) return false;
                World.Frame();
                Thread.Sleep(1);
            }
            return true;
        }

        // Active object by names from a root down: "Canvas/MainUI/Btn_Shop"; a segment "NAME#N" is the N-th active
        // object named NAME there (from 1, in child order), a plain NAME the first under which the rest is found.
        public static GameObject Find(string path)
        {
            var segs = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            return segs.Length == 0 ? null : Find(World.roots.Select(r => r.go).ToArray(), segs, 0);
        }

        static GameObject Find(IEnumerable<GameObject> among, string[] segs, int i)
        {
            string name = segs[i];
            int hash = name.LastIndexOf('#'), n;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n) && n > 0) name = name.Substring(0, hash);
            else n = 0;
            var named = among.Where(g => g.name == name && Listed(g));
            foreach (var g in n > 0 ? named.Skip(n - 1).Take(1) : named)
            {
                var hit = i + 1 == segs.Length ? g : Find(g.transform.children.Select(c => c.go), segs, i + 1);
                if (hit != null) return hit;
            }
            return null;
        }

        // What a path can reach and show prints: active, not being destroyed. Both count NAME#N among these alone.
        static bool Listed(GameObject g) => g.activeInHierarchy && !g.dying;

        public static bool Click(string path) => Click(Find(path));
        // A click as the event system sends it, to the nearest click handlers up from go.
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            Input.Click();
            // Only the click itself is sent, with no raycast and no pointer down, up, enter or
            // exit events, so an object covered by another still gets it, unlike Unity's event
            // system.
            var target = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            var ev = new PointerEventData(EventSystem.current)
            {
                pointerPress = target ?? go,
            };
            World.inClick = true;
            try
            {
                if (target != null) ExecuteEvents.Execute(target, ev, ExecuteEvents.pointerClickHandler);
            }
            finally { World.inClick = false; }
            return true;
        }

        // A drag by (dx, dy) on the object, as the event system sends it to the nearest ScrollRect up from
        // there: begin, the move, a still move (so no fling), end.
        public static bool Drag(string path, float dx, float dy)
        {
            var go = Find(path);
            ScrollRect scroll = null;
            // Only a ScrollRect is looked for and its drag methods are called directly, where
            // Unity's event system sends drag events to the nearest drag handler of any kind.
            for (var t = go?.transform; t != null && scroll == null; t = t.parent) scroll = t.GetComponent<ScrollRect>();
            if (scroll == null) return false;
            var e = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, delta = new Vector2(dx, dy) };
            World.inClick = true;
            try
            {
                scroll.OnBeginDrag(e);
                scroll.OnDrag(e);
                e.delta = Vector2.zero;
                scroll.OnDrag(e);
                scroll.OnEndDrag(e);
            }
            catch (Exception ex) { Debug.LogException(ex); }
            finally { World.inClick = false; }
            return true;
        }

        // Sets an InputField's text as typing does, then fires onValueChanged and onEndEdit.
        public static bool Type(string path, string text)
        {
            var f = Find(path)?.GetComponent<InputField>();
            if (f == null || !f.isActiveAndEnabled || !f.interactable) return false;
            World.inClick = true;
            try
            {
                // The whole text arrives at once, so onValueChanged fires a single time rather
                // than once for each typed character as in Unity.
                f.SetTextWithoutNotify(text);
                f.onValueChanged.Invoke(f.text);
                f.onEndEdit.Invoke(f.text);
            }
            catch (Exception e) { Debug.LogException(e); }
            finally { World.inClick = false; }
            return true;
        }

        // The active hierarchy under every root, two spaces an indent level; a Text's content in quotes; the second
        // and later of the siblings that share a name as NAME#2, NAME#3..., as Find reads them.
        public static string Show()
        {
            var sb = new StringBuilder();
            void Dump(IEnumerable<GameObject> among, int depth)
            {
                var shown = among.Where(Listed).ToList();
                for (int k = 0; k < shown.Count; k++)
                {
                    var g = shown[k];
                    int nth = shown.Take(k + 1).Count(o => o.name == g.name);
                    sb.Append(' ', depth * 2).Append(g.name);
                    if (nth > 1) sb.Append('#').Append(nth);
                    string text = g.GetComponent<Text>()?.text ?? g.GetComponent<InputField>()?.text;
                    if (text != null) sb.Append(" \"").Append(text.Replace("\r", "").Replace("\n", "\\n")).Append('"');
                    sb.Append('\n');
                    Dump(g.transform.children.Select(c => c.go).ToArray(), depth + 1);
                }
            }
            Dump(World.roots.Select(r => r.go).ToArray(), 0);
            return sb.ToString();
        }

        internal static void RaiseTick() => Tick?.Invoke();
    }

    internal static class World
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        internal static bool inClick;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Objects made during a click belong to the frame that handles the click, so they first update the frame after.
        static int BirthFrame => Time.frameCount + (inClick ? 1 : 0);

        internal static IEnumerable<GameObject> Walk(GameObject g, bool deep)
        {
            yield return g;
            if (!deep) yield break;
            foreach (var c in g.transform.children.ToArray())
                foreach (var x in Walk(c.go, true)) yield return x;
        }

        internal static GameObject FindPath(GameObject from, string[] segs, int i, bool activeOnly)
        {
            if (i == segs.Length) return from;
            foreach (var c in from.transform.children.ToArray())
                if (c.go.name == segs[i] && (!activeOnly || (c.go.activeSelf && !c.go.dying)))
                {
                    var hit = FindPath(c.go, segs, i + 1, activeOnly);
                    if (hit != null) return hit;
                }
            return null;
        }

        // A message by method name, private ones included, as Unity sends them.
        internal static object Send(Component c, string name)
        {
            if (!(c is MonoBehaviour) || c.destroyed) return null;
            var t = c.GetType();
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                    m = b.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                methods[(t, name)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        // The component's object is active in the scene: Awake once, then OnEnable if enabled.
        internal static void Enable(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                c.bornFrame = BirthFrame;
                if (c is MonoBehaviour mb) behaviours.Add(mb);
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.live && !b.destroyed && b.go.activeInHierarchy)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
        }
        internal static void Disable(Behaviour b)
        {
            if (!b.live) return;
            b.live = false;
            Send(b, "OnDisable");
        }

        internal static void ActivityChanged(GameObject g, bool now)
        {
            if (now)
            {
                if (!g.activeInHierarchy) return;
                foreach (var c in g.comps.ToArray()) Enable(c);
                foreach (var ch in g.transform.children.ToArray()) if (ch.go.activeSelf) ActivityChanged(ch.go, true);
            }
            else
            {
                foreach (var c in g.comps.ToArray()) if (c is Behaviour b) Disable(b);
                StopRoutines(g);
                foreach (var ch in g.transform.children.ToArray()) ActivityChanged(ch.go, false);
            }
        }

        static void StopRoutines(GameObject g)
        {
            foreach (var r in routines) if (ReferenceEquals(r.owner.go, g)) r.done = true;
        }

        internal static void DestroyLater(Object o, float t)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g && t <= 0) g.dying = true;
            doomed.Add((o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                var all = Walk(g, true).ToList();
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c is Behaviour b) Disable(b);
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                foreach (var x in all)
                {
                    StopRoutines(x);
                    foreach (var c in x.comps) c.destroyed = true;
                    x.destroyed = true;
                }
                g.transform.Siblings?.Remove(g.transform);
                g.transform.parentT = null;
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c is Behaviour b) Disable(b);
                if (c.awoken) Send(c, "OnDestroy");
                foreach (var r in routines) if (r.owner == c) r.done = true;
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            var c = new Coroutine { owner = owner, e = e };
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            object y;
            try
            {
                if (!c.e.MoveNext()) { c.done = true; return; }
                y = c.e.Current;
            }
            catch (Exception ex) { c.done = true; Debug.LogException(ex); return; }
            c.wait = y;
            c.resumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds w) c.until = Time.time + w.seconds - 1e-6;
            else if (y is IEnumerator sub && !(y is CustomYieldInstruction)) c.wait = StartRoutine(c.owner, sub);
        }

        static bool Ready(Coroutine c)
        {
            if (c.done || Time.frameCount < c.resumeFrame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.until;
                case Coroutine k: return k.done;
                case CustomYieldInstruction k: return !k.keepWaiting;
                case AsyncOperation k: return k.isDone;
                default: return true;
            }
        }

        static void RunRoutines()
        {
            foreach (var c in routines.ToArray())
            {
                bool ready;
                try { ready = Ready(c); }
                catch (Exception ex) { c.done = true; Debug.LogException(ex); continue; }
                if (ready && !c.owner.destroyed) Step(c);
            }
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && !b.go.dying && b.isActiveAndEnabled;

        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            try
            {
                foreach (var b in behaviours.ToArray())
                    if (!b.started && b.bornFrame < Time.frameCount && Runs(b))
                    {
                        b.started = true;
                        if (Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                    }
                foreach (var b in behaviours.ToArray()) if (b.started && Runs(b)) Send(b, "Update");
                RunRoutines();
                foreach (var b in behaviours.ToArray()) if (b.started && Runs(b)) Send(b, "LateUpdate");
                try { Host.RaiseTick(); } catch (Exception ex) { Debug.LogException(ex); }
                var due = doomed.Where(d => d.due <= Time.time + 1e-6).ToList();
                doomed.RemoveAll(d => d.due <= Time.time + 1e-6);
                foreach (var d in due) DestroyNow(d.obj);
                try { SceneManagement.SceneManager.EndOfFrame(); } catch (Exception ex) { Debug.LogException(ex); }
                behaviours.RemoveAll(b => b.destroyed);
                routines.RemoveAll(r => r.done);
            }
            finally
            {
                Input.EndFrame();
            }
        }
    }

    // Instantiate: clones the hierarchy and its components; serialized fields are copied, and references
    // into the cloned hierarchy are pointed at the clones.
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly Engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.CloneMemberwise();
                copy.asset = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var go = CloneTree(src, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
            go.name = src.name + "(Clone)";
            go.inScene = true;
            if (parent == null) World.roots.Add(go.transform);
            else { go.transform.parentT = parent; parent.children.Add(go.transform); }
            if (go.activeInHierarchy) World.ActivityChanged(go, true);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.active = src.active;
            Transform s = src.transform, t = go.transform;
            t.anchored = s.anchored; t.size = s.size; t.piv = s.piv; t.aMin = s.aMin; t.aMax = s.aMax;
            t.z = s.z; t.scale = s.scale;
            map[src] = go;
            map[s] = t;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.comps.Add(n);
                map[c] = n;
            }
            foreach (var ch in s.children)
            {
                var cc = CloneTree(ch.go, map);
                cc.transform.parentT = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!f.IsPublic && t.Assembly != Engine && !f.IsDefined(typeof(SerializeField))) continue;
                    var v = CopyValue(f.GetValue(src), f.FieldType, map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Any non-generic struct counts, even one without [Serializable], which Unity's
            // serializer would not copy.
            if (t.IsValueType) return !t.IsGenericType;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType()) && !t.GetElementType().IsArray;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]) && !typeof(IList).IsAssignableFrom(t.GetGenericArguments()[0]);
            // UnityEvent fields are left out, so a clone keeps the listeners its own constructor
            // set up instead of the original's persistent ones, which Unity would copy.
            return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && !typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (!Serializable(declared) || depth > 7) return Skip;
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var et = t.GetElementType();
                var n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
                return n;
            }
            if (v is IList l)
            {
                var et = t.GetGenericArguments()[0];
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in l) n.Add(CopyValue(x, et, map, depth + 1));
                return n;
            }
            if (!Serializable(t)) return Skip;
            var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
