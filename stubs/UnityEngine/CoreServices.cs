// Stand-in for Unity's engine services: Time, Application, Debug, Input, Screen, SystemInfo, QualitySettings, PlayerPrefs, Resources, AssetBundle, SceneManager and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Time {
        /// <summary>
        /// timeSinceLevelLoad is zeroed only by Reset here, not on each scene load as in Unity.
        /// </summary>
        public static float time, deltaTime, unscaledTime, unscaledDeltaTime, realtimeSinceStartup, fixedTime, timeSinceLevelLoad;
        public static float fixedDeltaTime = 0.02f, timeScale = 1f, maximumDeltaTime = 0.3333f;
        public static int frameCount;
        internal static bool inFixed;
        // Clocks are summed in double so that whole seconds of frames stay whole.
        internal static double timeD, realD;
        internal static void Advance(float dt) {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt; realD += dt; realtimeSinceStartup = (float)realD;
            // deltaTime is not capped by maximumDeltaTime here, and fixedTime simply equals time.
            // In Unity, deltaTime never exceeds maximumDeltaTime and fixedTime is the time of the
            // last fixed step.
            deltaTime = dt * timeScale; timeD += (double)dt * timeScale; time = (float)timeD; timeSinceLevelLoad += deltaTime; fixedTime = time;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = timeSinceLevelLoad = 0; timeD = realD = 0; timeScale = 1; frameCount = 0; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application {
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Platform values are fixed to a mobile Android player whatever the host runs on. Unity
        /// reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static string identifier { get { return Runtime.Setting("ApplicationIdentifier", "com.example.derby"); } }
        public static string version { get { return Runtime.Setting("ApplicationVersion", "1.0"); } }
        public static string productName { get { return Runtime.Setting("ProductName", "Derby"); } }
        public static string dataPath { get { return Runtime.Setting("DataPath", Directory.GetCurrentDirectory()); } }
        public static string persistentDataPath { get { return Runtime.Setting("PersistentDataPath", dataPath); } }
        public static string streamingAssetsPath { get { return Runtime.Setting("StreamingAssetsPath", Path.Combine(dataPath, "StreamingAssets")); } }
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = -1;
        /// <summary>
        /// Only records and logs the address. Nothing is opened, as it would be in Unity.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static void Quit() { Runtime.QuitRequested = true; PlayerPrefs.Save(); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public static class Debug {
        public static Action<LogType, string> Handler = (t, m) => Console.WriteLine((t == LogType.Log ? "" : "[" + t + "] ") + m);
        public static readonly List<string> History = new List<string>();
        public static bool isDebugBuild { get { return Runtime.Setting("DebugBuild", "true") == "true"; } }
        static void Write(LogType t, object m) {
            var s = m == null ? "Null" : m.ToString();
            History.Add(s);
            if (History.Count > 2000) History.RemoveAt(0);
            Handler(t, s);
        }
        public static void Log(object m) { Write(LogType.Log, m); }
        /// <summary>
        /// The context object is ignored here. Unity uses it to highlight the object in the Editor.
        /// </summary>
        public static void Log(object m, Object context) { Write(LogType.Log, m); }
        public static void LogWarning(object m) { Write(LogType.Warning, m); }
        public static void LogWarning(object m, Object context) { Write(LogType.Warning, m); }
        public static void LogError(object m) { Write(LogType.Error, m); }
        public static void LogError(object m, Object context) { Write(LogType.Error, m); }
        public static void LogException(Exception e) { Write(LogType.Exception, e); }
        public static void LogFormat(string f, params object[] a) { Write(LogType.Log, string.Format(f, a)); }
        /// <summary>
        /// The drawing calls have empty bodies here. Unity draws these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color c = default(Color), float d = 0f) { }
        public static void DrawRay(Vector3 a, Vector3 dir, Color c = default(Color), float d = 0f) { }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;
        public static Vector3 acceleration;
        public static void Press(KeyCode k) { down.Add(k); held.Add(k); up.Add(k); }
        public static void PressButton(string name) { buttonsDown.Add(name); }
        public static void Hold(KeyCode k, bool on) { if (on) { if (held.Add(k)) down.Add(k); } else if (held.Remove(k)) up.Add(k); }
        public static void SetAxis(string name, float v) { axes[name] = v; }
        internal static void EndFrame() {
            down.Clear(); buttonsDown.Clear();
            foreach (var k in up) held.Remove(k);
            up.Clear();
        }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool GetButtonDown(string name) { return buttonsDown.Contains(name) || (name == "Fire1" && down.Contains(KeyCode.Mouse0)); }
        /// <summary>
        /// GetButton is true only in the frame of a press here, like GetButtonDown. In Unity it
        /// stays true while the button is held.
        /// </summary>
        public static bool GetButton(string name) { return GetButtonDown(name); }
        /// <summary>
        /// Axes return exactly the value that was set, with no smoothing or dead zone, unlike
        /// Unity's input manager axes.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        public static bool GetMouseButton(int b) { return held.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonDown(int b) { return down.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return up.Contains(KeyCode.Mouse0 + b); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int i) { return touches[i]; }
    }

    public struct Resolution { public int width, height, refreshRate; }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public static class Screen {
        public static int width { get { return int.Parse(Runtime.Setting("ScreenWidth", "1920")); } }
        public static int height { get { return int.Parse(Runtime.Setting("ScreenHeight", "1080")); } }
        public static float dpi { get { return 320f; } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static int sleepTimeout;
    }
    public static class SystemInfo {
        public static string deviceUniqueIdentifier { get { return Runtime.Setting("DeviceId", Environment.MachineName); } }
        public static string deviceModel { get { return "Stand-in"; } }
    }
    public static class QualitySettings {
        static int level = 2;
        public static string[] names = { "Low", "Medium", "High" };
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Math.Max(0, Math.Min(index, names.Length - 1)); }
    }

    public static class PlayerPrefs {
        static Dictionary<string, object> values;
        static bool dirty;
        static string FilePath { get { return Runtime.Setting("PlayerPrefsFile", "playerprefs.json"); } }
        static Dictionary<string, object> Values {
            get {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath)) {
                        var p = line.Split(new[] { '\t' }, 3);
                        if (p.Length < 3) continue;
                        var v = Uri.UnescapeDataString(p[2]);
                        values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? (object)int.Parse(v) : p[0] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
                    }
                return values;
            }
        }
        public static void Reload() { values = null; dirty = false; }
        static void Set(string k, object v) { Values[k] = v; dirty = true; }
        public static void SetInt(string k, int v) { Set(k, v); }
        public static void SetFloat(string k, float v) { Set(k, v); }
        public static void SetString(string k, string v) { Set(k, v); }
        public static int GetInt(string k, int d = 0) { object v; return Values.TryGetValue(k, out v) && v is int i ? i : d; }
        public static float GetFloat(string k, float d = 0f) { object v; return Values.TryGetValue(k, out v) && v is float f ? f : d; }
        public static string GetString(string k, string d = "") { object v; return Values.TryGetValue(k, out v) && v is string s ? s : d; }
        public static bool HasKey(string k) { return Values.ContainsKey(k); }
        public static void DeleteKey(string k) { if (Values.Remove(k)) dirty = true; }
        public static void DeleteAll() { Values.Clear(); dirty = true; }
        /// <summary>
        /// Called at the end of every frame, so changes reach the file without an explicit Save.
        /// Unity writes PlayerPrefs only on Save or when the application quits.
        /// </summary>
        internal static void SaveIfDirty() { if (dirty) Save(); }
        public static void Save() {
            if (values == null) return;
            dirty = false;
            File.WriteAllLines(FilePath, values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
        }
    }

    public static class Resources {
        public static Object Load(string path) { return Runtime.Resource(path); }
        public static T Load<T>(string path) where T : Object {
            var o = Runtime.Resource(path);
            if (o is T t) return t;
            var go = o as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null;
        }
        public static Object Load(string path, Type type) { var o = Runtime.Resource(path); return type.IsInstanceOfType(o) ? o : null; }
        public static void UnloadAsset(Object o) { }
        /// <summary>
        /// Completes at once and frees nothing, whereas Unity unloads unused assets. UnloadAsset
        /// above has an empty body as well.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
    }

    public class AssetBundle : Object {
        string[] assets;
        public static AssetBundle LoadFromFile(string path) {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            // A bundle file here is plain text listing asset names one per line, stored
            // lower-cased. Unity reads a built binary archive.
            return new AssetBundle { name = Path.GetFileName(path), assets = File.ReadAllLines(path).Select(l => l.Trim().ToLowerInvariant()).Where(l => l.Length > 0).ToArray() };
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) {
            var r = new AssetBundleCreateRequest { frames = 2 };
            r.onActivate = () => { r.assetBundle = LoadFromFile(path); r.done = true; };
            r.StartProgress();
            Runtime.Track(r);
            return r;
        }
        public string[] GetAllAssetNames() { return (string[])assets.Clone(); }
        public bool Contains(string n) { return assets.Contains(n.ToLowerInvariant()); }
        public T LoadAsset<T>(string n) where T : Object {
            Object o;
            if (!Contains(n) || !Runtime.bundleAssets.TryGetValue(n, out o)) return null;
            return o as T;
        }
        public Object LoadAsset(string n) { return LoadAsset<Object>(n); }
        /// <summary>
        /// The argument is ignored and the bundle is only marked destroyed. When the argument is
        /// true, Unity also destroys the assets loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
        public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
    }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}

