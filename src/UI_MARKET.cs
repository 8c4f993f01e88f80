/*
 * Builds one store row per configured good from a hidden template, wires each row's buy button to
 * BuyProductID, and fills titles and store prices through Refresh. Init has to run before Open or
 * any purchase, because it registers the product ids with Billing and fills the rows list that
 * Refresh indexes in step with goods. Open and Close wrap the window in a blur and save and
 * restore whether bl_CameraOrbit was enabled. A paid purchase either calls CORE.main.RemoveAds or
 * passes the good's points to Currency.Debit, then shows a message, logs an analytics event and
 * redraws the rows.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-app purchase window: one row per good with its store price; a paid purchase credits the pack
/// or removes ads.
/// </summary>
public class UI_MARKET : MonoBehaviour
{
    #region MAIN
    private static UI_MARKET _main = null;
    public static UI_MARKET main
    {
        get { return _main; }
    }
    void Awake()
    {
        if (!_main)
            _main = this;
        else
            Destroy(this);
    }
    #endregion
    //-----------------------------------------------
    #region GOODS
    public const string RemoveAdsKey = "remove_ads";

    [System.Serializable]
    public class Good
    {
        public string productID;
        public Points points;

        /// <summary>
        /// Asked of Billing on every read, so the text is whatever price the store holds at that
        /// moment.
        /// </summary>
        public string Price { get { return Billing.GetPrice(productID); } }

        public string Title
        {
            // The remove-ads good has a fixed title; any other shows its amount grouped by
            // thousands and then the currency name, so a value of 5000 gives 5,000 followed by
            // that name.
            get { return productID == RemoveAdsKey ? "REMOVE ADS" : points.value.ToString("###,###,##0") + " " + points.currency; }
        }
    }

    public static Good RemoveAdsGood
    {
        // Needs a woken instance in main; gives null when no good carries the remove-ads id.
        get { return main.goods.Find(x => x.productID == RemoveAdsKey); }
    }

    [SerializeField] private List<Good> goods = new List<Good>();
    #endregion
    //-----------------------------------------------
    [SerializeField] private UIWindow pnlMain;
    [SerializeField] private Button btnClose;
    [SerializeField] private StaticBlurUI staticBlurUI;
    // Row template (inactive child of contentGoods): title text, price text, then the buy button.
    [SerializeField] private GameObject templateGood;
    [SerializeField] private RectTransform contentGoods;

    private List<GameObject> rows = new List<GameObject>();
    private bool orbitEnabled;
    //-----------------------------------------------
    public void Init()
    {
        // Billing gets every product id before any row exists, so it can resolve prices and
        // purchases for them.
        Billing.Init(goods.ConvertAll(x => x.productID).ToArray());
        btnClose.onClick.AddListener(Close);
        // The template stays hidden so that only its clones show.
        templateGood.SetActive(false);
        foreach (Good good in goods)
        {
            GameObject row = Instantiate(templateGood, contentGoods);
            row.SetActive(true);
            Button btn = row.GetComponentInChildren<Button>(true);
            // Row and button are named by product id, so each buy button has its own path.
            row.name = good.productID;
            btn.gameObject.name = good.productID;
            // Each button's listener keeps its own copy of its row's id.
            string id = good.productID;
            btn.onClick.AddListener(() => { BuyProductID(id); });
            rows.Add(row);
        }
        // Fills the new rows with titles and prices straight away.
        Refresh();
    }
    //-----------------------------------------------
    public void Open()
    {
        staticBlurUI.RenderBlur(() => {
            // Opened over another window (customization) the orbit is already off; Close restores
            // what was there.
            orbitEnabled = bl_CameraOrbit.main.enabled;
            bl_CameraOrbit.main.enabled = false;
            Refresh();
            pnlMain.Show();
        });
    }
    //-----------------------------------------------
    private void Close()
    {
        staticBlurUI.StopBlur();
        bl_CameraOrbit.main.enabled = orbitEnabled;
        pnlMain.Hide();
    }
    //-----------------------------------------------
    /// <summary>
    /// Prices are read from the store on each refresh; remove-ads is offered only while ads run.
    /// </summary>
    private void Refresh()
    {
        // rows and goods share one index order, because Init adds one row per good in list order.
        for (int i = 0; i < rows.Count; i++)
        {
            // Every row is shown except the remove-ads row, which is shown only while
            // AdmobAd.IsAds is true.
            rows[i].SetActive(goods[i].productID != RemoveAdsKey || AdmobAd.IsAds);
            if (!rows[i].activeSelf) continue;
            TextMeshProUGUI[] texts = rows[i].GetComponentsInChildren<TextMeshProUGUI>(true);
            texts[0].text = goods[i].Title;
            texts[1].text = goods[i].Price;
        }
    }
    //-----------------------------------------------
    public void BuyProductID(string productID)
    {
        // An unknown id is logged and returns before Billing is called.
        Good good = goods.Find(x => x.productID == productID);
        if (good == null)
        {
            Debug.LogWarning("Market: unknown product " + productID);
            return;
        }
        // The callback gets whether the payment went through; good and productID are captured for
        // it.
        Billing.Purchase(productID, (bool paid) => {
            if (!paid)
            {
                MESSAGE.Show(new MESSAGE.MessageContainer() {
                    textHeader = "PURCHASE FAILED",
                    textMessage = "The payment was not completed.\nNothing was charged.",
                });
                return;
            }
            if (productID == RemoveAdsKey)
                CORE.main.RemoveAds();
            else
                Currency.Debit(good.points);
            MESSAGE.Show(new MESSAGE.MessageContainer() {
                textHeader = "SUCCESSFUL",
                textMessage = "You received " + good.Title,
            });
            AnalyticsAssistant.LogEvent("purchase", productID);
            // Redrawing the rows checks AdmobAd.IsAds again for the remove-ads row.
            Refresh();
        });
    }
}
