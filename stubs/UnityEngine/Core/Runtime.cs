// Stand-in for Unity's Time, Application, Screen, Debug, PlayerPrefs, Resources and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, OSXEditor, Android, IPhonePlayer, WindowsPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public class UnityException : SystemException
    {
        public UnityException(string message) : base(message) { }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static bool inFixed;
        internal static float levelLoadTime;
        /// <summary>
        /// This is a fixed step of fixedDeltaTime scaled by timeScale, not the measured frame time
        /// that Unity reports.
        /// </summary>
        public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
        public static float unscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float fixedTime { get { return time; } }
        /// <summary>
        /// Unlike Unity's wall-clock value, this only advances by fixedDeltaTime each time
        /// Time.Advance runs.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += fixedDeltaTime;
        }
    }

    public static class Application
    {
        static string persistentData = Path.GetFullPath("data");
        public static string persistentDataPath
        {
            get { EngineHost.MainThreadOnly("get_persistentDataPath"); return persistentData; }
            internal set { persistentData = value; }
        }
        public static string temporaryCachePath { get; internal set; } = Path.GetFullPath("data/cache");
        public static string dataPath { get; internal set; } = Path.GetFullPath("data/app");
        public static string streamingAssetsPath { get; internal set; } = Path.GetFullPath("data/app/StreamingAssets");
        /// <summary>
        /// This stub always reports Android, a mobile non-editor player, whereas Unity reports the
        /// platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version = "1.0";
        public static string productName = "App";
        public static string bundleIdentifier = "com.app";
        public static string identifier { get { return bundleIdentifier; } }
        public static int targetFrameRate = 30;
        public static bool runInBackground;
        public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get { return EngineHost.SceneNames.TryGetValue(loadedLevel, out string n) ? n : loadedLevel.ToString(); } }

        public static void LoadLevel(int index) { EngineHost.RequestLoad(index); }
        public static void LoadLevel(string name) { EngineHost.RequestLoad(SceneIndex(name)); }
        public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
        public static AsyncOperation LoadLevelAsync(string name) { return LoadLevelAsync(SceneIndex(name)); }
        internal static int SceneIndex(string name)
        {
            foreach (var pair in EngineHost.SceneNames) if (pair.Value == name) return pair.Key;
            return int.TryParse(name, out int i) ? i : -1;
        }

        /// <summary>
        /// Unlike Unity, this does not end the process; it only sets EngineHost.Quitted and logs.
        /// </summary>
        public static void Quit()
        {
            EngineHost.Quitted = true;
            EngineHost.Log("[Application] Quit");
        }

        /// <summary>
        /// The URL is recorded and logged rather than opened, as Unity would.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            EngineHost.Log("[Application] OpenURL " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain writable fields with fixed portrait defaults, while Unity's Screen
        /// values come from the device.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 480;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static int sleepTimeout;
        public static bool fullScreen = true;
        public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild = true;
        static void Write(string level, object message) { EngineHost.Log("[" + level + "] " + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) { Write("Log", message); }
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogError(object message, Object context) { Write("Error", message); }
        public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
        public static void LogException(Exception e) { EngineHost.LogException(e); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void Break() { }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        /// <summary>
        /// Every set writes the whole file straight away, while Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, string value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return EngineHost.Resources.TryGetValue(path, out Object o) ? o : null; }
        public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            string prefix = path.TrimEnd('/') + "/";
            return EngineHost.Resources.Where(p => (p.Key == path || p.Key.StartsWith(prefix)) && type.IsInstanceOfType(p.Value))
                .OrderBy(p => p.Key).Select(p => p.Value).ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        /// <summary>
        /// This reports completion at once and frees nothing, and UnloadAsset below has an empty
        /// body, while Unity's versions release memory.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
        public static void UnloadAsset(Object asset) { }
    }

    public static partial class EngineHost
    {
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get { return EngineHost.SceneNames.TryGetValue(buildIndex, out string n) ? n : buildIndex.ToString(); } }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Application.loadedLevel }; }
        public static void LoadScene(int index) { Application.LoadLevel(index); }
        public static void LoadScene(string name) { Application.LoadLevel(name); }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(Application.SceneIndex(name)); }
        public static AsyncOperation LoadSceneAsync(int index)
        {
            EngineHost.RequestLoad(index);
            return EngineHost.pendingLoad = new AsyncOperation();
        }
    }
}
