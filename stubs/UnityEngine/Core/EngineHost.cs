// Stand-in for Unity's player loop: the host (the start or a test) builds scenes and advances frames here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public const string ExceptionMarker = "[Exception]";
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static readonly Dictionary<int, string> SceneNames = new Dictionary<int, string>();
        public static int ExceptionCount;
        public static bool Quitted;
        public static readonly List<string> OpenedUrls = new List<string>();

        internal static int assetDepth;
        internal static int deferDepth;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Queue<Action> mainThreadQueue = new Queue<Action>();
        static int pendingLevel = -1;
        internal static AsyncOperation pendingLoad;
        static int backgroundCount;
        static Task backgroundChain = Task.CompletedTask;
        static Thread mainThread;

        public static void Log(string line)
        {
            lock (objects) Console.WriteLine(line);
        }

        internal static void LogException(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            ExceptionCount++;
            Log(ExceptionMarker + " " + e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Sets the device folders, then loads scene 0.</summary>
        public static void Boot(string dataDir)
        {
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            mainThread = Thread.CurrentThread;
            Application.persistentDataPath = Path.GetFullPath(dataDir);
            Application.temporaryCachePath = Path.Combine(Application.persistentDataPath, "cache");
            Application.dataPath = Path.Combine(Application.persistentDataPath, "app");
            Application.streamingAssetsPath = Path.Combine(Application.dataPath, "StreamingAssets");
            Directory.CreateDirectory(Application.temporaryCachePath);
            PlayerPrefs.Load();
            ApplyLoad(0);
        }

        public static IDisposable BuildAssets() { assetDepth++; return new Scope(() => assetDepth--); }

        sealed class Scope : IDisposable
        {
            Action end;
            public Scope(Action end) { this.end = end; }
            public void Dispose() { end?.Invoke(); end = null; }
        }

        public static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        public static void RegisterResource(string path, Object asset) { Resources[path] = asset; }

        /// <summary>Runs work off the main thread, one piece after another in the order asked (so requests reach
        /// a server in the order made); frames wait for it, so I/O takes no game time.</summary>
        public static void Background(Action work)
        {
            Interlocked.Increment(ref backgroundCount);
            backgroundChain = backgroundChain.ContinueWith(_ =>
            {
                try { work(); }
                catch (Exception e) { Post(() => LogException(e)); }
                finally { Interlocked.Decrement(ref backgroundCount); }
            }, TaskScheduler.Default);
        }

        /// <summary>Runs an action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) { lock (mainThreadQueue) mainThreadQueue.Enqueue(action); }

        /// <summary>As in Unity, an engine call made from another thread than the main one throws.</summary>
        internal static void MainThreadOnly(string name)
        {
            if (mainThread != null && Thread.CurrentThread != mainThread)
                throw new UnityException(name + " can only be called from the main thread.");
        }

        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
        internal static List<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static void Sync(GameObject root)
        {
            if (deferDepth > 0 || root.isAsset || root.destroyed) return;
            foreach (GameObject go in root.SelfAndDescendants(true).ToList())
            {
                bool act = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray())
                {
                    if (c.destroyed) continue;
                    Behaviour b = c as Behaviour;
                    if (act)
                    {
                        if (!c.awoken) { c.awoken = true; Messages.Call(c, "Awake"); }
                        if (b != null && b.enabledFlag && !c.enableSent && go.activeInHierarchy) { c.enableSent = true; Messages.Call(c, "OnEnable"); }
                        else if (b != null && !b.enabledFlag && c.enableSent) { c.enableSent = false; Messages.Call(c, "OnDisable"); }
                    }
                    else
                    {
                        if (c.enableSent) { c.enableSent = false; Messages.Call(c, "OnDisable"); }
                        if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                    }
                }
            }
        }

        internal static void SyncAll()
        {
            foreach (GameObject go in SceneObjects()) if (go.transform.parent == null) Sync(go);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.SelfAndDescendants(true).Reverse().ToList())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                }
                if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
                go.transform.parentRef = null;
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.enableSent) { c.enableSent = false; Messages.Call(c, "OnDisable"); }
            if (c.awoken) Messages.Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); }
            c.destroyed = true;
        }

        internal static void RequestLoad(int level) { pendingLevel = level; }

        static void ApplyLoad(int level)
        {
            if (!Scenes.ContainsKey(level)) { Debug.LogError("Scene " + level + " couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (GameObject go in SceneObjects())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Application.loadedLevel = level;
            Time.levelLoadTime = Time.time;
            deferDepth++;
            try { Scenes[level](); }
            finally { deferDepth--; }
            Log("[Scene] loaded " + level);
            SyncAll();
            if (pendingLoad != null) { pendingLoad.done = true; pendingLoad = null; }
        }

        static List<Behaviour> Live()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Behaviour b && b.enabledFlag && !b.destroyed) list.Add(b);
            return list;
        }

        static void Each(string message)
        {
            foreach (Behaviour b in Live())
                if (b.started && b.isActiveAndEnabled) Messages.Call(b, message);
        }

        /// <summary>One frame of the player loop (0.02 s of game time).</summary>
        public static void Frame()
        {
            WaitForBackground();
            lock (mainThreadQueue) while (mainThreadQueue.Count > 0) SafeRun(mainThreadQueue.Dequeue());
            Time.Advance();
            foreach (Behaviour b in Live())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Messages.Call(b, "Start"); }
            Time.inFixed = true;
            // In this stub each frame is a fixed 0.02 s of game time with exactly one FixedUpdate
            // pass, whereas Unity advances by real elapsed time and may run zero or several
            // FixedUpdate steps in a frame.
            Each("FixedUpdate");
            Time.inFixed = false;
            Coroutines.Tick(Coroutines.Phase.Fixed);
            DeliverTap();
            Each("Update");
            Invokes.Tick();
            Coroutines.Tick(Coroutines.Phase.Update);
            Each("LateUpdate");
            // Unity calls OnGUI several times per frame, once per GUI event; this stub calls it
            // once per frame.
            Each("OnGUI");
            Coroutines.Tick(Coroutines.Phase.EndOfFrame);
            foreach (var pair in destroyQueue.ToList())
                if (pair.Value <= Time.time) { destroyQueue.Remove(pair); if (pair.Key) DestroyNow(pair.Key); }
            if (pendingLevel >= 0) { int level = pendingLevel; pendingLevel = -1; ApplyLoad(level); }
            Input.EndFrame();
        }

        public static void Frames(int n) { for (int i = 0; i < n && !Quitted; i++) Frame(); }
        public static void Seconds(float s) { Frames(Mathf.CeilToInt(s / Time.fixedDeltaTime - 0.001f)); }

        static void SafeRun(Action a)
        {
            try { a(); } catch (Exception e) { LogException(e); }
        }

        static void WaitForBackground()
        {
            DateTime limit = DateTime.UtcNow.AddSeconds(30);
            while (Volatile.Read(ref backgroundCount) > 0 && DateTime.UtcNow < limit) Thread.Sleep(1);
        }
    }
}
