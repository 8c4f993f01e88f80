using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Loading screen kept across scenes: covers work run behind it, follows scene loads with a
/// progress bar and shows how many players have loaded before an online match.
/// </summary>
public class LOADING : MonoBehaviour {

    #region MAIN

    static LOADING _main = null;

    public static LOADING main {
        get {
            return _main;
        }
    }

    void Awake() {
        if (!_main) {
            _main = this;
            if (transform.parent == null)
                DontDestroyOnLoad(gameObject);
            txtPlayers.gameObject.SetActive(false);
        } else
            Destroy(gameObject);
    }

    #endregion

    #region Settings

    [SerializeField]
    GameObject pnlLoading;
    [SerializeField]
    CanvasGroup groupLoading;
    [SerializeField]
    Slider sliderProgress;
    [SerializeField]
    TextMeshProUGUI txtProgress;
    [SerializeField]
    TextMeshProUGUI txtPlayers;
    [SerializeField]
    float fadeTime = 0.3f;

    #endregion

    Coroutine fade;
    UnityAction onHidden;

    #region SHOW

    /// <summary>
    /// Shows the screen and runs call after delay seconds (real time), at least one frame later
    /// so the screen is drawn before the work starts. Without a loading screen call runs at once.
    /// </summary>
    public static void Show(UnityAction call, float delay = 0.3f) {
        if (!main) {
            if (call != null) call();
            return;
        }
        main.Open();
        main.StartCoroutine(main.DelayedNumerator(call, delay));
    }

    void Open() {
        // A show during a fade-out cancels it; whoever waited for the hide is answered now.
        if (fade != null) {
            StopCoroutine(fade);
            fade = null;
            RunHidden();
        }
        if (groupLoading) groupLoading.alpha = 1f;
        pnlLoading.SetActive(true);
        SetProgress(0f);
    }

    IEnumerator DelayedNumerator(UnityAction call, float delay) {
        if (delay > 0f)
            yield return new WaitForSecondsRealtime(delay);
        else
            yield return null;
        if (call != null) call();
    }

    #endregion

    #region HIDE

    public static void Hide() {
        Hide(false, null);
    }

    /// <summary>
    /// Runs call once the screen is fully hidden.
    /// </summary>
    public static void Hide(UnityAction call) {
        Hide(false, call);
    }

    /// <summary>
    /// With immediately the screen goes at once, without the fade-out.
    /// </summary>
    public static void Hide(bool immediately) {
        Hide(immediately, null);
    }

    static void Hide(bool immediately, UnityAction call) {
        if (!main) {
            if (call != null) call();
            return;
        }
        main.Close(immediately, call);
    }

    void Close(bool immediately, UnityAction call) {
        if (call != null) onHidden += call;
        if (!pnlLoading.activeSelf || immediately || !groupLoading || fadeTime <= 0f) {
            if (fade != null) StopCoroutine(fade);
            Hidden();
        } else if (fade == null)
            fade = StartCoroutine(FadeNumerator());
    }

    IEnumerator FadeNumerator() {
        for (float t = 0f; t < fadeTime; t += Time.unscaledDeltaTime) {
            groupLoading.alpha = 1f - t / fadeTime;
            yield return null;
        }
        Hidden();
    }

    void Hidden() {
        fade = null;
        pnlLoading.SetActive(false);
        txtPlayers.gameObject.SetActive(false);
        RunHidden();
    }

    void RunHidden() {
        UnityAction call = onHidden;
        onHidden = null;
        if (call != null) call();
    }

    #endregion

    #region SCENES

    /// <summary>
    /// Shows the screen, then loads the scene, following its progress. The scene's own setup
    /// hides the screen when it is ready.
    /// </summary>
    public static void LoadScene(string scene) {
        if (!main) {
            SceneManager.LoadSceneAsync(scene);
            return;
        }
        Show(() => {
            main.StartCoroutine(main.LoadNumerator(SceneManager.LoadSceneAsync(scene)));
        });
    }

    /// <summary>
    /// Shows the screen over a load started elsewhere and follows its progress.
    /// </summary>
    public static void LoadAsyncOperation(AsyncOperation operation) {
        if (!main) return;
        main.Open();
        main.StartCoroutine(main.LoadNumerator(operation));
    }

    IEnumerator LoadNumerator(AsyncOperation operation) {
        while (operation != null && !operation.isDone) {
            // Scene loads report up to 0.9 until activation.
            SetProgress(operation.progress / 0.9f);
            yield return null;
        }
        SetProgress(1f);
    }

    #endregion

    #region PROGRESS

    /// <summary>
    /// Progress from 0 to 1, e.g. of the bundle queue.
    /// </summary>
    public static void LoadingValue(float value) {
        if (!main) return;
        main.SetProgress(value);
    }

    void SetProgress(float value) {
        value = Mathf.Clamp01(value);
        sliderProgress.value = value;
        txtProgress.text = Mathf.RoundToInt(value * 100f) + "%";
    }

    /// <summary>
    /// Players whose car is loaded, players in the room, and room size; shown until the screen
    /// hides.
    /// </summary>
    public static void SetPlayersLoaded(int loaded, int current, int max) {
        if (!main) return;
        main.txtPlayers.gameObject.SetActive(true);
        main.txtPlayers.text = "PLAYERS LOADED " + loaded + "/" + current + "\nROOM " + current + "/" + max;
    }

    #endregion

}
