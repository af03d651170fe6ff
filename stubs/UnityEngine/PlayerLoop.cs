// Stand-in for the Unity engine (not the engine itself): the player loop that runs frames, the
// scene and resource registry the host fills, Time, Debug, Application and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does between the scripts: one call runs a frame. The host registers the scenes
    /// and prefabs that Unity would load from its files.
    /// </summary>
    public static class PlayerLoop
    {
        /// <summary>
        /// Every frame advances the clock by this fixed 0.02 seconds times timeScale, unlike Unity,
        /// where deltaTime follows the real elapsed time.
        /// </summary>
        public const float FrameTime = 0.02f;

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time;
            internal float repeat;
            internal bool cancelled;
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> Invokes = new List<Invocation>();
        static readonly List<GameObject> destroyQueue = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static string pendingScene;
        static float fixedTimeLeft;

        internal static bool Building;
        internal static bool MakingAssets;
        internal static string ActiveScene = "";
        internal static int FrameCount;

        /// <summary>Every exception the scripts threw, in order; printed as they happen too.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>What was logged and not yet taken by the host.</summary>
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Builds a prefab outside every scene, to be handed out by Resources.Load.</summary>
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            GameObject prefab = MakePrefab(build);
            prefabs[path] = prefab;
            return prefab;
        }

        /// <summary>Builds an object that lives outside every scene, as a prefab asset does.</summary>
        public static GameObject MakePrefab(Func<GameObject> build)
        {
            bool was = MakingAssets;
            MakingAssets = true;
            try { return build(); }
            finally { MakingAssets = was; }
        }

        internal static Object LoadResource(string path) => prefabs.TryGetValue(path, out Object o) ? o : null;

        /// <summary>Destroys everything and starts the clock again, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects) MarkDestroyed(go);
            Objects.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
            Log.Clear();
            pendingScene = null;
            ActiveScene = "";
            QuitRequested = false;
            FrameCount = 0;
            fixedTimeLeft = 0;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
        }

        public static void LoadFirstScene(string name)
        {
            ActiveScene = name;
            BuildScene(name);
        }

        internal static void RequestScene(string name) => pendingScene = name;

        static List<GameObject> BuildScene(string name)
        {
            int first = Objects.Count;
            Building = true;
            try { scenes[name](); }
            finally { Building = false; }
            List<GameObject> built = Objects.Skip(first).ToList();
            foreach (GameObject go in built)
                if (go.activeInHierarchy) AwakeObject(go, false);
            return built;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in Objects.ToList())
                if (!go.root.keptOnLoad) MarkDestroyed(go);
            Objects.RemoveAll(g => g.destroyed);
            ActiveScene = name;
            BuildScene(name);
            foreach (GameObject go in Objects.ToList())
                if (go.activeInHierarchy && !go.pendingDestroy)
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                        mb.SendMessageToSelf("OnLevelWasLoaded", 0);
        }

        internal static void AwakeNew(GameObject root)
        {
            foreach (GameObject go in root.Subtree().ToList())
                if (go.activeInHierarchy) AwakeObject(go, true);
        }

        static void AwakeObject(GameObject go, bool enableAwoken)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.awoken) AwakeComponent(mb);
                else if (enableAwoken && mb.enabled) mb.SendMessageToSelf("OnEnable", null);
            }
        }

        internal static void AwakeComponent(Component component)
        {
            if (!(component is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            mb.SendMessageToSelf("Awake", null);
            if (mb.enabled) mb.SendMessageToSelf("OnEnable", null);
        }

        internal static void QueueDestroy(GameObject go)
        {
            go.pendingDestroy = true;
            destroyQueue.Add(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (GameObject g in go.Subtree().ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }

        static IEnumerable<MonoBehaviour> Running() =>
            Objects.ToList().Where(g => g.activeInHierarchy && !g.pendingDestroy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(mb => mb.enabled && mb.awoken && !mb.destroyed);

        /// <summary>Runs one frame: Start, FixedUpdate and physics, Update, coroutines and invokes, end of frame.</summary>
        public static void RunFrame()
        {
            FrameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            foreach (MonoBehaviour mb in Running().ToList())
                if (!mb.started)
                {
                    mb.started = true;
                    mb.SendMessageToSelf("Start", null);
                }

            float frameDelta = Time.deltaTime;
            fixedTimeLeft += frameDelta;
            // At most 100 fixed steps run in one frame, and the time left over carries into the
            // next frame; Unity limits catch-up through Time.maximumDeltaTime instead.
            for (int steps = 0; fixedTimeLeft >= Time.fixedDeltaTime && steps < 100; steps++)
            {
                float step = Time.fixedDeltaTime;
                fixedTimeLeft -= step;
                Time.deltaTime = step;
                foreach (MonoBehaviour mb in Running().Where(m => m.started).ToList()) mb.SendMessageToSelf("FixedUpdate", null);
                Physics2D.Step(step);
            }
            Time.deltaTime = frameDelta;

            foreach (MonoBehaviour mb in Running().Where(m => m.started).ToList()) mb.SendMessageToSelf("Update", null);

            foreach (Invocation invocation in Invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
            {
                if (invocation.cancelled || invocation.owner.destroyed) { Invokes.Remove(invocation); continue; }
                if (invocation.repeat > 0) invocation.time += invocation.repeat;
                else Invokes.Remove(invocation);
                invocation.owner.SendMessageToSelf(invocation.method, null);
            }
            Invokes.RemoveAll(i => i.cancelled || i.owner.destroyed);

            foreach (Coroutine c in Coroutines.Where(c => !c.atEndOfFrame && c.yieldedFrame < FrameCount).ToList())
                if (c.resumeAt <= Time.time) Step(c);
            foreach (Coroutine c in Coroutines.Where(c => c.atEndOfFrame).ToList())
                Step(c);
            Coroutines.RemoveAll(c => c.stopped);

            foreach (GameObject go in destroyQueue.ToList())
            {
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            destroyQueue.Clear();
            Objects.RemoveAll(g => g.destroyed);
            foreach (Coroutine c in Coroutines) if (c.owner.destroyed) c.stopped = true;
            Coroutines.RemoveAll(c => c.stopped);

            if (pendingScene != null) LoadPendingScene();
        }

        /// <summary>Runs a coroutine to its next yield and notes when it resumes.</summary>
        internal static void Step(Coroutine c)
        {
            if (c.stopped) return;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.stopped = true; return; }
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { c.stopped = true; return; }
            c.yieldedFrame = FrameCount;
            c.atEndOfFrame = c.routine.Current is WaitForEndOfFrame;
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Write(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Write(string line)
        {
            Log.Add(line);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = PlayerLoop.FrameTime;

        internal static void Reset()
        {
            time = 0;
            deltaTime = 0;
            timeScale = 1f;
            fixedDeltaTime = PlayerLoop.FrameTime;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages only go into PlayerLoop.Log, and LogError adds nothing but an "Error: " prefix,
        /// rather than reaching Unity's console.
        /// </summary>
        public static void Log(object message) => PlayerLoop.Write(message?.ToString());
        public static void LogError(object message) => PlayerLoop.Write("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// This only sets QuitRequested, and frames keep running until the host stops calling
        /// RunFrame, unlike a Unity build, which closes.
        /// </summary>
        public static void Quit() => PlayerLoop.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1600 by 900, where Unity reports the real window size.
        /// </summary>
        public static int width => 1600;
        public static int height => 900;
    }

    public static class Input
    {
        static bool pressed, downThisFrame;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// No touches ever exist in this stub, so GetTouch throws for every index.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        /// <summary>
        /// Only the left button is known. It goes down only in the frame after the host calls
        /// PressMouse, where Unity reads real devices.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && downThisFrame;

        /// <summary>Host input: the left button goes down at this screen point during the next frame.</summary>
        public static void PressMouse(Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            pressed = true;
        }

        internal static void BeginFrame()
        {
            downThisFrame = pressed;
            pressed = false;
        }

        internal static void Reset()
        {
            pressed = downThisFrame = false;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// This finds only prefabs the host registered with RegisterPrefab and gives null for any
        /// other path, rather than loading assets from Resources folders.
        /// </summary>
        public static Object Load(string path) => PlayerLoop.LoadResource(path);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => PlayerLoop.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = PlayerLoop.ActiveScene };
    }
}
