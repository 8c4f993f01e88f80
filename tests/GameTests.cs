/*
 * Plays whole matches through the host and checks what the player sees along the way. StartMode
 * taps from the menu into a mode, and WaitForFinish polls the finish panel once per simulated
 * second. The tests read the shared match state on GameInit.main (targets, car controllers, player
 * data) and compare it with the text dump from HostRun.Screen. Each test begins with StartToMenu,
 * which uses a new PlayerPrefs file by default, so balances and statistics start from a first
 * install. The tests cover an AI match from setup to payout, an online match waiting on its
 * roster, and finish ranking with one-time crediting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests {
    /// <summary>
    /// GameInit.main is read on every access rather than kept, so it always refers to the match
    /// loaded by the latest start.
    /// </summary>
    static GameInit Init { get { return GameInit.main; } }
    /// <summary>
    /// The panel is looked up by path on each access, so it resolves again after a scene change.
    /// </summary>
    static GameObject Finish { get { return Commands.Find("UI_GAME_FINISH/pnlFinish"); } }

    /// <summary>
    /// The mode text is joined into the button name, so "AI" taps btnModesAI/button. The 3-second
    /// wait lets the Game scene load before callers assert on it.
    /// </summary>
    static void StartMode(string mode) {
        HostRun.StartToMenu();
        HostRun.Do("tap UI_MENU/pnlMenuPlay/btnPlay");
        HostRun.Do("tap btnModes" + mode + "/button");
        Commands.Wait(3);
    }

    static void WaitForFinish(float max) {
        // The loop waits one second at a time and stops early once the panel is active, so max 120
        // allows at most 120 waits. The final assert carries the screen dump so a timeout shows
        // what was up instead.
        for (float t = 0; t < max && !Finish.activeInHierarchy; t += 1) Commands.Wait(1);
        Assert.True(Finish.activeInHierarchy, HostRun.Screen());
    }

    /// <summary>
    /// First throws if no car's player has that name, so a misspelt name fails the test at once.
    /// </summary>
    static RCCCarControllerV2 Car(string name) { return Init.targetsCarController.First(x => x.playerData.player.name == name); }

    [Fact]
    public void AiMatchFromTheMenuEndsOnTheFinishScreenAndCreditsTheMenu() {
        HostRun.StartToMenu();
        CARS.BodyColorSet(0, Color.green);
        // The balances are taken before the match so that the payout can be checked later as a
        // difference.
        int cash = Currency.Get(CURRENCY.CASH), exp = Currency.Get(CURRENCY.EXP);
        HostRun.Do("tap UI_MENU/pnlMenuPlay/btnPlay");
        HostRun.Do("tap btnModesAI/button");
        Commands.Wait(3);

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // Six targets against five radar enemies means the radar lists every car except the
        // player's own.
        Assert.Equal(6, Init.targets.Count);
        // Only the match's cars drive and hit: no blank car stands in for a reference the code sets later.
        Assert.Equal(6, Object.FindObjectsOfType<RCCCarControllerV2>().Length);
        Assert.Equal(Color.green, Init.playerData.vehicle.bodyColor);
        Assert.Equal(5, Radar.main.transformEnemies.Count);
        Assert.Same(Init.playerTransform, RCCCarCamera.instance.playerTransform);
        // A distance of 4 to 10 units shows that the follow camera has moved to the player's car
        // rather than staying where the scene placed it.
        Assert.InRange(Vector3.Distance(Camera.main.transform.position, Init.playerTransform.position), 4f, 10f);
        var screen = HostRun.Screen();
        Assert.Contains("/CAR_UI/txtNickName : \"" + Statistics.NickNameGet() + "\"", screen);
        Assert.Contains("UI_GAME/pnlMain/btnSettings", screen);

        HostRun.Do("key UpArrow 1");
        // One second of throttle must move the dashboard speed off "0".
        Assert.NotEqual("0", Commands.Find("UI_GAME/pnlDashboard/txtSpeed").GetComponent<TMPro.TMP_Text>().text);
        HostRun.Do("tap DEBUGMENU/btnToggle");
        HostRun.Do("tap contentItems/destroy");
        // The debug destroy item leaves the player at 10 health, which the bar shows as a fill of
        // 0.1.
        Assert.Equal(10, Init.playerData.player.Health);
        Assert.Contains("imgHealth : [image fill 0.1]", HostRun.Screen());

        WaitForFinish(120);
        // At most one car is still a target once the finish screen is up.
        Assert.True(Init.targets.Count <= 1);
        screen = HostRun.Screen();
        for (int i = 1; i <= 6; i++) Assert.Contains("ranks/rank" + i + "/txtPosition : \"" + i + "\"", screen);
        // The kill counts on the six rank rows must add up to 5.
        Assert.Equal(5, Enumerable.Range(1, 6).Sum(i => int.Parse(Commands.Find("ranks/rank" + i + "/txtKills").GetComponent<TMPro.TMP_Text>().text)));
        // Cash text such as "+1,234" loses its sign and commas before parsing, which gives 1234.
        var earned = int.Parse(Commands.Find("pnlFinish/txtCash").GetComponent<TMPro.TMP_Text>().text.Trim('+').Replace(",", ""));
        Assert.True(earned >= 50, screen);

        HostRun.Do("tap UI_GAME_FINISH/pnlFinish/btnAccept");
        Commands.Wait(5);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Accepting credits exactly the amount the panel showed, with nothing added or lost.
        Assert.Equal(cash + earned, Currency.Get(CURRENCY.CASH));
        Assert.True(Currency.Get(CURRENCY.EXP) > exp);
        // The format prints 15000 as "15,000" and 0 as "0", which matches the menu's cash label.
        Assert.Contains("UI_MENU/pnlMenuTop/txtCash : \"" + Currency.Get(CURRENCY.CASH).ToString("###,###,##0") + "\"", HostRun.Screen());
        // The AI mode keeps no statistics (Game.Get: Statistics false).
        Assert.Equal(0, Statistics.GamesGet());
    }

    [Fact]
    public void AiMatchEndsWhenBotsArePinnedAgainstTheWreckedPlayer() {
        StartMode("AI");
        // Execute is used instead of HostRun.Do so the tap does not fail the test when no message
        // window is up.
        Commands.Execute("tap MESSAGE/window/btnAccept");
        HostRun.Do("key UpArrow 1");
        HostRun.Do("tap DEBUGMENU/btnToggle");
        HostRun.Do("tap contentItems/destroy");
        HostRun.Do("tap DEBUGMENU/btnToggle");
        // The long limit gives the bots time to finish the match once the player's car is wrecked.
        WaitForFinish(480);
    }

    [Fact]
    public void OnlineMatchWaitsForTheRoomThenEndsWhenTheOthersLeaveAndCountsTheWin() {
        StartMode("Classic");
        // Five joins plus the local player fill the six-seat room.
        foreach (var n in new[] { "Ann", "Bob", "Cid", "Dan", "Eve" }) HostRun.Do("online join " + n);
        Commands.Wait(3);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        var main = Commands.Find("UI_GAME/pnlMain");
        // The match panel stays hidden while the players' cars are still loading.
        Assert.False(main.activeSelf);
        foreach (var n in new[] { "Ann", "Bob", "Cid", "Dan" }) HostRun.Do("online car " + n);
        // Four remote cars plus the local one make 5 of 6 loaded.
        Assert.Contains("PLAYERS LOADED 5/6", HostRun.Screen());
        // Ids follow Photon's player order while the roster is short, then the roster's.
        var eve = PhotonNetwork.playerList.First(x => x.NickName == "Eve");
        Assert.Equal(5, PlayersPool.GetID(eve.ID));
        // An id that no player has maps to -2.
        Assert.Equal(-2, PlayersPool.GetID(99));
        Commands.Wait(2);
        Assert.False(PlayersPool.IsAllLoaded());
        Assert.False(main.activeSelf);
        Commands.Wait(30);
        // After about 32 seconds in all, the match panel opens even though Eve's car has not
        // loaded.
        Assert.True(main.activeSelf);
        HostRun.Do("online car Eve");
        Assert.True(PlayersPool.IsAllLoaded());
        Assert.Equal(6, Init.targets.Count);
        // A remote player's car is not driven by local input.
        Assert.False(Car("Eve").canControl);

        HostRun.Do("key UpArrow 1");
        HostRun.Do("online leave Ann");
        Commands.Wait(1);
        // A player who leaves is set to 0 health and removed from the targets.
        Assert.Equal(0, PlayersPool.Players.First(x => x.player.name == "Ann").player.Health);
        Assert.Equal(5, Init.targets.Count);
        foreach (var n in new[] { "Bob", "Cid", "Dan", "Eve" }) HostRun.Do("online leave " + n);
        WaitForFinish(5);
        // Once every other player has left, the local player is first of six.
        Assert.Contains("txtPlace : \"PLACE 1 / 6\"", HostRun.Screen());
        Assert.Contains("txtCoins : \"+5\"", HostRun.Screen());

        HostRun.Do("tap UI_GAME_FINISH/pnlFinish/btnAccept");
        Commands.Wait(5);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Returning to the menu ends the online connection.
        Assert.False(PhotonNetwork.connected);
        HostRun.Do("tap UI_MENU/pnlMenuTop/btnProfile");
        Commands.Wait(3);
        var profile = HostRun.Screen();
        // The profile counts this match as one game and one win at first place.
        foreach (var v in new[] { "txtGamesValue : \"1\"", "txtWinsValue : \"1\"", "txtPlaceValue : \"1\"", "txtCashLValueTotal : \"500\"" }) Assert.Contains(v, profile);
        Assert.Equal(1, Statistics.PlaceTimesGet(1));
        Assert.True(Statistics.DistanceGet() > 0);
    }

    [Fact]
    public void FinishRanksCrashOrderBehindSurvivorsAndRecordsOnce() {
        StartMode("AI");
        var player = Init.playerController;
        var bots = Init.targetsCarController.Where(x => x != player).ToList();
        bots[0].Damage(1000, player);
        Commands.Wait(0.1f);
        bots[1].Damage(500, bots[2]);
        Commands.Wait(0.2f);
        Assert.Equal(4, Init.targets.Count);
        Assert.Equal(6, Init.PlaceOf(bots[0].playerData));
        Assert.Equal(5, Init.PlaceOf(bots[1].playerData));
        // Among cars in play, more damage dealt ranks higher.
        Assert.Equal(1, Init.PlaceOf(player.playerData));
        Assert.Equal(2, Init.PlaceOf(bots[2].playerData));

        foreach (var b in bots.Skip(2)) b.Damage(1000, player);
        Commands.Wait(0.2f);
        Assert.True(Finish.activeInHierarchy);
        // The player wrecked four bots (bots[0] and the three in the loop), so the cash is 500 +
        // 4×100 + 10% of the damage dealt. For example, 3000 damage gives 500 + 400 + 300 = 1200,
        // shown as "+1,200".
        int dmg = player.playerData.player.damage, cash = 500 + 4 * 100 + (int)(dmg * 0.1f);
        Assert.Equal("+" + cash.ToString("###,###,##0"), Commands.Find("pnlFinish/txtCash").GetComponent<TMPro.TMP_Text>().text);
        var rows = Finish.GetComponentsInChildren<UI_RANK>();
        Assert.Equal(Statistics.NickNameGet(), rows[0].transform.Find("txtName").GetComponent<TMPro.TMP_Text>().text);
        // The player's own row is the first one and has a black background.
        Assert.Equal(Color.black, rows[0].transform.Find("imgBG").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(bots[0].playerData.player.name, rows[5].transform.Find("txtName").GetComponent<TMPro.TMP_Text>().text);
        // The first car wrecked fills the last row, and its name is drawn in black.
        Assert.Equal(Color.black, rows[5].transform.Find("txtName").GetComponent<TMPro.TMP_Text>().color);
        Assert.False(player.canControl);

        int total = Currency.Get(CURRENCY.CASH);
        // Calling Finish again while the finish screen is up must not change the cash balance.
        UI_GAME_FINISH.Finish();
        Commands.Wait(5);
        Assert.Equal(total, Currency.Get(CURRENCY.CASH));
    }
}
