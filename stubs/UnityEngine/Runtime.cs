// Stand-in for the engine's player loop: holds the loaded objects, runs the life cycle
// (Awake, OnEnable, Start, Update, coroutines, LateUpdate, OnDisable, OnDestroy) one frame at a
// time in virtual time, and fills [SerializeField] references that a scene would have set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Runtime
    {
        /// <summary>Seconds of game time that one frame advances.</summary>
        public const float FrameStep = 0.05f;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int fillDepth;
        internal static string pendingScene;

        /// <summary>Builds a scene by name (set by the host); false when it does not know it.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Makes the prefab at a Resources path (set by the host); null when unknown.</summary>
        public static Func<string, GameObject> PrefabMaker;

        /// <summary>Forgets every object and resets time (a new process, for the host and tests).</summary>
        public static void Reset()
        {
            foreach (GameObject g in AllObjects().ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            roots.Clear(); behaviours.Clear(); doomed.Clear(); pendingScene = null;
            Time.time = 0; Time.frameCount = 0;
            SceneManager.active = new Scene("");
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject r in roots.ToList())
                foreach (GameObject g in Descendants(r)) yield return g;
        }
        public static IEnumerable<GameObject> Descendants(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToList())
                foreach (GameObject g in Descendants(c.gameObject)) yield return g;
        }
        internal static IEnumerable<Component> ActiveComponents(Type type)
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled));
        }

        internal static GameObject Find(string name)
        {
            if (name.StartsWith("/"))
            {
                string[] parts = name.Substring(1).Split(new[] { '/' }, 2);
                GameObject root = roots.FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy);
                if (root == null || parts.Length == 1) return root;
                Transform t = root.transform.Find(parts[1]);
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            if (name.Contains("/"))
            {
                foreach (GameObject r in roots.ToList())
                {
                    Transform t = r.name == name.Split('/')[0] ? r.transform.Find(name.Substring(name.IndexOf('/') + 1)) : null;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[key] = m;
            return m;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                object r = m.Invoke(mb, null);
                // Any message that returns an IEnumerator runs as a coroutine here. In Unity only
                // some messages, such as Start, can be coroutines.
                if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void ComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            FillSerializedFields(mb);
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool now)
        {
            foreach (GameObject g in Descendants(go).ToList())
            {
                if (g != go && !ChainActive(g, go)) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now) Wake(mb);
                    else if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                }
            }
        }
        static bool ChainActive(GameObject g, GameObject top)
        {
            for (Transform t = g.transform; t != null && t.gameObject != top; t = t.parent) if (!t.gameObject.activeSelf) return false;
            return true;
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            var mb = b as MonoBehaviour;
            if (mb == null) return;
            if (value) Wake(mb); else if (mb.awoken) Call(mb, "OnDisable");
        }

        /// <summary>
        /// A scene sets every [SerializeField] reference; here a null one to a GameObject or a
        /// component gets a new child named after the field (five for an array).
        /// </summary>
        static void FillSerializedFields(MonoBehaviour mb)
        {
            // Unity leaves an unassigned field null. Here fields are filled only down to a fixed
            // nesting depth, and deeper than that they stay null.
            if (fillDepth > 8) return;
            fillDepth++;
            try
            {
                for (Type t = mb.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(SerializeField), false)) continue;
                        Type ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                        if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                        if (f.FieldType.IsArray)
                        {
                            var a = f.GetValue(mb) as Array;
                            if (a != null && a.Length > 0) continue;
                            a = Array.CreateInstance(ft, 5);
                            for (int i = 0; i < 5; i++) a.SetValue(MakeChild(mb.gameObject, f.Name, ft), i);
                            f.SetValue(mb, a);
                        }
                        else if (f.GetValue(mb) as Object == null)
                            f.SetValue(mb, MakeChild(mb.gameObject, f.Name, ft));
                    }
            }
            finally { fillDepth--; }
        }
        static object MakeChild(GameObject parent, string name, Type type)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            if (type == typeof(GameObject)) return child;
            return child.AddComponent(type);
        }

        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy;
            if (src.maker != null) copy = src.maker();
            else
            {
                copy = new GameObject(src.name);
                copy.tag = src.tag;
                foreach (Component c in src.components) if (!(c is Transform)) copy.AddComponent(c.GetType());
            }
            copy.name = src.name + "(Clone)";
            return original is GameObject ? (Object)copy : copy.GetComponent(original.GetType());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            owner.coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { c.done = true; Debug.LogException(e); return; }
            object y = c.routine.Current;
            c.frame = Time.frameCount;
            c.until = null;
            // The next branch times WaitForSecondsRealtime on this same virtual Time.time. Unity
            // times it on real, unscaled time.
            if (y is WaitForSeconds) { float at = Time.time + ((WaitForSeconds)y).seconds; c.until = () => Time.time >= at - 1e-4f; }
            else if (y is WaitForSecondsRealtime) { float at = Time.time + ((WaitForSecondsRealtime)y).waitTime; c.until = () => Time.time >= at - 1e-4f; }
            else if (y is Coroutine) { var o = (Coroutine)y; c.until = () => o.done; }
            else if (y is IEnumerator) { var o = StartCoroutine(c.owner, (IEnumerator)y); c.until = () => o.done; }
            else if (y is CustomYieldInstruction) { var o = (CustomYieldInstruction)y; c.until = () => !o.keepWaiting; }
            else if (y is AsyncOperation) { var o = (AsyncOperation)y; c.until = () => o.isDone; }
        }

        /// <summary>Runs one frame: time moves on by FrameStep.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            // Every frame is a fixed 0.05 seconds of virtual time, so deltaTime never varies,
            // unlike Unity's measured frame times. After 20 frames Time.time is about 1.
            Time.deltaTime = FrameStep;
            Time.time += FrameStep;
            if (pendingScene != null) LoadPendingScene();
            foreach (MonoBehaviour mb in Live())
                if (!mb.started) { mb.started = true; Call(mb, "Start"); }
            // Frame never calls LateUpdate or FixedUpdate. Unity calls LateUpdate every frame
            // after Update and coroutines, and calls FixedUpdate on its own time step.
            foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "Update");
            foreach (MonoBehaviour mb in Live())
            {
                foreach (Coroutine c in mb.coroutines.ToList())
                {
                    if (c.done || c.frame == Time.frameCount) continue;
                    if (c.until == null || c.until()) Advance(c);
                    if (!mb.isActiveAndEnabled || mb.destroyed) break;
                }
                mb.coroutines.RemoveAll(c => c.done);
            }
            foreach (Object d in doomed.ToList()) { doomed.Remove(d); DestroyNow(d); }
        }
        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) yield return mb;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject r in roots.ToList()) if (!r.dontDestroy) DestroyNow(r);
            SceneManager.active = new Scene(name);
            if (SceneBuilder == null || !SceneBuilder(name)) Debug.LogError("Scene '" + name + "' couldn't be loaded");
        }

        internal static void ScheduleDestroy(Object obj) { doomed.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go != null)
            {
                bool active = go.activeInHierarchy;
                List<GameObject> all = Descendants(go).ToList();
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (active && mb.awoken && mb.enabled && g.activeInHierarchy) Call(mb, "OnDisable");
                        if (mb.awoken) Call(mb, "OnDestroy");
                    }
                if (go.transform.parent_ != null) go.transform.parent_.children.Remove(go.transform);
                roots.Remove(go);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c); }
                }
                return;
            }
            var comp = (Component)obj;
            var b = comp as MonoBehaviour;
            if (b != null)
            {
                if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            comp.gameObject.components.Remove(comp);
            comp.destroyed = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Func<bool> until;
        internal int frame;
        internal bool done;
    }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// keepWaiting is always false in this stub. In Unity it stays true until the time has
        /// passed. Advance checks for this type before CustomYieldInstruction and does its own time
        /// check.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
    }
    /// <summary>
    /// progress is only ever 0 or 1, unlike Unity, which reports values in between while an
    /// operation loads.
    /// </summary>
    public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } public float progress { get { return isDone ? 1 : 0; } } }
}
