// Stand-in for Unity's input module/ExecuteEvents: the host's player input (tap, drag, type, slide) sent to UI handlers, and a one-line widget description.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
    public static class UIInput {
        // The pointer reaches go when it is active, no enabled CanvasGroup above blocks raycasts, and its nearest Canvas is enabled
        // and has no GraphicRaycaster or an enabled one.
        public static bool Reachable(GameObject go) {
            if (go == null || !go.activeInHierarchy || !CanvasGroup.Allows(go.transform, false)) return false;
            for (var t = go.transform; t != null; t = t.parent) {
                var c = t.GetComponent<Canvas>();
                if (c == null) continue;
                var rs = t.GetComponents<GraphicRaycaster>();
                return c.enabled && (rs.Length == 0 || rs.Any(r => r.enabled));
            }
            return true;
        }

        // Screen point at (u, v) of go's rect (0..1 each; 0.5, 0.5 is the centre). UI world positions are screen positions here.
        public static Vector2 PointIn(GameObject go, float u, float v) {
            var rt = go.transform as RectTransform;
            if (rt == null) { var p = go.transform.position; return new Vector2(p.x, p.y); }
            var r = rt.rect;
            var w = rt.TransformPoint(new Vector3(r.x + r.width * u, r.y + r.height * v, 0f));
            return new Vector2(w.x, w.y);
        }

        // Press and release on go's centre: pointer down/up/click go to the first object up the hierarchy that handles them
        // (Button clicks, Toggle flips). False when the pointer cannot reach go or nothing handles the press.
        public static bool Tap(GameObject go) {
            if (!Reachable(go)) return false;
            var d = Pointer(PointIn(go, 0.5f, 0.5f));
            var press = Press(go, d);
            if (press == null) return false;
            Send<IPointerUpHandler>(press, h => h.OnPointerUp(d));
            if (press == Handler<IPointerClickHandler>(go)) Send<IPointerClickHandler>(press, h => h.OnPointerClick(d));
            return true;
        }

        // Press at from, move to to in steps (begin drag, drag per step, end drag to the first drag handler up the hierarchy),
        // release. A release after a drag is no click; with no drag handler it clicks like a tap. afterStep runs after each move (e.g. a frame).
        public static bool Drag(GameObject go, Vector2 from, Vector2 to, int steps = 5, Action afterStep = null) {
            if (!Reachable(go)) return false;
            var d = Pointer(from);
            var press = Press(go, d);
            var drag = Handler<IDragHandler>(go);
            steps = Math.Max(1, steps);
            for (int i = 1; i <= steps; i++) {
                float k = (float)i / steps;
                var p = new Vector2(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k);
                d.delta = new Vector2(p.x - d.position.x, p.y - d.position.y);
                d.position = p;
                if (drag != null) {
                    if (!d.dragging) { d.dragging = true; Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(d)); }
                    Send<IDragHandler>(drag, h => h.OnDrag(d));
                }
                afterStep?.Invoke();
            }
            if (drag != null) { Send<IEndDragHandler>(drag, h => h.OnEndDrag(d)); d.dragging = false; }
            if (press != null) {
                Send<IPointerUpHandler>(press, h => h.OnPointerUp(d));
                if (drag == null && press == Handler<IPointerClickHandler>(go)) Send<IPointerClickHandler>(press, h => h.OnPointerClick(d));
            }
            return press != null || drag != null;
        }

        // Types text into go's TMP_InputField key by key, replacing what was there (onValueChanged per keystroke), then ends the edit (onEndEdit).
        public static bool Type(GameObject go, string text) {
            var tmp = go != null ? go.GetComponent<TMP_InputField>() : null;
            if (tmp == null || !Reachable(go) || !tmp.IsActive() || !tmp.IsInteractable()) return false;
            if (string.IsNullOrEmpty(text)) tmp.text = "";
            for (int i = 1; i <= (text ?? "").Length; i++) tmp.text = text.Substring(0, i);
            tmp.onEndEdit.Invoke(tmp.text);
            return true;
        }

        // Moves go's Slider to value (clamped by the widget; onValueChanged when it changes).
        public static bool SetValue(GameObject go, float value) {
            var slider = go != null ? go.GetComponent<Slider>() : null;
            if (slider == null || !Reachable(go) || !slider.IsActive() || !slider.IsInteractable()) return false;
            slider.value = value;
            return true;
        }

        // What go's enabled UI components show (an animation during its first run), e.g. "GO" [button], [toggle on], [slider 0.5], [input "abc"], [image star fill 0.3].
        public static string Describe(GameObject go) {
            var parts = new List<string>();
            foreach (var c in go.GetComponents<Component>()) {
                if (c is Behaviour b && !b.enabled) continue;
                string s = null;
                if (c is TMP_InputField tf) s = "[input " + Q(tf.text) + State(tf) + "]";
                else if (c is TMP_Text tt) s = Q(tt.text) + (tt.color != Color.white ? " [color " + C(tt.color) + "]" : "");
                else if (c is Text lt) s = Q(lt.text) + " [font " + (lt.font != null ? lt.font.name : "none") + " " + lt.fontSize + " " + lt.fontStyle + " color " + C(lt.color) + "]";
                else if (c is Button bt) s = "[button" + State(bt) + "]";
                else if (c is Toggle tg) s = "[toggle " + (tg.isOn ? "on" : "off") + State(tg) + "]";
                else if (c is Slider sl) s = "[slider " + F(sl.value) + " (" + F(sl.minValue) + ".." + F(sl.maxValue) + ")" + State(sl) + "]";
                else if (c is ScrollRect sr) s = "[scroll " + F(sr.horizontalNormalizedPosition) + "," + F(sr.verticalNormalizedPosition) + "]";
                else if (c is Image im && (im.sprite != null || im.fillAmount < 1f || im.color != Color.white))
                    s = "[image" + (im.sprite != null ? " " + im.sprite.name : "") + (im.fillAmount < 1f ? " fill " + F(im.fillAmount) : "") + (im.color != Color.white ? " color " + C(im.color) : "") + "]";
                else if (c is RawImage ri && (ri.texture != null || ri.color != Color.white))
                    s = "[rawimage" + (ri.texture is RenderTexture rt ? " render " + rt.width + "x" + rt.height : ri.texture != null ? " " + ri.texture.name : "")
                        + (ri.color != Color.white ? " color " + C(ri.color) : "") + "]";
                else if (c is UIUnitFrame_Bar bar) s = "[bar " + bar.value + "/" + bar.maxValue + "]";
                else if (c is Animator an && an.stateName != null && an.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) s = "[animation " + an.stateName + "]";
                else if (c is CanvasGroup g && (g.alpha < 1f || !g.interactable || !g.blocksRaycasts))
                    s = "[group alpha " + F(g.alpha) + (g.interactable ? "" : " locked") + (g.blocksRaycasts ? "" : " passthrough") + "]";
                if (s != null) parts.Add(s);
            }
            return string.Join(" ", parts);
        }

        static string State(Selectable s) { return (s.IsInteractable() ? "" : " disabled") + (Reachable(s.gameObject) ? "" : " blocked"); }
        static string Q(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }
        public static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
        public static string C(Color c) { return F(c.r) + "," + F(c.g) + "," + F(c.b) + "," + F(c.a); }

        static PointerEventData Pointer(Vector2 at) {
            return new PointerEventData(EventSystem.current) { position = at, pressPosition = at, button = PointerEventData.InputButton.Left };
        }
        static GameObject Press(GameObject go, PointerEventData d) {
            var down = Handler<IPointerDownHandler>(go);
            if (down != null) Send<IPointerDownHandler>(down, h => h.OnPointerDown(d));
            return down ?? Handler<IPointerClickHandler>(go);
        }
        static T[] Targets<T>(GameObject go) { return go.GetComponents<T>().Where(h => !(h is Behaviour b && !b.isActiveAndEnabled)).ToArray(); }
        static GameObject Handler<T>(GameObject go) {
            for (var t = go.transform; t != null; t = t.parent) if (Targets<T>(t.gameObject).Length > 0) return t.gameObject;
            return null;
        }
        // Like ExecuteEvents.Execute: every enabled handler on the object, an exception is logged and the rest still run.
        static void Send<T>(GameObject go, Action<T> call) {
            foreach (var h in Targets<T>(go)) { try { call(h); } catch (Exception e) { Debug.LogException(e); } }
        }
    }
}
