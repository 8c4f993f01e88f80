/*
 * Checks the market window that opens from the menu: its goods and prices, failed and paid
 * purchases, and the fallback when the player cannot afford a car. At, Header, Text, FreshAds,
 * Consent and Banner come from AdsTests through the static import. Billing.TestAnswerPaid decides
 * whether a purchase is answered as paid. The second test resets the ad state in finally so later
 * tests start unaffected.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static AdsTests;

public class MarketTests {
    /// <summary>
    /// The dump is empty while the market panel is not shown, which is how the tests tell whether
    /// it is open or closed.
    /// </summary>
    static string Market() { return Commands.Execute("show UI_MARKET/pnlMain"); }

    [Fact]
    public void MarketOpensFromMenuAndShortfallListsGoodsAndUnpaidBuyChangesNothing() {
        HostRun.StartToMenu();
        Assert.Equal("", Market());
        HostRun.Do("tap " + At("UI_MENU", "btnMarket"));
        Commands.Step(2);
        var market = Market();
        Assert.Contains("remove_ads/title : \"REMOVE ADS\"", market);
        Assert.Contains("remove_ads/price : \"$2.99\"", market);
        Assert.Contains("cash_small/title : \"10,000 CASH\"", market);
        Assert.Contains("cash_small/price : \"$0.99\"", market);
        Assert.Contains("coins_small/title : \"100 COINS\"", market);
        Assert.Contains("coins_small/price : \"$1.99\"", market);

        HostRun.Do("tap Content/cash_small/cash_small");
        // Without a paid answer the purchase fails, and the starting balance of 5000 stays as it
        // was.
        Assert.Equal("PURCHASE FAILED", Header());
        Assert.Equal(5000, Currency.Get(CURRENCY.CASH));
        HostRun.Do("tap MESSAGE/window/btnAccept");
        HostRun.Do("tap UI_MARKET/pnlMain/btnClose");
        Assert.Equal("", Market());
        // The menu's orbit camera runs again once the market is closed.
        Assert.True(bl_CameraOrbit.main.enabled);

        // Too little cash for a car: the market opens instead of buying.
        for (int i = 0; i < 3; i++) HostRun.Do("tap " + At("UI_MENU", "btnRight"));
        // Three taps on the right arrow move the car selection from 0 to 3.
        Assert.Equal(3, UI_MENU.CarID);
        HostRun.Do("tap " + At("UI_MENU", "btnBuy"));
        Commands.Step(2);
        Assert.Contains("cash_small/title : \"10,000 CASH\"", Market());
        Assert.False(CARS.CarGet(3));
        Assert.Equal(5000, Currency.Get(CURRENCY.CASH));
    }

    [Fact]
    public void PaidPacksCreditTheirCurrencyAndRemoveAdsStopsAllAds() {
        FreshAds();
        try {
            HostRun.StartToMenu();
            Consent();
            Assert.True(Banner("320x50"));
            int shown = 0;
            AdmobAd.interstitial.OnAdOpening += (s, e) => shown++;
            // From here on, every purchase in this test is answered as paid.
            Billing.TestAnswerPaid = true;

            HostRun.Do("tap " + At("UI_MENU", "btnMarket"));
            Commands.Step(2);
            HostRun.Do("tap Content/coins_small/coins_small");
            Assert.Equal("SUCCESSFUL", Header());
            Assert.Equal("You received 100 COINS", Text("MESSAGE/window/txtMessage"));
            // A starting balance of 20 coins plus the 100 bought gives 120.
            Assert.Equal(120, Currency.Get(CURRENCY.COINS));
            // The menu counter counts up over time, so just after the purchase it sits between the
            // old and new values. After 2 seconds it reads 120.
            Assert.InRange(int.Parse(UI_MENU.main.txtCoins.text), 21, 119);
            Commands.Wait(2);
            Assert.Equal("120", UI_MENU.main.txtCoins.text);

            Assert.True(UI_SETTINGS.main.pnlRemoveAds.activeSelf);
            HostRun.Do("tap Content/remove_ads/remove_ads");
            Assert.False(AdmobAd.IsAds);
            Assert.False(Banner("320x50"));
            // The banner's reserved space shrinks to zero height once ads are removed.
            Assert.Equal(0f, ((RectTransform)Commands.Find("AdmobBannerSpace").transform).sizeDelta.y);
            Assert.DoesNotContain("remove_ads", Market());
            Assert.False(UI_SETTINGS.main.pnlRemoveAds.activeSelf);
            Commands.Wait(60);
            // No interstitial opens in a minute of play after ads are removed.
            Assert.Equal(0, shown);

            // Remembered by the next start: no banner, no remove-ads offer.
            FreshAds();
            HostRun.StartToMenu(freshInstall: false);
            Assert.True(HostRun.Until(() => AdmobAd.IsInited));
            Commands.Step(5);
            Assert.False(Banner("320x50"));
            Assert.False(UI_SETTINGS.main.pnlRemoveAds.activeSelf);
            Assert.Equal(120, Currency.Get(CURRENCY.COINS));
        } finally { FreshAds(); }
    }
}
