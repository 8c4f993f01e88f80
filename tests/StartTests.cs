/*
 * Checks the launch sequence. A first start sits in the Launcher scene, and six seconds later the
 * Menu is active with four bundles, starting balances, the first car owned and selected, a
 * generated nickname and menu music playing. A restart with freshInstall false keeps saved values.
 * A start placed directly in Menu falls back to Launcher.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests {
    [Fact]
    public void FirstStartLoadsBundlesThenMenuWithDefaultsAndMusic() {
        HostRun.Start();
        Assert.Equal("Launcher", SceneManager.GetActiveScene().name);
        Commands.Wait(6);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Comparing Keys.ToArray with an array also checks the order in which the bundles were
        // added.
        Assert.Equal(new[] { "vinyls", "extentions", "cars", "arenas" }, ASSETBUNDLES.Bundles.Keys.ToArray());
        Assert.Equal(5000, Currency.Get(CURRENCY.CASH));
        Assert.Equal(20, Currency.Get(CURRENCY.COINS));
        Assert.True(CARS.CarGet(0));
        Assert.Equal(0, CARS.SelectedID);
        Assert.Matches("^Driver[0-9]{1,5}$", Statistics.NickNameGet());
        Assert.Equal(GameMode.CLASSIC, Game.Mode);
        Assert.False(Commands.Find("LOADING/pnlLoading").activeInHierarchy);
        var music = Commands.Find("AudioManager/Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("menu_theme_1", music.clip.name);
        Assert.Contains("\"5,000\"", HostRun.Screen());

        // The second start keeps what the player has.
        Currency.Debit(new Points(CURRENCY.CASH, 1));
        PlayerPrefs.Save();
        HostRun.Start(freshInstall: false);
        Commands.Wait(6);
        Assert.Equal(5001, Currency.Get(CURRENCY.CASH));
    }

    [Fact]
    public void MenuMusicMovesToTheNextClipWhenOneEnds() {
        HostRun.StartToMenu();
        // After 61 seconds the music source is on the second clip.
        Commands.Wait(61);
        Assert.Equal("menu_theme_2", Commands.Find("AudioManager/Music").GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void OpeningMenuWithoutTheLoaderGoesToLauncher() {
        HostRun.Start(settings: new System.Collections.Generic.Dictionary<string, string> { { "StartScene", "Menu" } });
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Two steps are enough for the Menu scene to hand over to Launcher.
        Commands.Step(2);
        Assert.Equal("Launcher", SceneManager.GetActiveScene().name);
    }
}
