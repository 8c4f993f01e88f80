/*
 * Builds the settings and profile windows. It finds the UI_MENU, UI_SETTINGS and UI_PROFILE
 * objects already under the canvas and fills their fields with new widgets. Each window gets a
 * StaticBlurUI sibling from WindowBlur and a UIWindow panel that is deactivated at the end, so
 * nothing shows until opened. The profile's avatar picker is a horizontal scroll of AvatarCount
 * items, each with a blank 4×4 sprite, and its content width follows from AvatarCount. Legal adds
 * the MESSAGE_LEGAL links to the launcher's canvas using a configurable address prefix.
 */
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Settings and profile windows: each window's widgets inside its panel (hidden until
/// opened), its blur backdrop beside it, the graphics toggles in one group, a few avatars.
/// </summary>
public static partial class SceneMenu {
    /// <summary>
    /// Number of avatar items built, and the basis of the scroll content width below.
    /// </summary>
    public const int AvatarCount = 4;

    static partial void Windows(Transform canvas) {
        // canvas.Find needs UI_MENU, UI_SETTINGS and UI_PROFILE to exist as direct children before
        // Windows runs; if one is missing, the GetComponent call on the null result throws.
        var menu = canvas.Find("UI_MENU").GetComponent<UI_MENU>();

        var settings = canvas.Find("UI_SETTINGS").GetComponent<UI_SETTINGS>();
        settings.staticBlurUI = WindowBlur(settings.transform);
        var pnl = Panel("pnlSettings", settings.transform, typeof(UIWindow));
        // The settings panel is stored on the menu as pnlSettings, not on UI_SETTINGS.
        menu.pnlSettings = pnl.GetComponent<UIWindow>();
        Text("txtHeader", pnl, "SETTINGS");
        // Stored at the audio sources' starting volume, as a scene saves them.
        settings.sliderMusic = Slider("sliderMusic", pnl);
        settings.sliderMusic.value = 1f;
        settings.sliderSFX = Slider("sliderSFX", pnl);
        settings.sliderSFX.value = 1f;
        // All three toggles are registered with this ToggleGroup, so at most one graphics level is
        // on at a time.
        var graphics = Panel("graphics", pnl, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        settings.toggleGraphicsLow = GraphicsToggle("toggleGraphicsLow", graphics, "LOW");
        settings.toggleGraphicsMedium = GraphicsToggle("toggleGraphicsMedium", graphics, "MEDIUM");
        settings.toggleGraphicsHigh = GraphicsToggle("toggleGraphicsHigh", graphics, "HIGH");
        settings.btnApply = Button("btnApply", pnl, "APPLY");
        settings.btnClose = Button("btnClose", pnl, "CLOSE");
        settings.pnlRemoveAds = Panel("pnlRemoveAds", pnl).gameObject;
        settings.btnRemoveAds = Button("btnRemoveAds", settings.pnlRemoveAds.transform, "REMOVE ADS");
        settings.txtRemoveAdsPrice = Text("txtRemoveAdsPrice", settings.pnlRemoveAds.transform);
        pnl.gameObject.SetActive(false);

        var profile = canvas.Find("UI_PROFILE").GetComponent<UI_PROFILE>();
        Set(profile, "staticBlurUI", WindowBlur(profile.transform));
        var main = Panel("pnlMain", profile.transform, typeof(UIWindow));
        Set(profile, "pnlMain", main.GetComponent<UIWindow>());
        Set(profile, "btnClose", Button("btnClose", main, "CLOSE"));
        Set(profile, "btnAvatarShow", Button("btnAvatarShow", main, "CHANGE"));

        var avatar = Panel("pnlAvatar", main, typeof(UIWindow));
        Set(profile, "pnlAvatar", avatar.GetComponent<UIWindow>());
        Set(profile, "btnAvatarHide", Button("btnAvatarHide", avatar, "OK"));
        var scroll = Panel("scrollAvatar", avatar, typeof(ScrollRect)).GetComponent<ScrollRect>();
        scroll.vertical = false;
        scroll.viewport = Panel("viewport", scroll.transform);
        scroll.viewport.sizeDelta = new Vector2(300, 100);
        scroll.content = Panel("content", scroll.viewport, typeof(HorizontalLayoutGroup));
        var layout = scroll.content.GetComponent<HorizontalLayoutGroup>();
        layout.spacing = 10;
        // Width allows 100 per item plus 10 spacing between neighbours. With four items, 4 × 110 −
        // 10 = 430, which is wider than the 300 viewport, so the content scrolls horizontally.
        scroll.content.sizeDelta = new Vector2(AvatarCount * 110 - 10, 100);
        Set(profile, "scrollAvatar", scroll);
        Set(profile, "rectViewPortAvatar", scroll.viewport);
        Set(profile, "rectContentAvatar", scroll.content);
        Set(profile, "layoutHorizontalAvatar", layout);
        var avatars = new System.Collections.Generic.List<UI_PROFILE.Avatar>();
        for (int i = 0; i < AvatarCount; i++) {
            var item = Panel("avatar" + i, scroll.content, typeof(AvatarItem)).GetComponent<AvatarItem>();
            item.btnAccept = Button("btnAccept", item.transform);
            item.img = item.btnAccept.GetComponent<Image>();
            item.onDragButtonInScroll = item.btnAccept.gameObject.AddComponent<OnDragButtonInScroll>();
            item.pnlAccept = Text("pnlAccept", item.transform, "SELECTED").gameObject;
            // Each avatar sprite covers its whole 4×4 texture with a centre pivot. The texture's
            // name is the only thing that tells the avatars apart.
            var tex = new Texture2D(4, 4) { name = "avatar" + i };
            avatars.Add(New<UI_PROFILE.Avatar>("item", item, "sprite", Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f))));
        }
        Set(profile, "avatars", avatars);
        avatar.gameObject.SetActive(false);

