using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Legal agreement and ad-consent pop-ups (through MESSAGE) and the links to the legal documents.
/// A pop-up asked for before a MESSAGE exists is shown as soon as one does.
/// </summary>
public class MESSAGE_LEGAL : MonoBehaviour {

    #region MAIN

    static MESSAGE_LEGAL _main = null;

    public static MESSAGE_LEGAL main {
        get {
            return _main;
        }
    }

    void Awake() {
        if (!_main)
            _main = this;
        else
            Destroy(this);
    }

    #endregion

    [SerializeField]
    string urlPrivacyPolicy;
    [SerializeField]
    string urlTermsOfUse;

    const string keyLegalAgreement = "parameter_legal_agreement";

    static UnityAction pending;

    void Update() {
        if (pending == null || !MESSAGE.main) return;
        UnityAction show = pending;
        pending = null;
        show();
    }

    static void Show(UnityAction show) {
        if (MESSAGE.main)
            show();
        else
            pending = show;
    }

    #region AGREEMENTS

    public static bool IsLegalAgreementConfirmed {
        get {
            return PlayerPrefs.GetInt(keyLegalAgreement) == 1;
        }
        private set {
            PlayerPrefs.SetInt(keyLegalAgreement, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Accepting confirms the agreement and, while the ad consent has not been given yet, asks for
    /// it next.
    /// </summary>
    public static void ShowLegalAgreement() {
        Show(() => {
            MESSAGE.Show(new MESSAGE.MessageContainer() {
                textHeader = "PRIVACY POLICY & TERMS",
                textMessage = "By playing you agree to our Privacy Policy and Terms of Use.\nYou can read them in Profile > Preferences.",
                actionApply = () => {
                    IsLegalAgreementConfirmed = true;
                    if (!JalleLix.GoogleFirebase.Admob.IsCheckedForNonPersonalizedAds)
                        ShowConsentAgreement();
                }
            });
        });
    }

    /// <summary>
    /// The answer goes to AdmobAd, which records it and starts the ads.
    /// </summary>
    public static void ShowConsentAgreement() {
        Show(() => {
            MESSAGE.Show(new MESSAGE.MessageContainer() {
                textHeader = "PERSONALIZED ADS",
                textMessage = "Can we use your data to show you ads that are relevant to you?\nYou can change this in Profile > Preferences.",
                actionApply = () => { AdmobAd.PersonilizedAds(true); },
                actionDecline = () => { AdmobAd.PersonilizedAds(false); }
            });
        });
    }

    #endregion

    #region LINKS

    public static void OpenPrivacyPolicy() {
        if (!main) return;
        Application.OpenURL(main.urlPrivacyPolicy);
    }

    public static void OpenTermsOfUse() {
        if (!main) return;
        Application.OpenURL(main.urlTermsOfUse);
    }

    #endregion

}
