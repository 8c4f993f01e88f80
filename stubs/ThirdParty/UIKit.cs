// Stand-in for the DuloGames UI kit widgets: UIWindow and UIGroup show/hide by (de)activating their GameObject; UIUnitFrame_Bar holds a bar's value.
using UnityEngine;

public class UIWindow : MonoBehaviour {
    public void Show() { Show(false); }
    public void Show(bool instant) { gameObject.SetActive(true); }
    public void Hide() { Hide(false); }
    public void Hide(bool instant) { gameObject.SetActive(false); }
}

public class UIGroup : MonoBehaviour {
    public void Show() { gameObject.SetActive(true); }
    public void Hide() { gameObject.SetActive(false); }
}

public class UIUnitFrame_Bar : MonoBehaviour {
    public int value;
    public int maxValue = 100;
}
