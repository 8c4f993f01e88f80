// Stand-in for Google Mobile Ads Unity plugin (GoogleMobileAds.Api): in-memory ad network; loads fill at once unless the host sets a load error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string AppId;
        public static bool Initialized;
        public static string NextLoadError;       // host/tests: the next load fails with this message, then loads fill again
        public static string LoadError;           // host/tests: every load fails with this message while set
        public static bool AutoClose = true;      // host/tests: false keeps a shown full-screen ad open until CloseAd
        /// <summary>
        /// Every reward carries these fixed values, while the plugin reports the reward type and
        /// amount that are set up for the ad unit in AdMob.
        /// </summary>
        public static string RewardType = "coins";
        public static double RewardAmount = 1;
        public static AdRequest LastRequest;
        public static object Showing { get; private set; }
        static Action<bool> closeShowing;

        public static void Initialize(string appId) { AppId = appId; Initialized = true; }

        /// <summary>
        /// Loads here fill or fail before LoadAd returns, so load handlers run on the caller's
        /// stack, while the plugin reports each load result later, after a network request.
        /// </summary>
        internal static string TryFill(AdRequest request)
        {
            LastRequest = request;
            string error = NextLoadError ?? LoadError;
            NextLoadError = null;
            return error;
        }

        internal static void Open(object ad, Action<bool> close)
        {
            Showing = ad; closeShowing = close;
            if (AutoClose) CloseAd();
        }

        public static void CloseAd(bool watchedToEnd = true)
        {
            var close = closeShowing;
            Showing = null; closeShowing = null;
            close?.Invoke(watchedToEnd);
        }
    }

    public class AdRequest
    {
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();
        public List<string> TestDevices { get; } = new List<string>();
        /// <summary>
        /// The builder offers only Build, so every request here has empty extras and test devices;
        /// the plugin's builder also takes test devices, keywords and extras.
        /// </summary>
        public class Builder { public AdRequest Build() { return new AdRequest(); } }
    }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }

    public class Reward : EventArgs { public string Type { get; set; } public double Amount { get; set; } }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public const int FullWidth = -1;
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize IABBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
        public static readonly AdSize SmartBanner = new AdSize(FullWidth, 0);
        public override bool Equals(object o) { return o is AdSize s && s.Width == Width && s.Height == Height; }
        public override int GetHashCode() { return Width * 7919 + Height; }
        public static bool operator ==(AdSize a, AdSize b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(AdSize a, AdSize b) { return !(a == b); }
    }

    public class BannerView
    {
        public static readonly List<BannerView> Live = new List<BannerView>();   // host: banners not destroyed
        public string AdUnitId { get; }
        public AdSize Size { get; }
        public AdPosition Position { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
        public bool Loaded { get; private set; }
        public bool Visible { get; private set; }
        public bool Destroyed { get; private set; }
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { AdUnitId = adUnitId; Size = adSize; Position = position; Live.Add(this); }
        public BannerView(string adUnitId, AdSize adSize, int x, int y) { AdUnitId = adUnitId; Size = adSize; X = x; Y = y; Live.Add(this); }

        public void LoadAd(AdRequest request)
        {
            if (Destroyed) return;
            string error = MobileAds.TryFill(request);
            if (error != null) { OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error }); return; }
            Loaded = true; Visible = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() { if (!Destroyed) Visible = true; }
        public void Hide() { Visible = false; }
        public void Destroy() { Destroyed = true; Visible = false; Loaded = false; Live.Remove(this); }
        public void SetPosition(AdPosition position) { Position = position; }
        public void SetPosition(int x, int y) { X = x; Y = y; }

        // host: the player taps the visible banner, the browser opens and the player comes back
        public void Click()
        {
            if (!Visible || !Loaded) return;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdLeavingApplication?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        static float Density { get { return Screen.dpi > 0 ? Screen.dpi / 160f : 1f; } }

        public float GetHeightInPixels()
        {
            if (Size != AdSize.SmartBanner) return Size.Height * Density;
            float dp = Screen.height / Density;
            return (dp <= 400 ? 32 : dp <= 720 ? 50 : 90) * Density;
        }

        public float GetWidthInPixels() { return Size.Width == AdSize.FullWidth ? Screen.width : Size.Width * Density; }
    }

    public class InterstitialAd
    {
        bool loaded, destroyed;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The ad unit id is dropped, so any id fills; the plugin uses it to choose which ad unit
        /// each request loads from.
        /// </summary>
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            string error = MobileAds.TryFill(request);
            if (error != null) { loaded = false; OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error }); return; }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded && !destroyed; }

        public void Show()
        {
            if (!IsLoaded() || MobileAds.Showing != null) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            MobileAds.Open(this, watched => { if (!destroyed) OnAdClosed?.Invoke(this, EventArgs.Empty); });
        }

        public void Destroy()
        {
            destroyed = true; loaded = false;
            if (MobileAds.Showing == this) MobileAds.CloseAd(false);
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdCompleted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        RewardBasedVideoAd() { }

        /// <summary>
        /// adUnitId is ignored and any value fills, unlike the plugin, which requests a video for
        /// that ad unit.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            string error = MobileAds.TryFill(request);
            if (error != null) { loaded = false; OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error }); return; }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded || MobileAds.Showing != null) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            MobileAds.Open(this, watched =>
            {
                if (watched)
                {
                    OnAdCompleted?.Invoke(this, EventArgs.Empty);
                    OnAdRewarded?.Invoke(this, new Reward { Type = MobileAds.RewardType, Amount = MobileAds.RewardAmount });
                }
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class UnifiedNativeAd
    {
        internal string callToAction, price;
        public string GetCallToActionText() { return callToAction; }
        public string GetPrice() { return price; }
    }

    public class NativeAppInstallAd { }
    public class NativeContentAd { }

    public class CustomNativeTemplateAd
    {
        internal AdLoader loader;
        // host: the player taps an asset of the custom native ad
        public void PerformClick(string assetName) { loader.clickHandler?.Invoke(this, assetName); }
    }

    public class UnifiedNativeAdEventArgs : EventArgs { public UnifiedNativeAd nativeAd; }
    public class NativeAppInstallAdEventArgs : EventArgs { public NativeAppInstallAd nativeAd; }
    public class NativeContentAdEventArgs : EventArgs { public NativeContentAd nativeAd; }
    public class CustomNativeEventArgs : EventArgs { public CustomNativeTemplateAd nativeAd; }

    public class AdLoader
    {
        internal enum Kind { Unified, AppInstall, Content, Custom }
        readonly Kind kind;
        readonly int count;
        internal readonly Action<CustomNativeTemplateAd, string> clickHandler;
        public event EventHandler<UnifiedNativeAdEventArgs> OnUnifiedNativeAdLoaded;
        public event EventHandler<NativeAppInstallAdEventArgs> OnNativeAppInstallAdLoaded;
        public event EventHandler<NativeContentAdEventArgs> OnNativeContentAdLoaded;
        public event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        AdLoader(Builder b) { kind = b.kind; count = b.count; clickHandler = b.click; }

        public void LoadAd(AdRequest request)
        {
            string error = MobileAds.TryFill(request);
            if (error != null) { OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error }); return; }
            for (int i = 0; i < count; i++)
            {
                switch (kind)
                {
                    // Each unified native ad gets these fixed texts, while the plugin hands back
                    // the assets supplied with the served ad.
                    case Kind.Unified: OnUnifiedNativeAdLoaded?.Invoke(this, new UnifiedNativeAdEventArgs { nativeAd = new UnifiedNativeAd { callToAction = "Install", price = "Free" } }); break;
                    case Kind.AppInstall: OnNativeAppInstallAdLoaded?.Invoke(this, new NativeAppInstallAdEventArgs { nativeAd = new NativeAppInstallAd() }); break;
                    case Kind.Content: OnNativeContentAdLoaded?.Invoke(this, new NativeContentAdEventArgs { nativeAd = new NativeContentAd() }); break;
                    default: OnCustomNativeTemplateAdLoaded?.Invoke(this, new CustomNativeEventArgs { nativeAd = new CustomNativeTemplateAd { loader = this } }); break;
                }
            }
        }

        public class Builder
        {
            internal Kind kind;
            internal int count = 1;
            internal Action<CustomNativeTemplateAd, string> click;
            /// <summary>
            /// The ad unit id here and the template id in ForCustomNativeAd are ignored, so any
            /// values load; the plugin uses them to pick what is served.
            /// </summary>
            public Builder(string adUnitId) { }
            public Builder ForUnifiedNativeAd() { kind = Kind.Unified; return this; }
            public Builder ForNativeAppInstallAd() { kind = Kind.AppInstall; return this; }
            public Builder ForNativeContentAd() { kind = Kind.Content; return this; }
            public Builder ForCustomNativeAd(string templateId, Action<CustomNativeTemplateAd, string> onClick) { kind = Kind.Custom; click = onClick; return this; }
            public Builder SetNumberOfAdsToLoad(int n) { count = n; return this; }
            public AdLoader Build() { return new AdLoader(this); }
        }
    }
}
