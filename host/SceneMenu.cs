/*
 * Builds the menu scene in code: the level check and class objects, an orbiting camera, and a
 * showroom whose empty car spot is both the camera target and the menu's car spot. One canvas
 * holds UI_MENU with its mode window, the other menu windows and the market. The sections after
 * that are filled by partial methods, and HostSetup.Finish runs last. A partial method with no
 * implementing body has its call removed by the compiler, so that call does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Scene 1: the showroom with its camera and the menu windows on one canvas. Widgets the builder
/// does not set are blank placeholders named after their fields.
/// </summary>
public static partial class SceneMenu {
    public static void Build() {
        Obj("CheckLevel", null, typeof(CheckLevel));
        Obj("CLASSES", null, typeof(CLASSES));

        var cam = Obj("Main Camera", null, typeof(Camera), typeof(bl_CameraOrbit), typeof(StaticBlurUICamera));
        cam.tag = "MainCamera";
        var showroom = Obj("Showroom", null);
        var carPos = Obj("carPos", showroom.transform).transform;
        // The orbit target and menu.carPos are the same transform, so the camera circles whatever
        // stands on that spot.
        cam.GetComponent<bl_CameraOrbit>().Target = carPos;

        var canvas = Panel("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster));

        var menu = Obj("UI_MENU", canvas, typeof(UI_MENU)).GetComponent<UI_MENU>();
        menu.carPos = carPos;
        menu.NewCarPrefab = Asset("NewCar", null);
        // The car lists start empty, not null, so the menu begins with no cars.
        menu.cars = new List<GameObject>();
        menu.carsInfo = new List<InfoVehicle>();
        var modes = Panel("pnlModes", menu.transform, typeof(UIWindow));
        Set(menu, "pnlModes", modes.GetComponent<UIWindow>());
        Set(menu, "btnModesBack", Button("btnModesBack", modes, "BACK"));
        // Each mode gives a field name and a label, for example "Deathmatch" gives
        // btnModesDeathmatch labelled DEATHMATCH; ToUpperInvariant keeps the label the same under
        // any culture.
        foreach (var m in new[] { "Classic", "AI", "Deathmatch", "Survive", "Private" })
            Set(menu, "btnModes" + m, ModeButton("btnModes" + m, modes, m.ToUpperInvariant()));
        // The mode window is hidden only after its buttons have been built inside it.
        modes.gameObject.SetActive(false);

        Obj("UI_CORE", canvas, typeof(UI_CORE));
        Obj("UI_SETTINGS", canvas, typeof(UI_SETTINGS));
        Obj("UI_PROFILE", canvas, typeof(UI_PROFILE));
        Obj("UI_CUSTOMIZATION", canvas, typeof(UI_CUSTOMIZATION));
        Market(canvas);

        // Each job's part of the scene (files host/Menu*.cs).
        Showroom(menu, canvas);
        Windows(canvas);
        Messages(canvas);
        Ads(canvas);
        Customization(canvas);
        Play(menu, canvas);
        Rewards(canvas);
        Debug(canvas);
        Components(canvas);
        HostSetup.Finish();
    }

    static partial void Showroom(UI_MENU menu, Transform canvas);
    static partial void Windows(Transform canvas);
    static partial void Messages(Transform canvas);
    static partial void Ads(Transform canvas);
    static partial void Customization(Transform canvas);
    static partial void Play(UI_MENU menu, Transform canvas);
    static partial void Rewards(Transform canvas);
    static partial void Debug(Transform canvas);
    static partial void Components(Transform canvas);

    /// <summary>
    /// The manager sits on a wrapper object with a plain labelled child named "button", and the
    /// manager is returned so the caller can store it in a menu field.
    /// </summary>
    static ButtonModesManager ModeButton(string name, Transform parent, string label) {
        var b = Obj(name, parent, typeof(RectTransform), typeof(ButtonModesManager)).GetComponent<ButtonModesManager>();
        Button("button", b.transform, label);
        return b;
    }
}
