/*
 * Each test starts the host with one setting overridden, then reads the MESSAGE canvas as a text
 * dump through Window and checks whether the window is active through Shown. The checks cover
 * whether a message can be dismissed, when it disappears on its own, and whether a later message
 * may replace it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>MESSAGE pop-ups, the exit prompt, connection lost/restored, the store version notice.</summary>
public class MessagesTests {
    /// <summary>
    /// This URL is used where a request must fail; the connection test expects it to bring up
    /// CONNECTION LOST.
    /// </summary>
    const string Closed = "http://127.0.0.1:1/";

    static string Window() { return Commands.Show(Commands.Find("CORE/Canvas/MESSAGE")); }
    static bool Shown() { return Commands.Find("MESSAGE/window").activeInHierarchy; }

    /// <summary>
    /// Each call is a fresh install with one overridden setting, to which HostRun adds the prefs
    /// file and the random seed.
    /// </summary>
    static void Start(string key, string value) {
        HostRun.Start(settings: new Dictionary<string, string> { { key, value } });
    }

    [Fact]
    public void EscapeInTheMenuAsksToCloseTheGame() {
        HostRun.StartToMenu();
        HostRun.Do("key Escape");
        Assert.Contains("\"Close the game?\"", Window());
        HostRun.Do("tap MESSAGE/window/btnDecline");
        Assert.False(Shown());

        // A second Escape while the prompt is up closes it, the next one asks again.
        HostRun.Do("key Escape");
        // The second Escape closes the prompt that the first one opened.
        HostRun.Do("key Escape");
        Assert.False(Shown());
        HostRun.Do("key Escape");
        HostRun.Do("tap MESSAGE/window/btnAccept");
        Commands.Wait(2);
        // Accepting the prompt only records a quit request, which the test then reads back.
        Assert.True(Runtime.QuitRequested);
    }

    [Fact]
    public void LostConnectionBlocksUntilTheCheckSucceedsAgain() {
        Start("OnlineCheckUrl", Closed + "online");
        Assert.True(HostRun.Until(() => Window().Contains("CONNECTION LOST")), HostRun.Screen());
        // The lost-connection message has no accept button, only a checking button, so the player
        // cannot dismiss it.
        Assert.DoesNotContain("btnAccept", Window());
        Assert.Contains("btnChecking", Window());
        Commands.Wait(6);
        Assert.True(Shown());
        Assert.DoesNotContain("btnAccept", HostRun.Do("show MESSAGE/window"));

        // The connection comes back: the next poll (every 2 s) hides the message.
        Runtime.Settings["OnlineCheckUrl"] = "http://127.0.0.1:8765/online";
        Assert.True(HostRun.Until(() => !Shown()), Window());
        Assert.True(OnlineStatus.IsConnected);
    }

    [Fact]
    public void NewerStoreVersionShowsAPermanentUpdateNotice() {
        Start("ApplicationVersion", "0.9");
        Assert.True(HostRun.Until(() => Window().Contains("New version")), HostRun.Screen());
        // The list is cleared so that only the URL opened by this tap is checked.
        Application.OpenedUrls.Clear();
        HostRun.Do("tap MESSAGE/window/btnAccept");
        Assert.Contains("market://details?id=com.example.derby", Application.OpenedUrls);
        Assert.True(Shown());

        // Nothing replaces or closes it afterwards.
        Commands.Wait(6);
        MESSAGE.DisconnectedDueNetworkError();
        // Neither a network-error message nor Hide removes the update notice.
        MESSAGE.Hide();
        Assert.Contains("New version", Window());
    }

    [Fact]
    public void VersionNoticeOnlyForANewerParsableLiveVersion() {
        // App versions 1.0 and 1.0.1 get no notice, and neither does a version URL that fails or
        // points at the online-check endpoint.
        foreach (var s in new[] { ("ApplicationVersion", "1.0"), ("ApplicationVersion", "1.0.1"), ("VersionUrl", Closed + "version.txt"),
                                  ("VersionUrl", "http://127.0.0.1:8765/online") }) {
            Start(s.Item1, s.Item2);
            Commands.Wait(6);
            Assert.DoesNotContain("New version", Window());
        }
    }
}
