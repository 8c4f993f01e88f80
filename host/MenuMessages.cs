using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Messages, rate and promo. Launcher (kept across scenes): VersionChecker, PromoManager
/// with its start button, panels and rewarded message, StartPromo (its view flag lasts the session).
/// The rate panel prefab loaded from Resources.
/// </summary>
public static partial class SceneLauncher {
    static partial void Messages(Transform core, Transform canvas) {
        // Every URL below appends a path directly to this prefix, so the setting must end with
        // "/".
        string web = Runtime.Setting("WebPrefix", "http://127.0.0.1:8765/");
        Set(Obj("VersionChecker", core, typeof(VersionChecker)).GetComponent<VersionChecker>(),
            "urlGooglePlayLiveVersion", Runtime.Setting("VersionUrl", web + "version.txt"));

        var promo = Obj("PromoManager", canvas, typeof(RectTransform), typeof(PromoManager)).GetComponent<PromoManager>();
        // Enum.Parse is case-sensitive and throws if the PromoMode setting is not a member name of
        // ENABLE_PROMO_TYPE.
        var mode = (PromoManager.ENABLE_PROMO_TYPE)System.Enum.Parse(typeof(PromoManager.ENABLE_PROMO_TYPE), Runtime.Setting("PromoMode", "REMOTE_ENABLE"));
        // Only ANDROID has promo settings.
        Set(promo, "platformSettings", new PromoManager.PlatformSettingsDictionary {
            { CORE.Platforms.ANDROID, New<PromoManager.PlatformSettingsClass>("linkType", PromoManager.LinkType.DynamicLink, "type", mode,
                "remoteUrl", Runtime.Setting("PromoUrl", web + "promo.txt"), "enableResponse", "enable") },
        });
        Set(promo, "identifier", new ApplicationManager.ApplicationIdentifier("com.example.derby2", "000000001"));
        Set(promo, "dynamicLink", web + "promo/derby2");
        Set(promo, "reward", 5000);
        var p = promo.transform;
        Set(promo, "btnStartOpen", Button("btnStartOpen", p, "NEW GAME"));
        var start = Panel("pnlStart", p);
        Set(promo, "pnlStart", start.gameObject);
        Set(promo, "txtStart", Label("txtStart", start, ""));
        Set(promo, "btnStartClick", Button("btnStartClick", start));
        Set(promo, "btnStartHide", Button("btnStartHide", start, "X"));
        var banner = Panel("pnlBanner", p);
        Label("txtBanner", banner, "Try our new derby game!");
        Set(promo, "pnlBanner", banner.gameObject);
        Set(promo, "btnBannerClick", Button("btnBannerClick", banner, "GET"));
        Set(promo, "btnBannerHide", Button("btnBannerHide", banner, "X"));
        Set(promo, "promoMessage", PromoPanel(p));
        // The start and banner panels start hidden; btnStartOpen stays visible.
        start.gameObject.SetActive(false);
        banner.gameObject.SetActive(false);

        var sp = Obj("StartPromo", canvas, typeof(RectTransform), typeof(StartPromo)).GetComponent<StartPromo>();
        var blur = Obj("blurUI", sp.transform, typeof(RectTransform), typeof(RawImage), typeof(StaticBlurUI));
        // The blur image is disabled at first.
        blur.GetComponent<RawImage>().enabled = false;
        Set(blur.GetComponent<StaticBlurUI>(), "rawImage", blur.GetComponent<RawImage>());
        Set(sp, "blurUI", blur.GetComponent<StaticBlurUI>());
        var group = Panel("group", sp.transform, typeof(UIGroup));
        Text("txtPromo", group, "Share the game with your friends!");
        Set(sp, "group", group.GetComponent<UIGroup>());
        Set(sp, "btnShare", Button("btnShare", group, "SHARE"));
        Set(sp, "btnClose", Button("btnClose", group, "X"));
        Set(sp, "url", web + "share/derby");
        // The share group starts hidden.
        group.gameObject.SetActive(false);
    }

