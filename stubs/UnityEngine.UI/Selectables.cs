// Stand-in for Unity UI selectables (Selectable, Button, Toggle, ToggleGroup, Slider) with Unity's value/event rules.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    [Serializable]
    public struct SpriteState {
        public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite;
    }

    /// <summary>
    /// Unlike Unity's Selectable, this one keeps no selection or navigation and applies no visual
    /// transition: transition and spriteState are stored but never used.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    // Takes pointer down/up itself, as Unity's does, so a press on it never reaches a handler above it.
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; }
        public virtual bool IsInteractable() { return interactable && CanvasGroup.Allows(transform, true); }
    }

    public class Button : Selectable, IPointerClickHandler {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    /// <summary>
    /// Unlike Unity's Toggle, no graphic is shown or hidden when isOn changes.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;
        ToggleGroup _group;
        public ToggleGroup group {
            get { return _group; }
            set { var old = _group; _group = value; if (value != null && value != old && _isOn && IsActive()) value.NotifyToggleOn(this); }
        }
        public bool isOn { get { return _isOn; } set { Set(value); } }
        void Set(bool value) {
            if (_isOn == value) return;
            _isOn = value;
            // In an active group that may not be switched off, the last toggle on stays on.
            if (_group != null && _group.isActiveAndEnabled && IsActive() && (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff))) {
                _isOn = true;
                _group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(_isOn);
        }
        public virtual void OnPointerClick(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour {
        public bool allowSwitchOff;
        Toggle[] Toggles() { return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.IsActive()).ToArray(); }
        internal void NotifyToggleOn(Toggle toggle) { foreach (var t in Toggles()) if (t != toggle) t.isOn = false; }
        public bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }
        void Start() {
            var ts = Toggles();
            var on = ts.Where(t => t.isOn).ToArray();
            if (on.Length > 1) NotifyToggleOn(on[0]);
            else if (on.Length == 0 && !allowSwitchOff && ts.Length > 0) ts[0].isOn = true;
        }
    }

    /// <summary>
    /// Unlike Unity's Slider, there is no fill or handle, and presses or drags never move the
    /// value; it changes only through the setters.
    /// </summary>
    public class Slider : Selectable {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        float _min, _max = 1f, _value;
        bool _whole;
        public float minValue { get { return _min; } set { _min = value; Set(_value); } }
        public float maxValue { get { return _max; } set { _max = value; Set(_value); } }
        public bool wholeNumbers { get { return _whole; } set { _whole = value; Set(_value); } }
        public float value { get { return _whole ? (float)Math.Round(_value) : _value; } set { Set(value); } }
        void Set(float v) {
            v = v < _min ? _min : v > _max ? _max : v;
            if (_whole) v = (float)Math.Round(v);
            if (_value == v) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }
}
