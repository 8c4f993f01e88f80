using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Put on a button inside a ScrollRect: drags on the button still scroll the list, and IsDragged
/// tells the click that ends a drag to do nothing.
/// </summary>
public class OnDragButtonInScroll : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    ScrollRect scroll;

    public bool IsDragged { get; private set; }

    void Awake() {
        scroll = GetComponentInParent<ScrollRect>();
    }

    public void OnBeginDrag(PointerEventData eventData) {
        IsDragged = true;
        if (scroll) scroll.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData) {
        if (scroll) scroll.OnDrag(eventData);
    }

    /// <summary>
    /// The click of the releasing touch comes in the same frame, so the flag drops a frame later.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
        if (scroll) scroll.OnEndDrag(eventData);
        if (isActiveAndEnabled) StartCoroutine(ReleaseNumerator());
        else IsDragged = false;
    }

    IEnumerator ReleaseNumerator() {
        yield return null;
        IsDragged = false;
    }
}