    /// <summary>
    /// The promo message view, built under the PromoManager and returned hidden for its
    /// promoMessage field.
    /// </summary>
    static PromoMessage PromoPanel(Transform parent) {
        var m = Panel("promoMessage", parent, typeof(PromoMessage)).GetComponent<PromoMessage>();
        var t = m.transform;
        Set(m, "pnlMain", Panel("pnlMain", t).gameObject);
        Set(m, "textTitle", Label("textTitle", t, "PLAY OUR NEW GAME AND GET"));
        Set(m, "textReward", Label("textReward", t, ""));
        var status = Panel("pnlStatus", t);
        Set(m, "pnlStatus", status.gameObject);
        Set(m, "imgStatusInstall", Panel("imgStatusInstall", status, typeof(Image)).GetComponent<Image>());
        Set(m, "textStatusInstall", Label("textStatusInstall", status, ""));
        Set(m, "imgStatusLaunch", Panel("imgStatusLaunch", status, typeof(Image)).GetComponent<Image>());
        Set(m, "textStatusLaunch", Label("textStatusLaunch", status, ""));
        // The status sprites pivot at the bottom-left corner, unlike the centred showcase sprites.
        Set(m, "spriteYes", Sprite.Create(new Texture2D(4, 4) { name = "yes" }, new Rect(0, 0, 4, 4), Vector2.zero));
        Set(m, "spriteNo", Sprite.Create(new Texture2D(4, 4) { name = "no" }, new Rect(0, 0, 4, 4), Vector2.zero));
        var action = Button("btnAction", t);
        Set(m, "btnAction", action);
        Set(m, "textButtonAction", Label("textButtonAction", action.transform, ""));
        Set(m, "btnClose", Button("btnClose", t, "X"));
        m.gameObject.SetActive(false);
        return m;
    }

    /// <summary>
    /// A Text panel preset with the given string.
    /// </summary>
    static Text Label(string name, Transform parent, string text) {
        var l = Panel(name, parent, typeof(Text)).GetComponent<Text>();
        l.text = text;
        return l;
    }
}

/// <summary>The rate panel prefab (Resources "Prefabs/AndroidRateAppPanel"): its root is the panel moved onto CORE's canvas.</summary>
public static class MenuMessages {
    /// <summary>
    /// Builds the rate panel as a standalone asset: a null parent makes the UI_RATE object the
    /// root, and Placeholders.Wire runs only after the whole hierarchy exists.
    /// </summary>
    public static GameObject RatePanel() {
        var root = Asset("AndroidRateAppPanel", null, typeof(RectTransform), typeof(UI_RATE));
        var rate = root.GetComponent<UI_RATE>();
        var main = (RectTransform)root.transform;
        // Anchors stretch from 0 to 1, so the panel fills whatever canvas it is moved onto.
        main.anchorMin = Vector2.zero; main.anchorMax = Vector2.one;
        Set(rate, "pnlMain", main);
        var blur = Asset("staticBlurUI", main, typeof(RectTransform), typeof(RawImage), typeof(StaticBlurUI));
        Set(blur.GetComponent<StaticBlurUI>(), "rawImage", blur.GetComponent<RawImage>());
        Set(rate, "staticBlurUI", blur.GetComponent<StaticBlurUI>());
        var pnl = Asset("pnlRate", main, typeof(RectTransform)).transform;
        Set(rate, "pnlRate", pnl.gameObject);
        Set(rate, "imgIcon", Asset("imgIcon", pnl, typeof(RectTransform), typeof(Image)).GetComponent<Image>());
        Set(rate, "txtTitle", Asset("txtTitle", pnl, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
        Set(rate, "txtMessage", Asset("txtMessage", pnl, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
        var stars = Asset("rectStars", pnl, typeof(RectTransform), typeof(HorizontalLayoutGroup));
        ((RectTransform)stars.transform).sizeDelta = new Vector2(500, 100);
        Set(rate, "rectPanel", (RectTransform)stars.transform);
        Set(rate, "layoutRate", stars.GetComponent<HorizontalLayoutGroup>());
        var imgs = new System.Collections.Generic.List<Image>();
        // Five stars, star1 to star5, stored in that order.
        for (int i = 1; i <= 5; i++) imgs.Add(Asset("star" + i, stars.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>());
        Set(rate, "imgStars", imgs);
        Set(rate, "starActive", Sprite.Create(new Texture2D(4, 4) { name = "star_on" }, new Rect(0, 0, 4, 4), Vector2.zero));
        Set(rate, "starInactive", Sprite.Create(new Texture2D(4, 4) { name = "star_off" }, new Rect(0, 0, 4, 4), Vector2.zero));
        // Each name gives a matched pair: "Close" yields btnClose and txtClose.
        foreach (var b in new[] { "Close", "Rate" }) {
            var btn = Asset("btn" + b, pnl, typeof(RectTransform), typeof(Image), typeof(Button));
            Set(rate, "btn" + b, btn.GetComponent<Button>());
            Set(rate, "txt" + b, Asset("txt" + b, btn.transform, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
        }
        Placeholders.Wire(new[] { root });
        return root;
    }
}
