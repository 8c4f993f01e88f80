/*
 * Runs the customization window for the selected car. Init wires the tabs, sliders, item buttons
 * and buy panel once, and Open shows the window with BODY selected. Each tab switch, and Close,
 * first reverts the car to its saved settings, so at most one part is previewed at a time. Slider
 * and item changes go through OnChanged to Preview, which paints the car through CUSTOMIZATION,
 * and to Refresh, which enables buying only when the preview differs from the saved settings. Buy
 * charges Price through Currency and, on success, Save writes the part into both the car settings
 * and CARS.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

/// <summary>
/// Customization window for the selected owned car: one part at a time is previewed through
/// CUSTOMIZATION, bought at that part's price and saved in CARS; an unbought preview is reverted.
/// </summary>
public class UI_CUSTOMIZATION : MonoBehaviour
{
    #region MAIN
    /// <summary>
    /// The first instance becomes main; a later one destroys only its own component, not its
    /// GameObject.
    /// </summary>
    private static UI_CUSTOMIZATION _main = null;
    public static UI_CUSTOMIZATION main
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
    #region FIELDS
    public enum Part { BODY, HOOD, VINYL, WINDOW, RIMS, RIMS_COLOR, CALIPER, UNDERGLOW }

    /// <summary>
    /// Links a tab button to the part it selects; Init hooks each button to Select.
    /// </summary>
    [System.Serializable]
    public class Tab
    {
        public Part part;
        public Button button;
    }

    [Header("MAIN")]
    [SerializeField] private UIWindow pnlMain;
    [SerializeField] private Button btnClose;
    [SerializeField] private StaticBlurUI staticBlurUI;
    [SerializeField] private List<Tab> tabs = new List<Tab>();
    [SerializeField] private PanelPrice panelPrice;

    [Header("COLOR")]
    [SerializeField] private GameObject pnlColor;
    [SerializeField] private Slider sliderHue;        // 0..360
    [SerializeField] private Slider sliderSaturation; // 0..1
    [SerializeField] private Slider sliderValue;      // 0..1, underglow brightness too
    [SerializeField] private Slider sliderTint;       // 0..1, window only

    [Header("ITEMS")]
    // Inactive button template inside contentItems; one copy per hood style, vinyl or rims.
    [SerializeField] private Button templateItem;
    [SerializeField] private RectTransform contentItems;
    #endregion
    //-----------------------------------------------
    private Part part;
    /// <summary>
    /// Previewed hood style; it is reset to the saved style on every Select and changed by the hood
    /// item buttons.
    /// </summary>
    private CAR_PARTS_STYLE hoodStyle;
    /// <summary>
    /// For parts other than VINYL this holds the saved rims position, which only the RIMS case
    /// reads.
    /// </summary>
    private int item; // vinyl key or rims position
    /// <summary>
    /// True while Select writes saved values into the sliders, so the onValueChanged events fired
    /// by those writes neither preview nor refresh a half-set colour.
    /// </summary>
    private bool loading;
    /// <summary>
    /// Copies of templateItem for the current part; BuildItems destroys them before making the next
    /// part's set.
    /// </summary>
    private List<GameObject> items = new List<GameObject>();

    private CUSTOMIZATION Car { get { return UI_MENU.CarCustomization; } }

    private Color CurrentColor
    {
        // Hue uses the 0..360 scale of sliderHue, and alpha is always 1.
        get { return HSVUtil.ConvertHsvToRgb(sliderHue.value, sliderSaturation.value, sliderValue.value, 1); }
    }

    /// <summary>
    /// Vinyls that cannot be recoloured keep white, as LoadRandom does.
    /// </summary>
    private Color CurrentVinylColor
    {
        get { return Car.Vinyls.VinylByKey(item).ChangeColor ? CurrentColor : Color.white; }
    }
    //-----------------------------------------------
    public void Init()
    {
        btnClose.onClick.AddListener(Close);
        tabs.ForEach(x => {
            // The part is copied here, so each listener selects the part its tab held when Init
            // ran.
            Part p = x.part;
            x.button.onClick.AddListener(() => { Select(p); });
        });
        // All four sliders lead to OnChanged, which ignores them while loading is set.
        sliderHue.onValueChanged.AddListener((float x) => { OnChanged(); });
        sliderSaturation.onValueChanged.AddListener((float x) => { OnChanged(); });
        sliderValue.onValueChanged.AddListener((float x) => { OnChanged(); });
        sliderTint.onValueChanged.AddListener((float x) => { OnChanged(); });
        panelPrice.AddListener(Buy);
        // The template stays hidden, so only its copies appear in the list.
        templateItem.gameObject.SetActive(false);
    }
    //-----------------------------------------------
    #region MAIN
    public void Open()
    {
        // The rest runs in the RenderBlur callback, once the blur is ready; camera orbit stays off
        // while the window is open.
        staticBlurUI.RenderBlur(() => {
            bl_CameraOrbit.main.enabled = false;
            Car.Vinyls.LoadVinyls();
            // The HOOD tab is shown only for cars that have a hood.
            tabs.ForEach(x => x.button.gameObject.SetActive(x.part != Part.HOOD || Car.isHood));
            pnlMain.Show();
            Select(Part.BODY);
        });
    }
    //-----------------------------------------------
    private void Close()
    {
        // The unbought preview is dropped while the vinyls are still loaded, before they are
        // unloaded and orbit control returns.
        Revert();
        Car.Vinyls.UnloadVinyls();
        staticBlurUI.StopBlur();
        bl_CameraOrbit.main.enabled = true;
        pnlMain.Hide();
    }
    //-----------------------------------------------
    private void Revert()
    {
        // Reloads the car's saved settings and reapplies them, which overwrites whatever Preview
        // painted.
        Car.Load();
        Car.Apply();
    }
    #endregion
    //-----------------------------------------------
    #region PARTS
    /// <summary>
    /// Drops any unbought preview, then sets the controls to the saved values of the part.
    /// </summary>
    private void Select(Part value)
    {
        Revert();
        part = value;
        InfoVehicle s = Car.settings;
        hoodStyle = s.hoodStyle;
        // item starts at the saved vinyl key for VINYL and at the saved rims position for every
        // other part.
        item = part == Part.VINYL ? s.vinyl : s.rims;
        BuildItems();
        // Set before the slider writes below, because each write fires OnChanged; without it,
        // setting hue first would preview the new hue mixed with the previous part's saturation.
        loading = true;
        switch (part)
        {
            case Part.BODY: SetSliders(s.bodyColor); break;
            case Part.HOOD: SetSliders(s.hoodColor); break;
            case Part.VINYL: SetSliders(s.vinylColor); break;
            case Part.WINDOW: SetSliders(s.windowColor); sliderTint.value = s.windowToning; break;
            case Part.RIMS_COLOR: SetSliders(s.rimsColor); break;
            case Part.CALIPER: SetSliders(s.caliperColor); break;
            // Underglow uses only hue and value; saturation keeps its old position, hidden by
            // Refresh and unused by Preview for this part.
            case Part.UNDERGLOW: sliderHue.value = s.shadowColorHue; sliderValue.value = s.shadowBrightness; break;
        }
        loading = false;
        // Only Refresh runs, without Preview, so the car keeps showing its saved state until
        // something changes.
        Refresh();
    }
    //-----------------------------------------------
    private void SetSliders(Color color)
    {
        // Turns the saved RGB colour into slider positions; NormalizedV puts brightness on the
        // 0..1 scale of sliderValue.
        HsvColor hsv = HSVUtil.ConvertRgbToHsv(color);
        sliderHue.value = (float)hsv.H;
        sliderSaturation.value = (float)hsv.S;
        sliderValue.value = hsv.NormalizedV;
    }
    //-----------------------------------------------
    private void BuildItems()
    {
        // Parts other than HOOD, VINYL and RIMS end with an empty list, which Refresh also hides.
        items.ForEach(x => Destroy(x));
        items.Clear();
        switch (part)
        {
            case Part.HOOD:
                // Hood buttons carry the style enum as an int, and OnItem casts it back.
                foreach (KeyValuePair<CAR_PARTS_STYLE, Points> k in Car.priceHood)
                    AddItem(k.Key.ToString(), (int)k.Key);
                break;
            case Part.VINYL:
                // Vinyl buttons carry the vinyl key from KeyById rather than the index i, matching
                // what VinylByKey and the saved vinyl use.
                for (int i = 0; i < Car.Vinyls.Count; i++)
                    AddItem("Vinyl" + Car.Vinyls.KeyById(i), Car.Vinyls.KeyById(i));
                break;
            case Part.RIMS:
                for (int i = 0; i < Car.rims.Count; i++)
                    AddItem("Rims" + i, i);
                break;
        }
    }
    //-----------------------------------------------
    private void AddItem(string itemName, int value)
    {
        Button btn = Instantiate(templateItem, contentItems);
        btn.gameObject.name = itemName;
        btn.gameObject.SetActive(true);
        TextMeshProUGUI label = btn.GetComponentInChildren<TextMeshProUGUI>(true);
        if (label) label.text = itemName;
        btn.onClick.AddListener(() => { OnItem(value); });
        items.Add(btn.gameObject);
    }
    //-----------------------------------------------
    private void OnItem(int value)
    {
        // A hood button changes the style, vinyl and rims buttons change item, and then the car is
        // previewed just as for a slider move.
        if (part == Part.HOOD)
            hoodStyle = (CAR_PARTS_STYLE)value;
        else
            item = value;
        OnChanged();
    }
    //-----------------------------------------------
    private void OnChanged()
    {
        if (loading) return;
        Preview();
        Refresh();
    }
    //-----------------------------------------------
    private void Preview()
    {
        switch (part)
        {
            case Part.BODY: Car.BodyColor(CurrentColor); break;
            case Part.HOOD: Car.Hood(hoodStyle, CurrentColor); break;
            // The design is set before its colour; a vinyl that cannot be recoloured is painted
            // white.
            case Part.VINYL: Car.Vinyl(item); Car.VinylColor(CurrentVinylColor); break;
            case Part.WINDOW: Car.WindowColor(CurrentColor, sliderTint.value); break;
            case Part.RIMS: Car.Rims(item); break;
            case Part.RIMS_COLOR: Car.RimsColor(CurrentColor); break;
            case Part.CALIPER: Car.CaliperColor(CurrentColor); break;
            case Part.UNDERGLOW: Car.ShadowColor(sliderHue.value, sliderValue.value); break;
        }
    }
    //-----------------------------------------------
    /// <summary>
    /// Shows the controls the part uses and its price; the buy button works only when the preview
    /// differs from what the car has saved.
    /// </summary>
    private void Refresh()
    {
        // Because OnItem ends in Refresh, picking a hood style other than CUSTOM_COLOR, or a
        // fixed-colour vinyl, hides the colour sliders at once.
        pnlColor.SetActive(part != Part.RIMS
            && (part != Part.HOOD || hoodStyle == CAR_PARTS_STYLE.CUSTOM_COLOR)
            && (part != Part.VINYL || Car.Vinyls.VinylByKey(item).ChangeColor));
        sliderSaturation.gameObject.SetActive(part != Part.UNDERGLOW);
        sliderTint.gameObject.SetActive(part == Part.WINDOW);
        contentItems.gameObject.SetActive(part == Part.HOOD || part == Part.VINYL || part == Part.RIMS);
        // The price of the current selection shows even when nothing has changed; only the
        // button's interactable state depends on Changed.
        panelPrice.Set(Price, "###,###,##0");
        panelPrice.Interactable(Changed);
    }
    //-----------------------------------------------
    private bool Changed
    {
        get
        {
            InfoVehicle s = Car.settings;
            switch (part)
            {
                case Part.BODY: return CurrentColor != s.bodyColor;
                // HOOD also counts a colour change under a non-custom style, since CurrentColor
                // still comes from the hidden sliders.
                case Part.HOOD: return hoodStyle != s.hoodStyle || CurrentColor != s.hoodColor;
                case Part.VINYL: return item != s.vinyl || CurrentVinylColor != s.vinylColor;
                case Part.WINDOW: return CurrentColor != s.windowColor || sliderTint.value != s.windowToning;
                case Part.RIMS: return item != s.rims;
                case Part.RIMS_COLOR: return CurrentColor != s.rimsColor;
                case Part.CALIPER: return CurrentColor != s.caliperColor;
                // The default branch covers UNDERGLOW, the only part left.
                default: return sliderHue.value != s.shadowColorHue || sliderValue.value != s.shadowBrightness;
            }
        }
    }
    //-----------------------------------------------
    private Points Price
    {
        get
        {
            switch (part)
            {
                case Part.BODY: return Car.priceBodyColor;
                // HOOD is priced by the previewed style, and VINYL and RIMS by the previewed item;
                // every colour part has one flat price per car.
                case Part.HOOD: return Car.priceHood[hoodStyle];
                case Part.VINYL: return Car.Vinyls.VinylByKey(item).Price;
                case Part.WINDOW: return Car.priceTintColor;
                case Part.RIMS: return Car.rims[item].Price;
                case Part.RIMS_COLOR: return Car.priceRimsColor;
                case Part.CALIPER: return Car.priceCaliperColor;
                default: return Car.priceShadowColor;
            }
        }
    }
    #endregion
    //-----------------------------------------------
    #region BUY
    private void Buy()
    {
        // The buy panel can still call this after Save, so an unchanged preview is never charged.
        if (!Changed) return;
        // Read before the purchase, so the analytics event logs the same amount that was passed to
        // Currency.Buy.
        Points price = Price;
        // A shortfall opens the market from Currency.Buy and the preview stays unbought.
        Currency.Buy(price, () => {
            Save();
            AnalyticsAssistant.LogEvent("buy_customization", part.ToString(), price.value);
        });
    }
    //-----------------------------------------------
    private void Save()
    {
        // Each case updates the in-memory settings first and then stores the same values in CARS
        // under this car ID, keeping the two in step.
        int id = UI_MENU.CarID;
        InfoVehicle s = Car.settings;
        switch (part)
        {
            case Part.BODY:
                s.bodyColor = CurrentColor;
                CARS.BodyColorSet(id, s.bodyColor);
                break;
            case Part.HOOD:
                s.hoodStyle = hoodStyle;
                s.hoodColor = CurrentColor;
                CARS.HoodStyleSet(id, s.hoodStyle);
                CARS.HoodColorSet(id, s.hoodColor);
                break;
            case Part.VINYL:
                s.vinyl = item;
                s.vinylColor = CurrentVinylColor;
                CARS.VinylSet(id, s.vinyl);
                CARS.VinylColorSet(id, s.vinylColor);
                break;
            case Part.WINDOW:
                s.windowColor = CurrentColor;
                s.windowToning = sliderTint.value;
                CARS.WindowColorSet(id, s.windowColor);
                CARS.WindowToningSet(id, s.windowToning);
                break;
            case Part.RIMS:
                s.rims = item;
                CARS.RimsSet(id, s.rims);
                break;
            case Part.RIMS_COLOR:
                s.rimsColor = CurrentColor;
                CARS.RimsColorSet(id, s.rimsColor);
                break;
            case Part.CALIPER:
                s.caliperColor = CurrentColor;
                CARS.CaliperColorSet(id, s.caliperColor);
                break;
            case Part.UNDERGLOW:
                s.shadowColorHue = sliderHue.value;
                s.shadowBrightness = sliderValue.value;
                CARS.ShadowColorSet(id, s.shadowColorHue);
                CARS.ShadowBrightnessSet(id, s.shadowBrightness);
                break;
        }
        // The settings now match the preview, so Changed is false and Refresh disables the buy
        // button.
        Refresh();
    }
    #endregion
}
