/*
 * Runs automatic AI matches over and over in debug builds. On each Menu scene load it schedules a
 * match start with the stored mode or custom settings. On each Game scene load it hooks game
 * events that switch the player to derby mode and accept the finish screen after a delay. A single
 * instance, reached through main, holds these settings and hosts every delayed action, and only
 * one delayed action waits at a time.
 */
using static JalleLix.Tools.Enum;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class DEBUGAUTOTESTS : MonoBehaviour
{
    //static coroutines storage
    static Coroutine exec;

    [SerializeField] private float delay = 5f;
    [SerializeField] private Activation testAI;
    [SerializeField] private Activation randomCar;
    [SerializeField] private GameMode mode;
    /// <summary>
    /// Not serialized, so it stays null until FindMatch(GameSettings) stores settings; only then
    /// can a Menu load rerun a custom match.
    /// </summary>
    GameSettings customSettings;

    //static class variable

    static DEBUGAUTOTESTS _main = null;
    public static DEBUGAUTOTESTS main { get { return _main; } }

    /// <summary>
    /// The first instance becomes main; later instances remove only this component and leave their
    /// GameObject in place.
    /// </summary>
    void Awake()
    {
        if (!_main)
        {
            _main = this;
            return;
        }
        Destroy(this);
    }

    /// <summary>
    /// Testing counts as on only in debug builds, so an ON value set in the inspector does nothing
    /// in a release build.
    /// </summary>
    bool TestAI { get { return testAI == Activation.ON && Debug.isDebugBuild; } }
    bool RandomCar { get { return randomCar == Activation.ON; } }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        Init(scene);
    }

    /// <summary>
    /// Runs on every scene load; with testing off it returns at once, so the cycle ends once Stop
    /// clears testAI.
    /// </summary>
    void Init(Scene scene)
    {
        if (!TestAI) return;

        switch (scene.name)
        {
            case "Menu":
                // CUSTOM without stored settings falls back to the mode overload, which passes
                // CUSTOM to Game.Set.
                if (mode == GameMode.CUSTOM && customSettings != null)
                    FindMatch(customSettings, RandomCar);
                else
                    FindMatch(mode, RandomCar);
                break;

            case "Game":
                // These handlers are added on every Game scene load and never removed here, so
                // repeated loads may stack subscriptions; they act only while testing is on.
                GameInit.OnLoadedCarSettings += OnLoadedCarSettings;
                GameInit.OnStart += StartMatch;
                GameInit.OnFinish += StopMatch;
                break;
        }
    }

    /// <summary>
    /// Entry point for debug menu items; the match is set up after main.delay real-time seconds,
    /// and a newer call cancels one still waiting.
    /// </summary>
    public static void FindMatch(GameMode mode, bool randomCar = false)
    {
        if (!Debug.isDebugBuild) return;

        // Run AI match
        ExecuteDelayed(() =>
        {
            Game.Set(mode);
            // Recording the mode and turning testAI on lets the next Menu load start the same kind
            // of match again.
            main.mode = mode;

            main.testAI = Activation.ON;

            if (randomCar)
                CARS.SelectedID = new System.Collections.Generic.List<int>(CONTENT.CARS.Keys)[Random.Range(0, CONTENT.CARS.Count)];

            main.randomCar = randomCar ? Activation.ON : Activation.OFF;

            UI_MENU.main.RunGame(true);
        }, main.delay);
    }

    public static void FindMatch(GameSettings settings, bool randomCar = false)
    {
        if (!Debug.isDebugBuild) return;

        // Run AI match
        ExecuteDelayed(() =>
        {
            // Custom
            Game.Set(settings);
            // Stored as CUSTOM with its settings, so Init takes the custom branch on the next Menu
            // load.
            main.mode = GameMode.CUSTOM;
            main.customSettings = settings;

            main.testAI = Activation.ON;

            if (randomCar)
                CARS.SelectedID = new System.Collections.Generic.List<int>(CONTENT.CARS.Keys)[Random.Range(0, CONTENT.CARS.Count)];

            main.randomCar = randomCar ? Activation.ON : Activation.OFF;

            UI_MENU.main.RunGame(true);
        }, main.delay);
    }

    /// <summary>
    /// Cancels a pending delayed start or accept and turns testing off, so later scene loads no
    /// longer start matches.
    /// </summary>
    public static void Stop()
    {
        if (!Debug.isDebugBuild) return;

        // Stop coroutine
        if (exec != null)
            main.StopCoroutine(exec);

        // Set default values
        main.testAI = Activation.OFF;

        // Stop game
        if (Game.SceneState == Game.SCENE_STATE.MENU)
            UI_MENU.main.RunGame(false);
    }

    void OnLoadedCarSettings()
    {
        // Randomizes the player's customization only when both testing and random car are on.
        if (!TestAI || !RandomCar) return;

        GameInit.main.playerController.Customization.LoadRandom();
    }

    void StartMatch()
    {
        if (!TestAI) return;
        GameInit.main.playerController.DerbyMode = true;
    }

    void StopMatch()
    {
        if (!TestAI) return;
        // Each call cancels the previous pending action, so even with stacked subscriptions only
        // one accept stays scheduled.
        ExecuteDelayed(() =>
        {
            UI_GAME_FINISH.Accept();
        }, delay);
    }

    /// <summary>
    /// Coroutines run on main, so main must already be set.
    /// </summary>
    static void ExecuteDelayed(UnityAction action, float delay)
    {
        // Create warning coroutine
        if (exec != null)
            main.StopCoroutine(exec);

        exec = main.StartCoroutine(ExecuteNumerator(action, delay));
    }

    static System.Collections.IEnumerator ExecuteNumerator(UnityAction action, float delay)
    {
        // Waits in real time, so Time.timeScale does not change the delay.
        yield return new WaitForSecondsRealtime(delay);
        action();
    }
}
