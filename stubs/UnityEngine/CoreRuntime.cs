// Stand-in for Unity's player loop: frame loop, messages, coroutines, invokes, destroy, cloning and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Runtime {
        public const int DontDestroyScene = -2;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<float, Object>> pendingDestroy = new List<KeyValuePair<float, Object>>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly List<Action> frameHooks = new List<Action>();
        internal static readonly List<Scene> scenes = new List<Scene>();
        static readonly List<KeyValuePair<string, Action>> sceneBuilders = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> bundleAssets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static List<GameObject> building;
        static Action pendingLoad;
        static float fixedAccumulator;

        public static Dictionary<string, string> Settings = new Dictionary<string, string>();
        public static bool CreatingAssets;
        public static bool QuitRequested;
        public static int activeSceneIndex = -1;

        public static string Setting(string key, string fallback) {
            string v;
            return Settings.TryGetValue(key, out v) ? v : fallback;
        }

        #region Host API
        public static void RegisterScene(string name, Action build) { sceneBuilders.Add(new KeyValuePair<string, Action>(name, build)); }
        public static int SceneCount { get { return sceneBuilders.Count; } }
        public static string SceneName(int index) { return index >= 0 && index < sceneBuilders.Count ? sceneBuilders[index].Key : null; }
        public static int SceneIndex(string name) { return sceneBuilders.FindIndex(s => s.Key == name); }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        public static Object Resource(string path) { Object o; return resources.TryGetValue(path, out o) ? o : null; }
        public static void RegisterBundleAsset(string assetPath, Object asset) { bundleAssets[assetPath] = asset; }
        public static void AddFrameHook(Action hook) { frameHooks.Add(hook); }
        public static GameObject CreateAsset(string name, params Type[] types) {
            CreatingAssets = true;
            try { return new GameObject(name, types); } finally { CreatingAssets = false; }
        }
        public static bool IsAsset(GameObject go) { return go.isAsset; }
        public static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed && !o.isAsset && o.sceneIndex != -1).ToList(); }
        public static IEnumerable<GameObject> Roots() { return LiveObjects().Where(o => o.transform.parent == null); }

        public static void Reset() {
            foreach (var o in objects.ToList()) { o.destroyed = true; foreach (var c in o.components) c.destroyed = true; }
            objects.Clear(); version++; coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); operations.Clear(); frameHooks.Clear();
            scenes.Clear(); sceneBuilders.Clear(); resources.Clear(); bundleAssets.Clear();
            pendingLoad = null; building = null; activeSceneIndex = -1; fixedAccumulator = 0; QuitRequested = false;
            SceneManager.ClearEvents();
            Time.Reset();
            Debug.History.Clear();
            Input.EndFrame();
        }

        public static void Frame(float dt) {
            Time.Advance(dt);
            if (pendingLoad != null) { var l = pendingLoad; pendingLoad = null; l(); }
            foreach (var b in Behaviours()) if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            if (Time.timeScale > 0f) {
                fixedAccumulator += Time.deltaTime;
                while (fixedAccumulator >= Time.fixedDeltaTime) {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixed = true;
                    foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
                    Time.inFixed = false;
                    Resume(c => c.Wait is WaitForFixedUpdate);
                }
            }
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (var h in frameHooks.ToList()) h();
            RunInvokes();
            Resume(c => Ready(c));
            foreach (var op in operations.ToList()) if (op.isDone) { operations.Remove(op); op.RaiseCompleted(); }
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            GUI.Drawn.Clear();
            // OnGUI runs here once per frame with no event argument. Unity may call it several
            // times per frame, once for each GUI event such as layout and repaint.
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled && FindMethod(b.GetType(), "OnGUI") != null) Call(b, "OnGUI");
            Resume(c => c.Wait is WaitForEndOfFrame);
            foreach (var d in pendingDestroy.ToList()) if (d.Key <= Time.time) { pendingDestroy.Remove(d); DestroyNow(d.Value); }
            Input.EndFrame();
            PlayerPrefs.SaveIfDirty();
        }

        public static void Run(float seconds, float dt = 1f / 30f) {
            for (int i = 0, n = (int)Math.Round(seconds / dt); i < n; i++) Frame(dt);
        }
        #endregion

        #region Objects
        internal static void Register(GameObject go) {
            objects.Add(go);
            version++;
            if (go.isAsset) return;
            go.sceneIndex = activeSceneIndex < 0 ? 0 : activeSceneIndex;
            if (building != null) building.Add(go);
        }
        internal static Scene SceneOf(GameObject go) {
            if (go.sceneIndex == DontDestroyScene) return new Scene("DontDestroyOnLoad", -1);
            return new Scene(SceneName(go.sceneIndex), go.sceneIndex);
        }
        static int version, cachedVersion = -1;
        static List<MonoBehaviour> cached;
        static List<MonoBehaviour> Behaviours() {
            if (cachedVersion == version) return cached;
            cachedVersion = version;
            var list = cached = new List<MonoBehaviour>();
            foreach (var go in objects.ToList())
                if (!go.destroyed && !go.isAsset)
                    foreach (var c in go.components.ToList()) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static void Added(Component c) {
            version++;
            var go = c.gameObject;
            if (go.isAsset || (building != null && building.Contains(go))) return;
            if (go.activeInHierarchy && c is MonoBehaviour mb) Wake(mb);
        }
        static void Wake(MonoBehaviour mb) {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }
        internal static void Activate(GameObject go) {
            if (go.isAsset || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Wake(mb);
            foreach (Transform ch in go.transform) if (ch.gameObject.activeSelf) Activate(ch.gameObject);
        }
        internal static void Deactivating(GameObject go) {
            if (go.isAsset || !go.activeInHierarchy) return;
            foreach (Transform ch in go.transform) Deactivating(ch.gameObject);
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled) {
                    StopCoroutines(mb, x => true);
                    Call(mb, "OnDisable");
                }
        }
        internal static void ScheduleDestroy(Object o, float t) { pendingDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, o)); }
        internal static void DestroyNow(Object o) {
            if (o.destroyed) return;
            version++;
            var go = o as GameObject;
            if (go != null) {
                if (go.activeInHierarchy) Deactivating(go);
                MarkDestroyed(go);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                objects.Remove(go);
                return;
            }
            var c = o as Component;
            if (c != null) {
                if (c is MonoBehaviour mb && mb.awoken) {
                    if (mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    StopCoroutines(mb, x => true);
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            o.destroyed = true;
            o.OnDestroyed();
        }
        static void MarkDestroyed(GameObject go) {
            foreach (Transform ch in go.transform.children.ToList()) MarkDestroyed(ch.gameObject);
            foreach (var c in go.components.ToList()) {
                if (c is MonoBehaviour mb && mb.awoken) { StopCoroutines(mb, x => true); Call(mb, "OnDestroy"); }
                c.destroyed = true;
            }
            CancelInvokesOf(go);
            go.destroyed = true;
            objects.Remove(go);
        }
        #endregion

        #region Messages
        internal static MethodInfo FindMethod(Type t, string name) {
            var key = t.FullName + "." + name;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (var tt = t; tt != null && m == null; tt = tt.BaseType)
                m = tt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            methodCache[key] = m;
            return m;
        }
        public static object Call(object target, string name, params object[] args) {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] a = ps.Length == 0 ? new object[0] : args.Length >= ps.Length ? args.Take(ps.Length).ToArray() : args.Concat(ps.Skip(args.Length).Select(p => p.HasDefaultValue ? p.DefaultValue : null)).ToArray();
            object r;
            try { r = m.Invoke(target, a); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            if (r is IEnumerator en && target is MonoBehaviour mb && (name == "Start" || name == "OnCollisionEnter" || name == "OnTriggerEnter")) StartCoroutine(mb, en, name);
            return r;
        }
        public static void Broadcast(string method, params object[] args) {
            foreach (var b in Behaviours()) if (b.isActiveAndEnabled && b.awoken && FindMethod(b.GetType(), method) != null) Call(b, method, args);
        }
        public static void Send(GameObject go, string method, params object[] args) {
            foreach (var c in go.components.ToList()) if (c is MonoBehaviour mb && !mb.destroyed && FindMethod(mb.GetType(), method) != null) Call(mb, method, args);
        }
        #endregion

        #region Coroutines and invokes
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name) {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner, Root = routine, MethodName = name };
            c.Stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
            foreach (var c in coroutines.Where(c => c.Owner == (object)owner && which(c)).ToList()) { c.Done = true; coroutines.Remove(c); }
        }
        static bool Ready(Coroutine c) {
            var w = c.Wait;
            if (w == null) return c.Frame < Time.frameCount;
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
            if (w is WaitForSeconds s) return Time.timeD >= c.WaitStart + s.seconds - 1e-4;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine co) return co.Done;
            return c.Frame < Time.frameCount;
        }
        static void Resume(Func<Coroutine, bool> which) {
            foreach (var c in coroutines.ToList()) if (!c.Done && which(c)) Step(c);
        }
        static void Step(Coroutine c) {
            while (!c.Done) {
                var top = c.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.Stack.Clear(); }
                if (c.Done) return;
                if (!more) {
                    if (c.Stack.Count > 0) c.Stack.Pop();
                    if (c.Stack.Count == 0) { c.Done = true; coroutines.Remove(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator e2) { c.Stack.Push(e2); continue; }
                c.Wait = y;
                c.Frame = Time.frameCount;
                c.WaitStart = Time.timeD;
                if (y is AsyncOperation op && !op.isDone) Track(op);
                return;
            }
        }
        internal static void Track(AsyncOperation op) { if (!operations.Contains(op)) operations.Add(op); }

        class InvokeTimer { public MonoBehaviour Owner; public string Name; public float At; public float Rate; }
        internal static void AddInvoke(MonoBehaviour mb, string name, float t, float rate) { invokes.Add(new InvokeTimer { Owner = mb, Name = name, At = Time.time + t, Rate = rate }); }
        internal static void CancelInvoke(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.Owner == (object)mb && (name == null || i.Name == name)); }
        internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(i => i.Owner == (object)mb && (name == null || i.Name == name)); }
        static void CancelInvokesOf(GameObject go) { invokes.RemoveAll(i => i.Owner.gameObject == (object)go); }
        static void RunInvokes() {
            foreach (var i in invokes.ToList()) {
                if (i.At > Time.time + 1e-4f || !invokes.Contains(i)) continue;
                if (i.Rate > 0) i.At += i.Rate; else invokes.Remove(i);
                if (i.Owner && i.Owner.isActiveAndEnabled) Call(i.Owner, i.Name);
            }
        }
        #endregion

        #region Scenes
        internal static AsyncOperation LoadScene(int index, LoadSceneMode mode, bool async) {
            var op = new AsyncOperation();
            if (index < 0 || index >= sceneBuilders.Count) { Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings"); return null; }
            op.onActivate = () => { pendingLoad = () => { DoLoad(index, mode); op.done = true; }; };
            if (async) { op.frames = 3; Track(op); op.StartProgress(); } else op.onActivate();
            return op;
        }
        static void DoLoad(int index, LoadSceneMode mode) {
            if (mode == LoadSceneMode.Single)
                foreach (var go in objects.Where(o => !o.isAsset && !o.destroyed && o.transform.parent == null && o.sceneIndex != DontDestroyScene).ToList()) DestroyNow(go);
            // An additive load also becomes the active scene here, so new objects and
            // GetActiveScene follow the last load. On an additive load, Unity leaves the active
            // scene as it was.
            activeSceneIndex = index;
            building = new List<GameObject>();
            try { sceneBuilders[index].Value(); }
            finally {
                var built = building; building = null;
                foreach (var go in built) if (go.transform.parent == null && !go.destroyed) Activate(go);
            }
            SceneManager.RaiseLoaded(new Scene(SceneName(index), index), mode);
        }
        #endregion

        #region Clone
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldStays) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) {
                var copy = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var kv in map.ToList()) if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map, 0);
            var t = clone.transform;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); clone.sceneIndex = parent.gameObject.sceneIndex; }
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent != null && worldStays) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            if (clone.activeInHierarchy && building == null) Activate(clone);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<object, object> map) {
            var go = new GameObject(src.name, src.transform.GetType());
            go.activeSelfValue = src.activeSelfValue;
            go.tag = src.tag; go.layer = src.layer;
            var t = go.transform;
            map[src] = go; map[src.transform] = t;
            CopyFields(src.transform, t, map, 0, true);
            foreach (var c in src.components.Skip(1)) {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = go;
                go.components.Add(cc); version++;
                map[c] = cc;
                if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
            }
            foreach (var ch in src.transform.children) {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform.parentT = t; t.children.Add(cg.transform);
            }
            return go;
        }
        static bool IsStub(Type t) { return t.Assembly == typeof(Runtime).Assembly; }
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth, bool transformOnly = false) {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType) {
                if (engineBases.Contains(t) && !(transformOnly && t == typeof(Transform))) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (transformOnly && (f.Name == "parentT" || f.Name == "children")) continue;
                    if (!IsStub(t) && !IsSerialized(f)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
                }
            }
        }
        // Unity's rule for a serialized field: public or [SerializeField], not readonly or [NonSerialized].
        public static bool IsSerialized(FieldInfo f) {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.GetCustomAttributes(typeof(SerializeField), true).Length > 0;
        }
        static object CloneValue(object v, Dictionary<object, object> map, int depth) {
            if (v == null) return null;
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
            if (t.IsArray) {
                var a = (Array)v; var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            // A cloned UnityEvent starts empty here, so listeners set on the original are lost.
            // Unity's Instantiate copies an event's persistent listeners.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t);
            if (v is IList list && t.IsGenericType) {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in list) nl.Add(CloneValue(x, map, depth + 1));
                return nl;
            }
            // Dictionaries are copied entry by entry here. Unity does not serialize them, so a
            // Unity clone keeps whatever its field initializers give.
            if (v is IDictionary dict) {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) nd[e.Key] = CloneValue(e.Value, map, depth + 1);
                return nd;
            }
            if (t.IsValueType) return v;
            // A field whose class lacks [Serializable] keeps the original's reference here, so the
            // clone and the original share one object. Unity does not serialize such a field and
            // leaves the clone with its initializer value.
            if (!t.IsSerializable && !IsStub(t)) return v;
            var copy = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
        #endregion
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal int Frame;
        internal double WaitStart;
        internal bool Done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction {
        public float waitTime; double until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realD + time; }
        public override bool keepWaiting { get { return Time.realD < until - 1e-4; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> p; public WaitUntil(Func<bool> predicate) { p = predicate; }
        public override bool keepWaiting { get { return !p(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction {
        readonly Func<bool> p; public WaitWhile(Func<bool> predicate) { p = predicate; }
        public override bool keepWaiting { get { return p(); } }
    }

    public class AsyncOperation : YieldInstruction {
        internal bool done;
        internal int frames;
        internal Action onActivate;
        int startFrame;
        bool activation = true, activated;
        public event Action<AsyncOperation> completed;
        public int priority;
        internal void StartProgress() { startFrame = Time.frameCount; }
        public virtual bool isDone { get { Advance(); return done; } }
        public virtual float progress {
            get {
                Advance();
                if (done) return 1f;
                if (onActivate == null) return 0f;
                return Math.Min(0.9f, 0.9f * (Time.frameCount - startFrame) / Math.Max(1, frames));
            }
        }
        void Advance() {
            if (done || activated || onActivate == null || !activation) return;
            if (Time.frameCount - startFrame >= frames) { activated = true; onActivate(); }
        }
        public bool allowSceneActivation { get { return activation; } set { activation = value; } }
        internal void RaiseCompleted() { var c = completed; if (c != null) c(this); }
    }
}
