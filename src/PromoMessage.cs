/*
 * Shows the reward offer for the promoted app and moves it through three steps: install, open,
 * then claim. Set wires the buttons from the content PromoManager passes in. UpdateInfo reads the
 * installed state and the LaunchPressed flag, both from PromoManager, to label the button and
 * status icons. The offer is refreshed when it is shown and again each time the app resumes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PromoMessage : MonoBehaviour
{
    [SerializeField] private GameObject pnlMain;
    [SerializeField] private GameObject pnlStatus;

    [SerializeField] private Text textTitle;
    [SerializeField] private Text textStatusInstall;
    [SerializeField] private Text textStatusLaunch;
    [SerializeField] private Text textButtonAction;
    [SerializeField] private Text textReward;
    [SerializeField] private Image imgStatusInstall;
    [SerializeField] private Image imgStatusLaunch;
    [SerializeField] private Sprite spriteYes;
    [SerializeField] private Sprite spriteNo;
    [SerializeField] private Button btnAction;
    [SerializeField] private Button btnClose;

    public class PromoMessageContent
    {
        public int reward;
        public UnityEngine.Events.UnityAction action;
    }

    private PromoMessageContent settings;

    public void Set(PromoMessageContent value)
    {
        settings = value;
        // The format groups digits in threes with spaces, so 1500 reads as 1 500. A reward of 0
        // shows no digits.
        textReward.text = settings.reward.ToString("### ### ###");

        // Clearing before adding means a repeat call to Set leaves one handler on each button.
        btnClose.onClick.RemoveAllListeners();
        btnClose.onClick.AddListener(Hide);

        btnAction.onClick.RemoveAllListeners();
        btnAction.onClick.AddListener(() =>
        {
            var installed = PromoManager.IsAppInstalled();
            var launched = PromoManager.LaunchPressed;

            // The claim is granted only after the app is installed and was opened from the promo.
            // In any other state, the click runs the action and logs "opens" if the app is
            // installed, otherwise "clicks".
            if (installed && launched)
            {
                Claim();
                AnalyticsAssistant.LogEvent("Promo", "motivated_claimed", 1);
                PromoManager.ClaimDate = DateTime.UtcNow;
            }
            else
            {
                if (settings.action != null)
                {
                    settings.action.Invoke();
                    AnalyticsAssistant.LogEvent("Promo", "motivated_" + (installed ? "opens" : "clicks"), 1);
                }
            }
        });
    }

    public void UpdateInfo()
    {
        var installed = PromoManager.IsAppInstalled();
        var launched = PromoManager.LaunchPressed;

        textButtonAction.text =
        !installed ?
        "INSTALL" :
        !launched ?
        "OPEN" :
        "CLAIM REWARD";

        pnlStatus.SetActive(installed);

        imgStatusInstall.sprite = installed ? spriteYes : spriteNo;
        imgStatusInstall.color = installed ? new Color(0.06274510f, 0.61568627f, 0.34509804f, 1) : Color.red;
        textStatusInstall.text = installed ? "INSTALLED" : "NOT INSTTALLED";

        imgStatusLaunch.sprite = launched ? spriteYes : spriteNo;
        imgStatusLaunch.color = launched ? new Color(0.06274510f, 0.61568627f, 0.34509804f, 1) : Color.red;
        textStatusLaunch.text = launched ? "OPENED" : "NOT OPENED";
    }

    public void Show()
    {
        gameObject.SetActive(true);
        UpdateInfo();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Claim()
    {
        Currency.Debit(new Points(CURRENCY.CASH, settings.reward));
        Hide();
        PromoManager.RewardClaimed = true;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
        }
    }

    /// <summary>
    /// Resuming, for example after coming back from the store or the promoted app, refreshes the
    /// install and open status.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            UpdateInfo();
        }
    }
}
