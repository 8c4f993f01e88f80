using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Customization window: blur backdrop beside the window, part tabs, the colour picker's
/// sliders, the item list with its template and the price panel with the buy button.
/// </summary>
public static partial class SceneMenu {
    static partial void Customization(Transform canvas) {
        var ui = canvas.Find("UI_CUSTOMIZATION").GetComponent<UI_CUSTOMIZATION>();
        var blur = Panel("staticBlurUI", ui.transform, typeof(RawImage), typeof(StaticBlurUI)).GetComponent<StaticBlurUI>();
        Set(blur, "rawImage", blur.GetComponent<RawImage>());
        Set(ui, "staticBlurUI", blur);

        var pnl = Panel("pnlMain", ui.transform, typeof(UIWindow));
        Set(ui, "pnlMain", pnl.GetComponent<UIWindow>());
        Set(ui, "btnClose", Button("btnClose", pnl, "CLOSE"));

        // Fills the component's existing tabs list in place, so that field must already hold a
        // list. One tab per Part value, in enum order.
        var tabs = (IList)Get(ui, "tabs");
        var bar = Panel("tabs", pnl);
        foreach (UI_CUSTOMIZATION.Part p in System.Enum.GetValues(typeof(UI_CUSTOMIZATION.Part)))
            tabs.Add(New<UI_CUSTOMIZATION.Tab>("part", p, "button", Button("btn" + p, bar, p.ToString().Replace('_', ' '))));

        var color = Panel("pnlColor", pnl);
        Set(ui, "pnlColor", color.gameObject);
        // Only the hue slider gets an explicit range, 0 to 360.
        Set(ui, "sliderHue", Slider("sliderHue", color, 0, 360));
        Set(ui, "sliderSaturation", Slider("sliderSaturation", color));
        Set(ui, "sliderValue", Slider("sliderValue", color));
        Set(ui, "sliderTint", Slider("sliderTint", color));

        var items = Panel("contentItems", pnl);
        Set(ui, "contentItems", items);
        Set(ui, "templateItem", Button("templateItem", items, ""));

        var price = Obj("panelPrice", pnl, typeof(RectTransform), typeof(PanelPrice)).GetComponent<PanelPrice>();
        foreach (var c in new[] { "coins", "cash" }) {
            var badge = Panel(c, price.transform);
            Set(price, c, badge.gameObject);
            // The field name is built from the badge name: "coins" gives "txtCoins", "cash" gives
            // "txtCash".
            Set(price, "txt" + char.ToUpper(c[0]) + c.Substring(1), Text("txt", badge));
        }
        Set(price, "btnBuy", Button("btnBuy", price.transform, "BUY"));
        Set(ui, "panelPrice", price);
        // The window starts closed.
        pnl.gameObject.SetActive(false);
    }
}
