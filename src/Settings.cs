/*
 * Persists the music and effects volumes and the graphics level in PlayerPrefs. Each setting has a
 * Temp field for a pending value; the parameterless Save copies that value into storage, while the
 * other overload saves the value it is given.
 */
using JalleLix.Tools;
using UnityEngine;

public class Settings {

    #region GETTERS

    public static float Music {
        get {
            return ParameterMusic;
        }
    }

    public static float SFX {
        get {
            return ParameterSFX;
        }
    }

    public static GraphicLevels Graphics {
        get {
            return ParameterGraphics;
        }
    }

    #endregion

    #region MUSIC

    const string keyMusic = "parameter_music";

    /// <summary>
    /// Not persisted on its own; only SaveMusic() writes it.
    /// </summary>
    public static float TempMusic;

    public static void SaveMusic(float value) {
        ParameterMusic = value;
    }

    public static void SaveMusic() {
        SaveMusic(TempMusic);
    }

    static float ParameterMusic {
        get {
            // A missing key reads as 0, so the volumes are silent and graphics are LOW until
            // CORE's first start saves its defaults.
            return PlayerPrefs.GetFloat(keyMusic);
        }
        set {
            PlayerPrefs.SetFloat(keyMusic, value);
        }
    }

    #endregion

    #region SFX

    const string keySFX = "parameter_sfx";

    public static float TempSFX;

    public static void SaveSFX(float value) {
        ParameterSFX = value;
    }

    public static void SaveSFX() {
        SaveSFX(TempSFX);
    }

    static float ParameterSFX {
        get {
            return PlayerPrefs.GetFloat(keySFX);
        }
        set {
            PlayerPrefs.SetFloat(keySFX, value);
        }
    }

    #endregion

    #region GRAPHICS

    const string keyGraphics = "parameter_graphics";

    public enum GraphicLevels {
        LOW,
        MEDIUM,
        HIGH,
    }

    public static GraphicLevels TempGraphics;

    public static void SaveGraphics(GraphicLevels value) {
        ParameterGraphics = value;
    }

    public static void SaveGraphics() {
        SaveGraphics(TempGraphics);
    }

    static GraphicLevels ParameterGraphics {
        get {
            // Stored as the enum's int, so reordering GraphicLevels changes what saved values
            // mean.
            return (GraphicLevels)PlayerPrefs.GetInt(keyGraphics);
        }
        set {
            PlayerPrefs.SetInt(keyGraphics, (int)value);
        }
    }

    #endregion

}
