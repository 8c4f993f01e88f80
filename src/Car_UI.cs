/*
 * Drives a car's overhead UI: an arrow image and a nickname label that can each be shown, hidden
 * and recoloured, plus a fade value for the whole group. Most setters return early when the value
 * already matches.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CAR_UI : MonoBehaviour
{
    [SerializeField]
    private Image imgArrow;

    [SerializeField]
    private TextMeshProUGUI txtNickName;

    [SerializeField]
    private CanvasGroup canvasGroup;

    public void Arrow(bool enable)
    {
        // The check reads the object's own active flag, so a call with false takes effect even
        // while a parent is inactive.
        if (imgArrow.gameObject.activeSelf == enable)
            return;
        imgArrow.gameObject.SetActive(enable);
    }

    public void NickName(bool enable)
    {
        if (txtNickName.gameObject.activeSelf == enable)
            return;
        txtNickName.gameObject.SetActive(enable);
    }

    public void NickNameSet(string value)
    {
        txtNickName.text = value;
    }

    public void NickNameSetColor(Color value)
    {
        if (txtNickName.color == value)
            return;
        txtNickName.color = value;
    }

    public void ArrowSetColor(Color value)
    {
        if (imgArrow.color == value)
            return;
        imgArrow.color = value;
    }

    public void SetTransition(float value)
    {
        // CanvasGroup alpha multiplies every child, so 0 hides the arrow and the name together and
        // 1 shows them fully.
        canvasGroup.alpha = value;
    }

    /// <summary>
    /// This public method named Destroy removes the whole car UI object. The one-argument call
    /// inside it resolves to Unity's static Object.Destroy, not back to this method.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
