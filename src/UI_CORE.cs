/*
 * Singleton helper for the matchmaking screen. It passes player counts to LoadingPlayers and runs
 * a "FINDING MATCH" timer that ticks once per real-time second. TimerStart first clears any
 * running timer, so only one coroutine updates the text, and GetTime reports the whole seconds
 * counted. The timer methods do nothing without an instance or without the text field.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;


public class UI_CORE : MonoBehaviour {

    private static UI_CORE _main = null;
    public static UI_CORE main { get { return _main; } }

    [SerializeField] LoadingPlayers loadingPlayers;
    public TextMeshProUGUI textTimeLoading;
    Coroutine corotineTimeLoading;
    int loadingDuration;

    void Awake() {
        if (!_main) { _main = this; }
        else { Destroy(this); }
    }

    public static void PlayersSet(int ready, int roomMax, int modeMax){
        if (!main) return;
        main.loadingPlayers.SetPlayersLoaded(ready, roomMax, modeMax);
    }
    public static void PlayersClear(){
        if (!main) return;
        // Zero for the ready, room and mode counts empties the display.
        main.loadingPlayers.SetPlayersLoaded(0, 0, 0);
    }

    private IEnumerator TimeLoadingNumerator() {
        loadingDuration = 0;        
        while (true) {
            yield return new WaitForSecondsRealtime(1f);
            loadingDuration++;
            // For 75 seconds, sec is 15 and min is 1, shown as "1:15"; seconds are padded to two
            // digits.
            var sec = loadingDuration%60;
            var min = loadingDuration/60;
            textTimeLoading.text = "FINDING MATCH " + min + ":" + sec.ToString("00");
        }
    }

    public static void TimerStart() {
        if (!main) return;
        if (!main.textTimeLoading) return;
        TimerClear();
        main.corotineTimeLoading = main.StartCoroutine(main.TimeLoadingNumerator());
    }

    public static void TimerClear() {
        if (!main) return;
        if (!main.textTimeLoading) return;
        main.loadingDuration = 0;
        // Clearing empties the text and sets the count to zero, so GetTime returns 0 after it.
        main.textTimeLoading.text = string.Empty;
        if (main.corotineTimeLoading != null)
            main.StopCoroutine(main.corotineTimeLoading);
    }

    public static int GetTime() {
        if (!main) return 0;
        return main.loadingDuration;
    }

}
