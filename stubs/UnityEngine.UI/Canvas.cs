// Stand-in for Unity's Canvas, CanvasGroup, CanvasScaler and GraphicRaycaster: plain state the pointer helper (UIInput) honours.
using UnityEngine.EventSystems;

namespace UnityEngine {
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour {
        public int sortingOrder;
    }

    public sealed class CanvasGroup : Behaviour {
        float _alpha = 1f;
        public float alpha { get { return _alpha; } set { _alpha = value < 0f ? 0f : value > 1f ? 1f : value; } }
        public bool interactable = true;
        public bool blocksRaycasts = true;

        // True when every enabled CanvasGroup on t and its parents allows interaction (or raycasts).
        internal static bool Allows(Transform t, bool interaction) {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !(interaction ? g.interactable : g.blocksRaycasts)) return false;
            return true;
        }
    }
}

namespace UnityEngine.UI {
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public float matchWidthOrHeight;
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour { }
}