        var login = Panel("pnlLogin", main, typeof(UIWindow));
        Set(profile, "pnlLogin", login.GetComponent<UIWindow>());
        Text("txtHeader", login, "SIGN IN TO SAVE IN THE CLOUD");
        foreach (var b in new[] { "Facebook", "Google", "GooglePlay" }) Set(profile, "btnLogin" + b, Button("btnLogin" + b, login, b.ToUpperInvariant()));
        Set(profile, "btnLoginHide", Button("btnLoginHide", login, "CLOSE"));
        login.gameObject.SetActive(false);
        // Children are built first, then pnlAvatar, pnlLogin and pnlMain are deactivated. pnlMain
        // goes last because it contains the other two.
        main.gameObject.SetActive(false);
    }

    /// <summary>
    /// The RawImage is stored into the blur's rawImage field and then disabled, so the backdrop
    /// draws nothing until something enables it.
    /// </summary>
    static StaticBlurUI WindowBlur(Transform parent) {
        var blur = Panel("staticBlurUI", parent, typeof(RawImage), typeof(StaticBlurUI)).GetComponent<StaticBlurUI>();
        Set(blur, "rawImage", blur.GetComponent<RawImage>());
        blur.GetComponent<RawImage>().enabled = false;
        return blur;
    }

    /// <summary>
    /// Setting group registers the toggle with the shared ToggleGroup; the Label child shows the
    /// level name.
    /// </summary>
    static Toggle GraphicsToggle(string name, ToggleGroup group, string label) {
        var t = Panel(name, group.transform, typeof(Toggle)).GetComponent<Toggle>();
        t.group = group;
        Text("Label", t.transform, label);
        return t;
    }
}

/// <summary>The legal documents' links (MESSAGE_LEGAL), kept with MESSAGE across scenes.</summary>
public static partial class SceneLauncher {
    static void Legal(Transform canvas) {
        var legal = Obj("MESSAGE_LEGAL", canvas, typeof(MESSAGE_LEGAL)).GetComponent<MESSAGE_LEGAL>();
        // Both URLs are built by appending a page name to the prefix, so a configured WebPrefix
        // needs its trailing slash, as the default has.
        var web = Runtime.Setting("WebPrefix", "http://127.0.0.1:8765/");
        Set(legal, "urlPrivacyPolicy", web + "privacy.html");
        Set(legal, "urlTermsOfUse", web + "terms.html");
    }
}
