/*
 * Switches a mode button between three looks through its CanvasGroup: "coming soon" shows an
 * overlay panel, "unavailable" dims it to 0.25 alpha, and "available" allows input. All three keep
 * raycasts blocked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class ButtonModesManager : MonoBehaviour
{
    [SerializeField]
    private GameObject pnlComingSoon;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Button btnMain;

    public void SetComingSoon()
    {
        pnlComingSoon.SetActive(true);
        canvasGroup.interactable = false;
        // Blocking raycasts while the group is not interactable stops clicks from falling through
        // to UI behind it.
        canvasGroup.blocksRaycasts = true;
        //alpha
        canvasGroup.alpha = 1f;
    }

    public void SetUnavailable()
    {
        pnlComingSoon.SetActive(false);
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = true;
        //alpha
        canvasGroup.alpha = 0.25f;
    }

    public void SetAvailable()
    {
        pnlComingSoon.SetActive(false);
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        //alpha
        canvasGroup.alpha = 1f;
    }

    public void SetSingleListener(UnityAction call)
    {
        // Clearing first keeps repeated calls from piling handlers on top of each other; listeners
        // set in the inspector are not removed by this.
        btnMain.onClick.RemoveAllListeners();
        btnMain.onClick.AddListener(call);
    }
}
