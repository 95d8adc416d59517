// Stand-in for the Unity engine: its host side. The host program and the tests drive the frame
// loop, register scenes, set the input and read what the engine printed through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;

        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseHeld, mouseDown, mouseUp;
        internal static Vector3 mousePosition;
        internal static Touch[] frameTouches = new Touch[0];
        internal static int heldTouches;

        public static bool Building { get; private set; }
        public static int Frame { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static string LoadedScene { get; private set; }
        public static readonly List<string> Output = new List<string>();

        /// <summary>Starts from a fresh engine state with DATA as the persistent data folder.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject go in Roots().ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            scenes.Clear();
            keys.Clear();
            Output.Clear();
            pendingScene = null;
            mouseHeld = mouseDown = mouseUp = false;
            frameTouches = new Touch[0];
            heldTouches = 0;
            Frame = 0;
            QuitRequested = false;
            LoadedScene = null;
            Time.time = 0;
            Screen.width = 1280;
            Screen.height = 720;
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Unload();
        }

        public static void Print(string line)
        {
            Output.Add(line);
            Console.WriteLine(line);
        }

        public static void RegisterScene(string name, Action builder)
        {
            scenes[name] = builder;
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>Destroys every object not kept, builds the scene NAME and awakes what it made.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject go in Roots().Where(g => !g.kept).ToList()) DestroyNow(go);
            int first = objects.Count;
            Building = true;
            try { scenes[name](); }
            finally { Building = false; }
            LoadedScene = name;
            Print("scene: " + name);
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                if (go.activeInHierarchy && !go.IsPrefab) AwakenObject(go);
            }
        }

        /// <summary>Marks an object that a scene builder made as a prefab: no part of the scene.</summary>
        public static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
        }

        public static IEnumerable<GameObject> Roots()
        {
            return Live().Where(g => g.transform.parent == null);
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(g => !g.destroyed && !g.IsPrefab);
        }

        /// <summary>The object at PATH: names from a root object joined by '/'; NAME[N] is the N-th of that name.</summary>
        public static GameObject Find(string path)
        {
            IEnumerable<Transform> level = Roots().Select(g => g.transform);
            Transform t = null;
            foreach (string segment in path.Split('/'))
            {
                string name = segment;
                int n = 0, open = segment.LastIndexOf('[');
                if (open > 0 && segment.EndsWith("]") && int.TryParse(segment.Substring(open + 1, segment.Length - open - 2), out n))
                {
                    name = segment.Substring(0, open);
                }
                t = level.Where(c => c.name == name).Skip(n).FirstOrDefault();
                if (t == null) return null;
                level = t.children;
            }
            return t.gameObject;
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key); else keys.Remove(key);
        }

        public static void SetMouse(bool held, Vector3 position)
        {
            mouseDown = held && !mouseHeld;
            mouseUp = !held && mouseHeld;
            mouseHeld = held;
            mousePosition = position;
        }

        /// <summary>Touches for the next frame only.</summary>
        public static void SetTouches(Touch[] touches)
        {
            frameTouches = touches;
        }

        /// <summary>A finger that stays down (a pointer held on the UI) until it is lifted.</summary>
        public static void HoldTouch(bool down)
        {
            heldTouches = Math.Max(0, heldTouches + (down ? 1 : -1));
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, end of frame, destroy, scene load.</summary>
        public static void RunFrame()
        {
            Frame++;
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours().Where(m => !m.started).ToList())
                {
                    if (!Runs(mb)) continue;
                    mb.started = true;
                    any = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Behaviours().ToList()) if (mb.started && Runs(mb)) Call(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in Behaviours().ToList()) if (mb.started && Runs(mb)) Call(mb, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.wait is WaitForEndOfFrame) continue;
                if (c.wait is WaitForSeconds ? Time.time >= c.until : c.frame < Frame) Step(c);
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                // A WaitForEndOfFrame resumes after the other coroutines of the frame and before
                // deferred destroys. There is no rendering here, unlike Unity, which resumes it
                // after the frame is drawn.
                if (!c.done && c.wait is WaitForEndOfFrame) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            if (pendingScene != null) LoadScene(pendingScene);
            Time.time += Time.deltaTime;
            mouseDown = mouseUp = false;
            frameTouches = new Touch[0];
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Live().SelectMany(g => g.components.OfType<MonoBehaviour>());
        }

        static bool Runs(MonoBehaviour mb)
        {
            return mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a life-cycle method by reflection, whatever its access; errors are printed.</summary>
        internal static void Call(MonoBehaviour mb, string method)
        {
            MethodInfo m = FindMethod(mb.GetType(), method);
            if (m == null || m.GetParameters().Length != 0) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Print("exception: " + e.InnerException); }
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        static void AwakenObject(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Awaken(mb);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToList())
            {
                foreach (GameObject g in Tree(c.gameObject)) yield return g;
            }
        }

        internal static List<(GameObject, bool)> ActiveStates(GameObject go)
        {
            return Tree(go).Select(g => (g, g.activeInHierarchy)).ToList();
        }

        /// <summary>Calls Awake/OnEnable or OnDisable where the activity really changed.</summary>
        internal static void Activation(List<(GameObject, bool)> before)
        {
            if (Building) return;
            foreach (var (go, was) in before)
            {
                if (go.IsPrefab || go.destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now && !was)
                {
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (!mb.awoken) Awaken(mb);
                        else if (mb.enabled && go.activeInHierarchy) Call(mb, "OnEnable");
                    }
                }
                else if (!now && was)
                {
                    Disable(go);
                }
            }
        }

        static void Disable(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
            }
        }

        internal static void DestroyLater(Object o)
        {
            if (o != null && !toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o == null) return;
            GameObject go = o as GameObject;
            if (go == null)
            {
                if (!(o is Component c)) { o.destroyed = true; return; }
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            var tree = Tree(go).ToList();
            foreach (GameObject g in tree)
            {
                if (g.activeInHierarchy && !g.IsPrefab) Disable(g);
            }
            go.transform.parent?.children.Remove(go.transform);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // An inactive owner gives null here without any message, while Unity also logs an
            // error that the coroutine could not be started.
            if (!owner.gameObject.activeInHierarchy) return null;
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines) if (c.routine == routine) c.done = true;
        }

        static void Step(Coroutine c)
        {
            if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
            {
                c.done = true;
                return;
            }
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Print("exception: " + e); more = false; }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.frame = Frame;
            if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
        }

        /// <summary>Copies a tree; fields that point inside it point at the copies.</summary>
        internal static GameObject Copy(GameObject source, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            GameObject copy = CopyObject(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            foreach (Object o in map.Values) if (o is GameObject g) objects.Add(g);
            if (!Building && copy.activeInHierarchy)
            {
                foreach (GameObject g in Tree(copy).ToList()) if (g.activeInHierarchy) AwakenObject(g);
            }
            return copy;
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
        {
            Transform st = source.transform;
            var t = (Transform)Activator.CreateInstance(st.GetType(), true);
            t.localPosition = st.localPosition;
            t.localScale = st.localScale;
            t.angle = st.angle;
            if (st is RectTransform sr)
            {
                var r = (RectTransform)t;
                r.sizeDelta = sr.sizeDelta;
                r.pivot = sr.pivot;
            }
            var go = new GameObject(source.name, t)
            {
                activeSelfValue = source.activeSelfValue, layer = source.layer, tag = source.tag
            };
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CopyObject(child.gameObject, map);
                cc.transform.parentValue = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), false);
                    // A serialized field's value is set as it is, with only Object references,
                    // UnityEvents and Object arrays remapped. Unity's Instantiate clones through
                    // serialization, so there a serializable class or List field gets its own
                    // copy, while here the copy shares the source's object.
                    if (serialized) f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Events.UnityEvent e) return e.Copy(x => (Object)MapValue(x, map));
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(MapValue(n.GetValue(i), map), i);
                return n;
            }
            return value;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }
    }
}
