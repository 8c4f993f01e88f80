// Stand-in for Unity UI scrolling and layout (ScrollRect, horizontal layout group): content moves by drag/normalized position; no automatic child layout.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    /// <summary>
    /// Unlike Unity's ScrollRect, a drag never sets velocity, any mouse button can drag, and there
    /// is no elastic movement: content is pulled back inside its bounds only when a drag ends or
    /// while a set velocity moves it.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true;
        public float decelerationRate = 0.135f;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector3 lastPos, dragStartContent;
        Vector2 dragStartPointer;
        bool dragging;

        RectTransform View { get { return viewport != null ? viewport : (RectTransform)transform; } }
        // Content and view extents along one axis, in the view's local space.
        void Extents(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize) {
            var v = View; var vr = v.rect; var cr = content.rect;
            var a = v.InverseTransformPoint(content.TransformPoint(new Vector3(cr.x, cr.y, 0f)));
            var b = v.InverseTransformPoint(content.TransformPoint(new Vector3(cr.x + cr.width, cr.y + cr.height, 0f)));
            viewMin = axis == 0 ? vr.x : vr.y; viewSize = axis == 0 ? vr.width : vr.height;
            contentMin = axis == 0 ? Math.Min(a.x, b.x) : Math.Min(a.y, b.y);
            contentSize = axis == 0 ? Math.Abs(b.x - a.x) : Math.Abs(b.y - a.y);
        }
        float GetNormalized(int axis) {
            if (content == null) return 0f;
            float vm, vs, cm, cs; Extents(axis, out vm, out vs, out cm, out cs);
            if (cs <= vs) return vm > cm ? 1f : 0f;
            return (vm - cm) / (cs - vs);
        }
        void SetNormalized(int axis, float value) {
            if (content == null) return;
            float vm, vs, cm, cs; Extents(axis, out vm, out vs, out cm, out cs);
            Shift(axis, vm - value * (cs - vs) - cm);
            velocity = Vector2.zero;
        }
        void Shift(int axis, float d) {
            if (Math.Abs(d) < 0.01f) return;
            var v = View;
            var w = v.TransformPoint(axis == 0 ? new Vector3(d, 0f, 0f) : new Vector3(0f, d, 0f)) - v.TransformPoint(Vector3.zero);
            content.position = content.position + w;
        }
        void Clamp() { if (horizontal) Keep(0); if (vertical) Keep(1); }
        void Keep(int axis) { var n = GetNormalized(axis); float vm, vs, cm, cs; Extents(axis, out vm, out vs, out cm, out cs); if (cs > vs && (n < 0f || n > 1f)) SetNormalized(axis, n < 0f ? 0f : 1f); }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(0, value); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(1, value); } }
        public Vector2 normalizedPosition {
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
            set { SetNormalized(0, value.x); SetNormalized(1, value.y); }
        }

        public void OnBeginDrag(PointerEventData e) {
            if (content == null || !IsActive()) return;
            velocity = Vector2.zero; dragging = true;
            dragStartContent = content.position; dragStartPointer = e.pressPosition;
        }
        public void OnDrag(PointerEventData e) {
            if (!dragging || content == null) return;
            var p = dragStartContent;
            // Adds the raw screen-pixel pointer delta to the world position, whereas Unity first
            // converts the pointer into the view's local space.
            content.position = new Vector3(horizontal ? p.x + e.position.x - dragStartPointer.x : p.x, vertical ? p.y + e.position.y - dragStartPointer.y : p.y, p.z);
        }
        public void OnEndDrag(PointerEventData e) { if (!dragging) return; dragging = false; if (content != null) Clamp(); }

        void OnEnable() { if (content != null) lastPos = content.localPosition; }
        void LateUpdate() {
            if (content == null) return;
            if (!dragging && (velocity.x != 0f || velocity.y != 0f)) {
                float dt = Time.unscaledDeltaTime;
                content.localPosition = content.localPosition + new Vector3(horizontal ? velocity.x * dt : 0f, vertical ? velocity.y * dt : 0f, 0f);
                velocity = velocity * (float)Math.Pow(decelerationRate, dt);
                if (velocity.magnitude < 1f) velocity = Vector2.zero;
                Clamp();
            }
            if (content.localPosition != lastPos) { lastPos = content.localPosition; onValueChanged.Invoke(normalizedPosition); }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
        protected RectTransform[] LaidOut() {
            return transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).OfType<RectTransform>().ToArray();
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup {
        public float spacing;
        protected abstract bool Vertical { get; }
        // Preferred size: children sizes plus spacing along the axis, the largest child across it, plus padding.
        float Preferred(bool alongY) {
            // Unlike Unity, sizes come from the children's current rects rather than their
            // preferred sizes, and children marked to ignore layout are not skipped.
            var ch = LaidOut();
            var sizes = ch.Select(c => alongY ? c.rect.height : c.rect.width).ToArray();
            float inner = alongY == Vertical ? sizes.Sum() + spacing * Math.Max(0, ch.Length - 1) : (sizes.Length > 0 ? sizes.Max() : 0f);
            return inner + (alongY ? padding.top + padding.bottom : padding.left + padding.right);
        }
        public float preferredWidth { get { return Preferred(false); } }
        public float preferredHeight { get { return Preferred(true); } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override bool Vertical { get { return false; } } }
}
