/*
 * Wraps the Google Mobile Ads Unity SDK behind one class per format: banner, interstitial,
 * rewarded video and four native-ad loaders. All of them read ad unit ids, the banner size and
 * position, and the default AdRequest from the shared static settings. Init should run first: it
 * replaces settings, adds the stored non-personalized flag and any test device to the request, and
 * initializes the SDK with the app id. Each wrapper keeps its SDK object in a static field, so a
 * new instance of a class replaces the object an earlier one held. SDK events go through
 * dispatcher methods to JalleLix.Tools.UnityThread.ToUpdate, then to handlers that update load
 * state, show on load or reload after a close, and finally re-raise the wrapper's own public
 * events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;

namespace JalleLix.GoogleFirebase
{
    /// <summary>
    /// Has no instance state. The nested wrappers and the static members share only settings and
    /// isInited.
    /// </summary>
    public class Admob
    {
        /// <summary>
        /// Built when the type is first used, from AdmobSettings defaults, so wrappers made before
        /// Init still find ids and a request. Init swaps in a new object. Wrappers read this field
        /// on each call instead of caching it. The exception is values already passed into an SDK
        /// object when it was built, such as the ad unit id and the banner size and position.
        /// </summary>
        public static AdSettings settings = new AdSettings();

        /// <summary>
        /// PlayerPrefs key that holds 1 when the user chose non-personalized ads and 0 otherwise. A
        /// missing key reads as 0.
        /// </summary>
        private const string NonePersonalizedAds = "AdmobNonePersonalizedAds";
        /// <summary>
        /// PlayerPrefs key set to 1 once SetNonPersonalizedAdsState has run, which lets callers
        /// tell a user who was never asked apart from one who stored 0.
        /// </summary>
        private const string CheckForNonPersonalizedAds = "CheckForNonPersonalizedAds";

        /// <summary>
        /// Backing field for IsInited. Init sets it only after MobileAds.Initialize has been
        /// called.
        /// </summary>
        private static bool isInited = false;

        /// <summary>
        /// Manages one BannerView. Load requests an ad, and onAdLoaded records isLoaded and then
        /// shows or hides the view according to showOnLoad. A closed ad triggers a fresh load, and
        /// NextAd rebuilds the view with the next size from a priority list.
        /// </summary>
        public class Banner
        {
            /// <summary>
            /// Static, so every Banner instance works with one view. Create destroys whatever view
            /// exists before it makes a new one.
            /// </summary>
            private static GoogleMobileAds.Api.BannerView banner = null;

            /// <summary>
            /// True only between onAdLoaded and the next Load or Destroy; NextAd clears it through
            /// both. Show uses it to choose between showing now and loading first.
            /// </summary>
            private bool isLoaded = false;
            /// <summary>
            /// Remembered from the last Load call. It is read when the load completes and again
            /// when a closed ad is reloaded, so a banner asked to show keeps showing after each
            /// reload.
            /// </summary>
            private bool showOnLoad = false;

            public const string OnAdNoFill = "No fill";

            #region banner

            /// <summary>
            /// Builds the view from settings. Load and Show rebuild it the same way if Destroy has
            /// left it null.
            /// </summary>
            public Banner()
            {
                Create();
            }

            /// <summary>
            /// Only the size and anchor come from the caller; the ad unit id still comes from
            /// settings. A later rebuild through Create() falls back to the settings size and
            /// position.
            /// </summary>
            public Banner(GoogleMobileAds.Api.AdSize size, GoogleMobileAds.Api.AdPosition position)
            {
                Create(settings.AdsID.Banner, size, position);
            }

            /// <summary>
            /// Places the view at x, y instead of an anchor. As with the anchored constructor, a
            /// later rebuild through Create() returns to settings.BannerPosition.
            /// </summary>
            public Banner(GoogleMobileAds.Api.AdSize size, int x, int y)
            {
                Create(settings.AdsID.Banner, size, x, y);
            }

            private void Create()
            {
                Create(settings.AdsID.Banner, settings.BannerSize, settings.BannerPosition);
            }

            /// <summary>
            /// The existing view is destroyed first, which also clears isLoaded and releases the
            /// banner space. The new view is then built and its events subscribed, so the handlers
            /// are attached to the view that is now in use.
            /// </summary>
            private void Create(string adID, GoogleMobileAds.Api.AdSize adSize, GoogleMobileAds.Api.AdPosition adPosition)
            {
                if (banner != null)
                {
                    Destroy();
                }

                banner = new GoogleMobileAds.Api.BannerView(adID, adSize, adPosition);
                SubscribeBannerEvents();
            }

            /// <summary>
            /// Same sequence as the anchored overload, but the view is built at x, y.
            /// </summary>
            private void Create(string adID, GoogleMobileAds.Api.AdSize adSize, int x, int y)
            {
                if (banner != null)
                {
                    Destroy();
                }

                banner = new GoogleMobileAds.Api.BannerView(adID, adSize, x, y);
                SubscribeBannerEvents();
            }

            /// <summary>
            /// Uses the single request object held in settings, which carries any extras and test
            /// devices that Init added.
            /// </summary>
            public void Load(bool showOnLoad = false)
            {
                Load(showOnLoad, settings.AdRequest);
            }

            /// <summary>
            /// Nothing happens while AdmobAd.IsAds is false. isLoaded is cleared before LoadAd, so
            /// a Show call during the load starts Load(true) again instead of showing the old
            /// state. The result arrives later through onAdLoaded or onAdFailedToLoad. There is no
            /// in-flight guard here, unlike Interstitial, so each call issues a new request.
            /// </summary>
            public void Load(bool showOnLoad, GoogleMobileAds.Api.AdRequest request)
            {
                if (!AdmobAd.IsAds)
                {
                    return;
                }

                if (banner == null)
                {
                    Create();
                }

                this.showOnLoad = showOnLoad;

                isLoaded = false;
                banner.LoadAd(request);
            }

            /// <summary>
            /// If an ad is loaded, shows it at once and marks the banner space as taken. Otherwise
            /// it starts Load(true), and onAdLoaded calls Show again when the ad arrives, this time
            /// finding isLoaded true. Like Load, it does nothing while AdmobAd.IsAds is false.
            /// </summary>
            public void Show()
            {
                if (!AdmobAd.IsAds)
                {
                    return;
                }

                if (banner == null)
                {
                    Create();
                }

                if (isLoaded)
                {
                    banner.Show();
                    AdmobBannerSpace.SetBannerSpace(true);
                }
                else
                {
                    Load(true);
                }
            }

            /// <summary>
            /// Returns quietly when there is no view. Hiding leaves isLoaded set, so a later Show
            /// displays the same ad without a new request.
            /// </summary>
            public void Hide()
            {
                if (banner == null)
                {
                    return;
                }

                banner.Hide();
                AdmobBannerSpace.SetBannerSpace(false);
            }

            /// <summary>
            /// Tears down in a fixed order: clear the flag, unsubscribe, destroy, then null the
            /// field. After that, the rebuild checks in Load and Show see banner == null and make a
            /// new view. The banner space is released because nothing is left on screen.
            /// </summary>
            public void Destroy()
            {
                isLoaded = false;
                UnSubscribeBannerEvents();
                banner.Destroy();
                banner = null;
                AdmobBannerSpace.SetBannerSpace(false);
            }

            /// <summary>
            /// Both SetPosition overloads move the current view and then call SetBannerSpace
            /// without a flag. Neither rebuilds the view, so a later Create() still uses
            /// settings.BannerPosition.
            /// </summary>
            public void SetPosition(GoogleMobileAds.Api.AdPosition position)
            {
                banner.SetPosition(position);
                AdmobBannerSpace.SetBannerSpace();
            }

            public void SetPosition(int x, int y)
            {
                banner.SetPosition(x, y);
                AdmobBannerSpace.SetBannerSpace();
            }

            /// <summary>
            /// Both size getters read from the current view, so they reflect whichever size a
            /// constructor or NextAd picked last.
            /// </summary>
            public float GetHeightInPixels()
            {
                return banner.GetHeightInPixels();
            }

            public float GetWidthInPixels()
            {
                return banner.GetWidthInPixels();
            }

            /// <summary>
            /// Rotates to the next size in a priority list and rebuilds the banner with it. The
            /// list's types are mapped to sizes through BannerSizeDictionary, the current
            /// settings.BannerSize is located, and the step wraps to the start at the end. Example
            /// with priorities BANNER, LARGE_BANNER, LEADERBOARD: the current Leaderboard is index
            /// 2, and 3 is not below 3, so the index becomes 0 and the next size is Banner.
            /// </summary>
            public void NextAd(List<BannerTypes> customOrderedList = null)
            {
                // A caller's list takes precedence; otherwise the order comes straight from
                // AdmobSettings.Instance, not from settings.BannerTypePriorities.
                var priorities = customOrderedList ?? AdmobSettings.Instance.bannerTypePriorities;

                var list = new List<GoogleMobileAds.Api.AdSize>();
                foreach (var item in priorities)
                {
                    list.Add(BannerSizeDictionary[item]);
                }

                // IndexOf gives -1 when the current size is not in the list. The next line turns
                // -1 into 0, so rotation then starts at the first entry.
                int index = list.IndexOf(settings.BannerSize);

                index = (index + 1 < list.Count) ? index + 1 : 0;

                // Written to settings rather than kept locally, so it is also the size used by
                // every later Create() from Load or Show.
                settings.BannerSize = list[index];

                // Create() builds the view with the new size and settings.BannerPosition. Load
                // then reuses the previous showOnLoad, so a banner that was showing is shown again
                // once the new size loads.
                Create();
                Load(showOnLoad);
            }

            #endregion

            /// <summary>
            /// Set by onAdLoaded, and cleared by Load and Destroy.
            /// </summary>
            public bool IsLoaded
            {
                get
                {
                    return isLoaded;
                }
            }

            #region banner status

            /// <summary>
            /// Public events re-raised by the private Ad* methods below after the banner's own
            /// handling. Subscribers receive the SDK's sender and args unchanged.
            /// </summary>
            public event System.EventHandler<System.EventArgs> OnAdLoaded;
            public event System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;
            public event System.EventHandler<System.EventArgs> OnAdOpening;
            public event System.EventHandler<System.EventArgs> OnAdClosed;
            public event System.EventHandler<System.EventArgs> OnAdLeavingApplication;

            /// <summary>
            /// Each Ad* method checks for subscribers before invoking, because raising an event
            /// with no handlers would call a null delegate.
            /// </summary>
            private void AdLoaded(object sender, System.EventArgs args)
            {
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(sender, args);
                }
            }

            private void AdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(sender, args);
                }
            }

            private void AdOpening(object sender, System.EventArgs args)
            {
                if (OnAdOpening != null)
                {
                    OnAdOpening(sender, args);
                }
            }

            private void AdClosed(object sender, System.EventArgs args)
            {
                if (OnAdClosed != null)
                {
                    OnAdClosed(sender, args);
                }
            }

            private void AdLeavingApplication(object sender, System.EventArgs args)
            {
                if (OnAdLeavingApplication != null)
                {
                    OnAdLeavingApplication(sender, args);
                }
            }

            #endregion


            #region Events callbacks

            /// <summary>
            /// Marks the banner as loaded before calling Show, because Show checks isLoaded and
            /// would otherwise start yet another load. With showOnLoad false the view is hidden
            /// explicitly, so a banner that was only preloaded stays off screen until Show is
            /// called. Listeners hear of the load after the show or hide has happened.
            /// </summary>
            private void onAdLoaded(object sender, System.EventArgs args)
            {
                isLoaded = true;
                if (showOnLoad)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
                AdLoaded(sender, args);
            }

            /// <summary>
            /// No retry happens here. A failed banner stays unloaded until Load, Show or NextAd
            /// runs again.
            /// </summary>
            private void onAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                AdFailedToLoad(sender, args);
            }

            private void onAdOpening(object sender, System.EventArgs args)
            {
                AdOpening(sender, args);
            }

            /// <summary>
            /// Requests a new ad as soon as one is closed, keeping showOnLoad, and only then tells
            /// listeners.
            /// </summary>
            private void onAdClosed(object sender, System.EventArgs args)
            {
                Load(showOnLoad);
                AdClosed(sender, args);
            }

            private void onAdLeavingApplication(object sender, System.EventArgs args)
            {
                AdLeavingApplication(sender, args);
            }

            /// ///////////////////////////// ///
            // the callback passes to a callback invocation list

            private void onAdLoadedDispatcher(object sender, System.EventArgs args)
            {
                // Each dispatcher captures sender and args in a delegate and hands it to
                // JalleLix.Tools.UnityThread.ToUpdate. The on* handler therefore runs when that
                // helper invokes the delegate, not inside the SDK's own callback.
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdLoaded(sender, args);
                });
            }

            private void onAdFailedToLoadDispatcher(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdFailedToLoad(sender, args);
                });
            }

            private void onAdOpeningDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdOpening(sender, args);
                });
            }

            private void onAdClosedDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdClosed(sender, args);
                });
            }

            private void onAdLeavingApplicationDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdLeavingApplication(sender, args);
                });
            }

            #endregion


            #region help methods

            /// <summary>
            /// The handlers attached are the dispatchers, not the on* methods, so every SDK event
            /// takes the ToUpdate route. Create calls this once for each new view.
            /// </summary>
            private void SubscribeBannerEvents()
            {
                banner.OnAdLoaded += new System.EventHandler<System.EventArgs>(onAdLoadedDispatcher);
                banner.OnAdFailedToLoad += new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
                banner.OnAdOpening += new System.EventHandler<System.EventArgs>(onAdOpeningDispatcher);
                banner.OnAdClosed += new System.EventHandler<System.EventArgs>(onAdClosedDispatcher);
                banner.OnAdLeavingApplication += new System.EventHandler<System.EventArgs>(onAdLeavingApplicationDispatcher);
            }

            /// <summary>
            /// Removing with a freshly built delegate works because delegates compare equal when
            /// their target and method match. This detaches this instance's dispatchers from the
            /// current view, and Destroy relies on it before it destroys the view.
            /// </summary>
            private void UnSubscribeBannerEvents()
            {
                banner.OnAdLoaded -= new System.EventHandler<System.EventArgs>(onAdLoadedDispatcher);
                banner.OnAdFailedToLoad -= new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
                banner.OnAdOpening -= new System.EventHandler<System.EventArgs>(onAdOpeningDispatcher);
                banner.OnAdClosed -= new System.EventHandler<System.EventArgs>(onAdClosedDispatcher);
                banner.OnAdLeavingApplication -= new System.EventHandler<System.EventArgs>(onAdLeavingApplicationDispatcher);
            }

            /// <summary>
            /// BANNER is the first member with value 0, which is why GetBannerType returns it when
            /// no size matches.
            /// </summary>
            public enum BannerTypes
            {
                BANNER, LARGE_BANNER, MEDIUM_RECTANGLE, FULL_BANNER, LEADERBOARD, SMART_BANNER, CUSTOM
            }

            /// <summary>
            /// Builds a new dictionary on every access. CUSTOM therefore picks up the current
            /// BannerWidth and BannerHeight from AdmobSettings each time, and LARGE_BANNER and
            /// CUSTOM hold a newly constructed AdSize on every read.
            /// </summary>
            public static Dictionary<BannerTypes, GoogleMobileAds.Api.AdSize> BannerSizeDictionary
            {
                get
                {
                    return new Dictionary<BannerTypes, GoogleMobileAds.Api.AdSize>
                    {
                        /// screen size 320 x 50
                        { BannerTypes.BANNER, GoogleMobileAds.Api.AdSize.Banner },

                        /// screen size 300 x 250
                        { BannerTypes.MEDIUM_RECTANGLE, GoogleMobileAds.Api.AdSize.MediumRectangle },

                        /// screen size 468 x 60
                        { BannerTypes.FULL_BANNER, GoogleMobileAds.Api.AdSize.IABBanner },

                        /// screen size 320 x 100
                        { BannerTypes.LARGE_BANNER, new GoogleMobileAds.Api.AdSize(320, 100) },

                        /// screen size 728 x 90
                        { BannerTypes.LEADERBOARD, GoogleMobileAds.Api.AdSize.Leaderboard },

                        /// screen size 50 - 90 height x 320 - 728 width
                        { BannerTypes.SMART_BANNER, GoogleMobileAds.Api.AdSize.SmartBanner },

                        /// screen size Custom 320 - 728 width x 50 - 90 height
                        { BannerTypes.CUSTOM, new GoogleMobileAds.Api.AdSize(AdmobSettings.Instance.BannerWidth, AdmobSettings.Instance.BannerHeight) },
                    };
                }
            }

            /// <summary>
            /// Reverse lookup by AdSize equality. When no entry matches, FirstOrDefault returns a
            /// default pair whose Key is BANNER, so an unknown size reads as BANNER instead of
            /// failing.
            /// </summary>
            public static BannerTypes GetBannerType(GoogleMobileAds.Api.AdSize size)
            {
                return BannerSizeDictionary.FirstOrDefault(x => x.Value == size).Key;
            }

            #endregion
        }

        /// <summary>
        /// Keeps one InterstitialAd and an isLoading flag that stops overlapping requests. A close
        /// preloads the next ad straight away without showing it.
        /// </summary>
        public class Interstitial
        {
            /// <summary>
            /// Static and shared across instances. Init destroys the current ad before it builds a
            /// new one from settings.AdsID.Interstitial.
            /// </summary>
            private static GoogleMobileAds.Api.InterstitialAd interstitial = null;

            /// <summary>
            /// Set when LoadAd is called and cleared by the loaded and failed handlers and by
            /// Destroy. Load issues no second request while one is pending.
            /// </summary>
            private bool isLoading = false;
            /// <summary>
            /// Written on every Load call, even when the request itself is skipped. Show during a
            /// pending load therefore still makes that load show the ad when it finishes.
            /// </summary>
            private bool showOnLoad = false;

            #region interstitial

            /// <summary>
            /// Builds and subscribes the ad immediately, but nothing is requested until Load or
            /// Show.
            /// </summary>
            public Interstitial()
            {
                Init();
            }

            /// <summary>
            /// Destroy unsubscribes and clears the old ad and resets isLoading before the new ad is
            /// created and subscribed.
            /// </summary>
            private void Init()
            {
                if (interstitial != null)
                {
                    Destroy();
                }

                interstitial = new GoogleMobileAds.Api.InterstitialAd(settings.AdsID.Interstitial);
                SubscribeInterstitialEvents();
            }

            /// <summary>
            /// Uses settings.AdRequest; pass a request to the overload below to use a different
            /// one.
            /// </summary>
            public void Load(bool showOnLoad = false)
            {
                Load(showOnLoad, settings.AdRequest);
            }

            /// <summary>
            /// Returns at once while AdmobAd.IsAds is false, and rebuilds the ad if Destroy left it
            /// null. Example: Load(false) starts a request. Show() before it completes sees
            /// IsLoaded false and calls Load(true), which sets showOnLoad but skips LoadAd because
            /// isLoading is true. onAdLoaded then shows the ad.
            /// </summary>
            public void Load(bool showOnLoad, GoogleMobileAds.Api.AdRequest request)
            {
                if (!AdmobAd.IsAds)
                {
                    return;
                }

                this.showOnLoad = showOnLoad;

                if (interstitial == null)
                {
                    Init();
                }

                if (!isLoading)
                {
                    Debug.LogWarning("Load interstitial");
                    isLoading = true;
                    interstitial.LoadAd(request);
                }
            }

            /// <summary>
            /// Showing needs a loaded ad. If there is no ad object or it has not loaded, Load(true)
            /// runs, and onAdLoaded calls Show again once the ad arrives. The null check comes
            /// first because IsLoaded reads from the ad object.
            /// </summary>
            public void Show()
            {
                if (!AdmobAd.IsAds)
                {
                    return;
                }

                Debug.LogWarning("Show interstitial");

                if (interstitial == null)
                {
                    Load(true);
                    return;
                }

                if (IsLoaded)
                {
                    interstitial.Show();
                }
                else
                {
                    Load(true);
                }
            }

            /// <summary>
            /// Also clears isLoading, so the next Load after a rebuild is not held back by a
            /// request belonging to the destroyed ad.
            /// </summary>
            public void Destroy()
            {
                UnSubscribeInterstitialEvents();
                interstitial.Destroy();
                interstitial = null;
                isLoading = false;
            }

            #endregion

            /// <summary>
            /// Asks the SDK object directly instead of tracking a flag of its own.
            /// </summary>
            public bool IsLoaded
            {
                get
                {
                    return interstitial.IsLoaded();
                }
            }

            #region interstitial status

            /// <summary>
            /// Public events raised after the interstitial's own handling, carrying the SDK's
            /// sender and args.
            /// </summary>
            public event System.EventHandler<System.EventArgs> OnAdLoaded;
            public event System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;
            public event System.EventHandler<System.EventArgs> OnAdOpening;
            public event System.EventHandler<System.EventArgs> OnAdClosed;
            public event System.EventHandler<System.EventArgs> OnAdLeavingApplication;

            private void AdLoaded(object sender, System.EventArgs args)
            {
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(sender, args);
                }
            }

            private void AdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(sender, args);
                }
            }

            private void AdOpening(object sender, System.EventArgs args)
            {
                if (OnAdOpening != null)
                {
                    OnAdOpening(sender, args);
                }
            }

            private void AdClosed(object sender, System.EventArgs args)
            {
                if (OnAdClosed != null)
                {
                    OnAdClosed(sender, args);
                }
            }

            private void AdLeavingApplication(object sender, System.EventArgs args)
            {
                if (OnAdLeavingApplication != null)
                {
                    OnAdLeavingApplication(sender, args);
                }
            }

            #endregion

            #region Events callbacks

            /// <summary>
            /// Clears isLoading first so that Show, and the Load(true) it may fall back to, are not
            /// blocked. It then shows the ad if that was requested and tells listeners.
            /// </summary>
            private void onAdLoaded(object sender, System.EventArgs args)
            {
                isLoading = false;
                if (showOnLoad)
                {
                    Show();
                }
                AdLoaded(sender, args);
            }

            /// <summary>
            /// Clears isLoading so the next Load or Show can try again. Nothing is retried
            /// automatically.
            /// </summary>
            private void onAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                isLoading = false;
                AdFailedToLoad(sender, args);
            }

            private void onAdOpening(object sender, System.EventArgs args)
            {
                AdOpening(sender, args);
            }

            /// <summary>
            /// Preloads the next ad with showOnLoad false, which also drops any earlier request to
            /// show, then notifies listeners.
            /// </summary>
            private void onAdClosed(object sender, System.EventArgs args)
            {
                Load(false);
                AdClosed(sender, args);
            }

            private void onAdLeavingApplication(object sender, System.EventArgs args)
            {
                AdLeavingApplication(sender, args);
            }

            /// ///////////////////////////// ///
            /// the callback passes to a callback invocation list
            private void onAdLoadedDispatcher(object sender, System.EventArgs args)
            {
                // Same dispatch route as Banner: the handler runs when UnityThread invokes the
                // delegate.
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdLoaded(sender, args);
                });
            }

            private void onAdFailedToLoadDispatcher(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdFailedToLoad(sender, args);
                });
            }

            private void onAdOpeningDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdOpening(sender, args);
                });
            }

            private void onAdClosedDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdClosed(sender, args);
                });
            }

            private void onAdLeavingApplicationDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdLeavingApplication(sender, args);
                });
            }

            #endregion


            #region help methods

            /// <summary>
            /// Init calls this for each new ad object, attaching the dispatchers rather than the
            /// handlers.
            /// </summary>
            private void SubscribeInterstitialEvents()
            {
                interstitial.OnAdLoaded += new System.EventHandler<System.EventArgs>(onAdLoadedDispatcher);
                interstitial.OnAdFailedToLoad += new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
                interstitial.OnAdOpening += new System.EventHandler<System.EventArgs>(onAdOpeningDispatcher);
                interstitial.OnAdClosed += new System.EventHandler<System.EventArgs>(onAdClosedDispatcher);
                interstitial.OnAdLeavingApplication += new System.EventHandler<System.EventArgs>(onAdLeavingApplicationDispatcher);
            }

            /// <summary>
            /// Requires a non-null interstitial. Destroy calls this before it destroys the ad.
            /// </summary>
            private void UnSubscribeInterstitialEvents()
            {
                interstitial.OnAdLoaded -= new System.EventHandler<System.EventArgs>(onAdLoadedDispatcher);
                interstitial.OnAdFailedToLoad -= new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
                interstitial.OnAdOpening -= new System.EventHandler<System.EventArgs>(onAdOpeningDispatcher);
                interstitial.OnAdClosed -= new System.EventHandler<System.EventArgs>(onAdClosedDispatcher);
                interstitial.OnAdLeavingApplication -= new System.EventHandler<System.EventArgs>(onAdLeavingApplicationDispatcher);
            }

            #endregion
        }

        /// <summary>
        /// Wraps the SDK's single RewardBasedVideoAd instance. A reward action given to Show runs
        /// once when the SDK reports a reward. Closing the video reloads without showing it, and a
        /// failed load retries after ReloadDelay. Unlike Banner and Interstitial, this class does
        /// not consult AdmobAd.IsAds.
        /// </summary>
        public class RewardedVideo
        {
            /// <summary>
            /// Holds RewardBasedVideoAd.Instance, so every RewardedVideo wrapper works with the
            /// same SDK object.
            /// </summary>
            private static GoogleMobileAds.Api.RewardBasedVideoAd rewardedVideo = null;

            /// <summary>
            /// Action for the next reward. Show replaces it only when given a non-null action, and
            /// onAdRewarded clears it after one call.
            /// </summary>
            private System.Action reward = null;
            private bool showOnLoad = false;
            /// <summary>
            /// Seconds of real time between a failed load and its retry. The wait uses
            /// WaitForSecondsRealtime, so Time.timeScale does not stretch or pause it.
            /// </summary>
            private const float ReloadDelay = 5f;


            #region rewarded video

            public RewardedVideo()
            {
                Init();
            }

            /// <summary>
            /// The SDK object is a singleton and is not destroyed here. Re-initialising only
            /// detaches and reattaches this wrapper's handlers, so calling it again on the same
            /// wrapper does not add a second set.
            /// </summary>
            private void Init()
            {
                if (rewardedVideo != null)
                {
                    UnSubscribeRewardedVideoEvents();
                }

                rewardedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
                SubscribeRewardedVideoEvents();
            }

            public void Load(bool showOnLoad = false)
            {
                Load(showOnLoad, settings.AdRequest, settings.AdsID.RewardedVideo);
            }

            public void Load(bool showOnLoad, GoogleMobileAds.Api.AdRequest request)
            {
                Load(showOnLoad, request, settings.AdsID.RewardedVideo);
            }

            /// <summary>
            /// Takes an explicit ad unit id, because this SDK type receives the id on each LoadAd
            /// call; the other overloads pass settings.AdsID.RewardedVideo. showOnLoad is saved
            /// first so that both the loaded handler and the retry after a failure see it.
            /// </summary>
            public void Load(bool showOnLoad, GoogleMobileAds.Api.AdRequest request, string adID)
            {
                this.showOnLoad = showOnLoad;

                if (rewardedVideo == null)
                {
                    Init();
                }

                rewardedVideo.LoadAd(request, adID);
            }

            /// <summary>
            /// Example: Show(GiveCoins) while nothing is loaded stores GiveCoins and starts
            /// Load(true). onAdLoaded calls Show() with no action, which keeps GiveCoins and plays
            /// the video. onAdRewarded then runs GiveCoins once and clears it.
            /// </summary>
            public void Show(System.Action reward = null)
            {
                if (reward != null)
                {
                    this.reward = reward;
                }

                if (rewardedVideo == null)
                {
                    Load(true);
                    return;
                }

                if (IsLoaded)
                {
                    rewardedVideo.Show();
                }
                else
                {
                    Load(true);
                }
            }

            #endregion

            /// <summary>
            /// Reads the SDK singleton's state directly.
            /// </summary>
            public bool IsLoaded
            {
                get
                {
                    return rewardedVideo.IsLoaded();
                }
            }

            #region rewarded video status
            /// <summary>
            /// Public events raised after the wrapper's own handling. OnAdRewarded carries the
            /// SDK's Reward object.
            /// </summary>
            public event System.EventHandler<System.EventArgs> OnAdLoaded;
            public event System.EventHandler<System.EventArgs> OnAdOpening;
            public event System.EventHandler<System.EventArgs> OnAdStarted;
            public event System.EventHandler<System.EventArgs> OnAdCompleted;
            public event System.EventHandler<GoogleMobileAds.Api.Reward> OnAdRewarded;
            public event System.EventHandler<System.EventArgs> OnAdClosed;
            public event System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;
            public event System.EventHandler<System.EventArgs> OnAdLeavingApplication;

            /// <summary>
            /// Like the other Ad* methods, this checks for subscribers before invoking.
            /// </summary>
            private void AdLoaded(object sender, System.EventArgs args)
            {
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(sender, args);
                }
            }

            private void AdOpening(object sender, System.EventArgs args)
            {
                if (OnAdOpening != null)
                {
                    OnAdOpening(sender, args);
                }
            }

            private void AdStarted(object sender, System.EventArgs args)
            {
                if (OnAdStarted != null)
                {
                    OnAdStarted(sender, args);
                }
            }

            private void AdCompleted(object sender, System.EventArgs args)
            {
                if (OnAdCompleted != null)
                {
                    OnAdCompleted(sender, args);
                }
            }

            private void AdRewarded(object sender, GoogleMobileAds.Api.Reward args)
            {
                if (OnAdRewarded != null)
                {
                    OnAdRewarded(sender, args);
                }
            }

            private void AdClosed(object sender, System.EventArgs args)
            {
                if (OnAdClosed != null)
                {
                    OnAdClosed(sender, args);
                }
            }

            private void AdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(sender, args);
                }
            }

            private void AdLeavingApplication(object sender, System.EventArgs args)
            {
                if (OnAdLeavingApplication != null)
                {
                    OnAdLeavingApplication(sender, args);
                }
            }

            #endregion

            #region Events callbacks
            /// <summary>
            /// showOnLoad stays set after the video is shown. Only a later Load turns it off, such
            /// as the one onAdClosed makes with defaults.
            /// </summary>
            private void onAdLoaded(object sender, System.EventArgs args)
            {
                if (showOnLoad)
                {
                    Show();
                }
                AdLoaded(sender, args);
            }

            private void onAdOpening(object sender, System.EventArgs args)
            {
                AdOpening(sender, args);
            }

            private void onAdStarted(object sender, System.EventArgs args)
            {
                /// called when the rewarded video ad has started
                AdStarted(sender, args);
            }

            private void onAdCompleted(object sender, System.EventArgs args)
            {
                // called when the rewarded video ad has completed
                AdCompleted(sender, args);
            }

            /// <summary>
            /// The stored action runs before OnAdRewarded listeners and is cleared, so a later
            /// reward event does not run it again unless Show supplies it anew.
            /// </summary>
            private void onAdRewarded(object sender, GoogleMobileAds.Api.Reward args)
            {
                if (reward != null)
                {
                    reward();
                    reward = null;
                }
                AdRewarded(sender, args);
            }

            /// <summary>
            /// Load() with defaults preloads the next video using showOnLoad false and the ad unit
            /// id from settings.
            /// </summary>
            private void onAdClosed(object sender, System.EventArgs args)
            {
                Load();
                AdClosed(sender, args);
            }

            /// <summary>
            /// A failed load starts another load after ReloadDelay seconds, keeping showOnLoad, so
            /// a video asked for is still shown once it loads. Listeners are told of the failure at
            /// once.
            /// </summary>
            private void onAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                JalleLix.Tools.UnityThread.Run(ReloadNumerator());
                AdFailedToLoad(sender, args);
            }

            /// <summary>
            /// Runs through JalleLix.Tools.UnityThread.Run. Each failure schedules exactly one
            /// retry, and a retry that fails schedules another, so loading is attempted every
            /// ReloadDelay seconds until one succeeds.
            /// </summary>
            private System.Collections.IEnumerator ReloadNumerator()
            {
                yield return new WaitForSecondsRealtime(ReloadDelay);
                Load(showOnLoad);
            }

            private void onAdLeavingApplication(object sender, System.EventArgs args)
            {
                AdLeavingApplication(sender, args);
            }
            /// ///////////////////////////// ///
            // the callback passes to a callback invocation list

            private void onAdLoadedDispatcher(object sender, System.EventArgs args)
            {
                // Same dispatch route as the other wrappers: the handler runs when UnityThread
                // invokes the delegate.
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdLoaded(sender, args);
                });
            }

            private void onAdOpeningDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdOpening(sender, args);
                });
            }

            private void onAdStartedDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdStarted(sender, args);
                });
            }

            private void onAdCompletedDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdCompleted(sender, args);
                });
            }

            /// <summary>
            /// The Reward args are captured as they arrive and reach onAdRewarded unchanged.
            /// </summary>
            private void onAdRewardedDispatcher(object sender, GoogleMobileAds.Api.Reward args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdRewarded(sender, args);
                });
            }

            private void onAdClosedDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdClosed(sender, args);
                });
            }

            private void onAdFailedToLoadDispatcher(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdFailedToLoad(sender, args);
                });
            }

            private void onAdLeavingApplicationDispatcher(object sender, System.EventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdLeavingApplication(sender, args);
                });
            }
            #endregion


            #region help methods

            /// <summary>
            /// Attaches all eight SDK events through dispatchers. Init calls this after it fetches
            /// the singleton.
            /// </summary>
            private void SubscribeRewardedVideoEvents()
            {
                rewardedVideo.OnAdLoaded += new System.EventHandler<System.EventArgs>(onAdLoadedDispatcher);
                rewardedVideo.OnAdOpening += new System.EventHandler<System.EventArgs>(onAdOpeningDispatcher);
                rewardedVideo.OnAdStarted += new System.EventHandler<System.EventArgs>(onAdStartedDispatcher);
                rewardedVideo.OnAdCompleted += new System.EventHandler<System.EventArgs>(onAdCompletedDispatcher);
                rewardedVideo.OnAdRewarded += new System.EventHandler<GoogleMobileAds.Api.Reward>(onAdRewardedDispatcher);
                rewardedVideo.OnAdClosed += new System.EventHandler<System.EventArgs>(onAdClosedDispatcher);
                rewardedVideo.OnAdFailedToLoad += new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
                rewardedVideo.OnAdLeavingApplication += new System.EventHandler<System.EventArgs>(onAdLeavingApplicationDispatcher);
            }

            /// <summary>
            /// Detaches the same eight delegates, matched by target and method.
            /// </summary>
            private void UnSubscribeRewardedVideoEvents()
            {
                rewardedVideo.OnAdLoaded -= new System.EventHandler<System.EventArgs>(onAdLoadedDispatcher);
                rewardedVideo.OnAdOpening -= new System.EventHandler<System.EventArgs>(onAdOpeningDispatcher);
                rewardedVideo.OnAdStarted -= new System.EventHandler<System.EventArgs>(onAdStartedDispatcher);
                rewardedVideo.OnAdCompleted -= new System.EventHandler<System.EventArgs>(onAdCompletedDispatcher);
                rewardedVideo.OnAdRewarded -= new System.EventHandler<GoogleMobileAds.Api.Reward>(onAdRewardedDispatcher);
                rewardedVideo.OnAdClosed -= new System.EventHandler<System.EventArgs>(onAdClosedDispatcher);
                rewardedVideo.OnAdFailedToLoad -= new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
                rewardedVideo.OnAdLeavingApplication -= new System.EventHandler<System.EventArgs>(onAdLeavingApplicationDispatcher);
            }

            #endregion 
        }

        /// <summary>
        /// Loads unified native ads through an AdLoader built for that format. Each delivered ad
        /// becomes Ad and is added to AdList before listeners are told. Failures are only passed
        /// on.
        /// </summary>
        public class NativeAdUnified
        {
            /// <summary>
            /// Static, so constructing another NativeAdUnified replaces the loader that earlier
            /// instances used.
            /// </summary>
            private static GoogleMobileAds.Api.AdLoader adLoader = null;
            /// <summary>
            /// The most recently delivered ad. It stays set across ReLoad, so IsLoaded remains true
            /// until a new ad replaces it.
            /// </summary>
            private GoogleMobileAds.Api.UnifiedNativeAd ad = null;
            /// <summary>
            /// Every ad delivered since the last ReLoad. Being a set, it stores the same ad object
            /// only once.
            /// </summary>
            private HashSet<GoogleMobileAds.Api.UnifiedNativeAd> adList = new HashSet<GoogleMobileAds.Api.UnifiedNativeAd>();

            #region native ads

            /// <summary>
            /// adsCount below 1 is raised to 1: 0 or -3 request one ad, and 4 requests four. The ad
            /// unit id comes from settings.AdsID.NativeAd.
            /// </summary>
            public NativeAdUnified(int adsCount = 1)
            {
                if (adLoader != null)
                {
                    UnSubscribeNativeAdEvents();
                }

                adLoader = new GoogleMobileAds.Api.AdLoader.Builder(settings.AdsID.NativeAd)
                    .ForUnifiedNativeAd()
                    .SetNumberOfAdsToLoad(adsCount < 1 ? 1 : adsCount)
                    .Build();
                SubscribeNativeAdEvents();
            }

            /// <summary>
            /// Same as the constructor above, but with a caller-supplied ad unit id.
            /// </summary>
            public NativeAdUnified(string adID, int adsCount = 1)
            {
                if (adLoader != null)
                {
                    UnSubscribeNativeAdEvents();
                }

                adLoader = new GoogleMobileAds.Api.AdLoader.Builder(adID)
                    .ForUnifiedNativeAd()
                    .SetNumberOfAdsToLoad(adsCount < 1 ? 1 : adsCount)
                    .Build();
                SubscribeNativeAdEvents();
            }

            public GoogleMobileAds.Api.UnifiedNativeAd Ad
            {
                get { return ad; }
            }

            /// <summary>
            /// Returns a new list copied from the set, so callers can change it without touching
            /// the stored ads.
            /// </summary>
            public List<GoogleMobileAds.Api.UnifiedNativeAd> AdList
            {
                get { return new List<GoogleMobileAds.Api.UnifiedNativeAd>(adList); }
            }

            /// <summary>
            /// Keeps what is already in AdList and adds to it. Use ReLoad to start a fresh list.
            /// </summary>
            public void Load()
            {
                adLoader.LoadAd(settings.AdRequest);
            }

            public void Load(GoogleMobileAds.Api.AdRequest adRequest)
            {
                adLoader.LoadAd(adRequest);
            }

            /// <summary>
            /// Empties AdList before requesting but leaves Ad in place.
            /// </summary>
            public void ReLoad()
            {
                adList.Clear();
                adLoader.LoadAd(settings.AdRequest);
            }

            public void ReLoad(GoogleMobileAds.Api.AdRequest adRequest)
            {
                adList.Clear();
                adLoader.LoadAd(adRequest);
            }
            #endregion

            #region native ads status

            public event System.EventHandler<GoogleMobileAds.Api.UnifiedNativeAdEventArgs> OnUnifiedNativeAdLoaded;
            public event System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

            private void UnifiedNativeAdLoaded(object sender, GoogleMobileAds.Api.UnifiedNativeAdEventArgs args)
            {
                if (OnUnifiedNativeAdLoaded != null)
                {
                    OnUnifiedNativeAdLoaded(sender, args);
                }
            }

            private void AdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(sender, args);
                }
            }

            #endregion

            #region Events callbacks

            /// <summary>
            /// Replaces Ad with the delivered ad and adds it to AdList before listeners are told,
            /// so a handler of OnUnifiedNativeAdLoaded already finds it in both.
            /// </summary>
            private void onUnifiedNativeAdLoaded(object sender, GoogleMobileAds.Api.UnifiedNativeAdEventArgs args)
            {
                ad = args.nativeAd;

                adList.Add(args.nativeAd);

                UnifiedNativeAdLoaded(sender, args);
            }

            /// <summary>
            /// No retry; the failure goes straight to listeners.
            /// </summary>
            private void onAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                AdFailedToLoad(sender, args);
            }

            /// ///////////////////////////// ///
            // the callback passes to a callback invocation list

            private void onUnifiedNativeAdLoadedDispatcher(object sender, GoogleMobileAds.Api.UnifiedNativeAdEventArgs args)
            {
                // The handler runs when UnityThread invokes this delegate, not inside the loader's
                // callback.
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onUnifiedNativeAdLoaded(sender, args);
                });
            }

            private void onAdFailedToLoadDispatcher(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdFailedToLoad(sender, args);
                });
            }
            #endregion


            #region help methods

            /// <summary>
            /// Attaches the two dispatchers to whatever loader the static field holds now.
            /// </summary>
            private void SubscribeNativeAdEvents()
            {
                adLoader.OnUnifiedNativeAdLoaded += new System.EventHandler<GoogleMobileAds.Api.UnifiedNativeAdEventArgs>(onUnifiedNativeAdLoadedDispatcher);
                adLoader.OnAdFailedToLoad += new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
            }

            /// <summary>
            /// Detaches the dispatchers matched by target and method. The constructors call this
            /// before they replace the loader.
            /// </summary>
            private void UnSubscribeNativeAdEvents()
            {
                adLoader.OnUnifiedNativeAdLoaded -= new System.EventHandler<GoogleMobileAds.Api.UnifiedNativeAdEventArgs>(onUnifiedNativeAdLoadedDispatcher);
                adLoader.OnAdFailedToLoad -= new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
            }
            #endregion

            /// <summary>
            /// True once any ad has arrived on this instance, and ReLoad does not reset it.
            /// </summary>
            public bool IsLoaded
            {
                get { return ad != null; }
            }
        }

        /// <summary>
        /// Same structure as NativeAdUnified, but the loader is built for app-install ads and
        /// delivers NativeAppInstallAd objects. Its static loader is separate from the other native
        /// wrappers' loaders.
        /// </summary>
        public class NativeAdAppInstall
        {
            /// <summary>
            /// Shared by every NativeAdAppInstall; each constructor replaces it.
            /// </summary>
            private static GoogleMobileAds.Api.AdLoader adLoader = null;
            private GoogleMobileAds.Api.NativeAppInstallAd ad = null;
            private HashSet<GoogleMobileAds.Api.NativeAppInstallAd> adList = new HashSet<GoogleMobileAds.Api.NativeAppInstallAd>();

            #region native ads

            /// <summary>
            /// adsCount is clamped to at least 1, as in the unified wrapper. The id comes from
            /// settings.AdsID.NativeAd.
            /// </summary>
            public NativeAdAppInstall(int adsCount = 1)
            {
                if (adLoader != null)
                {
                    UnSubscribeNativeAdEvents();
                }

                adLoader = new GoogleMobileAds.Api.AdLoader.Builder(settings.AdsID.NativeAd)
                    .ForNativeAppInstallAd()
                    .SetNumberOfAdsToLoad(adsCount < 1 ? 1 : adsCount)
                    .Build();
                SubscribeNativeAdEvents();
            }

            /// <summary>
            /// Uses the given ad unit id instead of the one in settings.
            /// </summary>
            public NativeAdAppInstall(string adID, int adsCount = 1)
            {
                if (adLoader != null)
                {
                    UnSubscribeNativeAdEvents();
                }

                adLoader = new GoogleMobileAds.Api.AdLoader.Builder(adID)
                    .ForNativeAppInstallAd()
                    .SetNumberOfAdsToLoad(adsCount < 1 ? 1 : adsCount)
                    .Build();
                SubscribeNativeAdEvents();
            }

            public GoogleMobileAds.Api.NativeAppInstallAd Ad
            {
                get { return ad; }
            }

            /// <summary>
            /// A copy of the stored set, built on each read.
            /// </summary>
            public List<GoogleMobileAds.Api.NativeAppInstallAd> AdList
            {
                get { return new List<GoogleMobileAds.Api.NativeAppInstallAd>(adList); }
            }

            public void Load()
            {
                adLoader.LoadAd(settings.AdRequest);
            }

            public void Load(GoogleMobileAds.Api.AdRequest adRequest)
            {
                adLoader.LoadAd(adRequest);
            }

            /// <summary>
            /// Clears AdList only; Ad and IsLoaded keep the last delivered ad.
            /// </summary>
            public void ReLoad()
            {
                adList.Clear();
                adLoader.LoadAd(settings.AdRequest);
            }

            public void ReLoad(GoogleMobileAds.Api.AdRequest adRequest)
            {
                adList.Clear();
                adLoader.LoadAd(adRequest);
            }
            #endregion

            #region native ads status

            public event System.EventHandler<GoogleMobileAds.Api.NativeAppInstallAdEventArgs> OnNativeAppInstallAdLoaded;
            public event System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

            private void NativeAppInstallAdLoaded(object sender, GoogleMobileAds.Api.NativeAppInstallAdEventArgs args)
            {
                if (OnNativeAppInstallAdLoaded != null)
                {
                    OnNativeAppInstallAdLoaded(sender, args);
                }
            }

            private void AdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(sender, args);
                }
            }

            #endregion

            #region Events callbacks

            /// <summary>
            /// Updates Ad and AdList before OnNativeAppInstallAdLoaded is raised.
            /// </summary>
            private void onNativeAppInstallAdLoaded(object sender, GoogleMobileAds.Api.NativeAppInstallAdEventArgs args)
            {
                ad = args.nativeAd;

                adList.Add(args.nativeAd);

                NativeAppInstallAdLoaded(sender, args);
            }

            private void onAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                AdFailedToLoad(sender, args);
            }


            /// ///////////////////////////// ///
            // the callback passes to a callback invocation list

            private void onNativeAppInstallAdLoadedDispatcher(object sender, GoogleMobileAds.Api.NativeAppInstallAdEventArgs args)
            {
                // The handler runs when UnityThread invokes this delegate.
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onNativeAppInstallAdLoaded(sender, args);
                });
            }

            private void onAdFailedToLoadDispatcher(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdFailedToLoad(sender, args);
                });
            }
            #endregion


            #region help methods

            private void SubscribeNativeAdEvents()
            {
                adLoader.OnNativeAppInstallAdLoaded += new System.EventHandler<GoogleMobileAds.Api.NativeAppInstallAdEventArgs>(onNativeAppInstallAdLoadedDispatcher);
                adLoader.OnAdFailedToLoad += new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
            }

            private void UnSubscribeNativeAdEvents()
            {
                adLoader.OnNativeAppInstallAdLoaded -= new System.EventHandler<GoogleMobileAds.Api.NativeAppInstallAdEventArgs>(onNativeAppInstallAdLoadedDispatcher);
                adLoader.OnAdFailedToLoad -= new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
            }
            #endregion

            /// <summary>
            /// True once any app-install ad has been delivered to this instance.
            /// </summary>
            public bool IsLoaded
            {
                get { return ad != null; }
            }
        }

        /// <summary>
        /// Same structure again for content ads: the loader is built with ForNativeContentAd and
        /// delivers NativeContentAd objects into Ad and AdList.
        /// </summary>
        public class NativeAdContent
        {
            /// <summary>
            /// Shared by every NativeAdContent; each constructor replaces it.
            /// </summary>
            private static GoogleMobileAds.Api.AdLoader adLoader = null;
            private GoogleMobileAds.Api.NativeContentAd ad = null;
            private HashSet<GoogleMobileAds.Api.NativeContentAd> adList = new HashSet<GoogleMobileAds.Api.NativeContentAd>();

            #region native ads

            /// <summary>
            /// A count below 1 becomes 1; the id comes from settings.AdsID.NativeAd.
            /// </summary>
            public NativeAdContent(int adsCount = 1)
            {
                if (adLoader != null)
                {
                    UnSubscribeNativeAdEvents();
                }

                adLoader = new GoogleMobileAds.Api.AdLoader.Builder(settings.AdsID.NativeAd)
                    .ForNativeContentAd()
                    .SetNumberOfAdsToLoad(adsCount < 1 ? 1 : adsCount)
                    .Build();
                SubscribeNativeAdEvents();
            }

            /// <summary>
            /// Caller-supplied ad unit id, with the same count clamp.
            /// </summary>
            public NativeAdContent(string adID, int adsCount = 1)
            {
                if (adLoader != null)
                {
                    UnSubscribeNativeAdEvents();
                }

                adLoader = new GoogleMobileAds.Api.AdLoader.Builder(adID)
                    .ForNativeContentAd()
                    .SetNumberOfAdsToLoad(adsCount < 1 ? 1 : adsCount)
                    .Build();
                SubscribeNativeAdEvents();
            }

            public GoogleMobileAds.Api.NativeContentAd Ad
            {
                get { return ad; }
            }

            /// <summary>
            /// A copy, so changes to the returned list do not reach adList.
            /// </summary>
            public List<GoogleMobileAds.Api.NativeContentAd> AdList
            {
                get { return new List<GoogleMobileAds.Api.NativeContentAd>(adList); }
            }

            public void Load()
            {
                adLoader.LoadAd(settings.AdRequest);
            }

            public void Load(GoogleMobileAds.Api.AdRequest adRequest)
            {
                adLoader.LoadAd(adRequest);
            }

            /// <summary>
            /// Clears AdList before requesting; Ad keeps the last ad until a new one arrives.
            /// </summary>
            public void ReLoad()
            {
                adList.Clear();
                adLoader.LoadAd(settings.AdRequest);
            }

            public void ReLoad(GoogleMobileAds.Api.AdRequest adRequest)
            {
                adList.Clear();
                adLoader.LoadAd(adRequest);
            }
            #endregion

            #region native ads status

            public event System.EventHandler<GoogleMobileAds.Api.NativeContentAdEventArgs> OnNativeContentAdLoaded;
            public event System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

            private void NativeContentAdLoaded(object sender, GoogleMobileAds.Api.NativeContentAdEventArgs args)
            {
                if (OnNativeContentAdLoaded != null)
                {
                    OnNativeContentAdLoaded(sender, args);
                }
            }

            private void AdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(sender, args);
                }
            }

            #endregion

            #region Events callbacks

            /// <summary>
            /// Ad and AdList are updated first, so listeners of OnNativeContentAdLoaded see the new
            /// ad in both.
            /// </summary>
            private void onNativeContentAdLoaded(object sender, GoogleMobileAds.Api.NativeContentAdEventArgs args)
            {
                ad = args.nativeAd;

                adList.Add(args.nativeAd);

                NativeContentAdLoaded(sender, args);
            }

            private void onAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                AdFailedToLoad(sender, args);
            }

            /// ///////////////////////////// ///
            // the callback passes to a callback invocation list

            private void onNativeContentAdLoadedDispatcher(object sender, GoogleMobileAds.Api.NativeContentAdEventArgs args)
            {
                // The handler runs when UnityThread invokes this delegate.
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onNativeContentAdLoaded(sender, args);
                });
            }

            private void onAdFailedToLoadDispatcher(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdFailedToLoad(sender, args);
                });
            }
            #endregion


            #region help methods

            private void SubscribeNativeAdEvents()
            {
                adLoader.OnNativeContentAdLoaded += new System.EventHandler<GoogleMobileAds.Api.NativeContentAdEventArgs>(onNativeContentAdLoadedDispatcher);
                adLoader.OnAdFailedToLoad += new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
            }

            private void UnSubscribeNativeAdEvents()
            {
                adLoader.OnNativeContentAdLoaded -= new System.EventHandler<GoogleMobileAds.Api.NativeContentAdEventArgs>(onNativeContentAdLoadedDispatcher);
                adLoader.OnAdFailedToLoad -= new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
            }
            #endregion

            /// <summary>
            /// True once any content ad has been delivered to this instance.
            /// </summary>
            public bool IsLoaded
            {
                get { return ad != null; }
            }
        }

        /// <summary>
        /// Unlike the other native wrappers, this one takes an AdLoader the caller has already
        /// built, so the ad unit id, template ids and ad count are whatever that loader was
        /// configured with. Only the custom template and failure events are listened to.
        /// </summary>
        public class NativeAdCustom
        {
            private static GoogleMobileAds.Api.AdLoader adLoader = null;
            private GoogleMobileAds.Api.CustomNativeTemplateAd ad = null;
            private HashSet<GoogleMobileAds.Api.CustomNativeTemplateAd> adList = new HashSet<GoogleMobileAds.Api.CustomNativeTemplateAd>();


            #region native ads

            /// <summary>
            /// The given loader replaces the static one shared by all NativeAdCustom instances, and
            /// its events are subscribed right away.
            /// </summary>
            public NativeAdCustom(GoogleMobileAds.Api.AdLoader customAdLoader)
            {
                if (adLoader != null)
                {
                    UnSubscribeNativeAdEvents();
                }
                adLoader = customAdLoader;
                SubscribeNativeAdEvents();
            }

            public GoogleMobileAds.Api.CustomNativeTemplateAd Ad
            {
                get { return ad; }
            }

            public List<GoogleMobileAds.Api.CustomNativeTemplateAd> AdList
            {
                get { return new List<GoogleMobileAds.Api.CustomNativeTemplateAd>(adList); }
            }

            /// <summary>
            /// Uses settings.AdRequest however the loader itself was built.
            /// </summary>
            public void Load()
            {
                adLoader.LoadAd(settings.AdRequest);
            }

            public void Load(GoogleMobileAds.Api.AdRequest adRequest)
            {
                adLoader.LoadAd(adRequest);
            }

            /// <summary>
            /// Empties AdList before the new request; Ad stays set.
            /// </summary>
            public void ReLoad()
            {
                adList.Clear();
                adLoader.LoadAd(settings.AdRequest);
            }

            public void ReLoad(GoogleMobileAds.Api.AdRequest adRequest)
            {
                adList.Clear();
                adLoader.LoadAd(adRequest);
            }
            #endregion

            #region native ads status

            public event System.EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
            public event System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

            private void CustomNativeTemplateAdLoaded(object sender, GoogleMobileAds.Api.CustomNativeEventArgs args)
            {
                if (OnCustomNativeTemplateAdLoaded != null)
                {
                    OnCustomNativeTemplateAdLoaded(sender, args);
                }
            }

            private void AdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(sender, args);
                }
            }
            #endregion

            #region Events callbacks

            /// <summary>
            /// Stores the delivered template ad as Ad and in AdList, then tells listeners.
            /// </summary>
            private void onCustomNativeTemplateAdLoaded(object sender, GoogleMobileAds.Api.CustomNativeEventArgs args)
            {
                ad = args.nativeAd;

                adList.Add(args.nativeAd);

                CustomNativeTemplateAdLoaded(sender, args);
            }

            private void onAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                AdFailedToLoad(sender, args);
            }

            /// ///////////////////////////// ///
            // the callback passes to a callback invocation list

            private void onCustomNativeTemplateAdLoadedDispatcher(object sender, GoogleMobileAds.Api.CustomNativeEventArgs args)
            {
                // The handler runs when UnityThread invokes this delegate.
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onCustomNativeTemplateAdLoaded(sender, args);
                });
            }

            private void onAdFailedToLoadDispatcher(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                JalleLix.Tools.UnityThread.ToUpdate(delegate
                {
                    onAdFailedToLoad(sender, args);
                });
            }
            #endregion


            #region help methods

            private void SubscribeNativeAdEvents()
            {
                adLoader.OnCustomNativeTemplateAdLoaded += new System.EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs>(onCustomNativeTemplateAdLoadedDispatcher);
                adLoader.OnAdFailedToLoad += new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
            }

            private void UnSubscribeNativeAdEvents()
            {
                adLoader.OnCustomNativeTemplateAdLoaded -= new System.EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs>(onCustomNativeTemplateAdLoadedDispatcher);
                adLoader.OnAdFailedToLoad -= new System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(onAdFailedToLoadDispatcher);
            }
            #endregion

            /// <summary>
            /// True once any custom template ad has been delivered to this instance.
            /// </summary>
            public bool IsLoaded
            {
                get { return ad != null; }
            }
        }

        #region settings 

        /// <summary>
        /// Call this before creating wrappers so they pick up the new settings. A null argument
        /// means fresh defaults, whose Test is RELEASE_ADS (value 0). Extras and test devices are
        /// added to settings.AdRequest in place, so every Load that relies on the default request
        /// carries them.
        /// </summary>
        public static void Init(AdSettings _settings = null)
        {
            settings = _settings ?? new AdSettings();

            // Reads the stored consent when Init runs. A later change through
            // SetNonPersonalizedAdsState affects requests only after Init runs again.
            if (IsNonPersonalizedAds)
            {
                // The npa extra with value 1 asks for non-personalized ads on every request built
                // from this object.
                settings.AdRequest.Extras.Add("npa", "1");
            }

            // Only TEST_RELEASE_ADS registers this device as a test device, so the configured ids
            // serve test ads on it. TEST_ADMOB_ADS instead swaps every id through
            // AdSettings.AdsID.
            if (settings.Test == AdsMode.TEST_RELEASE_ADS)
            {
                settings.AdRequest.TestDevices.Add(JalleLix.Tools.App.DeviceID);
            }

            // AdsID follows Test, so in TEST_ADMOB_ADS the SDK is initialized with the fixed test
            // app id.
            GoogleMobileAds.Api.MobileAds.Initialize(settings.AdsID.AppId);
            IsInited = true;
        }

        /// <summary>
        /// Writes two keys: the choice itself and a marker that a choice was made. The current
        /// AdRequest is left as it is.
        /// </summary>
        public static void SetNonPersonalizedAdsState(bool isActive)
        {
            // where we keep track of the user's consent status
            PlayerPrefs.SetInt(NonePersonalizedAds, isActive ? 1 : 0);
            PlayerPrefs.SetInt(CheckForNonPersonalizedAds, 1);
            Debug.LogWarning("SetNonPersonalizedAdsState " + isActive);
        }

        /// <summary>
        /// RELEASE_ADS has value 0 and is what a new AdSettings starts with. TEST_RELEASE_ADS keeps
        /// the configured ids and marks this device for testing; TEST_ADMOB_ADS replaces every id.
        /// </summary>
        public enum AdsMode
        {
            RELEASE_ADS, TEST_RELEASE_ADS, TEST_ADMOB_ADS
        }

        /// <summary>
        /// A missing key reads as 0, so personalized ads are assumed until
        /// SetNonPersonalizedAdsState(true) has been stored.
        /// </summary>
        public static bool IsNonPersonalizedAds
        {
            get
            {
                return PlayerPrefs.GetInt(NonePersonalizedAds) == 1;
            }
        }

        /// <summary>
        /// False until SetNonPersonalizedAdsState has been called, whichever value it stored.
        /// </summary>
        public static bool IsCheckedForNonPersonalizedAds
        {
            get
            {
                return PlayerPrefs.GetInt(CheckForNonPersonalizedAds) == 1;
            }
        }

        /// <summary>
        /// A serializable set of one app id and four ad unit ids, one per format. The fields are
        /// private with SerializeField so Unity stores them, while code reads them through the
        /// properties.
        /// </summary>
        [System.Serializable]
        public class AdSource
        {
            [UnityEngine.SerializeField] private string appId = string.Empty;
            [UnityEngine.SerializeField] private string banner = string.Empty;
            [UnityEngine.SerializeField] private string interstitial = string.Empty;
            [UnityEngine.SerializeField] private string rewardedVideo = string.Empty;
            [UnityEngine.SerializeField] private string nativeAd = string.Empty;

            // ==================================================

            public string AppId
            {
                get { return appId; }
                set { appId = value; }
            }

            public string Banner
            {
                get { return banner; }
                set { banner = value; }
            }

            public string Interstitial
            {
                get { return interstitial; }
                set { interstitial = value; }
            }

            public string RewardedVideo
            {
                get { return rewardedVideo; }
                set { rewardedVideo = value; }
            }

            public string NativeAd
            {
                get { return nativeAd; }
                set { nativeAd = value; }
            }
        }

        /// <summary>
        /// Holds the ad configuration read by every wrapper. The field initializers read
        /// AdmobSettings.Instance, so that object must be available whenever an AdSettings is made,
        /// including for the static settings field.
        /// </summary>
        public class AdSettings
        {
            /// <summary>
            /// Defaults to RELEASE_ADS, the enum's zero value.
            /// </summary>
            private AdsMode test;
            /// <summary>
            /// Starts as the size for AdmobSettings.Instance.bannerType. NextAd overwrites it
            /// through BannerSize.
            /// </summary>
            private GoogleMobileAds.Api.AdSize bannerSize = Admob.Banner.BannerSizeDictionary[AdmobSettings.Instance.bannerType];
            /// <summary>
            /// Refers to the same list object as AdmobSettings.Instance, so changes made through
            /// either show in both.
            /// </summary>
            private List<Admob.Banner.BannerTypes> bannerTypePriorities = AdmobSettings.Instance.bannerTypePriorities;
            /// <summary>
            /// Used by Banner.Create() whenever a view is rebuilt, including after NextAd.
            /// </summary>
            private GoogleMobileAds.Api.AdPosition bannerPosition = AdmobSettings.Instance.bannerPosition;
            /// <summary>
            /// One request built once and shared by every Load that does not pass its own. Init
            /// adds the npa extra and the test device to it.
            /// </summary>
            private GoogleMobileAds.Api.AdRequest adRequest = new GoogleMobileAds.Api.AdRequest.Builder().Build();

            /// <summary>
            /// Resolved on every read. TEST_ADMOB_ADS returns a new AdSource filled with fixed ids,
            /// and any other mode returns AdmobSettings.AdSourceCurrent. Since nothing is cached,
            /// changing Test switches the ids used by the next SDK object that is built.
            /// </summary>
            private AdSource adsID
            {
                get
                {
                    switch (this.Test)
                    {
                        case AdsMode.TEST_ADMOB_ADS:
                            return new AdSource
                            {
                                AppId = "ca-app-pub-3940256099942544~3347511713",
                                Banner = "ca-app-pub-3940256099942544/6300978111",
                                Interstitial = "ca-app-pub-3940256099942544/1033173712",
                                RewardedVideo = "ca-app-pub-3940256099942544/5224354917",
                                NativeAd = "ca-app-pub-3940256099942544/2247696110"
                            };

                        default:
                            return AdmobSettings.AdSourceCurrent;
                    }

                }
            }

            public AdSource AdsID
            {
                get { return adsID; }
            }

            public AdsMode Test
            {
                get { return test; }
                set { test = value; }
            }

            public GoogleMobileAds.Api.AdSize BannerSize
            {
                get { return bannerSize; }
                set { bannerSize = value; }
            }

            public List<Admob.Banner.BannerTypes> BannerTypePriorities
            {
                get { return bannerTypePriorities; }
                set { bannerTypePriorities = value; }
            }

            public GoogleMobileAds.Api.AdPosition BannerPosition
            {
                get { return bannerPosition; }
                set { bannerPosition = value; }
            }

            public GoogleMobileAds.Api.AdRequest AdRequest
            {
                get { return adRequest; }
                set { adRequest = value; }
            }
        }
        #endregion

        #region settings autoinit

        /// <summary>
        /// Explicit values keep serialized AdTypes lists stable, because Unity stores enum fields
        /// by their number.
        /// </summary>
        public enum AdTypes
        {
            BANNER = 0, INTERSTITIAL = 1, REWARDED_VIDEO = 2, NATIVE_UNIFIED = 3, NATIVE_APPINSTALL = 4, NATIVE_CONTENT = 5, NATIVE_CUSTOM = 6
        }

        /// <summary>
        /// Init holds the selected ad types, and Pool gives the display names of the ones not
        /// selected.
        /// </summary>
        [System.Serializable]
        public class AdAutoInit
        {
            public List<AdTypes> Init = new List<AdTypes>();

            /// <summary>
            /// Example: with Init holding BANNER and REWARDED_VIDEO, Pool holds the five other
            /// names. Duplicates in Init change nothing, and a new list is built on every read.
            /// </summary>
            public List<string> Pool
            {
                get
                {
                    List<string> pool = new List<string>();
                    foreach (KeyValuePair<AdTypes, string> item in sTypes)
                    {
                        if (!Init.Contains(item.Key))
                        {
                            pool.Add(item.Value);
                        }
                    }
                    return pool;
                }
            }

            /// <summary>
            /// A display name for each AdTypes value. Pool draws its entries from here, so a type
            /// missing from this map never appears in Pool.
            /// </summary>
            public static Dictionary<AdTypes, string> sTypes = new Dictionary<AdTypes, string> {
            {AdTypes.BANNER, "BANNER"},
            {AdTypes.INTERSTITIAL, "INTERSTITIAL"},
            {AdTypes.REWARDED_VIDEO, "REWARDED VIDEO"},
            {AdTypes.NATIVE_UNIFIED, "NATIVE UNIFIED"},
            {AdTypes.NATIVE_APPINSTALL, "NATIVE APPINSTALL"},
            {AdTypes.NATIVE_CONTENT, "NATIVE CONTENT"},
            {AdTypes.NATIVE_CUSTOM, "NATIVE CUSTOM"},
            };
        }

        /// <summary>
        /// A serializable entry pairing an ad type with a scene name and a skipFirstRun flag.
        /// ScenesList supplies scene names from the build settings.
        /// </summary>
        [System.Serializable]
        public class AutoLoadAd
        {
            public AdTypes ad;
            public bool skipFirstRun;

            public string scene = string.Empty;

            /// <summary>
            /// Names follow build index order and are the file name without folder or extension: a
            /// scene at Assets/Scenes/Menu.unity gives Menu. The list is built anew on each read.
            /// </summary>
            public static List<string> ScenesList
            {
                get
                {
                    int countLevels = UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings;
                    List<string> scenes = new List<string>();
                    for (int i = 0; i < countLevels; i++)
                    {
                        string sceneName = Path.GetFileNameWithoutExtension(UnityEngine.SceneManagement.SceneUtility.GetScenePathByBuildIndex(i));
                        scenes.Add(sceneName);
                    }
                    return scenes;
                }
            }

        }

        #endregion

        #region Property
        /// <summary>
        /// Has a public setter as well as a getter. Init sets it to true right after
        /// MobileAds.Initialize.
        /// </summary>
        public static bool IsInited
        {
            set
            {
                isInited = value;
            }

            get
            {
                return isInited;
            }
        }
        #endregion
    }
}
