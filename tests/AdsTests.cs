/*
 * Tests the ad flow through a hosted game run: consent dialogs, banner placement and size
 * fallback, interstitial timing and rewarded video credits. Each test calls FreshAds before it and
 * again in a finally block. That keeps the flags, ad objects and simulated SDK switches that live
 * in static state from passing into the next test. The helpers read the host's screen dump and the
 * scene hierarchy. At turns a parent and a name into a full path, Header gives the message
 * window's title or null, and Banner looks for a bottom banner of one size. StartIn and Consent
 * drive the start-up and the consent dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using JalleLix.GoogleFirebase;
using UnityEngine;
using Xunit;

public class AdsTests {
    /// <summary>The ad SDK and AdmobAd keep their state for the process; each game start here begins without it.</summary>
    internal static void FreshAds() {
        // Both init flags start from false, which the tests check directly, for example that a
        // failed country look-up leaves AdmobAd.IsInited false.
        AdmobAd.IsInited = false; Admob.IsInited = false;
        AdmobAd.banner = null; AdmobAd.interstitial = null; AdmobAd.rewardedVideo = null;
        // Walks a copy of the list, so the loop does not depend on whether Destroy removes the
        // banner from Live.
        foreach (var b in BannerView.Live.ToList()) b.Destroy();
        // No pending or standing load error, ads close by themselves after showing, and the SDK
        // counts as not yet initialized.
        MobileAds.NextLoadError = null; MobileAds.LoadError = null; MobileAds.AutoClose = true; MobileAds.Initialized = false;
        // The rewarded video object is one shared instance, so its non-public fields are reset by
        // reflection: bool fields to false, the others to null.
        foreach (var f in typeof(RewardBasedVideoAd).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            f.SetValue(RewardBasedVideoAd.Instance, f.FieldType == typeof(bool) ? (object)false : null);
        Billing.TestAnswerPaid = false;
        // Read again from Resources once the game has started.
        typeof(AdmobSettings).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>
    /// Returns the path of the first live, active object with this name whose path contains the
    /// parent name followed by a slash. If none matches, the test fails with a message naming both.
    /// For example, At("UI_MENU", "btnPlay") finds a btnPlay somewhere under UI_MENU/.
    /// </summary>
    internal static string At(string under, string name) {
        var go = Runtime.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy && Commands.Path(g).Contains(under + "/"));
        Assert.True(go != null, name + " under " + under);
        return Commands.Path(go);
    }
    internal static string Text(string path) { return Commands.Find(path).GetComponent<TMPro.TMP_Text>().text; }
    /// <summary>
    /// Null means no dialog is shown, because the message window is inactive; the tests compare
    /// this with expected titles and with null.
    /// </summary>
    internal static string Header() { return Commands.Find("MESSAGE/window").activeInHierarchy ? Text("MESSAGE/window/txtHeader") : null; }
    /// <summary>
    /// Matches the host's screen entry for a bottom banner, such as "[banner ad 320x50 Bottom]".
    /// </summary>
    internal static bool Banner(string size) { return HostRun.Screen().Contains("[banner ad " + size + " Bottom]"); }
    /// <summary>
    /// Height reserved under the UI for the banner; the tests expect 110 for the 320x50 banner and
    /// 220 for 320x100.
    /// </summary>
    static float Space() { return ((RectTransform)Commands.Find("AdmobBannerSpace").transform).sizeDelta.y; }

    /// <summary>
    /// The country name chooses the look-up answer. The tests pass fresh: false for a start that
    /// keeps the answers stored by the previous one.
    /// </summary>
    static void StartIn(string country, bool fresh = true) {
        HostRun.Start(fresh, new Dictionary<string, string> { { "CountryLookupUrl", "http://127.0.0.1:8765/" + country } });
        Commands.Wait(6);
        // Either a dialog or the small banner counts as started, so this serves both starts that
        // ask for consent and starts that show ads at once.
        Assert.True(HostRun.Until(() => Header() != null || Banner("320x50")), HostRun.Screen());
    }

    /// <summary>The EEA flow: legal agreement, then personalized ads asked; the answer starts the ads.</summary>
    internal static void Consent(bool personalized = true) {
        Assert.True(HostRun.Until(() => Header() == "PRIVACY POLICY & TERMS"), HostRun.Screen());
        HostRun.Do("tap MESSAGE/window/btnAccept");
        Assert.Equal("PERSONALIZED ADS", Header());
        HostRun.Do("tap MESSAGE/window/" + (personalized ? "btnAccept" : "btnDecline"));
        // A loaded rewarded video is taken as the sign that the ads are fully started; on timeout
        // the last 20 log lines are the failure message.
        Assert.True(HostRun.Until(() => AdmobAd.IsInited && AdmobAd.rewardedVideo.IsLoaded), Commands.Execute("log 20"));
        Commands.Step(2);
    }

    [Fact]
    public void ConsentStartsAdsBannerReservesSpaceInterstitialRepeatsButNotWhilePlaying() {
        FreshAds();
        try {
            HostRun.StartToMenu();
            Assert.False(Banner("320x50"));
            // Before consent the SDK is not initialized and no banner is shown.
            Assert.False(MobileAds.Initialized);
            Consent();
            Assert.True(Banner("320x50"));
            Assert.Equal(110f, Space(), 2);
            Assert.Equal("ca-app-pub-0000000000000001~1000000001", MobileAds.AppId);
            // After an accept, the request carries no "npa" extra, so ads stay personalized.
            Assert.False(MobileAds.LastRequest.Extras.ContainsKey("npa"));
            Assert.Single(MobileAds.LastRequest.TestDevices);

            int shown = 0;
            // Counts each interstitial opening, to check how often one appears over time.
            AdmobAd.interstitial.OnAdOpening += (s, e) => shown++;
            Commands.Wait(60);
            // One minute in the menu shows exactly one interstitial.
            Assert.Equal(1, shown);
            HostRun.Do("tap " + At("UI_MENU", "btnPlay"));
            HostRun.Do("tap btnModesClassic/button");
            Assert.True(UI_MENU.IsPlaying);
            // While UI_MENU.IsPlaying is true, a further minute shows no new interstitial.
            Commands.Wait(60);
            Assert.Equal(1, shown);

            HostRun.Do("tap " + At("UI_MENU", "btnPlay"));
            HostRun.Do("tap " + At("UI_MENU", "btnPlay"));
            HostRun.Do("tap btnModesAI/button");
            Commands.Wait(3);
            // Once the Game scene is active the banner is gone.
            Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.False(Banner("320x50"));
        } finally { FreshAds(); }
    }

    [Fact]
    public void ConsentBranchesDeclineRememberedOutsideEeaAndFailedLookup() {
        FreshAds();
        try {
            StartIn("country");
            Consent(personalized: false);
            // Declining personalized ads sends "npa" = "1" with the ad request and sets
            // Admob.IsNonPersonalizedAds.
            Assert.Equal("1", MobileAds.LastRequest.Extras["npa"]);
            Assert.True(Admob.IsNonPersonalizedAds);
            Assert.True(Banner("320x50"));

            // The next start asks nothing and starts the ads with the stored answer.
            FreshAds();
            StartIn("country", fresh: false);
            Assert.Null(Header());
            Assert.True(Banner("320x50"));
            Assert.Equal("1", MobileAds.LastRequest.Extras["npa"]);

            // Outside the EEA ads are personalized at once; only the legal agreement is shown.
            FreshAds();
            StartIn("country-us");
            // Here the banner appears while the legal dialog is still open, unlike the EEA case
            // where ads wait for both answers.
            Assert.True(HostRun.Until(() => Banner("320x50")));
            Assert.Equal("PRIVACY POLICY & TERMS", Header());
            Assert.False(MobileAds.LastRequest.Extras.ContainsKey("npa"));
            HostRun.Do("tap MESSAGE/window/btnAccept");
            Assert.Null(Header());
            Assert.True(MESSAGE_LEGAL.IsLegalAgreementConfirmed);

            // A failed country look-up counts as EEA: consent is asked, no ads before it.
            FreshAds();
            StartIn("missing");
            Assert.Equal("PRIVACY POLICY & TERMS", Header());
            Assert.False(AdmobAd.IsInited);
        } finally { FreshAds(); }
    }

    [Fact]
    public void NoFillBannerMovesToTheNextSize() {
        FreshAds();
        try {
            HostRun.StartToMenu();
            // Makes banner loads report no fill, so the 320x50 banner gives way to 320x100 and the
            // reserved space doubles from 110 to 220.
            HostRun.Do("ad nofill");
            Consent();
            Assert.True(HostRun.Until(() => Banner("320x100")), HostRun.Screen());
            Assert.Equal(220f, Space(), 2);
        } finally { FreshAds(); }
    }

    [Fact]
    public void RewardButtonEnablesOnLoadedVideoCreditsShownRewardThenLocks() {
        FreshAds();
        try {
            HostRun.StartToMenu();
            var watch = At("btnReward", "btnWatch");
            // The watch button stays disabled until consent has started the ads and a video has
            // loaded.
            Assert.Contains("[button disabled]", Commands.Execute("show " + watch));
            Consent();
            Assert.Equal(watch + " : [button]", Commands.Execute("show " + watch).Split('\n')[0]);
            Assert.Contains("[image fill 0]", Commands.Execute("show btnReward/imgReward"));
            // The reward is either cash or coins, whichever price label is active; its amount is
            // read from that label.
            var cash = Commands.Find("btnReward/priceReward/cash").activeSelf;
            var currency = cash ? CURRENCY.CASH : CURRENCY.COINS;
            int value = int.Parse(Text(cash ? "priceReward/cash/txtCash" : "priceReward/coins/txtCoins"));
            int before = Currency.Get(currency);

            HostRun.Do("tap " + watch);
            Commands.Step(2);
            Assert.Equal("SUCCESSFUL", Header());
            Assert.Equal("You received " + value + " of " + currency, Text("MESSAGE/window/txtMessage"));
            Assert.Equal(before + value, Currency.Get(currency));
            // The button locks right after a reward.
            Assert.Contains("[button disabled]", Commands.Execute("show " + watch));
            Commands.Wait(2);
            // The menu counter uses the "###,###,##0" format, for example 12345 shows as "12,345".
            Assert.Equal((before + value).ToString("###,###,##0"), (cash ? UI_MENU.main.txtCash : UI_MENU.main.txtCoins).text);
            Commands.Wait(13);
            // About fifteen seconds after the reward the cooldown image is about half filled, and
            // after 31 seconds the button is ready again.
            Assert.InRange(Commands.Find("btnReward/imgReward").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.45f, 0.55f);
            Commands.Wait(16);
            Assert.Equal(watch + " : [button]", Commands.Execute("show " + watch).Split('\n')[0]);

            // A video closed before its end credits nothing; the button is ready again.
            MobileAds.AutoClose = false;
            // Sums both currencies, so the check holds whichever one the reward would have gone
            // to.
            before = Currency.Get(currency) + Currency.Get(currency == CURRENCY.CASH ? CURRENCY.COINS : CURRENCY.CASH);
            HostRun.Do("tap " + watch);
            Assert.NotNull(MobileAds.Showing);
            MobileAds.CloseAd(watchedToEnd: false);
            Commands.Step(3);
            Assert.Equal(before, Currency.Get(CURRENCY.CASH) + Currency.Get(CURRENCY.COINS));
            Assert.Equal(watch + " : [button]", Commands.Execute("show " + watch).Split('\n')[0]);

            // A video that fails to load is asked for again after a pause, not every frame, and one
            // asked for is shown once it loads.
            MobileAds.AutoClose = true;
            // From now on every load fails with the banner's no-fill code.
            MobileAds.LoadError = Admob.Banner.OnAdNoFill;
            int failed = 0, rewarded = 0;
            AdmobAd.rewardedVideo.OnAdFailedToLoad += (s, e) => failed++;
            AdmobAd.rewardedVideo.Load();
            Commands.Wait(2);
            // Two seconds bring a single failure, so a failed load is not retried every frame.
            Assert.Equal(1, failed);
            // Show is asked for while no video is loaded. Clearing the error then lets a later
            // retry load it, and the reward callback runs once.
            AdmobAd.rewardedVideo.Show(() => rewarded++);
            MobileAds.LoadError = null;
            Commands.Wait(6);
            Assert.Equal(1, rewarded);
        } finally { FreshAds(); }
    }
}
