/*
 * Animates a number shown in a UI element from one value to another over time, and picks compact
 * K/M/B format strings for large values. The static entry points start the coroutine on the single
 * live CLASSES instance and do nothing if there is none; Currency uses LoadIntRange to count
 * balances up or down in the menu.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CLASSES : MonoBehaviour {

    #region MAIN

    static CLASSES _main = null;

    public static CLASSES main {
        get {
            return _main;
        }
    }

    /// <summary>
    /// The first instance becomes main; later instances remove only this component, not their
    /// GameObject.
    /// </summary>
    void Awake() {
        if (!_main)
            _main = this;
        else
            Destroy(this);
    }

    #endregion

    #region Score

    string empty = string.Empty;

    public static void LoadIntValue(object output, int score, float fullDuration, float partDuration, string format = null) {
        if (!main)
            return;
        main.StartCoroutine(main.LoadIntRangeCoroutine(output, 0, score, fullDuration, partDuration, format));
    }

    public static void LoadIntRange(object output, int scoreFrom, int scoreTo, float fullDuration, float partDuration, string format = null) {
        if (!main)
            return;
        main.StartCoroutine(main.LoadIntRangeCoroutine(output, scoreFrom, scoreTo, fullDuration, partDuration, format));
    }

    /// <summary>
    /// Output is matched by exact runtime type, so subclasses of TextMeshProUGUI, Text or
    /// UIUnitFrame_Bar, and any other object, receive no updates.
    /// </summary>
    IEnumerator LoadIntRangeCoroutine(object output, int scoreFrom, int scoreTo, float fullDuration, float partDuration, string format = null) {
        if (output != null) {
            int score = scoreTo - scoreFrom;
            if (score == 0) {
                if (output.GetType() == typeof(TextMeshProUGUI))
                    ((TextMeshProUGUI)output).text = scoreTo.ToString(format);
                else if (output.GetType() == typeof(Text))
                    ((Text)output).text = scoreTo.ToString(format);
                else if (output.GetType() == typeof(UIUnitFrame_Bar))
                    ((UIUnitFrame_Bar)output).value = scoreTo;
                yield return null;
            }
            // The step size is the range split over (int)(fullDuration / partDuration) steps,
            // truncated. From 100 to 140 with 1 and 0.25 gives 4 steps of 10, showing 110, 120,
            // 130 and 140; from 0 to 10 with 3 steps gives 3, 6 and 9, then 12 is clamped so the
            // display shows 10.
            int part = score / (int)(fullDuration / partDuration);
            int result = 0;
            while (Mathf.Abs(result) < Mathf.Abs(score)) {
                // A zero step becomes one unit towards the target, so small ranges still finish.
                result += part == 0 ? (score > 0 ? 1 : -1) : part;
                if (Mathf.Abs(result) > Mathf.Abs(score))
                    result = score;
                if (output.GetType() == typeof(TextMeshProUGUI))
                    ((TextMeshProUGUI)output).text = (scoreFrom + result).ToString(format);
                else if (output.GetType() == typeof(Text))
                    ((Text)output).text = (scoreFrom + result).ToString(format);
                else if (output.GetType() == typeof(UIUnitFrame_Bar))
                    ((UIUnitFrame_Bar)output).value = scoreFrom + result;
                // The pause scales with the fixed timestep: at 0.02 s it is 1.2 times
                // partDuration.
                yield return new WaitForSeconds(partDuration * Time.fixedDeltaTime * 60);
            }
        }
    }

    /// <summary>
    /// Picks a numeric format string: 1500 gives "1.5K", 2500000 gives "2.5M", 999 or less gives
    /// "999"; exactly 1000000000 gives "1B".
    /// </summary>
    public static string GetFormat(float value) {
        // Abs makes negative values fall into the same bands. Each comma before the point divides
        // by 1000, so 999.5 takes the K branch and shows as 1K.
        return Mathf.Abs(value) > 999 && Mathf.Abs(value) < 1000000 ? "0,.##K" : Mathf.Abs(value) > 999999 && Mathf.Abs(value) < 1000000000 ? "0,,.##M" : Mathf.Abs(value) >= 1000000000 ? "0,,,.##B" : "0.#";
    }

    #endregion

}
