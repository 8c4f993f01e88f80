using System.Collections.Generic;
using GoogleMobileAds.Api;
using JalleLix.GoogleFirebase;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Market, ads and the reward button in the menu: the market window and its goods,
/// the rewarded-video button, the banner's reserved space.
/// </summary>
public static partial class SceneMenu {
    /// <summary>
    /// Builds the market window. The goods template sits inside Content, and the panel is hidden
    /// only at the end, after everything under it is wired.
    /// </summary>
    static void Market(Transform canvas) {
        var market = Obj("UI_MARKET", canvas, typeof(UI_MARKET)).GetComponent<UI_MARKET>();
        var blur = Panel("staticBlurUI", market.transform, typeof(RawImage), typeof(StaticBlurUI)).GetComponent<StaticBlurUI>();
        Set(blur, "rawImage", blur.GetComponent<RawImage>());
        Set(market, "staticBlurUI", blur);
        var pnl = Panel("pnlMain", market.transform, typeof(UIWindow));
        Set(market, "pnlMain", pnl.GetComponent<UIWindow>());
        Set(market, "btnClose", Button("btnClose", pnl, "CLOSE"));
        var content = Panel("Content", pnl);
        Set(market, "contentGoods", content);
        var template = Panel("templateGood", content);
        Text("title", template);
        Text("price", template);
        Button("buy", template, "BUY");
        Set(market, "templateGood", template.gameObject);
        // Each productID must match a key given to Billing.SetPrice below. The remove-ads item
        // carries no points; cash_small grants 10000 CASH and coins_small 100 COINS.
        Set(market, "goods", new List<UI_MARKET.Good> {
            New<UI_MARKET.Good>("productID", UI_MARKET.RemoveAdsKey),
            New<UI_MARKET.Good>("productID", "cash_small", "points", new Points(CURRENCY.CASH, 10000)),
            New<UI_MARKET.Good>("productID", "coins_small", "points", new Points(CURRENCY.COINS, 100)),
        });
        // The store's catalogue on this machine.
        Billing.SetPrice(UI_MARKET.RemoveAdsKey, "$2.99");
        Billing.SetPrice("cash_small", "$0.99");
        Billing.SetPrice("coins_small", "$1.99");
        // The window starts closed.
        pnl.gameObject.SetActive(false);
    }

    static partial void Ads(Transform canvas) {
        var menu = canvas.Find("UI_MENU").GetComponent<UI_MENU>();
        // Falls back to the menu root when pnlMenuMain is unset, so the reward button always gets
        // a parent. The Unity bool test also treats a destroyed panel as unset.
        var main = menu.pnlMenuMain ? menu.pnlMenuMain.transform : menu.transform;
        var reward = Panel("btnReward", main, typeof(Animator), typeof(RewardButton)).GetComponent<RewardButton>();
        var price = Panel("priceReward", reward.transform, typeof(PanelPrice)).GetComponent<PanelPrice>();
        var cash = Panel("cash", price.transform);
        var coins = Panel("coins", price.transform);
        Set(price, "cash", cash.gameObject);
        Set(price, "coins", coins.gameObject);
        Set(price, "txtCash", Text("txtCash", cash));
        Set(price, "txtCoins", Text("txtCoins", coins));
        Set(price, "btnBuy", Button("btnWatch", price.transform, "WATCH"));
        var img = Panel("imgReward", reward.transform, typeof(Image)).GetComponent<Image>();
        img.type = Image.Type.Filled;
        Set(reward, "imgReward", img);
        Set(reward, "animatorReward", reward.GetComponent<Animator>());
        Set(reward, "priceReward", price);
        Set(reward, "rewardPauseTime", 30f);
        Set(menu, "btnReward", reward);

        // Reuses the canvas' scaler when it has one, so the reference resolution below lands on
        // the scaler the banner space reads.
        var scaler = canvas.GetComponent<CanvasScaler>() ?? canvas.gameObject.AddComponent<CanvasScaler>();
        scaler.referenceResolution = new Vector2(1920, 1080);
        var space = Panel("AdmobBannerSpace", canvas, typeof(Image), typeof(AdmobBannerSpace)).GetComponent<AdmobBannerSpace>();
        space.CANVAS = scaler;
        // The "as" cast leaves CONTENT null when the chosen parent is a plain Transform rather
        // than a RectTransform.
        space.CONTENT = main as RectTransform;
        space.reserveDistance = 10;
        // An empty array, not null, so there are no backgrounds to adjust.
        space.listBG = new RectTransform[0];
    }
}

/// <summary>
/// The persistent ad manager: ad unit settings (the AdmobSettings asset in Resources), which ads
/// start, the banner in the menu, an interstitial every 60 s in the menu.
/// </summary>
public static partial class SceneLauncher {
    /// <summary>
    /// Builds the AdmobSettings asset in full before registering it under the same name it carries.
    /// </summary>
    static partial void Ads(Transform core, Transform canvas) {
        var s = ScriptableObject.CreateInstance<AdmobSettings>();
        s.name = "AdmobSettings";
        s.adsSettingsMode = AdmobSettings.AdsSettingsMode.DEFAULT;
        s.defaultTestAds = AdmobSettings.DefaultTestAds.TEST_RELEASE_ADS;
        const string id = "ca-app-pub-0000000000000001";
        // Only the ANDROID / FREE pair has ad sources. Each unit id is the shared prefix plus a
        // suffix: the app id joins with '~', the ad units with '/', e.g. Banner = prefix +
        // "/2000000001".
        Set(s, "adSources", new AdmobSettings.AdSourcePlatform { { CORE.Platforms.ANDROID, new AdmobSettings.AdSourceVersion { { CORE.Versions.FREE,
            new Admob.AdSource { AppId = id + "~1000000001", Banner = id + "/2000000001", Interstitial = id + "/2000000002", RewardedVideo = id + "/2000000003", NativeAd = id + "/2000000004" } } } } });
        s.bannerType = Admob.Banner.BannerTypes.BANNER;
        // The order of this list is the order in which banner types are tried, BANNER first.
        s.bannerTypePriorities = new List<Admob.Banner.BannerTypes> { Admob.Banner.BannerTypes.BANNER, Admob.Banner.BannerTypes.LARGE_BANNER, Admob.Banner.BannerTypes.SMART_BANNER };
        s.bannerPosition = AdPosition.Bottom;
        // Registered last, so whatever loads "AdmobSettings" sees every field set above.
        Runtime.RegisterResource("AdmobSettings", s);

        var ad = core.Find("AdmobAd").GetComponent<AdmobAd>();
        // NativeAd has a unit id above but is not in the auto-init set.
        ad.autoInit = new Admob.AdAutoInit { Init = { Admob.AdTypes.BANNER, Admob.AdTypes.INTERSTITIAL, Admob.AdTypes.REWARDED_VIDEO } };
        // The banner auto-loads in the "Menu" scene only.
        ad.autoLoadScenes = new List<Admob.AutoLoadAd> { new Admob.AutoLoadAd { ad = Admob.AdTypes.BANNER, scene = "Menu" } };

        var reload = Obj("AdmobInterstitialReload", core, typeof(AdmobInterstitialReload)).GetComponent<AdmobInterstitialReload>();
        // A single reload entry, key 0: the "Menu" scene with time 60.
        Set(reload, "content", new AdmobInterstitialReload.DictionaryReload { { 0, New<AdmobInterstitialReload.Reload>("scene", "Menu", "time", 60f) } });
    }
}
