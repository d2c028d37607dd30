// Stand-in for the Unity player's frame loop, scenes and Time; the host registers a builder for each scene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        internal static List<GameObject> live = new List<GameObject>();
        static readonly Dictionary<GameObject, float> dying = new Dictionary<GameObject, float>();
        public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        public static string scene;
        internal static string sceneToLoad;
        public static bool quitting;
        internal static long ticks, levelTicks;
        internal static int changes;
        static int ids;

        public static IReadOnlyList<GameObject> Objects => live;

        public static void Reset()
        {
            live.Clear();
            changes++;
            dying.Clear();
            ticks = levelTicks = 0;
            Time.timeScale = 1;
            sceneToLoad = null;
            quitting = false;
            Physics2D.Reset();
        }

        internal static void Add(GameObject obj)
        {
            obj.id = ++ids;
            live.Add(obj);
            changes++;
        }

        // takes an object out of the scene to serve as a template for Instantiate
        public static GameObject Prefab(GameObject obj)
        {
            live.Remove(obj);
            changes++;
            return obj;
        }

        internal static void Destroy(GameObject obj, float t)
        {
            if (obj.destroyed || !live.Contains(obj))
            {
                return;
            }
            float due = Time.time + t;
            if (!dying.TryGetValue(obj, out float earlier) || due < earlier)
            {
                dying[obj] = due;
            }
        }

        public static void Open(string name)
        {
            sceneToLoad = name;
            Load();
        }

        public static void Frame()
        {
            StartScripts();
            if (Time.timeScale > 0)
            {
                ticks++;
                Time.deltaTime = Step;
                // One FixedUpdate runs per frame here, whereas the Unity player runs as many fixed
                // steps as elapsed time needs, which may be none or several.
                Each("FixedUpdate");
                Physics2D.Simulate();
            }
            else
            {
                Time.deltaTime = 0;
            }
            StartScripts();
            Each("Update");

            List<GameObject> due;
            while ((due = dying.Where(d => d.Value <= Time.time).Select(d => d.Key).ToList()).Count > 0)
            {
                foreach (GameObject obj in due)
                {
                    dying.Remove(obj);
                    live.Remove(obj);
                    Kill(obj);
                }
            }
            if (sceneToLoad != null)
            {
                Load();
            }
        }

        // OnApplicationQuit of every script
        public static void Quit() => Each("OnApplicationQuit");

        static void Kill(GameObject obj)
        {
            obj.destroyed = true;
            changes++;
            foreach (MonoBehaviour script in obj.Scripts())
            {
                script.Call("OnDestroy");
            }
        }

        static void Load()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            List<GameObject> gone = live.Where(o => !o.kept).ToList();
            live.RemoveAll(o => !o.kept);
            gone.ForEach(Kill);
            live.RemoveAll(o => !o.kept);
            foreach (GameObject obj in dying.Keys.Where(o => !o.kept).ToList())
            {
                dying.Remove(obj);
            }
            Physics2D.Reset();
            levelTicks = ticks;
            scene = name;
            scenes[name]();
        }

        static void StartScripts()
        {
            foreach (GameObject obj in live.ToArray())
            {
                foreach (MonoBehaviour script in obj.Scripts())
                {
                    if (!script.started && !obj.destroyed)
                    {
                        script.started = true;
                        script.Call("Start");
                    }
                }
            }
        }

        static void Each(string method)
        {
            foreach (GameObject obj in live.ToArray())
            {
                foreach (MonoBehaviour script in obj.Scripts())
                {
                    if (script.started && !obj.destroyed)
                    {
                        script.Call(method);
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Frame sets this to exactly Step, or to 0 while timeScale is 0. In Unity it is the
        /// measured length of the last frame and varies.
        /// </summary>
        public static float deltaTime;
        /// <summary>
        /// Derived from whole frames, so it moves in exact 0.02 s steps, one per unpaused frame,
        /// rather than by measured frame durations as in Unity.
        /// </summary>
        public static float time => (float)(Engine.ticks * (double)Engine.Step);
        public static float timeSinceLevelLoad => (float)((Engine.ticks - Engine.levelTicks) * (double)Engine.Step);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // the scene opens at the end of the frame
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
