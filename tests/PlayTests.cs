/*
 * Covers the play menu and matchmaking. Online players and rooms are set up with "online" commands
 * and PhotonServer.AddRoom, and the tests check what PhotonNetwork and the loading UI report.
 * Logged and StepUntil detect progress from Debug.History, so a test notes the history count
 * before an action and looks only at entries logged after it. Idle checks that the core UI shows
 * no search timer and no player count, which is what a stopped search leaves behind.
 */
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayTests {
    static string Scene { get { return SceneManager.GetActiveScene().name; } }
    static string Show(string path) { return Commands.Execute("show " + path); }
    /// <summary>
    /// Skipping to the noted count keeps messages logged before the action from satisfying the
    /// check.
    /// </summary>
    static bool Logged(int from, string text) { return Debug.History.Skip(from).Any(l => l.Contains(text)); }
    static void Search() { HostRun.Do("tap pnlMenuPlay/btnPlay"); HostRun.Do("tap btnModesClassic/button"); }
    static void Idle() {
        Assert.Contains("textTimeLoading : \"\"", Show("UI_CORE"));
        Assert.DoesNotContain("PLAYERS", Show("UI_CORE"));
    }
    static void StepUntil(string text) {
        int from = Debug.History.Count;
        // The loop runs at most 300 frames and stops as soon as the text has been logged.
        for (int i = 0; i < 300 && !Logged(from, text); i++) Commands.Step(1);
        Assert.True(Logged(from, text), text);
    }

    [Fact]
    public void PlayOpensModeListAndAiLoadsAnOfflineMatch() {
        HostRun.StartToMenu();
        HostRun.Do("tap pnlMenuPlay/btnPlay");
        var modes = Show("UI_MENU/pnlModes");
        Assert.Contains("btnModesClassic/button : [button]", modes);
        Assert.Contains("btnModesAI/button : [button]", modes);
        foreach (var m in new[] { "Deathmatch", "Survive", "Private" }) {
            // Deathmatch, Survive and Private are listed but cannot be tapped, and each is marked
            // as coming soon.
            Assert.Contains("btnModes" + m + "/button : [button disabled]", modes);
            Assert.Contains("btnModes" + m + "/pnlComingSoon/Text : \"COMING SOON\"", modes);
        }
        HostRun.Do("tap btnModesBack");
        Assert.Equal("", Show("UI_MENU/pnlModes"));
        Assert.False(UI_MENU.IsPlaying);
        Assert.True(bl_CameraOrbit.main.AutoRotate);
        Assert.True(Commands.Find("UI_MENU/pnlMenuMain").activeSelf);
        Assert.False(Commands.Find("UI_MENU/bgPlay").activeSelf);

        HostRun.Do("tap pnlMenuPlay/btnPlay");
        HostRun.Do("tap btnModesAI/button");
        // An AI match fills all six seats at once, so loading starts at 6/6.
        Assert.Contains("\"PLAYERS LOADED 6/6\\nROOM 6/6\"", Show("LOADING"));
        Commands.Wait(2);
        Assert.Equal("Game", Scene);
        Assert.Equal(GameMode.CLASSIC_OFFLAIN, Game.Mode);
        Assert.Equal(ServerMode.OFFLAIN, Game.Settings.Server);
        Assert.Contains(Game.Settings.ArenaID, CONTENT.ARENAS.Values);
        Assert.False(PhotonNetwork.connected);
    }

    [Fact]
    public void OnlineSearchCountsPlayersAndFullRoomStartsTheMatchForAll() {
        HostRun.StartToMenu();
        Search();
        Commands.Wait(3);
        Assert.True(PhotonNetwork.inRoom && PhotonNetwork.isMasterClient);
        // The search timer reads 0:03 after the 3-second wait.
        Assert.Contains("textTimeLoading : \"FINDING MATCH 0:03\"", Show("UI_CORE"));
        Assert.Contains("txtPlayers : \"PLAYERS 1/6\"", Show("UI_CORE"));
        HostRun.Do("online join Ann");
        Assert.Contains("\"PLAYERS 2/6\"", Show("UI_CORE"));

        // Parallel mode: an AI match while the online search keeps its room and settings.
        HostRun.Do("tap pnlPlayAI/btnPlayAI");
        // While an online search runs in parallel, its own mode cannot be picked again.
        Assert.Contains("btnModesClassic/button : [button disabled]", Show("UI_MENU/pnlModes"));
        HostRun.Do("tap btnModesAI/button");
        Commands.Wait(2);
        Assert.Equal("Game", Scene);
        Assert.True(Game.ParallelMode);
        Assert.Equal(ServerMode.OFFLAIN, Game.Settings.Server);
        Assert.Equal(ServerMode.RANDOM, Game.SettingsMain.Server);
        Assert.Equal(GameMode.CLASSIC, Game.Mode);
        Assert.True(PhotonNetwork.inRoom);

        var aiMatch = Object.FindObjectOfType<CheckLevel>();
        int from = Debug.History.Count;
        // Four more joins fill the room to six, and as master this client starts the match.
        foreach (var n in new[] { "Bo", "Cy", "Di", "Ed" }) HostRun.Do("online join " + n);
        Assert.True(Logged(from, "4.1.MATCH STARTED BY HOST"));
        // The room is closed once the match starts, so no one else can join it.
        Assert.False(PhotonNetwork.room.IsOpen);
        Assert.False(Game.ParallelMode);
        Assert.Contains("\"PLAYERS LOADED 1/6\\nROOM 6/6\"", Show("LOADING"));
        Commands.Wait(1);
        Assert.Equal("Game", Scene);
        // A destroyed Unity object compares as false, so this shows the AI match's scene was
        // unloaded.
        Assert.False(aiMatch);
        Assert.Equal(ServerMode.RANDOM, Game.Settings.Server);
    }

    [Fact]
    public void AnotherPlayersRoomIsJoinedAndItsMasterChoosesTheArena() {
        HostRun.StartToMenu();
        HostRun.Do("online create Host");
        Search();
        Commands.Wait(2);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Contains("\"PLAYERS 2/6\"", Show("UI_CORE"));
        HostRun.Do("online start Host Harbor");   // this client had picked Quarry
        Commands.Wait(1);
        Assert.Equal("Game", Scene);
        Assert.Equal("Harbor", Game.Settings.ArenaID);
    }

    [Fact]
    public void PlayAgainStopsDisconnectCancelsAndMaxCcuRetriesAfterFiveSeconds() {
        HostRun.StartToMenu();
        Search();
        Commands.Wait(2);
        HostRun.Do("tap pnlPlayAI/btnPlayAI");
        // Going back from the mode list keeps the search running and shows the play background.
        HostRun.Do("tap btnModesBack");
        Assert.True(UI_MENU.IsPlaying);
        Assert.True(PhotonNetwork.inRoom);
        Assert.False(Commands.Find("UI_MENU/pnlMenuMain").activeSelf);
        Assert.True(Commands.Find("UI_MENU/bgPlay").activeSelf);
        // Tapping play while a search runs stops it and disconnects.
        HostRun.Do("tap pnlMenuPlay/btnPlay");
        Commands.Wait(1);
        Assert.False(UI_MENU.IsPlaying);
        Assert.False(PhotonNetwork.connected);
        Idle();

        Search();
        Commands.Wait(2);
        // Losing the connection ends the search and leaves the menu idle.
        HostRun.Do("online drop");
        Commands.Wait(1);
        Assert.False(UI_MENU.IsPlaying);
        Idle();

        HostRun.Do("online refuse");
        Search();
        // After a refused connection the search stays active but waits. At 4.5 seconds it is still
        // offline; by 6 seconds it has retried and is in a room.
        Commands.Wait(4.5f);
        Assert.False(PhotonNetwork.connected);
        Assert.True(UI_MENU.IsPlaying);
        Commands.Wait(1.5f);
        Assert.True(PhotonNetwork.inRoom);
        Assert.Contains("\"PLAYERS 1/6\"", Show("UI_CORE"));

        // Play again during the wait cancels the retry.
        HostRun.Do("tap pnlMenuPlay/btnPlay");
        Commands.Wait(1);
        HostRun.Do("online refuse");
        Search();
        Commands.Wait(2);
        // Tapping play again during the retry wait cancels the retry, so the client is still
        // offline 5 seconds later.
        HostRun.Do("tap pnlMenuPlay/btnPlay");
        Commands.Wait(5);
        Assert.False(UI_MENU.IsPlaying);
        Assert.False(PhotonNetwork.connected);
    }

    [Fact]
    public void RoomsMatchByModeAndSizeOnlyMasterStartsAndJoinFailuresRescan() {
        HostRun.StartToMenu();
        // Rooms carry their mode under "m", and only rooms whose value matches the search mode are
        // candidates.
        var classic = new Hashtable { { "m", (int)GameMode.CLASSIC } };
        PhotonServer.AddRoom("other-mode", 6, new Hashtable { { "m", (int)GameMode.SURVIVE } }, "S1");
        PhotonServer.AddRoom("small", 4, classic, "T1");
        // Only "open" has the same mode and six seats, and with its five players the local one
        // makes six.
        PhotonServer.AddRoom("open", 6, classic, "Host", "P2", "P3", "P4", "P5");
        Search();
        Commands.Wait(2);
        Assert.Equal("open", PhotonNetwork.room.Name);
        Assert.Equal(6, PhotonNetwork.playerList.Length);
        // Full room but not master: the room stays open until the master sends the start.
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.True(PhotonNetwork.room.IsOpen);
        var host = PhotonNetwork.playerList.First(p => p.NickName == "Host");
        // The start arrives as an RPC from the room's master, naming the arena.
        PhotonServer.RemoteRPC(host, 1, "StartMatch", "Harbor");
        Commands.Wait(1);
        Assert.Equal("Game", Scene);
        Assert.Equal("Harbor", Game.Settings.ArenaID);
        // Once the online match runs, players leaving no longer re-check the room.
        int from = Debug.History.Count;
        HostRun.Do("online leave P5");
        // The leave is still logged, but once the match runs it no longer triggers a player check.
        Assert.True(Logged(from, "R.ON PHOTON PLAYER DISCONNECTED"));
        Assert.False(Logged(from, "4.CHECK PLAYERS"));

        // Manual search joins the first listed open room of the same mode and size with a free
        // slot; one gone before the join is reported and the list is scanned again.
        HostRun.StartToMenu();
        PhotonServer.AddRoom("closed", 6, classic, "C1");
        PhotonServer.GetRoom("closed").IsOpen = false;
        PhotonServer.AddRoom("full", 6, classic, "F1", "F2", "F3", "F4", "F5", "F6");
        PhotonServer.AddRoom("other-mode", 6, new Hashtable { { "m", (int)GameMode.SURVIVE } }, "S1");
        PhotonServer.AddRoom("small", 4, classic, "T1");
        PhotonServer.AddRoom("gone", 6, classic, "G1");
        PhotonServer.AddRoom("target", 6, classic, "H1");
        // The private field is set so the search walks the room list instead of asking for a
        // random room.
        Inspector.Set(MatchMaking.main, "randomSearch", MatchMaking.RandomSearch.MANUAL);
        Search();
        // Stepping stops at the first join attempt, so "gone" can be removed before the join
        // completes.
        StepUntil("-.JOIN ROOM");
        PhotonServer.RemoveRoom("gone");
        from = Debug.History.Count;
        Commands.Wait(1);
        Assert.True(Logged(from, "Error " + ErrorCode.GameDoesNotExist + ": Room does not exist."));
        // Of the listed rooms, "closed", "full", "other-mode" and "small" are skipped. The join to
        // "gone" fails, and the rescan lands in "target", where H1 and the local player make 2/6.
        Assert.Equal("target", PhotonNetwork.room.Name);
        Assert.Contains("\"PLAYERS 2/6\"", Show("UI_CORE"));
    }
}
