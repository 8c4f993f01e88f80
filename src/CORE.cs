/*
 * Central app controller kept as a single instance. It hooks scene loading, waits one fixed step,
 * then runs per-scene setup; on the menu this first seeds first-run preferences and then
 * initialises the menu UI singletons. LoadScene maps an enum to a scene name, stores an optional
 * one-shot callback and hands the load to LOADING, and Initialize later runs and clears that
 * callback. It also exposes inspector settings and platform and build constants, and registers
 * debug-menu actions at Start.
 */
using JalleLix.Tools;
using RotaryHeart.Lib.SerializableDictionary;
using System;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class CORE : MonoBehaviour {

    bool initDebug;

    #region Settings

    [SerializeField]
    GraphicsDictionary startGraphics;
    [SerializeField, Range(0f, 1f)]
    float startMusic = 1;
    [SerializeField, Range(0f, 1f)]
    float startSFX = 1;
    [SerializeField]
    GameMode mode = GameMode.CLASSIC;

    /// <summary>
    /// Index into CONTENT.CARS, in enumeration order, of the car that FirstStart grants.
    /// </summary>
    [SerializeField]
    int c;
    /// <summary>
    /// FirstStart adds c1 and c2 to the balances through Currency.Debit.
    /// </summary>
    [SerializeField]
    Points c1;
    [SerializeField]
    Points c2;

    [SerializeField]
    int expLimit;

    [SerializeField]
    bool preLoadVinyls;

    public RectTransform canvasCore;

    #endregion

    #region MAIN

    static CORE _main = null;

    public static CORE main {
        get {
            return _main;
        }
    }

    /// <summary>
    /// A duplicate destroys its whole GameObject, unlike CLASSES and CONTENT, which remove only the
    /// component.
    /// </summary>
    void Awake() {
        if (!_main)
            _main = this;
        else
            Destroy(this.gameObject);
    }

    #endregion

    #region ON_LEVEL_LOADED

    void OnEnable() {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable() {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
        StartCoroutine(InitializeNumerator(scene));
    }

    /// <summary>
    /// Initialize runs one fixed step after the load rather than inside the sceneLoaded callback.
    /// </summary>
    IEnumerator InitializeNumerator(Scene scene) {
        yield return new WaitForFixedUpdate();
        Initialize(scene);
    }

    void Initialize(Scene scene) {
        // Without a LOADING instance nothing runs, and the pending callback is neither invoked nor
        // cleared, so it stays for the next load.
        if (!LOADING.main) return;
        switch (scene.name) {
            case "Menu": // MENU
                // On the first run the seeding finishes before any of the UI Init calls below.
                FirstStart();
                UI_MARKET.main.Init();
                UI_MENU.main.Init();
                UI_SETTINGS.main.Init();
                UI_CUSTOMIZATION.main.Init();
                UI_PROFILE.main.Init();

                // The rate prompt appears at game counts 5, 10, 15 and so on, never at 0.
                if (Statistics.GamesGet() > 0 && Statistics.GamesGet() % 5 == 0)
                    RateSystem.Show();
                LOADING.Hide();
                break;
            case "Game": // GAME
                break;
            default: break;
        }
        // The callback is one-shot: clearing it after it runs keeps a later load from repeating
        // it.
        if (OnSceneLoadedAction != null) {
            OnSceneLoadedAction();
            OnSceneLoadedAction = null;
        }
    }

    #endregion

    #region START

    void Start() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // initDebug keeps this instance from registering the debug entries twice.
        if (initDebug) return;
        initDebug = true;
        DEBUGMENU.Add("check bundles", () => {
            ASSETBUNDLES.Bundles.ToList().ForEach(x => Debug.LogWarning(x.Key));
        });
        DEBUGMENU.Add("destroy", () => {
            GameInit.main.playerController.playerData.player.Health = 10;
        });
        DEBUGMENU.Add("check online", () => {
            Debug.LogWarning(Game.IsOnline);
        });
        DEBUGMENU.Add("check PARALEL", () => {
            Debug.LogWarning(Game.ParallelMode);
        });
        DEBUGMENU.Add("check mode", () => {
            Debug.LogWarning(Game.Mode);
        });
        DEBUGMENU.Add("check EU", () => {
            Common.IsCountryFromEEA((x) => {
                Debug.LogWarning("EEA: " + x);
            });
        });
        DEBUGMENU.Add("interstitial", () => {
            AdmobAd.interstitial.Show();
        });
        DEBUGMENU.Add("rewardedVideo", () => {
            AdmobAd.rewardedVideo.Show(() => {
                Debug.Log("rewarded success");
            });
        });
        DEBUGMENU.Add("banner show", () => {
            AdmobAd.banner.Show();
        });
        DEBUGMENU.Add("banner hide", () => {
            AdmobAd.banner.Hide();
        });
    }

    #endregion

    #region GETTERS

    public GameMode Mode {
        get {
            return mode;
        }
    }

    public static int ExpLimit {
        get {
            return main.expLimit;
        }
    }

    public static bool InMenu {
        get {
            // Uses the same literal names as Initialize's switch; renaming a scene means changing
            // both.
            return SceneManager.GetActiveScene().name == "Menu";
        }
    }

    public static bool InGame {
        get {
            return SceneManager.GetActiveScene().name == "Game";
        }
    }

    public static bool PreLoadVinyls {
        get {
            return main.preLoadVinyls;
        }
        set {
            main.preLoadVinyls = value;
        }
    }

    public static Platforms Platform {
        get {
            // Always ANDROID, so startGraphics needs an ANDROID entry for FirstStart to read.
            return Platforms.ANDROID;
        }
    }

    public static Versions Version {
        get {
            return Versions.FREE;
        }
    }

    public static ApplicationManager.ApplicationIdentifier ApplicationIdentifier {
        get {
            // Built fresh on each read from the bundle identifier and the inspector's _appleID.
            return new ApplicationManager.ApplicationIdentifier(Application.identifier, main._appleID);
        }
    }

    [SerializeField]
    string _appleID;

    #endregion

    #region METHODS

    public void RemoveAds() {
        AdmobAd.RemoveAds();
        if (InMenu)
            UI_SETTINGS.main.pnlRemoveAds.SetActive(false);
    }

    #endregion

    #region First Start

    const string keyFirstStart = "parameter_first_start";

    void FirstStart() {
        // A missing key reads as 0, which is false, so seeding runs once until the preferences are
        // cleared.
        if (ParameterFirstStart) return;
        ParameterFirstStart = true;
        Settings.SaveMusic(startMusic);
        Settings.SaveSFX(startSFX);
        Settings.SaveGraphics(startGraphics[Platform]);
        Currency.Debit(c1);
        Currency.Debit(c2);
        // CarSet both grants ownership of this car and selects it.
        CARS.CarSet(CONTENT.CARS.ElementAt(c).Key);
        Statistics.NickNameSet(GetRandomNickName());
        Game.Set(Mode);
    }

    string GetRandomNickName() {
        // Range(1, 6) excludes 6, so names get 1 to 5 digits, for example "Driver407".
        int length = UnityEngine.Random.Range(1, 6);
        StringBuilder builder = new StringBuilder();
        System.Random random = new System.Random();
        for (var i = 0; i < length; i++) {
            char digit = "0123456789"[random.Next(0, "0123456789".Length)];
            builder.Append(digit);
        }
        return "Driver" + builder;
    }

    static bool ParameterFirstStart {
        get {
            return PlayerPrefs.GetInt(keyFirstStart) == 1;
        }
        set {
            PlayerPrefs.SetInt(keyFirstStart, value ? 1 : 0);
        }
    }

    #endregion

    #region SCENES

    public static void LoadScene(SceneName scene, UnityAction call = null) {
        string sceneName = string.Empty;
        switch (scene) {
            case SceneName.MENU: sceneName = "Menu"; break;
            case SceneName.GAME: sceneName = "Game"; break;
        }
        // Stored before the load starts; a second LoadScene before the first one finishes replaces
        // the pending callback.
        main.OnSceneLoadedAction = call;
        LOADING.LoadScene(sceneName);
    }

    public static void LoadGame(UnityAction call = null) {
        LoadScene(SceneName.GAME, call);
    }

    public static void LoadMenu(UnityAction call = null) {
        LoadScene(SceneName.MENU, call);
    }

    public enum SceneName {
        MENU,
        GAME,
    }

    UnityAction OnSceneLoadedAction;

    #endregion

    #region ENUMS

    public enum Platforms {
        ANDROID,
        IOS,
        UNEXPECTED_PLATFORM
    }

    public enum Versions {
        FREE,
    }

    #endregion

    #region DICTIONARIES

    [Serializable]
    public class GraphicsDictionary : SerializableDictionaryBase<Platforms, Settings.GraphicLevels> { }

    #endregion

}
