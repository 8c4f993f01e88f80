/*
 * Runs the settings window as try-then-confirm. Slider and toggle listeners write the Temp values
 * in Settings and apply them at once, so sound and graphics change live. Apply saves them, while
 * the close button calls Restore, whose control updates fire the same listeners and roll the live
 * values back to the saved ones. A graphics change switches the Unity quality level behind a
 * loading screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_SETTINGS : MonoBehaviour
{
    private static UI_SETTINGS _main = null;
    public static UI_SETTINGS main
    {
        get { return _main; }
    }
    void Awake()
    {
        // Singleton guard: the first instance is kept, and later ones remove only this component.
        if (!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(this);
        }
    }
    //------------------------------------------------------
    public Slider sliderMusic;
    public Slider sliderSFX;
    //------------------------------------------------------
    public Toggle toggleGraphicsLow;
    public Toggle toggleGraphicsMedium;
    public Toggle toggleGraphicsHigh;
    //------------------------------------------------------
    public Button btnClose;
    public Button btnApply;
    //------------------------------------------------------
    public StaticBlurUI staticBlurUI;
    //------------------------------------------------------
    public Button btnRemoveAds;
    public TextMeshProUGUI txtRemoveAdsPrice;
    public GameObject pnlRemoveAds;
    //------------------------------------------------------
    public void Init()
    {
        sliderMusic.onValueChanged.AddListener((value) =>
        {
            Music(value);
        });
        sliderSFX.onValueChanged.AddListener((value) =>
        {
            SFX(value);
        });
        toggleGraphicsLow.onValueChanged.AddListener((bool isOn) =>
        {
            // The three graphics toggles act as a group: only the toggle being switched on reacts,
            // so the one switching off does not apply its level.
            if (isOn)
                Graphics(0);
        });
        toggleGraphicsMedium.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn)
                Graphics(1);
        });
        toggleGraphicsHigh.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn)
                Graphics(2);
        });
        // AdmobAd.IsAds is read only here, during Init.
        pnlRemoveAds.SetActive(AdmobAd.IsAds);
        // Clears runtime listeners first, so repeated Init calls leave one purchase handler on the
        // button.
        btnRemoveAds.onClick.RemoveAllListeners();
        btnRemoveAds.onClick.AddListener(()=> { UI_MARKET.main.BuyProductID(UI_MARKET.RemoveAdsKey); });
        btnClose.onClick.AddListener(() =>
        {
            Decline();
        });
        btnApply.onClick.AddListener(() =>
        {
            Apply();
        });
        // Restore runs after the listeners exist, so setting the controls from saved values also
        // pushes those values through Music, SFX and Graphics.
        Restore();
    }
    //------------------------------------------------------
    private void Music(float value)
    {
        Settings.TempMusic = value;
        AudioManager.SetVolumeMusic(Settings.TempMusic);
    }
    //------------------------------------------------------
    private void SFX(float value)
    {
        Settings.TempSFX = value;
        AudioManager.SetVolumeSFX(Settings.TempSFX);
    }
    //------------------------------------------------------
    private void Graphics(int value)
    {
        // Maps the chosen index to a quality level: 0 to 6, 1 to 7 and 2 to 8. Any other value
        // keeps the default 8, while the raw value is still cast into TempGraphics.
        int newQualityLevel = 8;
        switch (value)
        {
            case 0: newQualityLevel = 6; break;
            case 1: newQualityLevel = 7; break;
            case 2: newQualityLevel = 8; break;
        }
        Settings.TempGraphics = (Settings.GraphicLevels)value;
        //-----------------------------------------------
        if (QualitySettings.GetQualityLevel() == newQualityLevel)
            return;
        //-----------------------------------------------
        LOADING.Show(() => 
        {
            // Runs inside the loading callback, so the quality switch and the car settings update
            // both happen behind the loading screen.
            QualitySettings.SetQualityLevel(newQualityLevel);
            //-----------------------------------------------
            UI_MENU.CarManager.SetSettings(Settings.TempGraphics);
            //-----------------------------------------------
            LOADING.Hide();
        });
    }
    //------------------------------------------------------
    public void Open()
    {
        staticBlurUI.RenderBlur(() => {
            // The price is read on every open, after the blur has rendered.
            txtRemoveAdsPrice.text = UI_MARKET.RemoveAdsGood.Price;
            bl_CameraOrbit.main.enabled = false;
            UI_MENU.main.pnlSettings.Show();
        });
    }
    //------------------------------------------------------
    private void Close()
    {
        staticBlurUI.StopBlur();
        bl_CameraOrbit.main.enabled = true;
        UI_MENU.main.pnlSettings.Hide();
    }
    //------------------------------------------------------
    private void Decline()
    {
        // Restore runs before Close, so the controls, and through their listeners the live volumes
        // and quality, go back to the saved values.
        Restore();
        Close();
    }
    //------------------------------------------------------
    private void Apply()
    {
        // Saves before closing; the logged graphics value is read after SaveGraphics.
        Settings.SaveMusic();
        Settings.SaveSFX();
        Settings.SaveGraphics();
        Close();
        AnalyticsAssistant.LogEvent("graphics", Settings.Graphics.ToString());
    }
    //------------------------------------------------------
    private void Restore()
    {
        // Unity raises change events only when a value actually differs, so restoring unchanged
        // values triggers no listener.
        sliderMusic.value = Settings.Music;
        sliderSFX.value = Settings.SFX;
        //-----------------------------------------------
        toggleGraphicsLow.isOn = Settings.Graphics == Settings.GraphicLevels.LOW;
        toggleGraphicsMedium.isOn = Settings.Graphics == Settings.GraphicLevels.MEDIUM;
        toggleGraphicsHigh.isOn = Settings.Graphics == Settings.GraphicLevels.HIGH;
    }
    //------------------------------------------------------
}
