/*
 * Static helpers that check for, launch and open store pages of other apps. On Android,
 * IsAppInstalled and LaunchApp reach the current activity's PackageManager through Unity's
 * UnityPlayer Java class and ask it for a package's launch intent. On other platforms they return
 * false or do nothing. OpenAppInStore picks the Android or iOS id from an ApplicationIdentifier by
 * platform and opens a store URL; WriteReview reuses it unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ApplicationManager  {

    /// <summary>
    /// Serializable so both ids can be set in the Unity inspector; code outside the class can only
    /// read them through the getters.
    /// </summary>
    [Serializable]
    public class ApplicationIdentifier
    {
        [SerializeField]
        private string bundleID;
        [SerializeField]
        private string iOSAppID;
        public ApplicationIdentifier(string _androidBundleID, string _iOSAppID)
        {
            bundleID = _androidBundleID;
            iOSAppID = _iOSAppID;
        }
        public string BundleID
        {
            get { return bundleID; }
        }
        public string IOSAppID
        {
            get { return iOSAppID; }
        }
    }

    /// <summary>
    /// The getter hands out this same list, so callers change its contents directly and all callers
    /// share one static list.
    /// </summary>
    private static List<string> bundleIDs = new List<string>();

    public static List<string> BundleIDs
    {
        get { return bundleIDs; }
    }
    /// <summary>
    /// An app counts as installed only if getLaunchIntentForPackage returns an intent. A null
    /// result or a thrown exception, which is logged, gives false, as does any non-Android
    /// platform.
    /// </summary>
    public static bool IsAppInstalled(string bundleID)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return false;
        }
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (Exception ex)
        {
            Debug.Log("Exception" + ex.Message);
        }
        if (launchIntent == null)
            return false;
        return true;
    }

    /// <summary>
    /// Asks the package manager for the launch intent and starts it from the current activity. Any
    /// exception from either call is logged and swallowed, so a failed launch returns silently.
    /// </summary>
    public static void LaunchApp(string bundleID)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
            ca.Call("startActivity", launchIntent);
        }
        catch (Exception ex)
        {
            Debug.Log("Exception " + ex.Message);
        }
    }

    public static void OpenAppInStore(ApplicationIdentifier identifier)
    {
        // iOS opens the App Store page of the iOS app id; other platforms open Google Play.
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer
            ? "itms-apps://itunes.apple.com/app/id" + identifier.IOSAppID
            : "market://details?id=" + identifier.BundleID);
    }

    public static void WriteReview(ApplicationIdentifier identifier)
    {
        OpenAppInStore(identifier);
    }
    public void AppStoreClosed()
    {
        Debug.Log("Appstore closed.");
    }

}
