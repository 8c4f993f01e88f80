// Stand-in for Unity's rendering types (Renderer, Material, Shader, Texture2D, RenderTexture, Sprite, Mesh, Camera, Light, LensFlare, ParticleSystem, Animator, GUI, Gizmos): readable state, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name gives a shader here, created and cached on first use, unlike Unity, where an
        /// unknown name gives null.
        /// </summary>
        public static Shader Find(string name) { Shader s; if (!known.TryGetValue(name, out s)) known[name] = s = new Shader { name = name }; return s; }
    }

    public class Material : Object
    {
        internal Renderer owner;
        Dictionary<string, object> props = new Dictionary<string, object>();
        HashSet<string> keywords = new HashSet<string>();
        public Shader shader;
        public Material() { props["_Color"] = Color.white; }
        public Material(Shader shader) : this() { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            props = new Dictionary<string, object>(source.props); keywords = new HashSet<string>(source.keywords);
        }
        T Get<T>(string n, T fallback) { object v; return props.TryGetValue(n, out v) && v is T t ? t : fallback; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        /// <summary>
        /// HasProperty is true here only for names set on this material, including _Color from the
        /// parameterless constructor, unlike Unity, which asks the shader for its properties.
        /// </summary>
        public bool HasProperty(string n) => props.ContainsKey(n);
        public void SetColor(string n, Color c) { props[n] = c; }
        public Color GetColor(string n) => Get(n, Color.clear);
        public void SetFloat(string n, float f) { props[n] = f; }
        public float GetFloat(string n) => Get(n, 0f);
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void EnableKeyword(string k) { keywords.Add(k); }
        public void DisableKeyword(string k) { keywords.Remove(k); }
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
    }

    public class Texture : Object
    {
        protected int w, h;
        public int width => w;
        public int height => h;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        Color[] px;
        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height, format, mipChain, false) { }
        /// <summary>
        /// format, mipChain and linear are ignored; pixels keep full float precision whatever the
        /// format, unlike Unity, which stores them in the chosen format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) { w = width; h = height; px = new Color[width * height]; }
        int Wrap(int v, int n) => wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(v, 0, n - 1) : ((v % n) + n) % n;
        public Color GetPixel(int x, int y) => px[Wrap(y, h) * w + Wrap(x, w)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = c; }
        public Color[] GetPixels() => (Color[])px.Clone();
        public void SetPixels(Color[] colors) { if (colors.Length != px.Length) throw new ArgumentException("Array size must be at least width*height"); Array.Copy(colors, px, px.Length); }
        /// <summary>
        /// Apply does nothing here, since pixels are read straight from the array; Unity uploads
        /// them to the GPU.
        /// </summary>
        public void Apply() { }

        // Decodes PNG (8-bit, non-interlaced) data into this texture and resizes it, as ImageConversion.LoadImage does.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            // JPEG, 16-bit and interlaced PNG data return false here, while Unity's LoadImage
            // decodes them; markNonReadable is ignored.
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
                w = iw; h = ih; px = outPx;
                return true;
            }
            catch (Exception) { return false; }
        }
        static int Be(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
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

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// mesh here is the same object as sharedMesh; Unity's mesh getter gives this filter its
        /// own copy on first read.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled = true;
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
    public class SpriteRenderer : Renderer { public Sprite sprite; }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f;
        public bool orthographic;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main { get { foreach (var c in FindObjectsOfType<Camera>()) if (c.CompareTag("MainCamera")) return c; return null; } }
        float TargetW => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetH => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect => new Rect(rect.x * TargetW, rect.y * TargetH, rect.width * TargetW, rect.height * TargetH);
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
        public Ray ScreenPointToRay(Vector3 s)
        {
            var near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }
    public class LensFlare : Behaviour
    {
        public float brightness = 1f;
        public Color color = Color.white;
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
        public struct MainModule
        {
            readonly ParticleSystem ps; internal MainModule(ParticleSystem p) { ps = p; }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
            public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps; internal EmissionModule(ParticleSystem p) { ps = p; }
            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
        }
        float duration = 5f, simulationSpeed = 1f; bool loop = true, playOnAwake = true, emissionEnabled = true;
        MinMaxCurve startLifetime = 5f, rateOverTime = 10f;
        enum State { Stopped, Playing, Paused }
        State state; bool touched; float elapsed, anchor;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // Play On Awake: a system nobody has driven yet counts as started when first looked at while active.
        void Sync()
        {
            if (!touched && gameObject.activeInHierarchy) { touched = true; if (playOnAwake) { state = State.Playing; anchor = Time.time; } }
            if (state == State.Playing) { elapsed += (Time.time - anchor) * simulationSpeed; anchor = Time.time; }
            // A non-looping system counts as stopped once duration plus the longest start lifetime
            // has passed, since no particles exist here to outlive it; Unity waits until its live
            // particles have died.
            if (state == State.Playing && !loop && elapsed >= duration + startLifetime.constantMax) state = State.Stopped;
        }
        public bool isPlaying { get { Sync(); return state == State.Playing && gameObject.activeInHierarchy; } }
        public bool isPaused { get { Sync(); return state == State.Paused; } }
        public bool isStopped { get { Sync(); return state == State.Stopped || !gameObject.activeInHierarchy; } }
        IEnumerable<ParticleSystem> All(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in All(withChildren)) { p.Sync(); p.touched = true; if (p.state == State.Stopped) p.elapsed = 0f; p.state = State.Playing; p.anchor = Time.time; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var p in All(withChildren)) { p.Sync(); p.touched = true; p.state = State.Stopped; p.elapsed = 0f; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in All(withChildren)) { p.Sync(); p.touched = true; if (p.state == State.Playing) p.state = State.Paused; } }
        public void Clear() => Clear(true);
        /// <summary>
        /// Clear has nothing to remove, since this stub emits no particles.
        /// </summary>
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
        int state; float stateStart;
        public float speed = 1f;
        public static int StringToHash(string name)
        {
            // The hash values here differ from Unity's, so compare them only with hashes made by
            // this same method.
            uint h = 2166136261; foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
            return (int)h;
        }
        internal string stateName;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); this.stateName = stateName; }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { state = stateNameHash; stateStart = Time.time; stateName = null; }
        /// <summary>
        /// normalizedTime here is seconds since Play times speed, not divided by the state's length
        /// as in Unity, and layerIndex is ignored.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { shortNameHash = state, normalizedTime = (Time.time - stateStart) * speed };
    }

    public class GUIStyleState { public Color textColor = Color.black; }
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }
    // Immediate-mode GUI: OnGUI runs once a frame; what it draws is kept for the host's screen (Drawn). GUI space has its
    // origin at the top left; a mouse press this frame inside a button or toggle clicks it, a held press inside a slider sets it.
    public static class GUI
    {
        public static readonly List<string> Drawn = new List<string>();
        static Vector2 Mouse => new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        /// <summary>
        /// A button counts as clicked on the frame the mouse goes down inside it, unlike Unity,
        /// where GUI.Button returns true when the mouse is released over it.
        /// </summary>
        static bool Pressed(Rect r) => Input.GetMouseButtonDown(0) && r.Contains(Mouse);
        static void Draw(Rect r, string what) { Drawn.Add("[gui " + what + " at " + (int)r.x + "," + (int)r.y + " " + (int)r.width + "x" + (int)r.height + "]"); }
        static string Q(string s) => "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
        public static bool Button(Rect r, string text) { Draw(r, "button " + Q(text)); return Pressed(r); }
        public static void Label(Rect r, string text) { Draw(r, "label " + Q(text)); }
        /// <summary>
        /// The style is ignored here, so fontSize and textColor change nothing in Drawn.
        /// </summary>
        public static void Label(Rect r, string text, GUIStyle style) { Label(r, text); }
        public static bool Toggle(Rect r, bool value, string text, GUIStyle style) { Draw(r, "toggle " + (value ? "on " : "off ") + Q(text)); return Pressed(r) ? !value : value; }
        public static float HorizontalSlider(Rect r, float value, float left, float right)
        {
            if (Input.GetMouseButton(0) && r.Contains(Mouse)) value = Mathf.Lerp(left, right, (Mouse.x - r.x) / r.width);
            Draw(r, "slider " + value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
            return value;
        }
        public static void DrawTexture(Rect r, Texture t) { Draw(r, "texture " + Q(t != null ? t.name : "")); }
    }
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
