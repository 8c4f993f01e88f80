using UnityEngine;
using static Inspector;

/// <summary>
/// Play and matchmaking: the mode buttons' parts, the AI button shown while searching online,
/// UI_CORE's search timer and players line; in Launcher, MatchMaking's view.
/// </summary>
public static partial class SceneMenu {
    static partial void Play(UI_MENU menu, Transform canvas) {
        // UI_MENU must have a btnModes field for each of these names, and each button needs a
        // child named "button", or Find returns null and the next line throws.
        foreach (var m in new[] { "Classic", "AI", "Deathmatch", "Survive", "Private" }) {
            var b = (ButtonModesManager)Get(menu, "btnModes" + m);
            Set(b, "btnMain", b.transform.Find("button").GetComponent<UnityEngine.UI.Button>());
            Set(b, "canvasGroup", b.GetComponent<CanvasGroup>());
            var soon = Panel("pnlComingSoon", b.transform);
            Text("Text", soon, "COMING SOON");
            Set(b, "pnlComingSoon", soon.gameObject);
        }

        // Reuses the play panel made in Showroom; it is created here only when it is unset.
        if (!menu.pnlMenuPlay) menu.pnlMenuPlay = Panel("pnlMenuPlay", menu.transform, typeof(UIWindow)).GetComponent<UIWindow>();
        var play = menu.pnlMenuPlay.transform;
        var ai = Panel("pnlPlayAI", play);
        Set(menu, "pnlPlayAI", ai.gameObject);
        Set(menu, "btnPlayAI", Button("btnPlayAI", ai, "PLAY AI WHILE WAITING"));
        var info = Panel("pnlInfoParallel", ai, typeof(UIGroup));
        Text("Text", info, "Play a match against bots while the online search goes on.");
        Set(menu, "pnlInfoParallel", info.GetComponent<UIGroup>());
        Set(menu, "btnInfoParallel", Button("btnInfoParallel", ai, "?"));

        // Throws if the canvas has no UI_CORE child.
        var core = canvas.Find("UI_CORE").GetComponent<UI_CORE>();
        core.textTimeLoading = Text("textTimeLoading", core.transform);
        var players = Obj("loadingPlayers", core.transform, typeof(RectTransform), typeof(LoadingPlayers)).GetComponent<LoadingPlayers>();
        var pnl = Panel("pnlPlayers", players.transform);
        Set(players, "pnlPlayers", pnl.gameObject);
        Set(players, "txtPlayers", Text("txtPlayers", pnl));
        Set(core, "loadingPlayers", players);
    }
}

public static partial class SceneLauncher {
    static partial void Play(Transform core, Transform canvas) {
        var mm = core.Find("MatchMaking");
        // MatchMaking and its PhotonView must sit on the same "MatchMaking" object.
        Set(mm.GetComponent<MatchMaking>(), "photonView", mm.GetComponent<PhotonView>());
    }
}
