/*
 * Checks at start-up whether a newer build is published. It downloads a plain version string from
 * the URL set for the running platform, checks its shape, compares it with Application.version and
 * shows the new-version message if the remote one is higher. An empty URL turns the check off, and
 * download errors are only logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.Text.RegularExpressions;
using System;

public class VersionChecker : MonoBehaviour {
    private static VersionChecker _main = null;
    public static VersionChecker main
    {
        get { return _main; }
    }
    //------------------------------------------------------
    [SerializeField]
    private string urlGooglePlayLiveVersion = string.Empty;
    //------------------------------------------------------
    [SerializeField]
    private string urlAppStoreLiveVersion = string.Empty;
    //------------------------------------------------------
    [SerializeField]
    private string urlOtherPlatformsLiveVersion = string.Empty;
    //------------------------------------------------------
    Coroutine corotineCheckVersion;
    //------------------------------------------------------
    const int timeout = 2;
    //------------------------------------------------------
    void Awake()
    {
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
    void Start () {
        CheckVersion();
    }
    //------------------------------------------------------
    private void CheckVersion()
    {
        // An empty URL for this platform skips the check entirely.
        if (GetUrl() == string.Empty)
            return;
        //------------------------------------------------------
        if (corotineCheckVersion != null)
            StopCoroutine(corotineCheckVersion);
        //------------------------------------------------------
        corotineCheckVersion = StartCoroutine(DownloadPage((string x) =>
        {
            //------------------------------------------------------
            if (!Regex.IsMatch(x, @"^(\d+\.)?(\d+\.)?(\*|\d+)$"))
                return;
            //------------------------------------------------------
            // The pattern also lets through "5" or "1.*", which are no Version; those are skipped.
            Version actual;
            if (!Version.TryParse(x, out actual))
                return;
            var local = new Version(Application.version);
            //------------------------------------------------------
            if (actual > local)
            {
                MESSAGE.NewVersionAvailable();
            }
        }));
    }
    //------------------------------------------------------
    private string GetUrl()
    {
        // Android and iOS each have their own URL; every other platform, including the editor,
        // uses the third one.
        switch (Application.platform)
        {
            case RuntimePlatform.Android: return urlGooglePlayLiveVersion;
            case RuntimePlatform.IPhonePlayer: return urlAppStoreLiveVersion;
            default: return urlOtherPlatformsLiveVersion;
        }
    }
    //------------------------------------------------------
    private IEnumerator DownloadPage(UnityEngine.Events.UnityAction<string> call)
    {
        // The request is disposed when the block ends, and the callback runs only when no error
        // text is set.
        using (UnityWebRequest www = UnityWebRequest.Get(GetUrl()))
        {
            yield return www.Send();
            if (string.IsNullOrEmpty(www.error))
            {
                call.Invoke(www.downloadHandler.text);
            }
            else
            {
                Debug.LogWarning(www.error);
            }
        }
    }
    //------------------------------------------------------
}
