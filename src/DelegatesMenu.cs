/*
 * Registers named debug-menu actions when the menu object starts. The actions log graphics,
 * placement, network and car info, reconnect, wipe saved data, grant currency, choose game modes,
 * and start or stop automatic AI matches through DEBUGAUTOTESTS. Each action is a lambda passed to
 * DEBUGMENU.Add with its label and runs later when that entry is chosen. The class also holds two
 * static flags that some of the entries set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DelegatesMenu : MonoBehaviour
{
    void Start()
    {
        Init();
    }

    void Init()
    {
        DEBUGMENU.Add("graphics", () =>
        {
            Debug.Log(Settings.TempGraphics);
        });

        DEBUGMENU.Add("Check places", () =>
        {
            // Covers places 1 to 6; the loop stops before 7.
            for (int i = 1; i < 7; ++i)
            {
                Debug.Log("Place " + i + " = " + Statistics.PlaceTimesGet(i) + " times");
            }
        });

        DEBUGMENU.Add("FULL RECONNECT", () =>
        {
            // Disconnects first, then reloads the Menu scene asynchronously from the loading
            // screen's callback.
            PhotonNetwork.Disconnect();

            // Show loading, then reload the menu
            LOADING.Show(() => { SceneManager.LoadSceneAsync("Menu"); }, 1f);
        });

        DEBUGMENU.Add("CHECK PHOTON", () =>
        {
            // Reads PhotonNetwork.room and GameInit.main, so it needs a joined room and a loaded
            // game.
            Debug.LogWarning(
                "network info" +
                "\nplayer.UserId = " + PhotonNetwork.player.UserId +
                "\nplayer.ID = " + PhotonNetwork.player.ID +
                "\nPlayerCount = " + PhotonNetwork.room.PlayerCount +
                "\ncar = " + CARS.SelectedID +
                "\nvinyl = " + GameInit.main.playerData.vehicle.vinyl
            );
        });

        // These entries only set the static flags below; nothing in this class reads them.
        DEBUGMENU.Add("FAKE MENU TRUE", () =>
        {
            fakeStartMenu = true;
        });

        DEBUGMENU.Add("FAKE MENU FALSE", () =>
        {
            fakeStartMenu = false;
        });

        DEBUGMENU.Add("FAKE GAME TRUE", () =>
        {
            fakeStartGame = true;
        });

        DEBUGMENU.Add("FAKE GAME FALSE", () =>
        {
            fakeStartGame = false;
        });

        DEBUGMENU.Add("RESET CAR", () =>
        {
            // Deletes the saved customization, then loads and applies it again, so the car shows
            // whatever Load yields after the deletion.
            UI_MENU.CarCustomization.Delete();
            UI_MENU.CarCustomization.Load();
            UI_MENU.CarCustomization.Apply();

            // Then deletes the car itself and reselects the same array slot.
            CARS.CarDelete(UI_MENU.CarID);
            UI_MENU.main.Select(UI_MENU.CarArrayID);
        });

        DEBUGMENU.Add("RESET CUSTOMIZATION", () =>
        {
            UI_MENU.CarCustomization.Delete();
            UI_MENU.CarCustomization.Load();
            UI_MENU.CarCustomization.Apply();
        });

        DEBUGMENU.Add("Force Stats", () =>
        {
            // Turns on currency and statistics in the current game settings.
            Game.Settings.Currency = true;
            Game.Settings.Statistics = true;
        });

        DEBUGMENU.Add("REINSTALL", () =>
        {
            // Clear
            PlayerPrefs.DeleteAll();
            // Load
            SceneManager.LoadScene(0);
        });

        DEBUGMENU.Add("ADD CASH", () =>
        {
            // Each grant goes through Currency.Debit with a Points built from the currency and
            // amount: 100000 cash here, then 100 coins and 3000 experience.
            Currency.Debit(new Points(CURRENCY.CASH, 100000));
        });

        DEBUGMENU.Add("ADD COINS", () =>
        {
            Currency.Debit(new Points(CURRENCY.COINS, 100));
        });

        DEBUGMENU.Add("ADD EXP", () =>
        {
            Currency.Debit(new Points(CURRENCY.EXP, 3000));
        });

        DEBUGMENU.Add("CLASSIC", () =>
        {
            Game.Set(GameMode.CLASSIC);
        });

        DEBUGMENU.Add("DEATHMATCH", () =>
        {
            Game.Set(GameMode.DEATHMATCH);
        });

        DEBUGMENU.Add("CLASSIC OFFLAIN", () =>
        {
            Game.Set(GameMode.CLASSIC_OFFLAIN);
        });

        DEBUGMENU.Add("AI, CLASSIC", () =>
        {
            // true asks for a random car on every automatic match.
            DEBUGAUTOTESTS.FindMatch(GameMode.CLASSIC, true);
        });

        DEBUGMENU.Add("AI, DEATHMATCH", () =>
        {
            DEBUGAUTOTESTS.FindMatch(GameMode.DEATHMATCH, true);
        });

        DEBUGMENU.Add("AI, CLASSIC OFFLAIN", () =>
        {
            // With no random-car argument, the offline run keeps the selected car.
            DEBUGAUTOTESTS.FindMatch(GameMode.CLASSIC_OFFLAIN);
        });

        DEBUGMENU.Add("CLASSIC, 2 PLAYERS", () =>
        {
            // Takes the stored CLASSIC settings, lowers MaxPlayers to 2 and sets them back as the
            // active settings.
            var set = Game.Get(GameMode.CLASSIC);
            set.MaxPlayers = 2;
            Game.Set(set);
        });

        DEBUGMENU.Add("AI, CLASSIC, 2 PLAYERS", () =>
        {
            var set = Game.Get(GameMode.CLASSIC);
            set.MaxPlayers = 2;
            // The settings overload makes the automatic loop run as CUSTOM with these settings on
            // every Menu load.
            DEBUGAUTOTESTS.FindMatch(set, true);
        });

        DEBUGMENU.Add("AI, CLASSIC, 3 PLAYERS", () =>
        {
            var set = Game.Get(GameMode.CLASSIC);
            set.MaxPlayers = 3;
            DEBUGAUTOTESTS.FindMatch(set, true);
        });

        DEBUGMENU.Add("AI STOP", () =>
        {
            DEBUGAUTOTESTS.Stop();
        });

        DEBUGMENU.Add("RATE APP", () =>
        {
            RateSystem.Show();
        });
    }

    public static bool fakeStartMenu = false;
    /// <summary>
    /// It has no initializer but still starts false, like fakeStartMenu.
    /// </summary>
    public static bool fakeStartGame;
}
