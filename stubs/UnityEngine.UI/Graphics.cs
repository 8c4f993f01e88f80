// Stand-in for Unity UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text) as plain state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    /// <summary>
    /// Unlike Unity's Graphic, this stub draws nothing and requires no CanvasRenderer; setting
    /// color only stores it.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic {
        public enum Type { Simple, Sliced, Tiled, Filled }
        float _fillAmount = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = value < 0f ? 0f : value > 1f ? 1f : value; } }
    }

    public class RawImage : MaskableGraphic {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic {
        string _text = "";
        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
    }
}
