/*
 * Exercises the settings and profile windows through taps, slides, toggles and typing. In
 * settings, changes take effect at once and the graphics switch runs behind the loading panel.
 * Close restores the saved values, while Apply keeps the new ones across a restart. The profile
 * test seeds statistics and experience and checks the derived figures. It then changes the name,
 * avatar and choices and confirms which of them survive a PlayerPrefs.Save and restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Settings window and profile window, opened from the menu's top bar.</summary>
public class WindowsTests {
    static bool Active(string path) { return Commands.Find(path).activeInHierarchy; }
    static string Text(string path) { return Commands.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text; }
    static float Volume(string source) { return Commands.Find("AudioManager/" + source).GetComponent<AudioSource>().volume; }
    /// <summary>
    /// The loading panel being active marks a quality switch still in progress.
    /// </summary>
    static bool Loading() { return Active("LOADING/pnlLoading"); }

    /// <summary>
    /// The 0.2 second wait gives the window time to appear before the test reads it.
    /// </summary>
    static void Open(string button) {
        HostRun.Do("tap pnlMenuTop/" + button);
        Commands.Wait(0.2f);
    }

    [Fact]
    public void SettingsChangeSoundAndGraphicsAtOnceApplySavesAndCloseRestores() {
        HostRun.StartToMenu();
        // Starting quality level 7 matches Settings.Graphics MEDIUM, as checked after Close.
        Assert.Equal(7, QualitySettings.GetQualityLevel());
        Assert.Equal(0.8f, Volume("Music"));
        Open("btnSettings");
        Assert.True(Active("pnlSettings/btnApply"));
        // The camera orbit is disabled while settings are open and enabled again on close.
        Assert.False(bl_CameraOrbit.main.enabled);

        HostRun.Do("slide sliderMusic 0.3");
        HostRun.Do("slide sliderSFX 0.1");
        Assert.Equal(0.3f, Volume("Music"));
        Assert.Equal(0.1f, Volume("Sfx"));
        // The quality switch runs behind the loading screen.
        HostRun.Do("toggle toggleGraphicsHigh on");
        // Right after the toggle the loading panel is up and quality is still 7; a second later it
        // is 8 and the medium toggle is off.
        Assert.True(Loading());
        Assert.Equal(7, QualitySettings.GetQualityLevel());
        Commands.Wait(1);
        Assert.False(Loading());
        Assert.Equal(8, QualitySettings.GetQualityLevel());
        Assert.False(Commands.Find("toggleGraphicsMedium").GetComponent<UnityEngine.UI.Toggle>().isOn);

        // Close puts back what was saved: sliders, toggles, volumes and quality.
        HostRun.Do("tap pnlSettings/btnClose");
        Commands.Wait(1);
        Assert.False(Active("UI_SETTINGS/pnlSettings"));
        Assert.True(bl_CameraOrbit.main.enabled);
        // Sfx also returns to 0.8, the saved value for both sources.
        Assert.Equal(0.8f, Volume("Music"));
        Assert.Equal(0.8f, Volume("Sfx"));
        Assert.Equal(7, QualitySettings.GetQualityLevel());
        Assert.Equal(Settings.GraphicLevels.MEDIUM, Settings.Graphics);
        Assert.Equal(0.8f, Settings.Music);

        // Apply keeps the new values, also at the next start.
        Open("btnSettings");
        Assert.Contains("[slider 0.8 (0..1)]", HostRun.Do("show sliderMusic"));
        HostRun.Do("slide sliderMusic 0");
        HostRun.Do("toggle toggleGraphicsLow on");
        // Waits for the low-quality switch to finish before Apply.
        Commands.Wait(1);
        HostRun.Do("tap btnApply");
        Assert.Equal(0f, Settings.Music);
        // SFX stays at 0.8 because only the music slider moved.
        Assert.Equal(0.8f, Settings.SFX);
        Assert.Equal(Settings.GraphicLevels.LOW, Settings.Graphics);
        PlayerPrefs.Save();
        HostRun.Start(freshInstall: false);
        Commands.Wait(6);
        Assert.Contains("[audio menu_theme_1 playing volume 0]", HostRun.Do("show AudioManager/Music"));
        // LOW becomes quality level 6 after the restart.
        Assert.Equal(6, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void RemoveAdsButtonBuysThroughTheMarket() {
        HostRun.StartToMenu();
        Open("btnSettings");
        Assert.Equal("$2.99", Text("pnlRemoveAds/txtRemoveAdsPrice"));
        HostRun.Do("tap btnRemoveAds");
        // Without a paid answer the purchase fails with a message and ads stay on.
        Assert.Equal("PURCHASE FAILED", Text("MESSAGE/window/txtHeader"));
        Assert.True(AdmobAd.IsAds);
        HostRun.Do("tap MESSAGE/window/btnAccept");
        // The finally block resets the flag even if the tap throws, so later taps get unpaid
        // answers.
        try {
            Billing.TestAnswerPaid = true;
            HostRun.Do("tap btnRemoveAds");
        } finally { Billing.TestAnswerPaid = false; }
        // A paid answer turns ads off and hides the remove-ads panel.
        Assert.False(AdmobAd.IsAds);
        Assert.False(Active("pnlSettings/pnlRemoveAds"));
    }

    [Fact]
    public void ProfileShowsStatisticsAndKeepsNicknameAvatarAndChoices() {
        // The count taken before the start limits the exception check to lines logged during this
        // start.
        int logStart = Debug.History.Count;
        HostRun.StartToMenu();
        Assert.DoesNotContain(Debug.History.Skip(logStart), l => l.Contains("Exception") && (l.Contains("UI_PROFILE") || l.Contains("UI_SETTINGS") || l.Contains("UI_MENU")));
        // Four games as the finish screen records them: places 1, 2, 2, 3.
        foreach (var place in new[] { 1, 2, 2, 3 }) { Statistics.GamesSet(); Statistics.PlaceSet(place); }
        Statistics.DamageSet(2500);
        Statistics.CashSet(400);
        Currency.Debit(new Points(CURRENCY.EXP, 2100));
        Open("btnProfile");
        Commands.Wait(1);
        Assert.Equal("4", Text("pnlMain/txtGamesValue"));
        Assert.Equal("1", Text("pnlMain/txtWinsValue"));
        // Wins counts the one first place; the place value 2 is (1 + 2 + 2 + 3) / 4.
        Assert.Equal("2", Text("pnlMain/txtPlaceValue"));
        // One of the four cars is owned.
        Assert.Equal("1 / 4", Text("pnlMain/txtCarsValue"));
        Assert.Equal("2", Text("pnlMain/txtLevel"));
        // Totals are divided by the four games: damage 2500 shows as "2.5K" and 625 per game, cash
        // 400 gives 100, and experience 2100 gives 525.
        Assert.Equal("2.5K", Text("pnlMain/txtDamageValueTotal"));
        Assert.Equal("625", Text("pnlMain/txtDamageValuePerGame"));
        Assert.Equal("100", Text("pnlMain/txtCashLValuePerGame"));
        Assert.Equal("525", Text("pnlMain/txtExpirienceValuePerGame"));
        Assert.Equal("Coming soon", Text("pnlMain/txtRankValue"));

        // Typing updates the stored nickname and the header at once.
        HostRun.Do("type inputName Speedy");
        Assert.Equal("Speedy", Statistics.NickNameGet());
        Assert.Equal("Speedy", Text("pnlMain/txtNickName"));

        HostRun.Do("tap btnAvatarShow");
        HostRun.Do("tap avatar2/btnAccept");
        // Only the chosen avatar shows its accept panel, and the top-bar button takes its image.
        Assert.True(Active("avatar2/pnlAccept"));
        Assert.False(Active("avatar0/pnlAccept"));
        Assert.Contains("[image avatar2]", HostRun.Do("show pnlMenuTop/btnProfile"));
        HostRun.Do("tap btnAvatarHide");
        Assert.Contains("[image avatar2]", HostRun.Do("show pnlMain/imgPreferencesAvatar"));

        HostRun.Do("toggle toggleNonPersonilizedAds on");
        Assert.True(JalleLix.GoogleFirebase.Admob.IsNonPersonalizedAds);
        HostRun.Do("toggle toggleCloudSave on");
        // Turning cloud save on opens the login panel; hiding that panel turns the toggle back
        // off.
        Assert.True(Active("pnlMain/pnlLogin"));
        HostRun.Do("tap btnLoginHide");
        Assert.False(Active("pnlMain/pnlLogin"));
        Assert.False(Commands.Find("toggleCloudSave").GetComponent<UnityEngine.UI.Toggle>().isOn);

        Application.OpenedUrls.Clear();
        HostRun.Do("tap btnPrivacy");
        HostRun.Do("tap btnTerms");
        // OpenedUrls keeps the URLs in tap order.
        Assert.Equal(new[] { "http://127.0.0.1:8765/privacy.html", "http://127.0.0.1:8765/terms.html" }, Application.OpenedUrls);
        HostRun.Do("tap UI_PROFILE/pnlMain/btnClose");
        Assert.False(Active("UI_PROFILE/pnlMain"));

        // The next start keeps the name, the avatar and the ads choice.
        PlayerPrefs.Save();
        HostRun.Start(freshInstall: false);
        Commands.Wait(6);
        Assert.Contains("[image avatar2]", HostRun.Do("show pnlMenuTop/btnProfile"));
        Open("btnProfile");
        // The failure message appends the screen dump and the output of the "log 30" command.
        Assert.True(Active("UI_PROFILE/pnlMain"), HostRun.Screen() + Commands.Execute("log 30"));
        Assert.Contains("[input \"Speedy\"]", HostRun.Do("show inputName"));
        Assert.Contains("[toggle on]", HostRun.Do("show toggleNonPersonilizedAds"));
    }
}
