/*
 * Keeps the game's global configuration as static state: a main GameSettings and an optional
 * parallel one, with the ParallelMode flag choosing which one Settings returns. Set and
 * SetParallel install either a caller's object or a preset built by Get, and Set also stores the
 * matching GameMode in PlayerPrefs so it persists between sessions. IsOnline and SceneState are
 * worked out again on each read from the current settings and the active scene name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Game {
    public enum SCENE_STATE { MENU = 0, GAME = 1, NON_GAME = 2 }
    /// <summary>
    /// Stored as an int under the "mode" key; when nothing has been saved, PlayerPrefs.GetInt
    /// returns 0 and that is cast to GameMode as is.
    /// </summary>
    public static GameMode Mode {
        set {
            Debug.LogWarning("CHANGED mode");
            PlayerPrefs.SetInt("mode", (int) value);
        }
        get {
            return (GameMode) PlayerPrefs.GetInt("mode"); 
        }
    }

    public static bool IsOnline {
        get {
            // Before any settings are installed the game counts as offline rather than throwing.
            if (Settings == null)
                return false;
            return Settings.Server != ServerMode.OFFLAIN;
        }
    }

    public static bool ParallelMode;
    public static SCENE_STATE SceneState {
        get {
            // Compares against exact scene names, so any other scene name falls through to
            // NON_GAME.
            if (SceneManager.GetActiveScene().name == "Menu")
                return SCENE_STATE.MENU;
            if (SceneManager.GetActiveScene().name == "Game")
                return SCENE_STATE.GAME;
            return SCENE_STATE.NON_GAME;
        }
    }
    public static GameSettings Settings {
        get {
            if (ParallelMode)
                return SettingsParallel;
            return SettingsMain;
        }
    }

    private static GameSettings SettingsParallel = null;
    public static GameSettings SettingsMain;

    /// <summary>
    /// Only this pair of methods sets ParallelMode, and nothing in this class sets it back, so
    /// SettingsMain stays hidden behind Settings until other code clears the flag.
    /// </summary>
    public static void SetParallel(GameSettings CustomSettings) {
        ParallelMode = true;
        SettingsParallel = CustomSettings;
        Debug.LogWarning("CHANGED SETTINGS");
    }

    public static void SetParallel(GameMode mode) {
        ParallelMode = true;
        SettingsParallel = Get(mode);
        Debug.LogWarning("CHANGED SETTINGS");
    }

    /// <summary>
    /// A caller's own object is recorded as GameMode.CUSTOM, since no preset produced it.
    /// </summary>
    public static void Set(GameSettings CustomSettings) {
        SettingsMain = CustomSettings;
        Mode = GameMode.CUSTOM;
        Debug.LogWarning("CHANGED SETTINGS");
    }
    public static void Set(GameMode mode) {
        SettingsMain = Get(mode);
        Mode = mode;
        Debug.LogWarning("CHANGED SETTINGS");
    }

    /// <summary>
    /// Each call builds a fresh object. Assigning CloudRegion in these initializers writes
    /// PlayerPrefs at once, because that property is backed by PlayerPrefs; the CLASSIC_OFFLAIN
    /// preset leaves the stored region untouched.
    /// </summary>
    public static GameSettings Get(GameMode mode) {
        switch (mode) {
            case GameMode.CLASSIC: {
                return new GameSettings() {
                    Server = ServerMode.RANDOM,
                    CloudRegion = CloudRegionCode.none,
                    MaxPlayers = 6,
                    TimerHit = 0,
                    Lives = 1,
                    Statistics = true,
                    Currency = true,
                    ParallelMode = true
                };
            }
            case GameMode.CLASSIC_OFFLAIN: {
                return new GameSettings() {
                    Server = ServerMode.OFFLAIN,
                    MaxPlayers = 6,
                    TimerHit = 0,
                    Lives = 1,
                    Statistics = false,
                    Currency = true,
                    ParallelMode = false
                };
            }
            case GameMode.DEATHMATCH: {
                return new GameSettings() {
                    Server = ServerMode.RANDOM,
                    CloudRegion = CloudRegionCode.none,
                    MaxPlayers = 6,
                    TimerHit = 0,
                    Lives = 3,
                    Statistics = false,
                    Currency = true,
                    ParallelMode = false
                };
            }
            case GameMode.SURVIVE: {
                return new GameSettings() {
                    Server = ServerMode.RANDOM,
                    CloudRegion = CloudRegionCode.none,
                    MaxPlayers = 6,
                    TimerHit = 30,
                    Lives = 1,
                    Statistics = true,
                    Currency = true,
                    ParallelMode = false
                };
            }
            // Any other mode, CUSTOM included, gets the field defaults from GameSettings, such as
            // TimerHit 30 and Lives 1.
            default: {
                return new GameSettings();
            }
        }
    }
}
