/*
 * Covers the rate panel and the promo, which both react to game counts saved in PlayerPrefs.
 * Restart writes chosen counts, saves them, and starts again without a fresh install, so the game
 * reads them from the same prefs file. Settings such as PromoMode and PromoUrl turn the promo on
 * or off. Links the game opens are read from Application.OpenedUrls, and installs of the promoted
 * app from AndroidJavaObject.InstalledPackages.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Rate panel and promo: game counts, enable modes, the rewarded message.</summary>
public class PromoRateTests {
    const string Store = "market://details?id=com.example.derby";
    const string Promoted = "com.example.derby2";

    static bool Visible(string path) { return Commands.Find(path).activeInHierarchy; }
    static bool RatePanel() { return HostRun.Screen().Contains("pnlRate/btnRate"); }

    /// <summary>Restarts the game (same install) with the given PlayerPrefs values and settings.</summary>
    static void Restart(Dictionary<string, int> prefs, Dictionary<string, string> settings = null) {
        // The values are saved before the start so that the started game reads them.
        foreach (var kv in prefs) PlayerPrefs.SetInt(kv.Key, kv.Value);
        PlayerPrefs.Save();
        HostRun.Start(false, settings);
        // Six seconds lets the menu come up before the caller checks panels.
        Commands.Wait(6);
    }

    /// <summary>
    /// The rate panel counts games under "parameter_games", which is separate from the promo's
    /// GamesCount.
    /// </summary>
    static Dictionary<string, int> Games(int n) { return new Dictionary<string, int> { { "parameter_games", n } }; }

    [Fact]
    public void FifthGameShowsRatePanelAndTopRatingOpensStoreOnce() {
        HostRun.StartToMenu();
        // Waiting for the remote answer lets the promo be enabled before the restart, so the promo
        // counts the match.
        Assert.True(HostRun.Until(() => PromoManager.IsRemoteEnable));
        // At four games the panel is not shown; the fifth match is what brings it up.
        Restart(Games(4));
        Assert.False(RatePanel());

        // The fifth online match ends: back in the menu the panel asks, and the promo counted the game.
        var others = new[] { "Ann", "Bob", "Cid", "Dan", "Eve" };
        HostRun.Do("tap UI_MENU/pnlMenuPlay/btnPlay");
        HostRun.Do("tap btnModesClassic/button");
        Commands.Wait(3);
        foreach (var n in others) HostRun.Do("online join " + n);
        // The wait runs past the roughly 32 seconds after which GameTests sees the match panel
        // open, so the match is under way before the others leave.
        Commands.Wait(35);
        foreach (var n in others) HostRun.Do("online leave " + n);
        for (int t = 0; t < 10 && !Visible("UI_GAME_FINISH/pnlFinish"); t++) Commands.Wait(1);
        HostRun.Do("tap UI_GAME_FINISH/pnlFinish/btnAccept");
        Commands.Wait(5);
        // The promo counted this one match, independently of the rate panel's count.
        Assert.Equal(1, PromoManager.GamesCount);
        Assert.True(RatePanel(), HostRun.Screen());
        Assert.Contains("\"Enjoy game?\"", HostRun.Screen());
        // A 120-unit drag to the right sets four stars, which is enough to open the store.
        HostRun.Do("drag pnlRate/rectStars 120 0");
        Assert.Contains("star4 : [image star_on]", HostRun.Screen());
        Assert.Contains("star5 : [image star_off]", HostRun.Screen());
        Application.OpenedUrls.Clear();
        HostRun.Do("tap pnlRate/btnRate");
        Assert.Contains(Store, Application.OpenedUrls);
        Assert.False(RatePanel());

        // After a top rating the panel does not return, even at ten games.
        Restart(Games(10));
        Assert.False(RatePanel());
    }

    [Fact]
    public void RatingThresholds() {
        HostRun.StartToMenu();
        Application.OpenedUrls.Clear();
        // Seven games is not a multiple of five, so no panel is shown.
        Restart(Games(7));
        Assert.False(RatePanel());

        // 1-3 stars close without the store and ask again at the next fifth game; "Later" too.
        Restart(Games(5));
        // A 100-unit drag to the left sets two stars.
        HostRun.Do("drag pnlRate/rectStars -100 0");
        Assert.Contains("star2 : [image star_on]", HostRun.Screen());
        Assert.Contains("star3 : [image star_off]", HostRun.Screen());
        HostRun.Do("tap pnlRate/btnRate");
        Assert.False(RatePanel());
        Restart(Games(10));
        HostRun.Do("tap pnlRate/btnClose");
        Assert.False(RatePanel());
        Assert.Empty(Application.OpenedUrls);

        // A caller's callbacks hear of "Later" and of the rating (the panel then closes too).
        string calls = "";
        // Callbacks passed to RateSystem.Show are kept, and they also fire for the panel shown at
        // the later restart.
        RateSystem.Show(new UI_RATE.RateMessage { actionRate = () => calls += "rate ", actionClose = () => calls += "close " });
        Commands.Wait(1);
        HostRun.Do("tap pnlRate/btnClose");
        Assert.Equal("close ", calls);

        // No stars touched counts as a top rating.
        Restart(Games(15));
        HostRun.Do("tap pnlRate/btnRate");
        Assert.Contains(Store, Application.OpenedUrls);
        Assert.True(UI_RATE.IsRated);
        // The "close " from the manual panel is followed by "rate close " from the panel shown at
        // 15 games.
        Assert.Equal("close rate close ", calls);
    }

    [Fact]
    public void RemotePromoThenBannerAfterThreeGamesAndRewardAfterFive() {
        // The list is cleared so the promoted app starts out not installed.
        AndroidJavaObject.InstalledPackages.Clear();
        HostRun.StartToMenu();
        Assert.True(HostRun.Until(() => Visible("PromoManager/btnStartOpen")));
        HostRun.Do("tap PromoManager/btnStartOpen");
        Application.OpenedUrls.Clear();
        HostRun.Do("tap PromoManager/pnlStart/btnStartClick");
        Assert.Contains("http://127.0.0.1:8765/promo/derby2", Application.OpenedUrls);
        HostRun.Do("tap StartPromo/group/btnShare");
        Assert.Contains("http://127.0.0.1:8765/share/derby", Application.OpenedUrls);
        Assert.False(Visible("StartPromo/group"));
        // Sharing closes the start promo's group and its blur.
        Assert.DoesNotContain("StartPromo/blurUI", HostRun.Screen());

        // Enabled once, so the next start needs no remote answer.
        Restart(new Dictionary<string, int> { { "GamesCount", 3 } }, new Dictionary<string, string> { { "PromoUrl", "http://127.0.0.1:1/" } });
        Assert.True(Visible("PromoManager/pnlBanner"));
        Assert.False(Visible("PromoManager/promoMessage"));

        // At five games the banner gives way to the reward message.
        Restart(new Dictionary<string, int> { { "GamesCount", 5 } });
        Assert.False(Visible("PromoManager/pnlBanner"));
        Assert.Contains("\"INSTALL\"", HostRun.Do("show PromoManager/promoMessage"));
        HostRun.Do("tap promoMessage/btnAction");
        HostRun.Do("app install " + Promoted);
        // The button reads INSTALL, then after installing and resuming it reads OPEN, and after
        // opening and resuming it reads CLAIM REWARD.
        HostRun.Do("app resume");
        var shown = HostRun.Do("show PromoManager/promoMessage");
        Assert.Contains("\"OPEN\"", shown);
        Assert.Contains("\"INSTALLED\"", shown);
        Assert.Contains("\"NOT OPENED\"", shown);
        HostRun.Do("tap promoMessage/btnAction");
        HostRun.Do("app resume");
        Assert.Contains("\"CLAIM REWARD\"", HostRun.Do("show PromoManager/promoMessage"));
        int cash = Currency.Get(CURRENCY.CASH);
        HostRun.Do("tap promoMessage/btnAction");
        // Claiming adds 5000 cash and closes the message.
        Assert.Equal(cash + 5000, Currency.Get(CURRENCY.CASH));
        Assert.False(Visible("PromoManager/promoMessage"));

        // Once the promoted app is installed nothing is shown any more.
        Restart(new Dictionary<string, int>());
        Assert.False(Visible("PromoManager/promoMessage"));
        AndroidJavaObject.InstalledPackages.Clear();
    }

    [Fact]
    public void InstalledAppsStayInstalledAtTheNextStart() {
        HostRun.StartToMenu();
        Assert.True(HostRun.Until(() => PromoManager.IsRemoteEnable));
        HostRun.Do("app install " + Promoted);
        AndroidJavaObject.InstalledPackages.Clear();   // the app's process ends: only the phone keeps it
        // The installed app is remembered even though the package list was cleared, so no reward
        // message is shown.
        Restart(new Dictionary<string, int> { { "GamesCount", 5 } });
        Assert.False(Visible("PromoManager/promoMessage"));
    }

    [Fact]
    public void PromoEnableModesAndGameCount() {
        var off = new Dictionary<string, string> { { "PromoMode", "DISABLE" } };
        HostRun.Start(settings: off);
        Commands.Wait(6);
        Assert.False(Visible("PromoManager/btnStartOpen"));
        PromoManager.GamesCount++;
        // With promos disabled, the game count stays at 0 even when incremented.
        Assert.Equal(0, PromoManager.GamesCount);

        // A remote answer other than the enable text leaves it off.
        HostRun.Start(settings: new Dictionary<string, string> { { "PromoUrl", "http://127.0.0.1:8765/online" } });
        Commands.Wait(6);
        Assert.False(Visible("PromoManager/btnStartOpen"));
        Assert.False(PromoManager.IsRemoteEnable);

        // An enabled promo at two games shows the start button but no banner.
        Restart(new Dictionary<string, int> { { "GamesCount", 2 } }, new Dictionary<string, string> { { "PromoMode", "ENABLE" } });
        Assert.True(Visible("PromoManager/btnStartOpen"));
        Assert.False(Visible("PromoManager/pnlBanner"));
        PromoManager.GamesCount++;
        Assert.Equal(3, PromoManager.GamesCount);
        Restart(new Dictionary<string, int>(), new Dictionary<string, string> { { "PromoMode", "ENABLE" } });
        // The incremented count of three was saved, so the next start shows the banner.
        Assert.True(Visible("PromoManager/pnlBanner"));
        HostRun.Do("tap PromoManager/pnlBanner/btnBannerHide");
        Assert.False(Visible("PromoManager/pnlBanner"));
    }
}
