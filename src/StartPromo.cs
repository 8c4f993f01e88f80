/*
 * Shows a promo panel over a blurred backdrop at most once per session while the game is in the
 * menu. The check runs at Start and on every scene load. The share button opens the configured
 * URL. Either button hides the panel and marks it as viewed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartPromo : MonoBehaviour {
    /// <summary>
    /// This is an instance field, so "viewed" lasts only as long as this object exists.
    /// </summary>
    bool hasSessionView = false;

    [SerializeField] private UIGroup group;
    [SerializeField] private Button btnShare;
    [SerializeField] private Button btnClose;

    [SerializeField] private StaticBlurUI blurUI;
    [SerializeField] private string url;

    #region Singleton

    private static StartPromo _main = null;

    void OnEnable () {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    void OnDisable () {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading (Scene scene, LoadSceneMode mode) {
        Init ();
    }

    public static StartPromo main {
        get {
        	return _main;
        }
    }

    void Awake() {
        if (!_main) {
        	_main = this;
        } else {
        	Destroy (gameObject);
        }
    }

    #endregion

    void Start() {
        btnShare.onClick.AddListener (Share);
        btnClose.onClick.AddListener (Hide);

        Init ();
    }

    void Init() {
        Debug.LogWarning ("Banner inited");

        // Outside the menu scene state, nothing is shown.
        if (Game.SceneState != Game.SCENE_STATE.MENU)
            return;

        if (hasSessionView)
            return;

        Show ();
    }

    public static void Show() {
        // Returns quietly if no StartPromo has set itself as the instance.
        if (!main)
            return;

        // The group's Show is handed to RenderBlur as a callback, so the panel is shown through
        // the blur step rather than straight away.
        main.blurUI.RenderBlur (main.group.Show);
    }
    void Share() {
        Application.OpenURL (url);

        Hide ();
    }
    void Hide() {
        group.Hide ();
        blurUI.StopBlur ();

        // Share also calls Hide, so sharing and closing both stop later scene loads from showing
        // the promo again.
        hasSessionView = true;
    }
}
