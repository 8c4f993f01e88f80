/*
 * Builds the launcher scene: a persistent CORE root holding the game's managers, each configured
 * through Set with its starting values. A canvas under that root holds the loading screen, message
 * dialog, legal links and debug menu. The Content lists fill the car and arena dictionaries. The
 * partial methods called at the end add their parts of the scene before HostSetup.Finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Scene 0: the persistent managers (kept by DontDestroyObject) and the bundle loader that opens
/// the menu.
/// </summary>
public static partial class SceneLauncher {
    public static void Build() {
        // The root carries DontDestroyObject, so everything created under t survives scene loads.
        var core = Obj("CORE", null, typeof(DontDestroyObject));
        var t = core.transform;

        // A child also named CORE holds the CORE component itself, apart from the root of the same
        // name.
        var c = Obj("CORE", t, typeof(CORE)).GetComponent<CORE>();
        Set(c, "startGraphics", new CORE.GraphicsDictionary {
            { CORE.Platforms.ANDROID, Settings.GraphicLevels.MEDIUM },
            { CORE.Platforms.IOS, Settings.GraphicLevels.HIGH },
            { CORE.Platforms.UNEXPECTED_PLATFORM, Settings.GraphicLevels.LOW },
        });
        Set(c, "startMusic", 0.8f);
        Set(c, "startSFX", 0.8f);
        Set(c, "mode", GameMode.CLASSIC);
        Set(c, "c", 0);
        Set(c, "c1", new Points(CURRENCY.CASH, 5000));
        Set(c, "c2", new Points(CURRENCY.COINS, 20));
        Set(c, "expLimit", 1000);
        Set(c, "_appleID", "000000000");

        var bundles = Obj("ASSETBUNDLES", t, typeof(ASSETBUNDLES)).GetComponent<ASSETBUNDLES>();
        Set(bundles, "bundleVinyls", "vinyls");
        Set(bundles, "bundleExtentions", "extentions");
        Set(bundles, "bundleCars", "cars");
        Set(bundles, "bundleArenas", "arenas");
        Set(bundles, "bundleScenes", "scenes");

        var content = Obj("CONTENT", t, typeof(CONTENT)).GetComponent<CONTENT>();
        var cars = new CONTENT.ItemsDictionary();
        // Cars are keyed by their own id and arenas by array index, so arena keys run from 0 to
        // Length − 1.
        foreach (var car in Content.Cars) cars[car.id] = car.name;
        var arenas = new CONTENT.ItemsDictionary();
        for (int i = 0; i < Content.Arenas.Length; i++) arenas[i] = Content.Arenas[i];
        Set(content, "cars", cars);
        Set(content, "arenas", arenas);

        var audio = Obj("AudioManager", t, typeof(AudioManager), typeof(AudioBundle));
        Set(audio.GetComponent<AudioManager>(), "sourceMusic", Obj("Music", audio.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        Set(audio.GetComponent<AudioManager>(), "sourceSfx", Obj("Sfx", audio.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        // The clips are created empty, with lengths from Clip.
        Set(audio.GetComponent<AudioBundle>(), "clipsMenu", new List<AudioClip> { Clip("menu_theme_1", 60), Clip("menu_theme_2", 45) });
        Set(audio.GetComponent<AudioBundle>(), "clipsGame", new List<AudioClip> { Clip("game_theme_1", 90) });

        // MatchMaking gets its PhotonView on the same object.
        Obj("MatchMaking", t, typeof(PhotonView), typeof(MatchMaking));
        Obj("AdmobAd", t, typeof(AdmobAd));
        Obj("OnlineStatus", t, typeof(OnlineStatus));

        var canvas = Panel("Canvas", t, typeof(Canvas), typeof(GraphicRaycaster));
        // canvasCore receives the canvas Transform.
        Set(c, "canvasCore", canvas);

        var loading = Obj("LOADING", canvas, typeof(LOADING)).GetComponent<LOADING>();
        var pnl = Panel("pnlLoading", loading.transform, typeof(CanvasGroup));
        Set(loading, "pnlLoading", pnl.gameObject);
        Set(loading, "groupLoading", pnl.GetComponent<CanvasGroup>());
        Set(loading, "sliderProgress", Slider("sliderProgress", pnl));
        Set(loading, "txtProgress", Text("txtProgress", pnl, "0%"));
        Set(loading, "txtPlayers", Text("txtPlayers", pnl));

        var msg = Obj("MESSAGE", canvas, typeof(MESSAGE)).GetComponent<MESSAGE>();
        var window = Panel("window", msg.transform, typeof(UIWindow));
        Set(msg, "window", window.GetComponent<UIWindow>());
        Set(msg, "txtHeader", Text("txtHeader", window));
        Set(msg, "txtMessage", Text("txtMessage", window));
        var accept = Button("btnAccept", window, "OK");
        var decline = Button("btnDecline", window, "CANCEL");
        Set(msg, "btnAccept", accept);
        Set(msg, "btnDecline", decline);
        // Each of the two buttons gets its own GraphicRaycaster, stored as grAccept and grDecline.
        Set(msg, "grAccept", accept.gameObject.AddComponent<GraphicRaycaster>());
        Set(msg, "grDecline", decline.gameObject.AddComponent<GraphicRaycaster>());
        Set(msg, "btnChecking", Button("btnChecking", window));
        // The dialog window is built with its widgets and then hidden.
        window.gameObject.SetActive(false);
        // The legal links go on the same persistent canvas.
        Legal(canvas);

        var debug = Obj("DEBUGMENU", canvas, typeof(DEBUGMENU)).GetComponent<DEBUGMENU>();
        Set(debug, "btnToggle", Button("btnToggle", debug.transform, "DEBUG"));
        var menu = Panel("pnlMenu", debug.transform);
        Set(debug, "pnlMenu", menu.gameObject);
        var items = Panel("contentItems", menu);
        Set(debug, "contentItems", items);
        // templateItem is an empty-text button inside contentItems.
        Set(debug, "templateItem", Button("templateItem", items, ""));

        // Each job's part of the scene (files host/Menu*.cs).
        Messages(t, canvas);
        Ads(t, canvas);
        Play(t, canvas);
        Rewards(t, canvas);
        Debug(t, canvas);
        // Finish runs only after the partial parts have added their objects.
        HostSetup.Finish();
    }

    static partial void Messages(Transform core, Transform canvas);
    static partial void Ads(Transform core, Transform canvas);
    static partial void Play(Transform core, Transform canvas);
    static partial void Rewards(Transform core, Transform canvas);
    static partial void Debug(Transform core, Transform canvas);

    /// <summary>
    /// Length in samples is seconds × 44100, at 44.1 kHz, two channels, not streamed: Clip(x, 60)
    /// holds 2,646,000 samples per channel.
    /// </summary>
    public static AudioClip Clip(string name, int seconds) {
        return AudioClip.Create(name, seconds * 44100, 2, 44100, false);
    }
}
