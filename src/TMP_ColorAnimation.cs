/*
 * Cycles a TextMeshPro text through the hue wheel at full saturation and brightness, one degree
 * per frame.
 */
using UnityEngine;
using UnityEngine.UI.Extensions.ColorPicker;
using TMPro;

public class TMP_ColorAnimation : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI target;
    int hue;
    void Update() {
        AnimateColor();
    }
    void AnimateColor() {
        target.color = HSVUtil.ConvertHsvToRgb(hue, 1, 1, 1);
        // Hue runs from 0 up to and including 360 and then wraps to 0, so one cycle takes 361
        // frames.
        hue = hue == 360 ? 0 : hue+1;
    }

}
