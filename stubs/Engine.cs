// Stands in for the Unity engine: the frame loop that the host runs, and the scene loading that it drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public class Routine
        {
            internal IEnumerator body;
            internal float resumeAt;
            internal int frame;
            internal bool done;
        }

        internal static List<Object> destroyQueue = new List<Object>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        //Takes an object out of every scene: a prefab, never woken or updated
        public static GameObject Prefab(GameObject go)
        {
            go.scene?.roots.Remove(go);
            go.scene = null;
            return go;
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Hierarchy(c.gameObject)));

        internal static IEnumerable<T> Components<T>(bool activeOnly) where T : Component =>
            (SceneManager.active?.roots.ToList() ?? new List<GameObject>()).SelectMany(Hierarchy)
                .Where(g => !activeOnly || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>().ToList());

        internal static Component Create(Type type, GameObject go)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = go;
            //Unity's serializer leaves serialized lists empty, not null
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            go.components.Add(c);
            return c;
        }

        //A deep copy whose references into the original's hierarchy point into the copy's
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, map);
            foreach (KeyValuePair<object, object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    if (t == typeof(MonoBehaviour)) { continue; }
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every field is copied, private and unserialized ones too, whereas
                        // Unity's Instantiate copies only serialized fields; arrays and generic
                        // lists become new collections, and other objects stay shared.
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            if (parent != null) { copy.transform.SetParent(parent, false); }
            else { copy.scene = SceneManager.active; copy.scene.roots.Add(copy); }
            return copy;
        }

        static GameObject CopyTree(GameObject g, Dictionary<object, object> map)
        {
            GameObject c = Prefab(new GameObject(g.name));
            c.activeSelf = g.activeSelf;
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localRotation = g.transform.localRotation;
            map[g] = c;
            map[g.transform] = c.transform;
            foreach (Component comp in g.components) { map[comp] = Create(comp.GetType(), c); }
            foreach (Transform child in g.transform) { CopyTree(child.gameObject, map).transform.SetParent(c.transform, false); }
            return c;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) { return null; }
            if (map.TryGetValue(v, out object mapped)) { return mapped; }
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { copy.SetValue(Remap(a.GetValue(i), map), i); }
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) { copy.Add(Remap(item, map)); }
                return copy;
            }
            return v;
        }

        //Awake for an active object in a loaded scene, once
        internal static void Wake(GameObject go)
        {
            SceneManagement.Scene scene = go.transform.root.gameObject.scene;
            if (scene == null || scene.loading || scene != SceneManager.active || !go.activeInHierarchy) { return; }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                // Only Awake is called here; Unity also calls OnEnable right after Awake, which
                // this stub never calls.
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            }
            foreach (Transform child in go.transform.children.ToList()) { Wake(child.gameObject); }
        }

        internal static void Call(Component c, string method, params object[] args)
        {
            if (!methods.TryGetValue((c.GetType(), method), out MethodInfo m))
            {
                m = methods[(c.GetType(), method)] = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try { m?.Invoke(c, args); }
            catch (TargetInvocationException e) { Report(c.GetType().Name + "." + method, e.InnerException); }
        }

        static void Report(string where, Exception e) => Console.WriteLine("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message);

        internal static void Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) { r.done = true; return; }
            }
            catch (Exception e) { Report("coroutine", e); r.done = true; return; }
            // Only WaitForSeconds delays; any other yielded value, a nested coroutine included,
            // resumes on the next frame, whereas Unity waits for a nested coroutine to finish.
            r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            r.frame = Time.frameCount;
        }

        static bool Live(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static int Order(MonoBehaviour b) => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;

            //All pending Starts, those of objects made meanwhile too, before any Update
            List<MonoBehaviour> pending;
            while ((pending = Components<MonoBehaviour>(true).Where(b => b.awoken && !b.started && b.enabled).OrderBy(Order).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in pending.Where(b => !b.started && Live(b))) { b.started = true; Call(b, "Start"); }
            }

            // Updates run in scene order, ignoring DefaultExecutionOrder, which Unity applies to
            // Update as well as to Start.
            foreach (MonoBehaviour b in Components<MonoBehaviour>(true).Where(b => b.started).ToList())
            {
                if (Live(b)) { Call(b, "Update"); }
            }

            foreach (MonoBehaviour b in Components<MonoBehaviour>(false).ToList())
            {
                if (!b.gameObject.activeInHierarchy || b.destroyed) { b.routines.Clear(); continue; }
                foreach (Routine r in b.routines.ToList().Where(r => r.frame < Time.frameCount && Time.time >= r.resumeAt)) { Step(r); }
                b.routines.RemoveAll(r => r.done);
            }

            // Physics steps once per frame, after Update and coroutines; Unity runs its fixed-step
            // physics before Update.
            Physics.Step();
            Input.Clear();

            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o is GameObject g) { Kill(g); }
                else if (o is Component c) { Kill(c); c.gameObject.components.Remove(c); }
            }

            Load();
        }

        static void Kill(Component c)
        {
            if (c.destroyed) { return; }
            if (c is MonoBehaviour b && b.awoken) { Call(b, "OnDestroy"); }
            c.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) { return; }
            foreach (GameObject x in Hierarchy(g).ToList())
            {
                x.components.ForEach(Kill);
                x.destroyed = true;
            }
            if (g.transform.parent != null) { g.transform.parent.children.Remove(g.transform); }
            else { g.scene?.roots.Remove(g); }
        }

        //The scene asked for closes and the host builds the new one
        public static void Load()
        {
            if (SceneManager.pending == null) { return; }
            string name = SceneManager.pending;
            SceneManager.pending = null;
            SceneManager.active?.roots.ToList().ForEach(Kill);
            SceneManager.active = new SceneManagement.Scene { name = name, loading = true };
            SceneManager.builder(name);
            SceneManager.active.loading = false;
            SceneManager.active.roots.ToList().ForEach(Wake);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame advances exactly 1/targetFrameRate seconds, 1/60 by default here; Unity
        /// measures deltaTime from real time, and its default targetFrameRate is -1.
        /// </summary>
        public static float deltaTime => 1f / Application.targetFrameRate;
        internal static float time;
        internal static int frameCount;
    }

    public static class Application
    {
        public static int targetFrameRate = 60;
        public static bool quitting;
        /// <summary>
        /// Only sets the flag that ends Program's read loop; Unity's Quit closes the player, and
        /// its Application.quitting is an event, not a field.
        /// </summary>
        public static void Quit() { quitting = true; }
    }

    public enum KeyCode { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space }

    public static class Input
    {
        //Set by the host for the next frame
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public static bool[] mouseDown = new bool[3], mouseUp = new bool[3];
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector2 mouseScrollDelta;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        public static bool GetMouseButtonUp(int button) => mouseUp[button];
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out float v) ? v : 0;

        internal static void Clear()
        {
            keysDown.Clear();
            keysUp.Clear();
            mouseDown = new bool[3];
            mouseUp = new bool[3];
            axes.Clear();
            mouseScrollDelta = new Vector2(0, 0);
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogErrorFormat(string format, params object[] args) => Console.WriteLine("Error: " + string.Format(format, args));
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { } //Nothing is drawn
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        public string name;
        internal bool loading;
        internal List<GameObject> roots = new List<GameObject>();
        public GameObject[] GetRootGameObjects() => roots.ToArray();
    }

    public static class SceneManager
    {
        internal static Scene active;
        internal static string pending;
        //The host builds the named scene's objects
        public static Action<string> builder;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string name) { pending = name; }
    }
}
