#pragma warning disable CS0414

using JalleLix.GoogleFirebase;
using static JalleLix.GoogleFirebase.Admob;
using JalleLix.Tools;
using static JalleLix.Tools.App;
using static JalleLix.Tools.Enum;
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class AdmobAd : MonoBehaviour
{
    private static AdmobAd _main = null;
    public static AdmobAd main
    {
        get { return _main; }
        set { _main = value; }
    }

    public Versions version;

    public List<AutoLoadAd> autoLoadScenes = new List<AutoLoadAd>();
    public AdAutoInit autoInit = new AdAutoInit();

    public static bool IsInitedCurrentScene;
    public static bool IsInited;

    AdSettings settings;

    public static Banner banner;
    public static Interstitial interstitial;
    public static RewardedVideo rewardedVideo;
    public static NativeAdUnified nativeAdUnified;
    public static NativeAdAppInstall nativeAdAppInstall;
    public static NativeAdContent nativeAdContent;
    public static NativeAdCustom nativeAdCustom;
    private const string keyRemoveAds = "parameter_remove_ads";

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        Initialization();
    }

    void Awake()
    {
        if (!main)
        {
            main = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        UnityThread.Init();
    }

    void Initialization()
    {
        InitializeAfterStart();
    }

    void InitializeBeforeStart()
    {
        CheckAutoInit();
        CheckAutoLoad();
    }

    void InitializeAfterStart()
    {
        StartCoroutine(InitializeInFixedUpdateCoroutine());
    }

    IEnumerator InitializeInFixedUpdateCoroutine()
    {
        yield return new WaitForFixedUpdate();

        CheckAutoInit();
        CheckAutoLoad();
    }

    #region INITIALIZATION
    void AdmobInit()
    {
        settings = new AdSettings();
        settings.Test = AdmobSettings.Instance.AdsMode;

        Admob.Init(settings);
    }

    void BannerInit()
    {
        if (banner != null) return;

        banner = new Banner();
        banner.OnAdLoaded += onBannerLoaded;
        banner.OnAdFailedToLoad += OnBannerFailedToLoad;
        banner.OnAdOpening += OnBannerOpening;
        banner.OnAdClosed += OnBannerClosed;
        banner.OnAdLeavingApplication += OnBannerLeavingApplication;

        banner.Load(showOnLoad: false);
    }

    void InterstitialInit()
    {
        if (interstitial != null) return;

        interstitial = new Interstitial();
        interstitial.OnAdLoaded += OnInterstitialsLoaded;
        interstitial.OnAdFailedToLoad += OnInterstitialsFailedToLoad;
        interstitial.OnAdOpening += OnInterstitialsOpening;
        interstitial.OnAdClosed += OnInterstitialsClosed;
        interstitial.OnAdLeavingApplication += OnInterstitialsLeavingApplication;

        interstitial.Load(showOnLoad: false);
    }

    void RewardedVideoInit()
    {
        if (rewardedVideo != null) return;

        rewardedVideo = new RewardedVideo();
        rewardedVideo.OnAdLoaded += OnRewardedVideoLoaded;
        rewardedVideo.OnAdOpening += OnRewardedVideoOpening;
        rewardedVideo.OnAdStarted += OnRewardedVideoStarted;
        rewardedVideo.OnAdCompleted += OnRewardedVideoCompleted;
        rewardedVideo.OnAdRewarded += OnRewardedVideoRewarded;
        rewardedVideo.OnAdClosed += OnRewardedVideoClosed;
        rewardedVideo.OnAdFailedToLoad += OnRewardedVideoFailedToLoad;
        rewardedVideo.OnAdLeavingApplication += OnRewardedVideoLeavingApplication;

        rewardedVideo.Load(showOnLoad: false);
    }

    void NativeAdUnifiedInit()
    {
        if (nativeAdUnified != null) return;

        nativeAdUnified = new NativeAdUnified(2);
        nativeAdUnified.OnUnifiedNativeAdLoaded += OnUnifiedNativeAdLoaded;
        nativeAdUnified.OnAdFailedToLoad += OnUnifiedNativeAdFailedToLoad;

        nativeAdUnified.Load();
    }
    void NativeAdAppInstallInit()
    {
        if (nativeAdAppInstall != null) return;

        nativeAdAppInstall = new NativeAdAppInstall(1);
        nativeAdAppInstall.OnNativeAppInstallAdLoaded += OnNativeAppInstallAdLoaded;
        nativeAdAppInstall.OnAdFailedToLoad += OnNativeAppInstallAdFailedToLoad;

        nativeAdAppInstall.Load();
    }
    void NativeAdContentInit()
    {
        if (nativeAdContent != null) return;

        nativeAdContent = new NativeAdContent(1);
        nativeAdContent.OnNativeContentAdLoaded += OnNativeContentAdLoaded;
        nativeAdContent.OnAdFailedToLoad += OnNativeContentAdFailedToLoad;

        nativeAdContent.Load();
    }
    void NativeAdCustomInit()
    {
        if (nativeAdCustom != null) return;

        nativeAdCustom = new NativeAdCustom(new AdLoader.Builder(Admob.settings.AdsID.NativeAd)
                                            .ForCustomNativeAd("10063170",
                                            OnCustomNativeAdClicked).Build()
        );
        nativeAdCustom.OnCustomNativeTemplateAdLoaded += OnCustomNativeTemplateAdLoaded;
        nativeAdCustom.OnAdFailedToLoad += OnCustomNativeTemplateAdFailedToLoad;

        nativeAdCustom.Load();
    }
    #endregion

    #region BANNER EVENTS
    public event EventHandler<EventArgs> OnBannerLoaded;

    void onBannerLoaded(object sender, EventArgs args)
    {
        if (OnBannerLoaded != null)
        {
            OnBannerLoaded(sender, args);
        }

        Debug.Log("Banner AD LOADED : " + Banner.GetBannerType(Admob.settings.BannerSize));
    }

    void OnBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Banner AD FAILED : " + Banner.GetBannerType(Admob.settings.BannerSize) + " " + args.Message);
        if (args.Message == "No fill")
            banner.NextAd();
    }
    void OnBannerOpening(object sender, EventArgs args)
    {
        Debug.Log("Banner AD OPENING");
    }
    void OnBannerClosed(object sender, EventArgs args)
    {
        Debug.Log("Banner AD CLOSED");
    }
    void OnBannerLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("Banner AD LEAVING APPLICATION");
    }
    #endregion

    #region INTERSTITIAL EVENTS
    void OnInterstitialsLoaded(object sender, EventArgs args)
    {
        Debug.Log("Interstitials AD LOADED");
    }

    void OnInterstitialsFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Interstitials AD FAILED : " + args.Message);
    }
    void OnInterstitialsOpening(object sender, EventArgs args)
    {
        Debug.Log("Interstitials AD OPENING");
    }
    void OnInterstitialsClosed(object sender, EventArgs args)
    {
        Debug.Log("Interstitials AD CLOSED");
    }
    void OnInterstitialsLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("Interstitials AD LEAVING APPLICATION");
    }
    #endregion

    #region REWARDED VIDEO EVENTS
    void OnRewardedVideoLoaded(object sender, EventArgs args)
    {
        UI_MENU.RewardButtonPlay();
        Debug.Log("RewardedVideo AD LOADED");
    }
    void OnRewardedVideoOpening(object sender, EventArgs args)
    {
        Debug.Log("RewardedVideo AD OPENING");
    }
    void OnRewardedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("RewardedVideo AD STARTED");
    }
    void OnRewardedVideoCompleted(object sender, EventArgs args)
    {
        Debug.Log("RewardedVideo AD COMPLETED");
    }
    void OnRewardedVideoRewarded(object sender, Reward args)
    {
        Debug.Log("RewardedVideo AD REWARDED:\n" + args.Type + ": " + args.Amount);
    }
    void OnRewardedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("RewardedVideo AD CLOSED");
    }
    void OnRewardedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("RewardedVideo AD FAILED : " + args.Message);
    }
    void OnRewardedVideoLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("RewardedVideo AD LEAVING APPLICATION");
    }
    #endregion

    #region NATIVE AD EVENTS
    void OnUnifiedNativeAdLoaded(object sender, UnifiedNativeAdEventArgs args)
    {
        Debug.Log("NativeUnified AD LOADED. Loaded " + nativeAdUnified.AdList.Count + " ads");
        Debug.Log("UNIFIED: " + args.nativeAd.GetCallToActionText() + ". " + args.nativeAd.GetPrice());
    }

    void OnUnifiedNativeAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("NativeUnified failed to load. Error: " + args.Message);
    }

    void OnNativeAppInstallAdLoaded(object sender, NativeAppInstallAdEventArgs args)
    {
        Debug.Log("NativeAppInstall AD LOADED. Loaded " + nativeAdAppInstall.AdList.Count + " ads");
    }

    void OnNativeAppInstallAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("NativeAppInstall failed to load. Error: " + args.Message);
    }

    void OnNativeContentAdLoaded(object sender, NativeContentAdEventArgs args)
    {
        Debug.Log("NativeContent AD LOADED. Loaded " + nativeAdContent.AdList.Count + " ads");
    }

    void OnNativeContentAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("NativeContent failed to load. Error: " + args.Message);
    }

    void OnCustomNativeTemplateAdLoaded(object sender, CustomNativeEventArgs args)
    {
        Debug.Log("NativeCustom AD LOADED. Loaded " + nativeAdCustom.AdList.Count + " ads");
    }

    void OnCustomNativeAdClicked(CustomNativeTemplateAd customNativeTemplateAd, string assetName)
    {
        Debug.Log("Native custom ad asset with name " + assetName + " was clicked.");
    }

    void OnCustomNativeTemplateAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("NativeCustom failed to load. Error: " + args.Message);
    }
    #endregion

    [ContextMenu("ADMOB SETTINGS")]
    void Settings()
    {
#if UNITY_EDITOR
        Selection.activeObject = AdmobSettings.Instance;
#endif
    }


    void CheckAutoInit()
    {
        IsInitedCurrentScene = !IsInited;

        if (IsInited) return;

        if (!Admob.IsCheckedForNonPersonalizedAds)
        {
            if (OnlineStatus.IsConnected)
            {
                Common.IsCountryFromEEA(result =>
                {
                    if (result)
                    {
                        Debug.Log("IsLegalAgreementConfirmed = " + MESSAGE_LEGAL.IsLegalAgreementConfirmed);
                        if (!MESSAGE_LEGAL.IsLegalAgreementConfirmed)
                            MESSAGE_LEGAL.ShowLegalAgreement();
                        else
                            MESSAGE_LEGAL.ShowConsentAgreement();
                        return;
                    }
                    {
                        PersonilizedAds(true);
                        if (!MESSAGE_LEGAL.IsLegalAgreementConfirmed)
                            MESSAGE_LEGAL.ShowLegalAgreement();
                        Debug.Log("Non personilized ads: " + Admob.IsNonPersonalizedAds);
                    }

                    Initialize();
                });
            }
        }
        else Initialize();
    }

    void Initialize()
    {
        if (IsInited) return;

        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        AdmobInit();

        //auto create ad
        foreach (var ad in autoInit.Init)
        {
            switch (ad)
            {
                case AdTypes.BANNER: BannerInit(); break;
                case AdTypes.INTERSTITIAL: InterstitialInit(); break;
                case AdTypes.REWARDED_VIDEO: RewardedVideoInit(); break;
                case AdTypes.NATIVE_UNIFIED: NativeAdUnifiedInit(); break;
                case AdTypes.NATIVE_APPINSTALL: NativeAdAppInstallInit(); break;
                case AdTypes.NATIVE_CONTENT: NativeAdContentInit(); break;
                case AdTypes.NATIVE_CUSTOM: NativeAdCustomInit(); break;
            }
        }

        IsInited = true;
    }

    void CheckAutoLoad()
    {
        if (!IsInited) return;

        if (banner != null)
            banner.Hide();

        foreach (var item in autoLoadScenes)
        {
            if (item.scene == SceneManager.GetActiveScene().name)
            {
                switch (item.ad)
                {
                    case AdTypes.BANNER:
                        {
                            if (item.skipFirstRun)
                            {
                                item.skipFirstRun = false;
                            }
                            else
                            {
                                if (banner != null)
                                    banner.Show();
                            }
                            break;
                        }
                    case AdTypes.INTERSTITIAL:
                        {
                            if (item.skipFirstRun)
                            {
                                item.skipFirstRun = false;
                            }
                            else
                                interstitial.Show();
                            break;
                        }
                    case AdTypes.REWARDED_VIDEO:
                        {
                            if (item.skipFirstRun)
                            {
                                item.skipFirstRun = false;
                            }
                            else
                                rewardedVideo.Show();
                            break;
                        }
                }
            }
        }
    }

    public static void PersonilizedAds(bool isActivate)
    {
        Admob.SetNonPersonalizedAdsState(!isActivate);
        UI_PROFILE.SetNonPersonilizedToggle(!isActivate);
        main.Initialization();

        Debug.LogWarning("Personilized ads " + (isActivate ? "enabled" : "disabled"));
        AnalyticsAssistant.LogEvent("npa_admob", isActivate ? "init_to_pa" : "init_to_npa");
    }

    public static void RemoveAds()
    {
        IsAds = false;
        if (banner != null)
            banner.Hide();
    }

    public static bool IsAds
    {
        get
        {
            return (PlayerPrefs.GetInt(keyRemoveAds) == 0);
        }
        private set
        {
            PlayerPrefs.SetInt(keyRemoveAds, value ? 0 : 1);
        }
    }
}
