using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Scene 1: the showroom with its camera and the menu windows on one canvas. Widgets the builder
/// does not set are blank placeholders named after their fields.
/// </summary>
public static class SceneMenu {
    public static void Build() {
        Obj("CheckLevel", null, typeof(CheckLevel));
        Obj("CLASSES", null, typeof(CLASSES));

        var cam = Obj("Main Camera", null, typeof(Camera), typeof(bl_CameraOrbit), typeof(StaticBlurUICamera));
        cam.tag = "MainCamera";
        var showroom = Obj("Showroom", null);
        var carPos = Obj("carPos", showroom.transform).transform;
        cam.GetComponent<bl_CameraOrbit>().Target = carPos;

        var canvas = Panel("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster));

        var menu = Obj("UI_MENU", canvas, typeof(UI_MENU)).GetComponent<UI_MENU>();
        menu.carPos = carPos;
        menu.NewCarPrefab = Asset("NewCar", null);
        menu.cars = new List<GameObject>();
        menu.carsInfo = new List<InfoVehicle>();
        var modes = Panel("pnlModes", menu.transform, typeof(UIWindow));
        Set(menu, "pnlModes", modes.GetComponent<UIWindow>());
        Set(menu, "btnModesBack", Button("btnModesBack", modes, "BACK"));
        foreach (var m in new[] { "Classic", "AI", "Deathmatch", "Survive", "Private" })
            Set(menu, "btnModes" + m, ModeButton("btnModes" + m, modes, m.ToUpperInvariant()));
        modes.gameObject.SetActive(false);

        Obj("UI_CORE", canvas, typeof(UI_CORE));
        Obj("UI_SETTINGS", canvas, typeof(UI_SETTINGS));
        Obj("UI_PROFILE", canvas, typeof(UI_PROFILE));
        Obj("UI_CUSTOMIZATION", canvas, typeof(UI_CUSTOMIZATION));
        Market(canvas);
        Obj("StartPromo", canvas, typeof(StartPromo));

        HostSetup.Finish();
    }

    static ButtonModesManager ModeButton(string name, Transform parent, string label) {
        var b = Obj(name, parent, typeof(RectTransform), typeof(ButtonModesManager)).GetComponent<ButtonModesManager>();
        Button("button", b.transform, label);
        return b;
    }

    static void Market(Transform canvas) {
        var market = Obj("UI_MARKET", canvas, typeof(UI_MARKET)).GetComponent<UI_MARKET>();
        var pnl = Panel("pnlMain", market.transform, typeof(UIWindow));
        Set(market, "pnlMain", pnl.GetComponent<UIWindow>());
        Set(market, "btnClose", Button("btnClose", pnl, "CLOSE"));
        var content = Panel("Content", pnl);
        Set(market, "contentGoods", content);
        var template = Panel("templateGood", content);
        Text("title", template);
        Text("price", template);
        Button("buy", template);
        Set(market, "templateGood", template.gameObject);
        var goods = Get(market, "goods");
        goods.GetType().GetMethod("Clear").Invoke(goods, null);
        foreach (var g in new[] { ("remove_ads", null), ("cash_small", new Points(CURRENCY.CASH, 10000)), ("coins_small", new Points(CURRENCY.COINS, 100)) }) {
            var good = System.Activator.CreateInstance(goods.GetType().GetGenericArguments()[0]);
            Set(good, "productID", g.Item1);
            Set(good, "points", g.Item2);
            goods.GetType().GetMethod("Add").Invoke(goods, new[] { good });
        }
        Billing.SetPrice("remove_ads", "$2.99");
        Billing.SetPrice("cash_small", "$0.99");
        Billing.SetPrice("coins_small", "$1.99");
        pnl.gameObject.SetActive(false);
    }
}
