/*
 * Taps debug panel entries through HostRun and checks their effects on scene, currency, game mode
 * and the log history, then drives DEBUGAUTOTESTS' chain of bot matches. Entry taps an item under
 * contentItems by quoted path. Logged scans only the Debug.History lines added after a recorded
 * count, so earlier output cannot satisfy it. WreckBots waits for a loaded match with more than
 * one target, sets every non-player car's health to 0 and expects the finish panel within two
 * steps. The auto-test cases use it to end matches quickly while watching the scene alternate
 * between Menu and Game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static JalleLix.Tools.Enum;

/// <summary>The debug panel's entries and DEBUGAUTOTESTS' chained bot matches.</summary>
public class DebugTests {
    static string Scene { get { return SceneManager.GetActiveScene().name; } }
    static void Entry(string name) { HostRun.Do("tap \"contentItems/" + name + "\""); }
    /// <summary>
    /// Needs an exact whole-line match, not a substring.
    /// </summary>
    static bool Logged(int from, string text) { return Debug.History.Skip(from).Any(l => l == text); }
    /// <summary>
    /// Counts only active children, so hidden entries are not included in the 36.
    /// </summary>
    static int Entries() { return Commands.Find("DEBUGMENU/pnlMenu/contentItems").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf); }
    static string Cash() { return Commands.Find("UI_MENU/pnlMenuTop/txtCash").GetComponent<TMPro.TextMeshProUGUI>().text; }
    static bool FinishShown() { return HostRun.Screen().Contains("pnlFinish/btnAccept"); }

    /// <summary>Every bot's car is wrecked: the player's car is the last one left.</summary>
    static void WreckBots() {
        // GameInit.main is tested with Unity's object truthiness; the loading panel must be gone
        // and more than one target registered, or the health writes would miss cars still
        // spawning.
        Assert.True(HostRun.Until(() => GameInit.main && GameInit.main.targets.Count > 1 && !HostRun.Screen().Contains("pnlLoading")));
        foreach (var c in GameInit.main.targetsCarController.Where(c => c != GameInit.main.playerController)) c.playerData.player.Health = 0;
        Commands.Step(2);
        Assert.True(FinishShown());
    }

    [Fact]
    public void DebugPanelListsEntriesAndTheyRunTheirActions() {
        HostRun.StartToMenu();
        Assert.DoesNotContain("contentItems", HostRun.Screen());
        HostRun.Do("tap DEBUGMENU/btnToggle");
        Assert.Equal(36, Entries());
        Assert.Contains("contentItems/check online/Text : \"check online\"", HostRun.Screen());
        Assert.Contains("contentItems/AI STOP/Text : \"AI STOP\"", HostRun.Screen());

        Entry("ADD CASH");
        // The cash label counts up, so a read right after the tap lies strictly between 5000 and
        // 105000; three seconds later it has settled at 105,000.
        var mid = int.Parse(Cash().Replace(",", ""));
        Assert.InRange(mid, 5001, 104999);
        Commands.Wait(3);
        Assert.Equal("105,000", Cash());
        Entry("ADD EXP");
        Assert.Equal(3, Currency.Level);

        // Marks where the log stood so that only lines from the following entries are checked.
        int from = Debug.History.Count;
        Entry("DEATHMATCH");
        Entry("check mode");
        Entry("CLASSIC OFFLAIN");
        Entry("check online");
        Entry("Check places");
        Assert.True(Logged(from, "DEATHMATCH") && Logged(from, "False") && Logged(from, "Place 6 = 0 times"));
        Assert.Equal(GameMode.CLASSIC_OFFLAIN, Game.Mode);
        Entry("CLASSIC");
        Assert.Equal(ServerMode.RANDOM, Game.Settings.Server);

        // RESET CAR removes ownership of car 0, so the menu shows its locked panel with a BUY
        // button.
        Entry("RESET CAR");
        Assert.False(CARS.CarGet(0));
        Assert.Contains("pnlLocked/btnBuy/txtBuy : \"BUY\"", Commands.Execute("show UI_MENU"));
        Entry("RATE APP");
        Commands.Wait(1);
        Assert.Contains("pnlRate/btnRate", HostRun.Screen());

        // REINSTALL passes through the Launcher scene back to Menu with stock values: 5000 cash,
        // car 0 owned and level 0; the panel still lists 36 entries afterwards.
        Entry("REINSTALL");
        Assert.Equal("Launcher", Scene);
        Commands.Wait(6);
        Assert.Equal("Menu", Scene);
        Assert.Equal(5000, Currency.Get(CURRENCY.CASH));
        Assert.True(CARS.CarGet(0));
        Assert.Equal(0, Currency.Level);
        HostRun.Do("tap DEBUGMENU/btnToggle");
        Assert.Equal(36, Entries());
    }

    [Fact]
    public void AutoTestsChainBotMatchesUntilStopped() {
        HostRun.StartToMenu();
        HostRun.Do("tap DEBUGMENU/btnToggle");
        // The entry first lands in Menu, then reaches Game about 4.5 seconds after the tap; after
        // the wreck the player's car is in DerbyMode, and the chain returns to Menu and starts the
        // next match.
        Entry("AI, CLASSIC OFFLAIN");
        Commands.Wait(2.5f);
        Assert.Equal("Menu", Scene);
        Commands.Wait(2);
        Assert.Equal("Game", Scene);
        WreckBots();
        Assert.True(GameInit.main.playerController.DerbyMode);
        Commands.Wait(4);
        Assert.Equal("Menu", Scene);
        Commands.Wait(5);
        Assert.Equal("Game", Scene);
        Assert.Equal(GameMode.CLASSIC_OFFLAIN, Game.Mode);

        // Stopped during a match: the finish screen waits for the player, and no match follows.
        Entry("AI STOP");
        WreckBots();
        Commands.Wait(4);
        Assert.True(FinishShown());
        HostRun.Do("tap pnlFinish/btnAccept");
        Commands.Wait(5);
        Assert.Equal("Menu", Scene);

        // The player's own match afterwards is not driven or accepted for them.
        HostRun.Do("tap pnlMenuPlay/btnPlay");
        HostRun.Do("tap btnModesAI/button");
        Commands.Wait(3);
        WreckBots();
        Assert.False(GameInit.main.playerController.DerbyMode);
        Commands.Wait(4);
        Assert.True(FinishShown());
    }

    [Fact]
    public void AutoTestsRunOnlyInDevelopmentBuildsAndReplayCustomSettings() {
        // With DebugBuild set to false the toggle is hidden, and even with a match queued and
        // testAI forced on, reloading Menu does not start play.
        HostRun.Start(true, new Dictionary<string, string> { { "DebugBuild", "false" } });
        Commands.Wait(6);
        Assert.False(Commands.Find("DEBUGMENU/btnToggle").activeInHierarchy);
        DEBUGAUTOTESTS.FindMatch(GameMode.CLASSIC_OFFLAIN);
        Inspector.Set(DEBUGAUTOTESTS.main, "testAI", Activation.ON);
        SceneManager.LoadScene("Menu");
        Commands.Wait(5);
        Assert.Equal("Menu", Scene);
        Assert.False(UI_MENU.IsPlaying);

        // Custom settings (an online classic room for 2) are searched again after the menu reloads.
        HostRun.StartToMenu();
        HostRun.Do("tap DEBUGMENU/btnToggle");
        // The custom room holds 2 players; FULL RECONNECT returns to Menu, stays idle for about
        // three seconds, then rejoins the same CUSTOM mode with 2 as the player cap.
        Entry("AI, CLASSIC, 2 PLAYERS");
        Commands.Wait(4);
        Assert.Contains("\"PLAYERS 1/2\"", Commands.Execute("show UI_CORE"));
        Entry("FULL RECONNECT");
        Commands.Wait(3);
        Assert.Equal("Menu", Scene);
        Assert.False(UI_MENU.IsPlaying);
        Commands.Wait(4);
        Assert.True(UI_MENU.IsPlaying);
        Assert.Equal(GameMode.CUSTOM, Game.Mode);
        Assert.Equal(2, Game.Settings.MaxPlayers);
        Assert.Contains("\"PLAYERS 1/2\"", Commands.Execute("show UI_CORE"));
        // AI STOP leaves play and the Photon room at once.
        Entry("AI STOP");
        Assert.False(UI_MENU.IsPlaying);
        Assert.False(PhotonNetwork.inRoom);
    }
}
