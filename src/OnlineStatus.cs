/*
 * Turns Crosstales OnlineCheck events into the connection dialog: OnEnable and OnDisable add and
 * remove the handlers, and the first instance becomes the static main. When the status drops,
 * MESSAGE.InternetRestriction shows the waiting dialog and a coroutine asks OnlineCheck to refresh
 * every two real-time seconds until internet is available. When the status returns, the dialog is
 * hidden and that coroutine is stopped. Endless mode is on only while connected.
 */
using System.Collections;
using System.Collections.Generic;
using Crosstales.OnlineCheck;
using UnityEngine;

public class OnlineStatus : MonoBehaviour
{

    private static OnlineStatus _main = null;
    public static OnlineStatus main { get { return _main; } }

    /// <summary>
    /// Read straight from OnlineCheck each time, with no cached value.
    /// </summary>
    public static bool IsConnected { 
        get { 
            return OnlineCheck.isInternetAvailable;
        } 
    }

    Coroutine CheckCo;

    private void OnEnable() {
        OnlineCheck.OnOnlineStatusChange += OnlineStatusChange;
        OnlineCheck.OnNetworkReachabilityChange += OnNetworkReachabilityChange;
        OnlineCheck.OnOnlineCheckComplete += OnlineCheckComplete;
    }
    private void OnDisable() {
        OnlineCheck.OnOnlineStatusChange -= OnlineStatusChange;
        OnlineCheck.OnNetworkReachabilityChange -= OnNetworkReachabilityChange;
        OnlineCheck.OnOnlineCheckComplete -= OnlineCheckComplete;
    }

    private void Awake() {
        if (!_main) { _main = this; }
        else { Destroy(this); }
    }

    void Start() {
    }

    void OnlineStatusChange(bool isConnected) {
        // The argument is inverted because InternetRestriction takes "restricted", not
        // "connected".
        MESSAGE.InternetRestriction(!isConnected);        
        if(!isConnected) {
            CheckCo = StartCoroutine(CheckForNewConnectionNumerator(2f));
        } 
        else {
            if(CheckCo != null) StopCoroutine(CheckCo);
        }
        OnlineCheck.isEndlessMode = isConnected;
    }
    void OnlineCheckComplete(bool isConnected, NetworkReachability networkReachability) {
    }
    void OnNetworkReachabilityChange(NetworkReachability networkReachability) {
        
    }

    IEnumerator CheckForNewConnectionNumerator(float t) {
        while(!OnlineCheck.isInternetAvailable) {
            // Real-time waits keep retrying even when the time scale is zero.
            yield return new WaitForSecondsRealtime(t);
            OnlineCheck.Refresh();
        }
    }

}
