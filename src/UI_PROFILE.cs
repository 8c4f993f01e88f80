/*
 * Drives the player profile window, which has a statistics view and a preferences view. Init wires
 * every button, toggle and input field and fills the fixed labels. Open then blurs the background,
 * freezes the orbit camera and loads the current figures through LoadValues, and Close undoes
 * those three steps. Preference handlers write straight through to Statistics and the Admob
 * wrapper, and AvatarSet keeps the chosen avatar sprite the same in this window and in the main
 * menu. The static main reference lets other code, such as SetNonPersonilizedToggle, reach the
 * single live instance.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_PROFILE : MonoBehaviour
{
    #region SINGLETONE
    /// <summary>
    /// Holds the first instance created; Awake assigns it, and any later duplicates remove
    /// themselves.
    /// </summary>
    private static UI_PROFILE _main = null;
    public static UI_PROFILE main
    {
        get { return _main; }
    }
    #endregion
    //-----------------------------------------------
    #region NONE SAVE
    //-----------------------------------------------
    [Header("MAIN")]
    [SerializeField] private UIWindow pnlMain;
    [SerializeField] private Button btnClose;
    //-----------------------------------------------
    #region TABS
    [Header("TABS")]

    [SerializeField] private TextMeshProUGUI txtTabStatistics;
    [SerializeField] private TextMeshProUGUI txtTabPreferences;
    #endregion
    //-----------------------------------------------
    #region MAIN STATISTICS
    [Header("MAIN STATISTICS")]

    [SerializeField] private Image imgStatisticsAvatar;
    [SerializeField] private TextMeshProUGUI txtLevel;
    [SerializeField] private TextMeshProUGUI txtNickName;

    [SerializeField] private TextMeshProUGUI txtGamesLabel;
    [SerializeField] private TextMeshProUGUI txtGamesValue;
    [SerializeField] private TextMeshProUGUI txtPlaceLabel;
    [SerializeField] private TextMeshProUGUI txtPlaceValue;
    [SerializeField] private TextMeshProUGUI txtWinsLabel;
    [SerializeField] private TextMeshProUGUI txtWinsValue;
    [SerializeField] private TextMeshProUGUI txtCarsLabel;
    [SerializeField] private TextMeshProUGUI txtCarsValue;
    [SerializeField] private TextMeshProUGUI txtRankLabel;
    [SerializeField] private TextMeshProUGUI txtRankValue;
    [SerializeField] private CanvasGroup groupRank;
    private bool hasRanks = false;
    #endregion
    //-----------------------------------------------
    #region STATISTICS
    [Header("STATISTICS")]

    [SerializeField] private TextMeshProUGUI txtStatisticsTotalLabel;
    [SerializeField] private TextMeshProUGUI txtStatisticsPerGameLabel;
    [SerializeField] private TextMeshProUGUI txtDestructionsLabel;
    [SerializeField] private TextMeshProUGUI txtDestructionsValueTotal;
    [SerializeField] private TextMeshProUGUI txtDestructionsValuePerGame;
    [SerializeField] private TextMeshProUGUI txtDamageLabel;
    [SerializeField] private TextMeshProUGUI txtDamageValueTotal;
    [SerializeField] private TextMeshProUGUI txtDamageValuePerGame;
    [SerializeField] private TextMeshProUGUI txtCashLabel;
    [SerializeField] private TextMeshProUGUI txtCashLValueTotal;
    [SerializeField] private TextMeshProUGUI txtCashLValuePerGame;
    [SerializeField] private TextMeshProUGUI txtCoisnLabel;
    [SerializeField] private TextMeshProUGUI txtCoisnValueTotal;
    [SerializeField] private TextMeshProUGUI txtCoisnValuePerGame;
    [SerializeField] private TextMeshProUGUI txtExpirienceLabel;
    [SerializeField] private TextMeshProUGUI txtExpirienceValueTotal;
    [SerializeField] private TextMeshProUGUI txtExpirienceValuePerGame;
    [SerializeField] private TextMeshProUGUI txtDistanceLabel;
    [SerializeField] private TextMeshProUGUI txtDistanceValueTotal;
    [SerializeField] private TextMeshProUGUI txtDistanceValuePerGame;

    #endregion
    //-----------------------------------------------
    #region PREFERENCES
    [Header("PREFERENCES")]

    [SerializeField] private TextMeshProUGUI txtNickNameLabel;
    [SerializeField] private TextMeshProUGUI txtAvatar;
    [SerializeField] private TextMeshProUGUI txtCloudSave;
    [SerializeField] private TextMeshProUGUI txtRelevantAds;
    [SerializeField] private TextMeshProUGUI txtPrivacy;
    [SerializeField] private TextMeshProUGUI txtReadPrivacy;
    [SerializeField] private TextMeshProUGUI txtTerms;
    [SerializeField] private TextMeshProUGUI txtReadTerms;

    [SerializeField] private TMP_InputField inputName;
    [SerializeField] private Image imgPreferencesAvatar;

    [SerializeField] private Button btnAvatarShow;
    [SerializeField] private Button btnAvatarHide;
    [SerializeField] private Button btnPrivacy;
    [SerializeField] private Button btnTerms;
    [SerializeField] private Button btnLoginHide;
    [SerializeField] private Button btnLoginFacebook;
    [SerializeField] private Button btnLoginGoogle;
    [SerializeField] private Button btnLoginGooglePlay;

    [SerializeField] private UIWindow pnlAvatar;
    [SerializeField] private UIWindow pnlLogin;
    [SerializeField] private Toggle toggleCloudSave;
    [SerializeField] private Toggle toggleNonPersonilizedAds;

    #endregion
    //-----------------------------------------------
    [SerializeField] private StaticBlurUI staticBlurUI;
    //-----------------------------------------------
    [SerializeField] private ScrollRect scrollAvatar;
    [SerializeField] private RectTransform rectViewPortAvatar;
    [SerializeField] private HorizontalLayoutGroup layoutHorizontalAvatar;
    [SerializeField] private RectTransform rectContentAvatar;
    /// <summary>
    /// Pairs a selectable entry in the avatar strip with the sprite it stands for; its index in
    /// avatars is the avatar id that Statistics stores.
    /// </summary>
    [System.Serializable]
    public class Avatar
    {
        public AvatarItem item;
        public Sprite sprite;
    }
    #endregion
    //-----------------------------------------------
    //-----------------------------------------------
    #region SAVE
    //-----------------------------------------------
    [SerializeField] private List<Avatar> avatars = new List<Avatar>();
    #endregion
    //-----------------------------------------------
    void Awake()
    {
        // Singleton guard: the first instance becomes main, and any later one destroys only this
        // component, leaving its GameObject in place.
        if (!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(this);
        }
    }
    //-----------------------------------------------
    public void Init()
    {
        // Listeners here are added, not replaced, so each further call of Init would make every
        // control run its handler once more.
        btnClose.onClick.AddListener(() => { Close(); });
        //-----------------------------------------------
        #region TABS
        txtTabStatistics.text = "STATISTICS";
        txtTabPreferences.text = "PREFERENCES";
        #endregion
        //-----------------------------------------------
        #region MAIN STATISTICS
        txtGamesLabel.text = "Games";
        txtPlaceLabel.text = "Apr. Place";
        txtWinsLabel.text = "Wins";
        txtCarsLabel.text = "Cars";
        txtRankLabel.text = "Global Rank";
        #endregion
        //-----------------------------------------------
        #region STATISTICS
        txtStatisticsTotalLabel.text = "TOTAL";
        txtStatisticsPerGameLabel.text = "PER 1 GAME";
        txtDestructionsLabel.text = "DESTRUCTIONS";
        txtDamageLabel.text = "DAMAGE";
        txtCashLabel.text = "CASH";
        txtCoisnLabel.text = "COINS";
        txtExpirienceLabel.text = "EXPIRIENCE";
        txtDistanceLabel.text = "DISTANCE";
        #endregion
        //-----------------------------------------------
        #region PREFERENCES
        txtNickNameLabel.text = "NICKNAME";
        txtAvatar.text = "AVATAR";
        txtCloudSave.text = "CLOUD SAVE";
        txtRelevantAds.text = "NON-PERSONALIZED ADS";
        txtPrivacy.text = "PRIVACY POLICY";
        txtReadPrivacy.text = "READ";
        txtTerms.text = "TERMS OF USE";
        txtReadTerms.text = "READ";
        // The saved name is filled in before the change listener is attached, so filling the field
        // does not write it back through OnChangeNickName.
        inputName.text = Statistics.NickNameGet();
        inputName.onValueChanged.AddListener((string x) => 
        {
            OnChangeNickName(x);
        });
        for (int i = 0; i < avatars.Count; i++)
        {
            // Copies the loop index, because the lambdas would otherwise all share the one loop
            // variable and see avatars.Count once the loop ends.
            int ID = i;

            avatars[i].item.btnAccept.onClick.AddListener(() => {
                // A tap that ends a drag of the strip is ignored, so scrolling through the avatars
                // does not also pick one.
                if (!avatars[ID].item.onDragButtonInScroll.IsDragged)
                {
                    AvatarSet(ID);
                }
            });
            avatars[i].item.img.sprite = avatars[i].sprite;
        }
        // Applies the saved avatar once all sprites are assigned. This also writes the id back
        // through Statistics.AvatarSet and needs UI_MENU.main to exist already.
        AvatarSet(Statistics.AvatarGet());
        btnAvatarShow.onClick.AddListener(() => { AvatarShow(); });
        btnAvatarHide.onClick.AddListener(() => { AvatarHide(); });
        btnPrivacy.onClick.AddListener(() => { MESSAGE_LEGAL.OpenPrivacyPolicy(); });
        btnTerms.onClick.AddListener(() => { MESSAGE_LEGAL.OpenTermsOfUse(); });
        btnLoginHide.onClick.AddListener(() => { LoginHide(); });
        btnLoginFacebook.onClick.AddListener(() => { LoginWithFacebook(); });
        btnLoginGoogle.onClick.AddListener(() => { LoginWithGoogle(); });
        btnLoginGooglePlay.onClick.AddListener(() => { LoginWithGooglePlay(); });
        toggleCloudSave.onValueChanged.AddListener((bool x) => { OnCloudSaveChanged(x); });
        // As with the name, the toggle is set from the current Admob state before its listener is
        // added, so start-up neither changes the ad setting nor logs an analytics event.
        toggleNonPersonilizedAds.isOn = JalleLix.GoogleFirebase.Admob.IsNonPersonalizedAds;
        toggleNonPersonilizedAds.onValueChanged.AddListener((bool x) =>
        {
            OnNonPersonilizedAds(x);
        });
        #endregion
    }
    //-----------------------------------------------
    #region MAIN
    public void Open()
    {
        // Everything else waits for the blur to finish rendering. Orbit control is turned off so
        // drags in the window do not rotate the menu camera, and values are reloaded on every open
        // so they reflect the latest statistics.
        staticBlurUI.RenderBlur(()=> {
            bl_CameraOrbit.main.enabled = false;
            pnlMain.Show();
            LoadValues();
        });
    }
    //-----------------------------------------------
    private void Close()
    {
        // Reverses Open: blur off, camera orbit back on, panel hidden.
        staticBlurUI.StopBlur();
        bl_CameraOrbit.main.enabled = true;
        pnlMain.Hide();
    }
    //-----------------------------------------------
    private void LoadValues()
    {
        CLASSES.LoadIntValue(txtLevel, Currency.Level, 0.3f, 0.01f);
        //-----------------------------------------------
        CLASSES.LoadIntValue(txtGamesValue, Statistics.GamesGet(), 0.3f, 0.01f);
        CLASSES.LoadIntValue(txtWinsValue, Statistics.WinsGet(), 0.3f, 0.01f);
        txtNickName.text = Statistics.NickNameGet();
        // Shows at most one decimal: 4.0 shows as "4" and 3.46 as "3.5".
        txtPlaceValue.text = Statistics.PlaceAprGet().ToString("0.#");
        // Shown as owned cars over the size of the car catalogue, e.g. "3 / 12".
        txtCarsValue.text = Statistics.CarsGet().ToString() + " / " + CONTENT.CARS.Count.ToString();
        // While hasRanks is false, the rank row is drawn at half opacity with placeholder text
        // instead of a rank.
        groupRank.alpha = hasRanks ? 1.0f : 0.5f;
        txtRankValue.text = hasRanks ? Statistics.RankGet().ToString() : "Coming soon";
        //-----------------------------------------------
        CLASSES.LoadIntValue(txtDestructionsValueTotal, Statistics.DestructionsGet(), 0.3f, 0.01f, CLASSES.GetFormat(Statistics.DestructionsGet()));
        CLASSES.LoadIntValue(txtDamageValueTotal, Statistics.DamageGet(), 0.3f, 0.01f, CLASSES.GetFormat(Statistics.DamageGet()));
        CLASSES.LoadIntValue(txtCashLValueTotal, Statistics.CashGet(), 0.3f, 0.01f, CLASSES.GetFormat(Statistics.CashGet()));
        CLASSES.LoadIntValue(txtCoisnValueTotal, Statistics.CoinsGet(), 0.3f, 0.01f, CLASSES.GetFormat(Statistics.CoinsGet()));
        CLASSES.LoadIntValue(txtExpirienceValueTotal, Currency.Get(CURRENCY.EXP), 0.3f, 0.01f, CLASSES.GetFormat(Currency.Get(CURRENCY.EXP)));
        CLASSES.LoadIntValue(txtDistanceValueTotal, Statistics.DistanceGet(), 0.3f, 0.01f, CLASSES.GetFormat(Statistics.DistanceGet()));
        //-----------------------------------------------
        CLASSES.LoadIntValue(txtDestructionsValuePerGame, Statistics.GamesGet() == 0 ? 0 : Statistics.DestructionsGet() / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        CLASSES.LoadIntValue(txtDamageValuePerGame, Statistics.GamesGet() == 0 ? 0 : Statistics.DamageGet() / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        CLASSES.LoadIntValue(txtCashLValuePerGame, Statistics.GamesGet() == 0 ? 0 : Statistics.CashGet() / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        CLASSES.LoadIntValue(txtCoisnValuePerGame, Statistics.GamesGet() == 0 ? 0 : Statistics.CoinsGet() / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        CLASSES.LoadIntValue(txtExpirienceValuePerGame, Statistics.GamesGet() == 0 ? 0 : Currency.Get(CURRENCY.EXP) / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        CLASSES.LoadIntValue(txtDistanceValuePerGame, Statistics.GamesGet() == 0 ? 0 : Statistics.DistanceGet() / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
    }
    #endregion
    //-----------------------------------------------
    #region PREFERENCES
    private void OnChangeNickName(string value)
    {
        // Reads the name back from Statistics instead of echoing value, so the header shows what
        // was actually stored. This runs on every keystroke.
        Statistics.NickNameSet(value);
        txtNickName.text = Statistics.NickNameGet();
    }
    private void AvatarShow()
    {
        // childWidth approximates one entry plus its gap by spreading the layout's preferred width
        // plus one spacing over all children. With a preferred width of 980, spacing 20 and 10
        // children, childWidth is 100. For a 300-wide viewport and saved id 5, the offset is 4*100
        // + 150 - 100 = 450, and dividing by the scrollable range 980 - 300 = 680 gives about
        // 0.66.
        float viewportValue = rectViewPortAvatar.rect.size.x;
        int countChilds = rectContentAvatar.childCount;
        float prefferedWidth = layoutHorizontalAvatar.preferredWidth;
        float spacing = layoutHorizontalAvatar.spacing;
        float childWidth = (prefferedWidth + spacing) / countChilds;
        float scrollValue = ((Statistics.AvatarGet() - 1) * childWidth + viewportValue / 2f - childWidth) / (layoutHorizontalAvatar.preferredWidth - viewportValue);
        // The position is set before the panel is shown, so the strip opens already at this offset
        // instead of jumping after it appears.
        scrollAvatar.horizontalNormalizedPosition = scrollValue;
        pnlAvatar.Show();
    }
    //-----------------------------------------------
    private void AvatarHide()
    {
        pnlAvatar.Hide();
    }
    //-----------------------------------------------
    private void AvatarSet(int id)
    {
        // Clears every accept marker first, so only the entry for id is marked as selected.
        avatars.ForEach(x => x.item.pnlAccept.SetActive(false));
        avatars[id].item.pnlAccept.SetActive(true);
        Statistics.AvatarSet(id);
        imgStatisticsAvatar.sprite = avatars[id].sprite;
        imgPreferencesAvatar.sprite = avatars[id].sprite;
        // The main menu avatar is updated here too, so every avatar change depends on
        // UI_MENU.main.
        UI_MENU.main.imgAvatar.sprite = avatars[id].sprite;
    }
    //-----------------------------------------------
    private void OnCloudSaveChanged(bool value)
    {
        // Only switching the toggle on has an effect here, which is to open the login panel.
        if (value)
        {
            pnlLogin.Show();
        }
    }
    //-----------------------------------------------
    private void LoginHide()
    {
        // Closing the login panel turns the toggle back off. That fires OnCloudSaveChanged(false),
        // which does nothing, so dismissing login leaves cloud save off.
        pnlLogin.Hide();
        toggleCloudSave.isOn = false;
    }
    //-----------------------------------------------
    private void LoginWithFacebook()
    {
    }
    //-----------------------------------------------
    private void LoginWithGoogle()
    {
    }
    //-----------------------------------------------
    private void LoginWithGooglePlay()
    {
    }
    //-----------------------------------------------
    private void OnNonPersonilizedAds(bool value)
    {
        // Passes the new state to Admob, then logs which way it moved as "changed_to_npa" or
        // "changed_to_pa".
        JalleLix.GoogleFirebase.Admob.SetNonPersonalizedAdsState(value);
        AnalyticsAssistant.LogEvent("npa_admob", value ? "changed_to_npa" : "changed_to_pa");
    }
    //-----------------------------------------------
    public static void SetNonPersonilizedToggle(bool isActivate)
    {
        // Returns quietly when no profile window exists yet.
        if (!main)
            return;

        // Changing isOn fires the listener added in Init, so an outside change is also sent to
        // Admob and logged. When the value already matches, nothing is assigned.
        if(main.toggleNonPersonilizedAds.isOn != isActivate)
            main.toggleNonPersonilizedAds.isOn = isActivate;
    }
    #endregion
}