namespace UnityEngine.Serialization {
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class FormerlySerializedAsAttribute : System.Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }
    public struct Scene {
        readonly string _name; readonly int _index;
        internal Scene(string name, int index) { _name = name; _index = index; }
        public string name { get { return _name; } }
        public int buildIndex { get { return _index; } }
        /// <summary>
        /// The path assumes every scene sits in Assets/Scenes. Unity returns the scene's real asset
        /// path.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + _name + ".unity"; } }
        /// <summary>
        /// True for any scene with a name, whether loaded or not. Unity returns false for a scene
        /// that is not loaded.
        /// </summary>
        public bool isLoaded { get { return _name != null; } }
        public bool IsValid() { return _name != null; }
        public GameObject[] GetRootGameObjects() { var i = _index; return Runtime.Roots().Where(g => g.sceneIndex == i).ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a._index == b._index && a._name == b._name; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return _index; }
    }
    public static class SceneManager {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) { var h = sceneLoaded; if (h != null) h(s, m); }
        internal static void ClearEvents() { sceneLoaded = null; }
        public static int sceneCountInBuildSettings { get { return Runtime.SceneCount; } }
        /// <summary>
        /// Always 1 here, even after additive loads. Unity counts every loaded scene.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { var i = Runtime.activeSceneIndex; return new Scene(Runtime.SceneName(i), i); }
        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode) { Runtime.LoadScene(Runtime.SceneIndex(name), mode, false); }
        public static void LoadScene(int index) { LoadScene(index, LoadSceneMode.Single); }
        public static void LoadScene(int index, LoadSceneMode mode) { Runtime.LoadScene(index, mode, false); }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) { return Runtime.LoadScene(Runtime.SceneIndex(name), mode, true); }
        public static AsyncOperation LoadSceneAsync(int index) { return Runtime.LoadScene(index, LoadSceneMode.Single, true); }
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode) { return Runtime.LoadScene(index, mode, true); }
    }
    public static class SceneUtility {
        public static string GetScenePathByBuildIndex(int index) { var n = Runtime.SceneName(index); return n == null ? "" : "Assets/Scenes/" + n + ".unity"; }
        public static int GetBuildIndexByScenePath(string path) { return Runtime.SceneIndex(System.IO.Path.GetFileNameWithoutExtension(path)); }
    }
}
