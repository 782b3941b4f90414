// Stand-in for the Unity engine: the frame loop that the host calls, scenes, time, keys and the log.
// Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's part that the host drives: the build list, scene loads and one frame at a time.
    /// </summary>
    public static class Engine
    {
        // Each scene's name and what builds its objects, as a scene file would hold them.
        public static readonly List<(string name, Action build)> BuildList = new List<(string, Action)>();
        public static bool Running = true;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static int frameCount, activeScene, nextScene = -1;
        private static bool building;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Marks an object built for a scene as a prefab: it stays outside the scene, and its copies are in it.
        /// </summary>
        public static GameObject Prefab(GameObject o)
        {
            o.prefab = true;
            return o;
        }

        // The old scene's objects go, the new one is built, then its active objects wake.
        public static void Load(int index)
        {
            objects.ToList().ForEach(Kill);
            coroutines.Clear();
            destroyQueue.Clear();
            activeScene = index;
            nextScene = -1;
            building = true;
            BuildList[index].build();
            building = false;
            objects.ToList().ForEach(Wake);
        }

        public static void Frame()
        {
            frameCount++;
            Each("Start");
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.Ready)
                    c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                if (d.obj is GameObject o)
                    Kill(o);
            }
            Input.down.Clear();
            if (nextScene >= 0)
                Load(nextScene);
        }

        internal static bool Live(GameObject o)
        {
            Transform root = o.transform;
            while (root.parent != null)
                root = root.parent;
            return !o.destroyed && o.activeInHierarchy && !root.gameObject.prefab;
        }

        // The components of a kind on the scene's active objects, in the order they were made.
        internal static List<T> Components<T>() => objects.Where(Live).SelectMany(o => o.components.OfType<T>()).ToList();

        // Awake for each behaviour of an active object, once, and not while a scene is being built.
        internal static void Wake(GameObject o)
        {
            if (building || !Live(o))
                return;
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            foreach (Transform child in o.transform)
                Wake(child.gameObject);
        }

        // An object made inactive or destroyed stops its coroutines.
        internal static void StopCoroutines()
        {
            coroutines.ForEach(c => c.done |= !Live(c.owner.gameObject));
        }

        private static void Kill(GameObject o)
        {
            foreach (Transform child in o.transform)
                Kill(child.gameObject);
            o.transform.SetParent(null);
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            objects.Remove(o);
            StopCoroutines();
        }

        // To enabled behaviours of active objects, in the order they were made: Start once, then
        // the updates.
        private static void Each(string message)
        {
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
                if (b.enabled && !b.destroyed && Live(b.gameObject) && b.started != (message == "Start"))
                {
                    b.started = true;
                    Send(b, message);
                }
        }

        // Messages are found by name, as the engine does; the scripts' methods are private.
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
                methods[(type, message)] = m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(b, args);
        }
    }

    public static class Time
    {
        public static readonly float deltaTime = 0.02f;
        public static float time => Engine.frameCount * deltaTime;
    }

    public enum KeyCode { Space, A, D, E, S, W }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// The host's keyboard: a key goes down or up. GetKeyDown holds for the next frame.
        /// </summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed)
                held.Remove(key);
            else if (held.Add(key))
                down.Add(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static void Quit() => Engine.Running = false;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene, name = Engine.BuildList[Engine.activeScene].name };

        // Takes effect at the end of the frame.
        public static void LoadScene(int buildIndex) => Engine.nextScene = buildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Engine.BuildList.FindIndex(s => s.name == sceneName));
    }
}
