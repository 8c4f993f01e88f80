using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host example the way a player starts the game, with its own PlayerPrefs file.</summary>
public static class HostRun {
    public static string Prefs;

    public static void Start(bool freshInstall = true, Dictionary<string, string> settings = null) {
        if (freshInstall || Prefs == null) {
            Prefs = Path.Combine(Path.GetTempPath(), "derby-prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        }
        var s = settings ?? new Dictionary<string, string>();
        s["PlayerPrefsFile"] = Prefs;
        if (!s.ContainsKey("RandomSeed")) s["RandomSeed"] = "1";
        HostSetup.Start(Path.Combine(AppContext.BaseDirectory, "settings.txt"), s);
    }

    /// <summary>Starts and waits until the menu is up (bundles loaded, windows initialised).</summary>
    public static void StartToMenu(bool freshInstall = true) {
        Start(freshInstall);
        Commands.Wait(6);
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu", Commands.Execute("log 30"));
    }

    public static string Do(string command) {
        var r = Commands.Execute(command);
        Assert.False(r.StartsWith("error") || r.Contains("does not take that input") || r.Contains("is not"), r);
        return r;
    }

    public static string Screen() { return Commands.Show(null); }

    /// <summary>Runs frames, giving loopback HTTP real time, until done (false after ms).</summary>
    public static bool Until(Func<bool> done, int ms = 3000) {
        var end = DateTime.UtcNow.AddMilliseconds(ms);
        while (!done()) {
            if (DateTime.UtcNow > end) return false;
            Commands.Step(1);
            System.Threading.Thread.Sleep(2);
        }
        return true;
    }
}
