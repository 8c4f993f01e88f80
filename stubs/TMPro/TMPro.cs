// Stand-in for TextMesh Pro (TMP_Text, TextMeshProUGUI, TMP_InputField, TMP_FontAsset, link look-up) as plain text state.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro {
    /// <summary>
    /// Keeps text as plain strings with no rendering or glyph layout. textInfo parses link tags out
    /// of the text again on every read, and TMP_InputField cuts assigned text to characterLimit and
    /// raises onValueChanged only when the stored text changes.
    /// </summary>
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic {
        public virtual string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public TMP_FontAsset font { get; set; }
        public TMP_TextInfo textInfo { get { return TMP_TextInfo.Parse(text); } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_TextInfo {
        public int linkCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        static readonly Regex link = new Regex("<link(?:=\"([^\"]*)\"|='([^']*)'|=([^>]*))?>", RegexOptions.Singleline);
        internal static TMP_TextInfo Parse(string text) {
            var links = link.Matches(text ?? "").Cast<Match>()
                .Select(m => new TMP_LinkInfo(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value)).ToArray();
            return new TMP_TextInfo { linkCount = links.Length, linkInfo = links };
        }
    }

    public struct TMP_LinkInfo {
        readonly string id;
        internal TMP_LinkInfo(string id) { this.id = id; }
        public string GetLinkID() { return id; }
    }

    public static class TMP_TextUtilities {
        // No glyph layout here: any point hits the first link when the text has a <link> tag (index 0), else -1.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) { return text.textInfo.linkCount > 0 ? 0 : -1; }
    }

    public class TMP_InputField : Selectable {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        string _text = "";
        public string text {
            get { return _text; }
            set {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (_text == v) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
