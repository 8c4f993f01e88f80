/*
 * Reserves screen space for an AdMob banner by turning this object's RectTransform into a strip at
 * the top or bottom edge, shrinking CONTENT to leave that strip free and moving each listBG rect
 * into it. Other code calls the static SetBannerSpace overloads, which go through the single
 * registered instance. BannerSpace computes the strip height into the field h before ShowBanner
 * and OptimizeBG read it, so it must run first. When orientation flips, the layout is rebuilt with
 * the last requested state.
 */
using GoogleMobileAds.Api;
using JalleLix.GoogleFirebase;
using static JalleLix.GoogleFirebase.Admob;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class AdmobBannerSpace : MonoBehaviour
{
    private static AdmobBannerSpace _main;
    public static AdmobBannerSpace main
    {
        get { return _main; }
    }

    RectTransform BANNER;
    public RectTransform CONTENT;
    public CanvasScaler CANVAS;
    [Range(0, 100)]
    public int reserveDistance;

    public RectTransform[] listBG;

    void OnEnable()
    {
        print(gameObject.name + " enabled");
    }

    void OnDisable()
    {
        print(gameObject.name + " disabled");
    }

    void Awake()
    {
        if (!main)
        {
            _main = this;
        }
        else if (main != this)
        {
            // Only this component is removed, not its GameObject.
            Destroy(this);
        }

        if (!CANVAS)
        {
            CANVAS = GetComponentInParent<CanvasScaler>();
        }
        if (!BANNER)
        {
            BANNER = GetComponent<RectTransform>();
        }
    }


    public float keyWidth
    {
        get
        {
            // Canvas units per screen pixel across the width: a 1080 reference on a
            // 2160-pixel-wide resolution gives 0.5.
            float width = CANVAS.referenceResolution.x / Screen.currentResolution.width;
            return width;
        }
    }
    public float keyHeigth
    {
        get
        {
            float heigth = CANVAS.referenceResolution.y / Screen.currentResolution.height;
            return heigth;
        }
    }

    bool isActiveBanner;
    public static void SetBannerSpace(bool isActive)
    {
        if (main)
            main.BannerSpace(isActive);
    }

    public static void SetBannerSpace()
    {
        if (main)
            main.BannerSpace(main.isActiveBanner);
    }

    float h, bannerHeight;
    void BannerSpace(bool isActive)
    {
        isActiveBanner = isActive;
        // Blends the two ratios by the scaler's match weight: 0 uses only the width ratio, 1 only
        // the height ratio, and 0.5 averages them.
        float ratioW_H = keyWidth * (1 - CANVAS.matchWidthOrHeight) + keyHeigth * CANVAS.matchWidthOrHeight;
        // Converts dp to pixels at 160 dpi per dp, so 480 dpi gives 3. A dpi of 0 makes h 0.
        float density = Screen.dpi / 160;
        // For SmartBanner the height in dp depends on screen height in dp: up to 400 gives 32, up
        // to 720 gives 50, and above that 90. For example, 1920 px at density 3 is 640 dp, giving
        // 50. Any other size uses its own Height.
        bannerHeight = Admob.settings.BannerSize == AdSize.SmartBanner ? (Screen.height <= 400 * density) ? 32 : (Screen.height > 400 * density && Screen.height <= 720 * density) ? 50 : 90 : Admob.settings.BannerSize.Height;
        // With the values above, a reserve of 10 and a ratio of 0.5 give h = 50 × 3 × 1.1 × 0.5 =
        // 82.5 canvas units. When inactive, h is 0, so CONTENT gets back its full area.
        h = isActive ? bannerHeight * density * (1 + (reserveDistance / 100f)) * ratioW_H : 0;

        if (CONTENT)
        {
            switch (Admob.settings.BannerPosition)
            {
                case AdPosition.Top:
                    // Moving the centre by half of h while cutting the height by h frees a band of
                    // h at the top edge only; the Bottom case mirrors this.
                    CONTENT.localPosition = new Vector2(0, -h / 2);
                    CONTENT.anchoredPosition = new Vector2(0, -h / 2);
                    CONTENT.sizeDelta = new Vector2(0, -h);
                    break;
                case AdPosition.Bottom:
                    CONTENT.localPosition = new Vector2(0, h / 2);
                    CONTENT.anchoredPosition = new Vector2(0, h / 2);
                    CONTENT.sizeDelta = new Vector2(0, -h);
                    break;
            }
        }

        ShowBanner(isActive);
        OptimizeBG(isActive);
    }

    void ShowBanner(bool isActive)
    {
        // The placeholder image is visible only when the ads mode is not RELEASE_ADS.
        GetComponent<Image>().enabled = !(Admob.settings.Test == AdsMode.RELEASE_ADS);

        switch (Admob.settings.BannerPosition)
        {
            case AdPosition.Top:
                BANNER.anchorMin = new Vector2(0, 1);
                BANNER.anchorMax = new Vector2(1, 1);
                BANNER.anchoredPosition = new Vector2(0, 0);
                BANNER.sizeDelta = new Vector2(0, h);
                BANNER.pivot = new Vector2(0.5f, 1);
                break;
            case AdPosition.Bottom:
                BANNER.anchorMin = new Vector2(0, 0);
                BANNER.anchorMax = new Vector2(1, 0);
                BANNER.anchoredPosition = new Vector2(0, 0);
                BANNER.sizeDelta = new Vector2(0, h);
                BANNER.pivot = new Vector2(0.5f, 0);
                break;
        }
    }

    void OptimizeBG(bool isActive)
    {
        foreach (var bg in listBG)
        {
            switch (Admob.settings.BannerPosition)
            {
                case AdPosition.Top:
                    // Background rects move opposite to CONTENT, into the freed band.
                    bg.localPosition = new Vector2(0, h / 2);
                    bg.anchoredPosition = new Vector2(0, h / 2);
                    bg.sizeDelta = new Vector2(10, h + 10);
                    break;
                case AdPosition.Bottom:
                    bg.localPosition = new Vector2(0, -h / 2);
                    bg.anchoredPosition = new Vector2(0, -h / 2);
                    bg.sizeDelta = new Vector2(10, h + 10);
                    break;
            }
        }
    }

    bool lastLandscape;
    private bool screenLandscape
    {
        get
        {
            return Screen.width > Screen.height;
        }
    }
    /// <summary>
    /// Only a landscape/portrait flip triggers a rebuild, not every size change.
    /// </summary>
    void OnRectTransformDimensionsChange()
    {
        if (lastLandscape != screenLandscape)
        {
            lastLandscape = screenLandscape;
            BannerSpace(isActiveBanner);
        }
    }
}
