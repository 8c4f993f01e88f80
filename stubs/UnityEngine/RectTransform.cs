// Stand-in for UnityEngine.RectTransform and RectTransformUtility: anchors/pivot/size layout over the Transform's local position.
namespace UnityEngine {
    public sealed class RectTransform : Transform {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _pivot = new Vector2(0.5f, 0.5f);
        Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }
        public Vector2 anchorMin { get { return _anchorMin; } set { var a = anchoredPosition; _anchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return _anchorMax; } set { var a = anchoredPosition; _anchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get { return _pivot; } set { var a = anchoredPosition; _pivot = value; anchoredPosition = a; } }

        // A root Canvas spans the screen; otherwise the size is sizeDelta plus the anchored share of the parent rect.
        Vector2 Size() {
            var p = parent as RectTransform;
            if (p == null && GetComponent<Canvas>() != null) return new Vector2(Screen.width, Screen.height);
            var ps = p != null ? p.Size() : Vector2.zero;
            return new Vector2(_sizeDelta.x + (_anchorMax.x - _anchorMin.x) * ps.x, _sizeDelta.y + (_anchorMax.y - _anchorMin.y) * ps.y);
        }
        public Rect rect { get { var s = Size(); return new Rect(-_pivot.x * s.x, -_pivot.y * s.y, s.x, s.y); } }

        // Point in the parent's space that anchoredPosition is measured from.
        Vector2 Reference() {
            var p = parent as RectTransform;
            if (p == null) return Vector2.zero;
            var r = p.rect;
            return new Vector2(r.x + r.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
                               r.y + r.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
        }
        public Vector2 anchoredPosition {
            get { var r = Reference(); return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { var r = Reference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }
        public Vector2 offsetMin {
            get { var a = anchoredPosition; return new Vector2(a.x - _sizeDelta.x * _pivot.x, a.y - _sizeDelta.y * _pivot.y); }
            set {
                var m = offsetMin; var d = new Vector2(value.x - m.x, value.y - m.y); var a = anchoredPosition;
                _sizeDelta = new Vector2(_sizeDelta.x - d.x, _sizeDelta.y - d.y);
                anchoredPosition = new Vector2(a.x + d.x * (1f - _pivot.x), a.y + d.y * (1f - _pivot.y));
            }
        }
        public Vector2 offsetMax {
            get { var a = anchoredPosition; return new Vector2(a.x + _sizeDelta.x * (1f - _pivot.x), a.y + _sizeDelta.y * (1f - _pivot.y)); }
            set {
                var m = offsetMax; var d = new Vector2(value.x - m.x, value.y - m.y); var a = anchoredPosition;
                _sizeDelta = new Vector2(_sizeDelta.x + d.x, _sizeDelta.y + d.y);
                anchoredPosition = new Vector2(a.x + d.x * _pivot.x, a.y + d.y * _pivot.y);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size) {
            var p = parent as RectTransform;
            var ps = p != null ? p.Size() : Vector2.zero;
            if (axis == Axis.Horizontal) _sizeDelta = new Vector2(size - (_anchorMax.x - _anchorMin.x) * ps.x, _sizeDelta.y);
            else _sizeDelta = new Vector2(_sizeDelta.x, size - (_anchorMax.y - _anchorMin.y) * ps.y);
        }
        /// <summary>
        /// An array shorter than four throws here; Unity logs an error instead.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray) {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }
    }

    public static class RectTransformUtility {
        // UI positions are world positions here (no canvas camera), so a screen point maps straight into the rect's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            // cam is ignored here; Unity uses it to cast a ray onto the rect's plane for camera
            // and world-space canvases, and returns false when that ray misses the plane.
            var p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
    }
}
