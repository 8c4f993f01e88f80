using UnityEngine;

/// <summary>
/// In-game UI parts: the main panel (settings button, radar frame...), the HUD (controls) and the
/// dashboard (speed, health). Each static call does nothing until the Game scene's instance exists.
/// </summary>
public class UI_GAME : MonoBehaviour {

    #region MAIN

    static UI_GAME _main = null;
    public static UI_GAME main { get { return _main; } }

    void Awake() {
        if (!_main)
            _main = this;
        else
            Destroy(this);
    }

    #endregion

    [SerializeField] GameObject pnlMain;
    [SerializeField] GameObject pnlHUD;
    [SerializeField] GameObject pnlDashboard;

    public static void Main(bool active) {
        if (main && main.pnlMain) main.pnlMain.SetActive(active);
    }

    public static void HUD(bool active) {
        if (main && main.pnlHUD) main.pnlHUD.SetActive(active);
    }

    public static void Dashboard(bool active) {
        if (main && main.pnlDashboard) main.pnlDashboard.SetActive(active);
    }
}
