/*
 * Wraps a ScrollSnap. It stores the current page in value and raises OnPageChange only when the
 * page differs from the stored one, and it passes item creation and page changes through to the
 * scroll.
 */
using UnityEngine.UI.Extensions;
using UnityEngine;
using UnityEngine.Events;

public class ScrollManager : MonoBehaviour
{
    public ScrollSnap scroll;
    [Range(0, 100)] public int visibleAtOnes;

    [Tooltip("Results")] int _value;
    public int value;

    public PageChangeEvent OnPageChange = new PageChangeEvent();

    [System.Serializable] public class PageChangeEvent : UnityEvent<int> { }

    void Start()
    {
        Init();
    }

    void Init()
    {
        scroll.onPageChange += OnValueChanged;
    }

    void OnValueChanged(int page)
    {
        // value starts at 0, so a first report of page 0 raises no event.
        if(value == page) return;
        value = page;
        OnPageChange.Invoke(page);
    }

    public void CreateItems(int count){
        scroll.CreateItems(count);
    }
    public void ChangePage(int page){
        scroll.ChangePage(page);
    }

}
