/*
 * Shows the interstitial on a repeating timer for each configured scene. At Start and on each
 * scene load, AutoReLoad stops the running timer and starts one for an entry that matches the
 * active scene. After that entry's delay, the ad is shown only if the scene is unchanged, an
 * interstitial exists and the menu is not playing. The timer then restarts.
 */
using static JalleLix.Tools.Enum;
using static JalleLix.GoogleFirebase.Admob;
using RotaryHeart.Lib.SerializableDictionary;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class AdmobInterstitialReload : MonoBehaviour
{
    public class Scenes : Enumeration
    {
        /// <summary>
        /// The scene names offered in the inspector are read once from AutoLoadAd.ScenesList.
        /// </summary>
        static public string[] items = AutoLoadAd.ScenesList.ToArray();
    }

    [Serializable]
    public class Reload
    {
        [JalleLix.Tools.Enum(typeof(Scenes))]
        public String scene;
        public float time;
    }

    [Serializable]
    public class DictionaryReload : SerializableDictionaryBase<int, Reload> { }

    [SerializeField]
    DictionaryReload content;

    private Coroutine reloadCo;

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void Start()
    {
        AutoReLoad();
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        AutoReLoad();
    }

    void AutoReLoad()
    {
        // Stopping the previous timer keeps it from firing in the next scene.
        if (reloadCo != null) StopCoroutine(reloadCo);
        foreach (var c in content)
        {
            if (c.Value.scene == SceneManager.GetActiveScene().name)
            {
                reloadCo = StartCoroutine(ReloadNumerator(c.Value));
            }
        }
    }

    IEnumerator ReloadNumerator(Reload value)
    {
        // Real-time seconds keep counting even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(value.time);

        if (value.scene == SceneManager.GetActiveScene().name &&
            AdmobAd.interstitial != null &&
            !UI_MENU.IsPlaying)
        {
            AdmobAd.interstitial.Show();
        }

        // Re-arms the timer, so the ad repeats every time seconds. If no entry matches the scene,
        // no new timer starts.
        AutoReLoad();
    }
}
