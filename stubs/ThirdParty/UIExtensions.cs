// Stand-in for Unity UI Extensions: ScrollSnap (paged ScrollRect content) and ColorPicker's HSVUtil/HsvColor.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions {
    public class ScrollSnap : MonoBehaviour, IPointerDownHandler, IDragHandler {
        public delegate void PageSnapChange(int page);
        public event PageSnapChange onPageChange;

        int page;
        Vector2 pressPos;
        bool swiped;

        RectTransform Content { get { var s = GetComponent<ScrollRect>(); return s ? s.content : transform.childCount > 0 ? transform.GetChild(0) as RectTransform : null; } }
        float PageWidth { get { var r = transform as RectTransform; return r ? r.rect.width : 0f; } }

        void Start() { ChangePage(page); }

        // Makes the content hold count pages by cloning its first page or removing surplus ones.
        public void CreateItems(int count) {
            var content = Content;
            if (!content || content.childCount == 0) return;
            var template = content.GetChild(0).gameObject;
            while (content.childCount < count) Instantiate(template, content);
            for (int i = content.childCount - 1; i >= Math.Max(count, 1); i--) {
                var extra = content.GetChild(i);
                extra.SetParent(null);
                Destroy(extra.gameObject);
            }
            ChangePage(page);
        }

        public void ChangePage(int newPage) {
            var content = Content;
            int count = content ? content.childCount : 0;
            page = Mathf.Clamp(newPage, 0, Math.Max(count - 1, 0));
            if (content) content.anchoredPosition = new Vector2(-page * PageWidth, content.anchoredPosition.y);
            onPageChange?.Invoke(page);
        }

        public void OnPointerDown(PointerEventData eventData) { pressPos = eventData.position; swiped = false; }

        // A horizontal swipe of a fifth of the page width turns one page, once per press.
        public void OnDrag(PointerEventData eventData) {
            float dx = eventData.position.x - pressPos.x;
            if (swiped || Mathf.Abs(dx) < Math.Max(PageWidth / 5f, 20f)) return;
            swiped = true;
            ChangePage(page + (dx < 0 ? 1 : -1));
        }
    }
}

namespace UnityEngine.UI.Extensions.ColorPicker {
    public struct HsvColor {
        public double H, S, V;
        public HsvColor(double h, double s, double v) { H = h; S = s; V = v; }
        public float NormalizedV { get { return (float)V; } set { V = value; } }
    }

    public static class HSVUtil {
        public static HsvColor ConvertRgbToHsv(Color color) {
            double r = color.r, g = color.g, b = color.b;
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), d = max - min, h = 0;
            if (d > 0) {
                if (max == r) h = 60 * (((g - b) / d) % 6);
                else if (max == g) h = 60 * ((b - r) / d + 2);
                else h = 60 * ((r - g) / d + 4);
                if (h < 0) h += 360;
            }
            return new HsvColor(h, max == 0 ? 0 : d / max, max);
        }

        // h in degrees (0..360), s and v in 0..1.
        public static Color ConvertHsvToRgb(double h, double s, double v, float alpha) {
            h = ((h % 360) + 360) % 360;
            double c = v * s, x = c * (1 - Math.Abs((h / 60) % 2 - 1)), m = v - c, r, g, b;
            if (h < 60) { r = c; g = x; b = 0; }
            else if (h < 120) { r = x; g = c; b = 0; }
            else if (h < 180) { r = 0; g = c; b = x; }
            else if (h < 240) { r = 0; g = x; b = c; }
            else if (h < 300) { r = x; g = 0; b = c; }
            else { r = c; g = 0; b = x; }
            return new Color((float)(r + m), (float)(g + m), (float)(b + m), alpha);
        }
    }
}
