// Stand-in for Unity's rendering types (Renderer, Material, Shader, Texture2D, RenderTexture, Sprite, Mesh, Camera, Light, LensFlare, ParticleSystem, Animator, GUI, Gizmos): readable state, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14, RGBAFloat = 20 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        public static Shader Find(string name) { Shader s; if (!known.TryGetValue(name, out s)) known[name] = s = new Shader { name = name }; return s; }
    }

    public class Material : Object
    {
        internal Renderer owner;
        Dictionary<string, object> props = new Dictionary<string, object>();
        HashSet<string> keywords = new HashSet<string>();
        public Shader shader;
        public int renderQueue = -1;
        public Material() { props["_Color"] = Color.white; }
        public Material(Shader shader) : this() { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            props = new Dictionary<string, object>(source.props); keywords = new HashSet<string>(source.keywords);
        }
        T Get<T>(string n, T fallback) { object v; return props.TryGetValue(n, out v) && v is T t ? t : fallback; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public bool HasProperty(string n) => props.ContainsKey(n);
        public void SetColor(string n, Color c) { props[n] = c; }
        public Color GetColor(string n) => Get(n, Color.clear);
        public void SetFloat(string n, float f) { props[n] = f; }
        public float GetFloat(string n) => Get(n, 0f);
        public void SetInt(string n, int i) { props[n] = (float)i; }
        public int GetInt(string n) => (int)Get(n, 0f);
        public void SetVector(string n, Vector4 v) { props[n] = v; }
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void EnableKeyword(string k) { keywords.Add(k); }
        public void DisableKeyword(string k) { keywords.Remove(k); }
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
        public string[] shaderKeywords { get { return new List<string>(keywords).ToArray(); } set { keywords = new HashSet<string>(value ?? new string[0]); } }
    }

    public class Texture : Object
    {
        protected int w, h;
        public int width => w;
        public int height => h;
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
    }

    public class Texture2D : Texture
    {
        Color[] px;
        public TextureFormat format { get; private set; }
        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height, format, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) { w = width; h = height; this.format = format; px = new Color[width * height]; }
        int Wrap(int v, int n) => wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(v, 0, n - 1) : ((v % n) + n) % n;
        public Color GetPixel(int x, int y) => px[Wrap(y, h) * w + Wrap(x, w)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = c; }
        public Color[] GetPixels() => (Color[])px.Clone();
        public void SetPixels(Color[] colors) { if (colors.Length != px.Length) throw new ArgumentException("Array size must be at least width*height"); Array.Copy(colors, px, px.Length); }
        public Color32[] GetPixels32() => Array.ConvertAll(px, c => (Color32)c);
        public void SetPixels32(Color32[] colors) => SetPixels(Array.ConvertAll(colors, c => (Color)c));
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public bool Resize(int width, int height) { w = width; h = height; px = new Color[width * height]; return true; }

        // Decodes PNG (8-bit, non-interlaced) data into this texture and resizes it, as ImageConversion.LoadImage does.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length < 33 || data[0] != 0x89 || data[1] != (byte)'P') return false;
            try
            {
                int pos = 8, iw = 0, ih = 0, depth = 0, type = 0; byte[] pal = null, trns = null; var idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
                    string kind = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4); int d = pos + 8;
                    if (kind == "IHDR") { iw = Be(data, d); ih = Be(data, d + 4); depth = data[d + 8]; type = data[d + 9]; if (depth != 8 || data[d + 12] != 0) return false; }
                    else if (kind == "PLTE") { pal = new byte[len]; Array.Copy(data, d, pal, 0, len); }
                    else if (kind == "tRNS") { trns = new byte[len]; Array.Copy(data, d, trns, 0, len); }
                    else if (kind == "IDAT") idat.Write(data, d, len);
                    else if (kind == "IEND") break;
                    pos = d + len + 4;
                }
                int bpp = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : 4, stride = iw * bpp;
                var raw = new MemoryStream(); idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
                byte[] src = raw.ToArray(), prev = new byte[stride], cur = new byte[stride];
                var outPx = new Color[iw * ih];
                for (int y = 0; y < ih; y++)
                {
                    int f = src[y * (stride + 1)]; Array.Copy(src, y * (stride + 1) + 1, cur, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                        int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                        int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                        cur[i] = (byte)(cur[i] + add);
                    }
                    for (int x = 0; x < iw; x++)
                    {
                        int o = x * bpp; Color32 col;
                        switch (type)
                        {
                            case 0: col = new Color32(cur[o], cur[o], cur[o], 255); break;
                            case 2: col = new Color32(cur[o], cur[o + 1], cur[o + 2], 255); break;
                            case 3: int k = cur[o]; col = new Color32(pal[k * 3], pal[k * 3 + 1], pal[k * 3 + 2], trns != null && k < trns.Length ? trns[k] : (byte)255); break;
                            case 4: col = new Color32(cur[o], cur[o], cur[o], cur[o + 1]); break;
                            default: col = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]); break;
                        }
                        outPx[(ih - 1 - y) * iw + x] = col;
                    }
                    var t = prev; prev = cur; cur = t;
                }
                w = iw; h = ih; px = outPx; format = TextureFormat.RGBA32;
                return true;
            }
            catch (Exception) { return false; }
        }
        static int Be(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
    }

    public class RenderTexture : Texture
    {
        public int depth;
        bool created;
        public RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public bool IsCreated() => created;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public class Mesh : Object { }
    public class Font : Object { public Font() { } public Font(string name) { this.name = name; } }
    public class Flare : Object { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = value == null ? new Material[0] : (Material[])value.Clone(); } }
        // Reading material(s) gives this renderer its own copies, as Unity does.
        public Material material
        {
            get { if (mats.Length == 0) mats = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } }; return Own(0); }
            set { sharedMaterial = value; }
        }
        public Material[] materials { get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); } set { sharedMaterials = value; } }
        Material Own(int i)
        {
            var m = mats[i];
            if (m != null && m.owner != this) { m = new Material(m) { name = m.name + " (Instance)", owner = this }; mats[i] = m; }
            return m;
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public static Camera main { get { foreach (var c in FindObjectsOfType<Camera>()) if (c.CompareTag("MainCamera")) return c; return null; } }
        public static Camera[] allCameras => FindObjectsOfType<Camera>();
        float TargetW => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetH => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect => new Rect(rect.x * TargetW, rect.y * TargetH, rect.width * TargetW, rect.height * TargetH);
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect => pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f;
        // Half extents of the view at distance 1 (perspective) or absolute (orthographic).
        Vector2 Half(float z) { float hh = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); return new Vector2(hh * aspect, hh); }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position); var h = Half(l.z); var pr = pixelRect;
            return new Vector3(pr.x + (l.x / h.x + 1f) * 0.5f * pr.width, pr.y + (l.y / h.y + 1f) * 0.5f * pr.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var pr = pixelRect; var h = Half(s.z);
            var l = new Vector3(((s.x - pr.x) / pr.width * 2f - 1f) * h.x, ((s.y - pr.y) / pr.height * 2f - 1f) * h.y, s.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); var pr = pixelRect; return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) { var pr = pixelRect; return ScreenToWorldPoint(new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z)); }
        public Ray ScreenPointToRay(Vector3 s)
        {
            var near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1f, range = 10f, spotAngle = 30f;
        public Color color = Color.white;
    }
    public class LensFlare : Behaviour
    {
        public float brightness = 1f, fadeSpeed = 3f;
        public Color color = Color.white;
        public Flare flare;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant, constantMin, constantMax;
            public MinMaxCurve(float c) { constant = constantMin = constantMax = c; }
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        public struct MinMaxGradient
        {
            public Color color, colorMin, colorMax;
            public MinMaxGradient(Color c) { color = colorMin = colorMax = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
        public struct MainModule
        {
            readonly ParticleSystem ps; internal MainModule(ParticleSystem p) { ps = p; }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
            public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value; } }
            public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
            public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = value; } }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps; internal EmissionModule(ParticleSystem p) { ps = p; }
            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
        }
        float duration = 5f, simulationSpeed = 1f; bool loop = true, playOnAwake = true, emissionEnabled = true; int maxParticles = 1000;
        MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, rateOverTime = 10f; MinMaxGradient startColor = Color.white;
        enum State { Stopped, Playing, Paused }
        State state; bool touched; float elapsed, anchor;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // Play On Awake: a system nobody has driven yet counts as started when first looked at while active.
        void Sync()
        {
            if (!touched && gameObject.activeInHierarchy) { touched = true; if (playOnAwake) { state = State.Playing; anchor = Time.time; } }
            if (state == State.Playing) { elapsed += (Time.time - anchor) * simulationSpeed; anchor = Time.time; }
            if (state == State.Playing && !loop && elapsed >= duration + startLifetime.constantMax) state = State.Stopped;
        }
        public bool isPlaying { get { Sync(); return state == State.Playing && gameObject.activeInHierarchy; } }
        public bool isPaused { get { Sync(); return state == State.Paused; } }
        public bool isStopped { get { Sync(); return state == State.Stopped || !gameObject.activeInHierarchy; } }
        public bool isEmitting => isPlaying && emissionEnabled && (loop || elapsed < duration);
        public float time { get { Sync(); return loop && duration > 0 ? elapsed % duration : Math.Min(elapsed, duration); } set { Sync(); elapsed = value; } }
        IEnumerable<ParticleSystem> All(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in All(withChildren)) { p.Sync(); p.touched = true; if (p.state == State.Stopped) p.elapsed = 0f; p.state = State.Playing; p.anchor = Time.time; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var p in All(withChildren)) { p.Sync(); p.touched = true; p.state = State.Stopped; p.elapsed = 0f; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in All(withChildren)) { p.Sync(); p.touched = true; if (p.state == State.Playing) p.state = State.Paused; } }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
        public void Simulate(float t) => Simulate(t, true, true, true);
        public void Simulate(float t, bool withChildren, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in All(withChildren)) { p.Sync(); p.touched = true; if (restart) p.elapsed = 0f; p.elapsed += t; p.state = State.Paused; }
        }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        int state; float stateStart;
        public float speed = 1f;
        public static int StringToHash(string name)
        {
            uint h = 2166136261; foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
            return (int)h;
        }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { state = stateNameHash; stateStart = Time.time; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { shortNameHash = state, normalizedTime = (Time.time - stateStart) * speed };
        public void SetTrigger(string n) { parameters[n] = true; }
        public void ResetTrigger(string n) { parameters.Remove(n); }
        public void SetBool(string n, bool v) { parameters[n] = v; }
        public bool GetBool(string n) { object v; return parameters.TryGetValue(n, out v) && v is bool b && b; }
        public void SetFloat(string n, float v) { parameters[n] = v; }
        public float GetFloat(string n) { object v; return parameters.TryGetValue(n, out v) && v is float f ? f : 0f; }
        public void SetInteger(string n, int v) { parameters[n] = v; }
        public int GetInteger(string n) { object v; return parameters.TryGetValue(n, out v) && v is int i ? i : 0; }
    }

    public class GUIStyleState { public Color textColor = Color.black; public Texture2D background; }
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public Font font;
        public bool wordWrap, richText = true;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { normal = other.normal; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; font = other.font; wordWrap = other.wordWrap; richText = other.richText; }
    }
    // Immediate-mode GUI: accepted and not drawn; controls report no interaction.
    public static class GUI
    {
        public static Color color = Color.white;
        public static bool enabled = true;
        public static bool Button(Rect r, string text) => false;
        public static bool Button(Rect r, string text, GUIStyle style) => false;
        public static void Label(Rect r, string text) { }
        public static void Label(Rect r, string text, GUIStyle style) { }
        public static bool Toggle(Rect r, bool value, string text) => value;
        public static bool Toggle(Rect r, bool value, string text, GUIStyle style) => value;
        public static float HorizontalSlider(Rect r, float value, float left, float right) => value;
        public static void DrawTexture(Rect r, Texture t) { }
    }
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
