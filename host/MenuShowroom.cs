/*
 * Builds the showroom widgets under UI_MENU and stores each one into its UI_MENU field. Fields the
 * code can reach are assigned directly; the rest go through Set. Widgets are nested under the
 * UIGroup or UIWindow panels that the menu shows and hides together, so a widget's parent decides
 * when it is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Showroom: UI_MENU's widgets grouped as the code shows and hides them. The top bar
/// (counters, market, settings, profile) and the car browser (arrows, customization, price and buy
/// of a locked car, the new-car slot) hide while playing; the play panel with btnPlay stays.
/// </summary>
public static partial class SceneMenu {
    static partial void Showroom(UI_MENU menu, Transform canvas) {
        var m = menu.transform;
        // canvasMain is read from the passed canvas, which must already carry a Canvas component.
        menu.canvasMain = canvas.GetComponent<Canvas>();

        var top = Panel("pnlMenuTop", m, typeof(UIGroup));
        Set(menu, "pnlMenuTop", top.GetComponent<UIGroup>());
        menu.txtCash = Text("txtCash", top);
        menu.txtCoins = Text("txtCoins", top);
        menu.txtLevel = Text("txtLevel", top);
        menu.barExp = Panel("barExp", top, typeof(UIUnitFrame_Bar)).GetComponent<UIUnitFrame_Bar>();
        menu.btnMarket = Button("btnMarket", top, "+");
        menu.btnSettings = Button("btnSettings", top, "SETTINGS");
        menu.btnProfile = Button("btnProfile", top);
        menu.imgAvatar = Panel("imgAvatar", menu.btnProfile.transform, typeof(Image)).GetComponent<Image>();

        var main = Panel("pnlMenuMain", m, typeof(UIGroup));
        menu.pnlMenuMain = main.GetComponent<UIGroup>();
        menu.btnLeft = Button("btnLeft", main, "<");
        menu.btnRight = Button("btnRight", main, ">");
        var custom = Panel("pnlBtnCustomization", main);
        Set(menu, "pnlBtnCustomization", custom.gameObject);
        menu.btnCustomization = Button("btnCustomization", custom, "CUSTOMIZE");

        var locked = Panel("pnlLocked", main, typeof(UIGroup));
        Set(menu, "pnlLocked", locked.GetComponent<UIGroup>());
        menu.currencyCASH = Panel("currencyCASH", locked).gameObject;
        Set(menu, "txtPriceCash", Text("txtPriceCash", menu.currencyCASH.transform));
        menu.currencyCOINS = Panel("currencyCOINS", locked).gameObject;
        Set(menu, "txtPriceCoins", Text("txtPriceCoins", menu.currencyCOINS.transform));
        menu.btnBuy = Button("btnBuy", locked);
        // The CanvasGroup is added before it is read back into canvasGroupBuy; GetComponent would
        // return null otherwise.
        menu.btnBuy.gameObject.AddComponent<CanvasGroup>();
        menu.canvasGroupBuy = menu.btnBuy.GetComponent<CanvasGroup>();
        menu.txtBuy = Text("txtBuy", menu.btnBuy.transform);
        // The Animator stored as animatorLevelRestricted sits on the buy button's own GameObject,
        // next to its CanvasGroup.
        Set(menu, "animatorLevelRestricted", menu.btnBuy.gameObject.AddComponent<Animator>());

        var newCar = Panel("pnlNewCar", main, typeof(UIGroup));
        Set(menu, "pnlNewCar", newCar.GetComponent<UIGroup>());
        Text("Text", newCar, "YOUR CAR HERE?");
        menu.btnAddMyCar = Button("btnAddMyCar", newCar, "ADD MY CAR");
        Set(menu, "btnInfoAddcar", Button("btnInfoAddcar", newCar, "?"));
        var info = Panel("pnlInfoAddcar", newCar, typeof(UIGroup));
        Text("Text", info, "Send us your car and see it in the game.");
        Set(menu, "pnlInfoAddcar", info.GetComponent<UIGroup>());

        // pnlMenuPlay is a UIWindow directly under the menu, outside pnlMenuMain, so hiding the
        // main group leaves btnPlay in place.
        menu.pnlMenuPlay = Panel("pnlMenuPlay", m, typeof(UIWindow)).GetComponent<UIWindow>();
        menu.btnPlay = Button("btnPlay", menu.pnlMenuPlay.transform, "PLAY");
        Set(menu, "animatorPlayBorder", menu.btnPlay.gameObject.AddComponent<Animator>());

        // bgPlay and groupCircle get only an empty UIGroup each, stored into the field of the same
        // name, and are deactivated right away.
        foreach (var g in new[] { "bgPlay", "groupCircle" }) {
            var group = Panel(g, m, typeof(UIGroup));
            Set(menu, g, group.GetComponent<UIGroup>());
            group.gameObject.SetActive(false);
        }
    }
}
