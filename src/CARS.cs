/*
 * Persists per-car state in PlayerPrefs: which car is selected, which cars are owned, and per-car
 * customisation such as colours, hood style, vinyl, window tint, rims, shadow values and camera
 * offsets. Each value is stored under a fixed prefix joined with the car id, so car 3's body
 * colour uses "parameter_bodycolor3" and every car gets its own keys. Most groups offer Set, Get,
 * an Is presence test and Delete; colours go through PlayerPrefsX, while numbers go through
 * PlayerPrefs directly. Points pairs a currency with an amount and is the type Currency and CORE
 * pass around, and PointsCar wraps one with a level.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Static-only and holds no fields beyond key constants; every call reads from or writes to
/// PlayerPrefs.
/// </summary>
public class CARS {

    #region SELECTED

    /// <summary>
    /// Every key prefix here is part of saved data: changing one leaves values stored under the old
    /// text unreachable.
    /// </summary>
    const string keySelected = "parameter_selected";

    public static int SelectedID {
        get {
            return ParameterSelected;
        }
        set {
            ParameterSelected = value;
        }
    }

    static int ParameterSelected {
        get {
            // With nothing saved, this falls back to the first key that CONTENT.CARS enumerates
            // and does not store it, so reading it needs a live CONTENT with at least one car.
            return PlayerPrefs.HasKey(keySelected) ? PlayerPrefs.GetInt(keySelected) : CONTENT.CARS.ElementAt(0).Key;
        }
        set {
            PlayerPrefs.SetInt(keySelected, value);
        }
    }

    #endregion

    #region CAR

    const string keyCar = "parameter_car";

    /// <summary>
    /// A car counts as owned only when the stored int is exactly 1; a missing key reads as 0, so a
    /// never-bought car is not owned.
    /// </summary>
    public static bool CarGet(int id) {
        return PlayerPrefs.GetInt(keyCar + id) == 1;
    }

    public static void CarSet(int id) {
        // Ownership is written before selection, and CORE's first start uses CarSet to both grant
        // and select the starting car.
        PlayerPrefs.SetInt(keyCar + id, 1);
        SelectedID = id;
    }

    public static void CarDelete(int id) {
        // Clears ownership only; SelectedID can still hold this id afterwards.
        PlayerPrefs.DeleteKey(keyCar + id);
    }

    #endregion

    #region BODY COLOR

    const string keyBodyColor = "parameter_bodycolor";

    public static void BodyColorSet(int id, Color color) {
        // The colour groups share one pattern: PlayerPrefsX stores the colour under prefix plus
        // id, the Is method tests that same key with PlayerPrefs.HasKey, and Delete removes it
        // with PlayerPrefs.DeleteKey.
        PlayerPrefsX.SetColor(keyBodyColor + id, color);
    }

    public static Color BodyColorGet(int id) {
        return PlayerPrefsX.GetColor(keyBodyColor + id);
    }

    public static bool BodyColorIs(int id) {
        return PlayerPrefs.HasKey(keyBodyColor + id);
    }

    public static void BodyColorDelete(int id) {
        PlayerPrefs.DeleteKey(keyBodyColor + id);
    }

    #endregion

    #region HOOD STYLE

    const string keyHoodStyle = "parameter_hoodstyle";

    public static CAR_PARTS_STYLE HoodStyleGet(int id) {
        // The stored int is cast straight back, so the numeric values of CAR_PARTS_STYLE must stay
        // stable for saved styles to keep their meaning; an unset key yields (CAR_PARTS_STYLE)0,
        // and HoodStyleIs is what tells that case apart.
        return (CAR_PARTS_STYLE)PlayerPrefs.GetInt(keyHoodStyle + id);
    }

    public static void HoodStyleSet(int id, CAR_PARTS_STYLE style) {
        PlayerPrefs.SetInt(keyHoodStyle + id, (int)style);
    }

    public static bool HoodStyleIs(int id) {
        return PlayerPrefs.HasKey(keyHoodStyle + id);
    }

    public static void HoodStyleDelete(int id) {
        PlayerPrefs.DeleteKey(keyHoodStyle + id);
    }

    #endregion

    #region HOOD COLOR

    const string keyHoodColor = "parameter_hoodcolor";

    public static void HoodColorSet(int id, Color color) {
        PlayerPrefsX.SetColor(keyHoodColor + id, color);
    }

    public static Color HoodColorGet(int id) {
        return PlayerPrefsX.GetColor(keyHoodColor + id);
    }

    public static bool HoodColorIs(int id) {
        return PlayerPrefs.HasKey(keyHoodColor + id);
    }

    public static void HoodColorDelete(int id) {
        PlayerPrefs.DeleteKey(keyHoodColor + id);
    }

    #endregion

    #region VINYL

    const string keyVinyl = "parameter_vinyl";

    /// <summary>
    /// The key is per car and the value is a vinyl id: VinylSet(3, 7) stores 7 under
    /// "parameter_vinyl3".
    /// </summary>
    public static void VinylSet(int carID, int vinylID) {
        PlayerPrefs.SetInt(keyVinyl + carID, vinylID);
    }

    public static int VinylGet(int id) {
        // An unset car reads as vinyl 0, which looks the same as a stored 0 unless VinylIs is
        // checked.
        return PlayerPrefs.GetInt(keyVinyl + id);
    }

    public static bool VinylIs(int id) {
        return PlayerPrefs.HasKey(keyVinyl + id);
    }

    public static void VinylDelete(int id) {
        PlayerPrefs.DeleteKey(keyVinyl + id);
    }

    #endregion

    #region VINYL COLOR

    const string keyVinylColor = "parameter_vinylcolor";

    public static void VinylColorSet(int id, Color color) {
        PlayerPrefsX.SetColor(keyVinylColor + id, color);
    }

    public static Color VinylColorGet(int id) {
        return PlayerPrefsX.GetColor(keyVinylColor + id);
    }

    public static bool VinylColorIs(int id) {
        return PlayerPrefs.HasKey(keyVinylColor + id);
    }

    public static void VinylColorDelete(int id) {
        PlayerPrefs.DeleteKey(keyVinylColor + id);
    }

    #endregion

    #region WINDOW COLOR

    const string keyWindowColor = "parameter_windowcolor";

    public static void WindowColorSet(int id, Color color) {
        PlayerPrefsX.SetColor(keyWindowColor + id, color);
    }

    public static Color WindowColorGet(int id) {
        return PlayerPrefsX.GetColor(keyWindowColor + id);
    }

    public static bool WindowColorIs(int id) {
        return PlayerPrefs.HasKey(keyWindowColor + id);
    }

    public static void WindowColorDelete(int id) {
        PlayerPrefs.DeleteKey(keyWindowColor + id);
    }

    #endregion

    #region WINDOW TONING

    /// <summary>
    /// The key text says windowtint while the methods say Toning; saved values depend on the exact
    /// string, not on the method names.
    /// </summary>
    const string keyWindowToning = "parameter_windowtint";

    public static void WindowToningSet(int id, float value) {
        PlayerPrefs.SetFloat(keyWindowToning + id, value);
    }

    public static float WindowToningGet(int id) {
        return PlayerPrefs.GetFloat(keyWindowToning + id);
    }

    public static bool WindowToningIs(int id) {
        return PlayerPrefs.HasKey(keyWindowToning + id);
    }

    public static void WindowToningDelete(int id) {
        PlayerPrefs.DeleteKey(keyWindowToning + id);
    }

    #endregion

    #region RIMS

    const string keyRims = "parameter_rims";

    public static void RimsSet(int id, int value) {
        PlayerPrefs.SetInt(keyRims + id, value);
    }

    public static int RimsGet(int id) {
        // An unset key reads 0, as with the other int and float getters here.
        return PlayerPrefs.GetInt(keyRims + id);
    }

    public static bool RimsIs(int id) {
        return PlayerPrefs.HasKey(keyRims + id);
    }

    public static void RimsDelete(int id) {
        PlayerPrefs.DeleteKey(keyRims + id);
    }

    #endregion

    #region Rims Material

    const string keyRimsColor = "parameter_rimscolor";

    public static void RimsColorSet(int id, Color color) {
        PlayerPrefsX.SetColor(keyRimsColor + id, color);
    }

    public static Color RimsColorGet(int id) {
        return PlayerPrefsX.GetColor(keyRimsColor + id);
    }

    public static bool RimsColorIs(int id) {
        return PlayerPrefs.HasKey(keyRimsColor + id);
    }

    public static void RimsColorDelete(int id) {
        PlayerPrefs.DeleteKey(keyRimsColor + id);
    }

    #endregion

    #region CALIBERS

    const string keyCaliperColor = "parameter_calipercolor";

    public static void CaliperColorSet(int id, Color color) {
        PlayerPrefsX.SetColor(keyCaliperColor + id, color);
    }

    public static Color CaliperColorGet(int id) {
        return PlayerPrefsX.GetColor(keyCaliperColor + id);
    }

    public static bool CaliperColorIs(int id) {
        return PlayerPrefs.HasKey(keyCaliperColor + id);
    }

    public static void CaliperColorDelete(int id) {
        PlayerPrefs.DeleteKey(keyCaliperColor + id);
    }

    #endregion

    #region SHADOW COLOR

    const string keyShadowColor = "parameter_shadowcolor";

    public static void ShadowColorSet(int id, float value) {
        // Unlike the other colour groups, this stores a single float through PlayerPrefs rather
        // than a Color.
        PlayerPrefs.SetFloat(keyShadowColor + id, value);
    }

    public static float ShadowColorGet(int id) {
        return PlayerPrefs.GetFloat(keyShadowColor + id);
    }

    public static bool ShadowColorIs(int id) {
        return PlayerPrefs.HasKey(keyShadowColor + id);
    }

    public static void ShadowColorDelete(int id) {
        PlayerPrefs.DeleteKey(keyShadowColor + id);
    }

    #endregion

    #region SHADOW BRIGHTNESS

    const string keyShadowBrightness = "parameter_shadowbrightness";

    public static void ShadowBrightnessSet(int id, float value) {
        PlayerPrefs.SetFloat(keyShadowBrightness + id, value);
    }

    public static float ShadowBrightnessGet(int id) {
        return PlayerPrefs.GetFloat(keyShadowBrightness + id);
    }

    public static bool ShadowBrightnessIs(int id) {
        return PlayerPrefs.HasKey(keyShadowBrightness + id);
    }

    public static void ShadowBrightnessDelete(int id) {
        PlayerPrefs.DeleteKey(keyShadowBrightness + id);
    }

    #endregion

    #region CAMERA

    /// <summary>
    /// Per-car camera overrides that use the same prefix-plus-id keys; these groups have no Is
    /// methods.
    /// </summary>
    public class Camera {

        #region DEFAULT

        const string keyCamDefault = "parameter_camdefault";

        public static void DefaultSet(int id, bool value) {
            // The encoding is inverted, with true stored as 0 and false as 1, so a missing key
            // reads as true and a car with no saved camera data counts as default.
            PlayerPrefs.SetInt(keyCamDefault + id, value ? 0 : 1);
        }

        public static bool DefaultGet(int id) {
            return PlayerPrefs.GetInt(keyCamDefault + id) == 0;
        }

        #endregion

        #region DISTANCE

        const string keyCamDistance = "parameter_camdistance";

        public static void DistanceSet(int id, float value) {
            PlayerPrefs.SetFloat(keyCamDistance + id, value);
        }

        public static float DistanceGet(int id) {
            // A missing key reads 0, as it does for HeightGet and AngleGet.
            return PlayerPrefs.GetFloat(keyCamDistance + id);
        }

        #endregion

        #region HEIGHT

        const string keyCamHeight = "parameter_camheight";

        public static void HeightSet(int id, float value) {
            PlayerPrefs.SetFloat(keyCamHeight + id, value);
        }

        public static float HeightGet(int id) {
            return PlayerPrefs.GetFloat(keyCamHeight + id);
        }

        #endregion

        #region ANGLE

        const string keyCamAngle = "parameter_camangle";

        public static void AngleSet(int id, float value) {
            PlayerPrefs.SetFloat(keyCamAngle + id, value);
        }

        public static float AngleGet(int id) {
            return PlayerPrefs.GetFloat(keyCamAngle + id);
        }

        #endregion

        #region DELETE (RESET) CONFIG

        /// <summary>
        /// After this call, DefaultGet returns true and the three float getters read 0 for this
        /// car.
        /// </summary>
        public static void ResetCameraSettings(int id) {
            PlayerPrefs.DeleteKey(keyCamDistance + id);
            PlayerPrefs.DeleteKey(keyCamHeight + id);
            PlayerPrefs.DeleteKey(keyCamAngle + id);
            PlayerPrefs.DeleteKey(keyCamDefault + id);
        }

        #endregion

    }

    #endregion

}

/// <summary>
/// Serializable so that amounts can be set in the inspector, as CORE does for its first-start
/// balances.
/// </summary>
[Serializable]
public class Points {

    /// <summary>
    /// Public and mutable; Currency reads both fields directly.
    /// </summary>
    public CURRENCY currency;
    public int value;

    public Points(CURRENCY _currency, int _value) {
        currency = _currency;
        value = _value;
    }
}

/// <summary>
/// Inspector-filled pairing of a Points amount with a level, exposed read-only.
/// </summary>
[Serializable]
public class PointsCar {

    [SerializeField]
    Points currency;
    [SerializeField]
    int level;

    /// <summary>
    /// Returns the stored Points object itself, so changing its fields changes this record.
    /// </summary>
    public Points Currency {
        get {
            return currency;
        }
    }

    public int Level {
        get {
            return level;
        }
    }
}
