// Stand-in for Unity's player loop, scenes, time, application, preferences and log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The frame loop that sends the scripts their messages, as the Unity player does.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int pendingScene = -1;
        static bool loading;

        static List<Behaviour> Live() => objects.Where(o => o.inScene && o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Behaviour>()).Where(b => b.awoken && b.enabled).ToList();

        /// <summary>One frame: Start on new scripts, physics, Update, due Invokes, then destruction and
        /// a requested scene load.</summary>
        public static void Frame()
        {
            foreach (Behaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it on its own fixed
            // step, zero or more times a frame.
            Live().ForEach(b => Send(b, "FixedUpdate"));
            Live().ForEach(b => Send(b, "Update"));
            // Time advances by a fixed 1/60 s each frame whatever real time passed, whereas Unity
            // measures the real frame time.
            Time.time += Time.deltaTime;
            foreach (var call in invokes.Where(c => c.time <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (call.target != null)
                {
                    Send(call.target, call.method);
                }
            }
            foreach (GameObject o in doomed.ToList())
            {
                Kill(o);
            }
            doomed.Clear();
            if (pendingScene >= 0)
            {
                Load(pendingScene);
            }
            Time.frameCount++;
        }

        /// <summary>Ends play without messages, as a new run of the player would start.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.Where(o => o.inScene).ToList())
            {
                o.destroyed = true;
                objects.Remove(o);
            }
            doomed.Clear();
            invokes.Clear();
            pendingScene = -1;
            Application.quitRequested = false;
        }

        internal static void Send(Behaviour b, string message, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(b, m.GetParameters().Length == args.Length ? args : null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"{e.InnerException.GetType().Name} in {b.GetType().Name}.{message}: {e.InnerException.Message}");
            }
        }

        /// <summary>Awake and OnEnable, once, on scripts of an object that is active in the scene.</summary>
        internal static void Wake(GameObject o)
        {
            if (loading || !o.inScene || !o.activeInHierarchy)
            {
                return;
            }
            foreach (Behaviour b in o.components.OfType<Behaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Send(b, "Awake");
                Send(b, "OnEnable");
            }
            o.transform.children.ToList().ForEach(c => Wake(c.gameObject));
        }

        static void Kill(GameObject o)
        {
            o.transform.children.ToList().ForEach(c => Kill(c.gameObject));
            o.components.OfType<Behaviour>().Where(b => b.awoken).ToList().ForEach(b => Send(b, "OnDestroy"));
            o.destroyed = true;
            objects.Remove(o);
            o.transform.SetParent(null);
        }

        static void Load(int index)
        {
            pendingScene = -1;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && o.inScene && !o.kept).ToList())
            {
                Kill(o);
            }
            SceneManager.active = index;
            Console.WriteLine($"[scene {index} {SceneManager.names[index]}]");
            int first = objects.Count;
            loading = true;
            SceneManager.builders[index]();
            loading = false;
            List<GameObject> added = objects.Skip(first).ToList();
            added.Where(o => o.transform.parent == null).ToList().ForEach(Wake);
            Live().ForEach(b => Send(b, "OnLevelWasLoaded", index));
            SceneManager.sceneLoaded?.Invoke(SceneManager.GetActiveScene());
        }
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public int buildIndex;
            public string name;
        }

        public static class SceneManager
        {
            internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
            internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
            internal static int active = -1;

            /// <summary>Called once a scene is built and its objects are awake.</summary>
            public static Action<Scene> sceneLoaded;

            /// <summary>The player's build list: the builder makes the scene's objects as the editor saved them.</summary>
            public static void Register(int buildIndex, string name, Action build)
            {
                builders[buildIndex] = build;
                names[buildIndex] = name;
            }

            public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

            public static void LoadScene(string sceneName) => LoadScene(names.First(n => n.Value == sceneName).Key);

            public static Scene GetActiveScene() =>
                new Scene { buildIndex = active, name = names.GetValueOrDefault(active) };
        }
    }

    public static class Time
    {
        public static float deltaTime = 1f / 60;
        public static float time;
        public static int frameCount;
    }

    public static class Application
    {
        /// <summary>Kept for the host to pace its frames by.</summary>
        public static int targetFrameRate = -1;
        public static bool quitRequested;

        /// <summary>
        /// Only sets a flag that the host's loops check, whereas Unity ends the player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    /// <summary>Kept in a plain file in the working folder; values are written as they are set.</summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> all = Read();
            all[key] = value;
            System.IO.File.WriteAllLines(File, all.Select(p => p.Key + "=" + p.Value));
        }

        public static void Save()
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// The maximum is never returned here, while Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }
}
