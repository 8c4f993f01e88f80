using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game the way the Unity player does: reads the host settings, registers the assets
/// and the scenes in build order, and loads the start scene (setting StartScene, "Launcher" as in a build).
/// </summary>
public static class HostSetup {
    public static string BaseDir, Packages;

    public static void Start(string settingsFile, Dictionary<string, string> overrides = null) {
        Runtime.Reset();
        PhotonServer.Reset();
        // The project's quality levels (the game's LOW/MEDIUM/HIGH are 6-8); a new run starts at the last.
        QualitySettings.names = new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra", "Mobile Low", "Mobile Medium", "Mobile High" };
        QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
        BaseDir = Path.GetDirectoryName(Path.GetFullPath(settingsFile));
        var settings = new Dictionary<string, string>();
        foreach (var line in File.ReadAllLines(settingsFile)) {
            var l = line.Trim();
            if (l.Length == 0 || l.StartsWith("#") || !l.Contains("=")) continue;
            var i = l.IndexOf('=');
            settings[l.Substring(0, i).Trim()] = l.Substring(i + 1).Trim();
        }
        if (overrides != null) foreach (var kv in overrides) settings[kv.Key] = kv.Value;
        foreach (var key in new[] { "PlayerPrefsFile", "DataPath", "StreamingAssetsPath", "WebRoot" })
            if (settings.ContainsKey(key)) settings[key] = Path.GetFullPath(Path.Combine(BaseDir, settings[key]));
        Runtime.Settings = settings;
        JalleLix.Tools.Common.CountryLookupUrl = Runtime.Setting("CountryLookupUrl", "");
        if (settings.ContainsKey("RandomSeed")) UnityEngine.Random.InitState(int.Parse(settings["RandomSeed"]));
        PlayerPrefs.Reload();
        // The phone keeps its installed apps and Firebase Auth's accounts and user beside the PlayerPrefs file.
        var phone = Runtime.Setting("PlayerPrefsFile", "playerprefs.json");
        Packages = Path.ChangeExtension(phone, ".packages.txt");
        AndroidJavaObject.InstalledPackages.Clear();
        if (File.Exists(Packages)) AndroidJavaObject.InstalledPackages.AddRange(File.ReadAllLines(Packages));
        Firebase.Auth.FirebaseAuth.StateFile = Path.ChangeExtension(phone, ".auth.json");
        LocalWeb.Start(Runtime.Setting("WebRoot", Path.Combine(BaseDir, "web")), Runtime.Setting("WebPrefix", "http://127.0.0.1:8765/"));
        Content.Register();
        Runtime.RegisterScene("Launcher", SceneLauncher.Build);
        Runtime.RegisterScene("Menu", SceneMenu.Build);
        Runtime.RegisterScene("Game", SceneGame.Build);
        Runtime.RegisterScene("Samples", SceneSamples.Build);
        SceneManager.LoadScene(Runtime.Setting("StartScene", "Launcher"));
        Commands.Step(1);
    }

    public static void Stop() {
        PlayerPrefs.Save();
        LocalWeb.Stop();
    }

    /// <summary>Fills placeholders for what the scene's builder left unset, as a scene file would.</summary>
    public static void Finish() {
        Placeholders.Wire(Runtime.LiveObjects().Where(g => g.transform.parent == null && g.scene.buildIndex == Runtime.activeSceneIndex));
    }
}
