/*
 * Reads, randomises, applies and clears a car's look, and shows damage on it. The current settings
 * live in _settings.data.vehicle. Load fills each field from CARS' saved value or the stock
 * settings, and LoadRandom fills them at random. Apply then writes them to the material slots of
 * the body, hood, spoiler, window, rims and calipers, and to the underglow projector. Damage,
 * BodyColor and Hood also read these settings, so the settings should be current before those run.
 * The hood and spoiler are touched only when isHood or isSpoiler is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.ColorPicker;
using RotaryHeart.Lib.SerializableDictionary;

[System.Serializable]
public class HoodPrice : SerializableDictionaryBase<CAR_PARTS_STYLE, Points>
{
}

public class CUSTOMIZATION : MonoBehaviour
{
    //BODY
    [Header("BODY")]
    [SerializeField] MeshRenderer meshBody;
    /// <summary>
    /// Index into the renderer's materials array; every mat* field below works the same way for its
    /// own renderer.
    /// </summary>
    [SerializeField] int matBody = 0;

    //HOOD
    [Header("HOOD")]
    public bool isHood;
    [SerializeField] MeshRenderer meshHood;
    [SerializeField] int matHood = 0;

    //SPOILER
    [Header("SPOILER")]
    [SerializeField] bool isSpoiler;
    [SerializeField] MeshRenderer meshSpoiler;
    [SerializeField] int matSpoiler = 0;

    //WINDOW
    [Header("WINDOW")]
    [SerializeField] MeshRenderer meshWindow;
    [SerializeField] int matWindow = 0;

    //RIMS
    [Header("RIMS")]
    [SerializeField] List<MeshFilter> meshFilterRimsL;
    [SerializeField] List<MeshFilter> meshFilterRimsR;
    [SerializeField] List<MeshRenderer> meshRims;
    [SerializeField] int matRims = 0;

    //CALIPER
    [Header("CALIPER")]
    [SerializeField] List<MeshRenderer> meshCaliper;
    [SerializeField] int matCaliper = 0;

    //SHADOW
    [Header("UNDERGLOW")]
    [SerializeField] ShadowProjector shadow;


    //SETTINGS
    [Header("CUSTOMIZATIONS")]
    [SerializeField] PointsCar price;

    public Points priceBodyColor;
    /// <summary>
    /// Price for each hood style, keyed by CAR_PARTS_STYLE.
    /// </summary>
    public HoodPrice priceHood;
    public Points priceRimsColor;
    public Points priceCaliperColor;
    public Points priceShadowColor;
    public Points priceTintColor;

    [SerializeField] ContentVinyls contentVinyls;
    [SerializeField] ContentRims contentRims;

    //TEXTURES
    [SerializeField] Texture2D texCarbon;
    public List<Texture2D> texCrashWindow;

    [SerializeField] PlayerInfo _settings;
    [SerializeField] InfoVehicle settingsStock;

    public Texture texCrashed;

    public PointsCar Price
    { get { return price; } }

    public Vinyls Vinyls
    { get { return contentVinyls.Content; } }

    public List<RimsItem> rims
    { get { return contentRims.GetRims(); } }

    /// <summary>
    /// Reads and writes pass straight through to _settings.data.vehicle; Load(InfoVehicle) swaps
    /// the whole object rather than copying fields.
    /// </summary>
    public InfoVehicle settings
    {
        get { return _settings.data.vehicle; }
        set { _settings.data.vehicle = value; }
    }


    public void Load()
    {
        // Each line follows one pattern: a value saved in CARS for this car id wins, otherwise
        // settingsStock's value is used.
        settings.bodyColor = CARS.BodyColorIs(settings.id) ? CARS.BodyColorGet(settings.id) : settingsStock.bodyColor;

        settings.hoodStyle = CARS.HoodStyleIs(settings.id) ? CARS.HoodStyleGet(settings.id) : settingsStock.hoodStyle;
        settings.hoodColor = CARS.HoodColorIs(settings.id) ? CARS.HoodColorGet(settings.id) : settingsStock.hoodColor;

        settings.vinyl = CARS.VinylIs(settings.id) ? CARS.VinylGet(settings.id) : settingsStock.vinyl;
        settings.vinylColor = CARS.VinylColorIs(settings.id) ? CARS.VinylColorGet(settings.id) : settingsStock.vinylColor;

        settings.windowColor = CARS.WindowColorIs(settings.id) ? CARS.WindowColorGet(settings.id) : settingsStock.windowColor;
        settings.windowToning = CARS.WindowToningIs(settings.id) ? CARS.WindowToningGet(settings.id) : settingsStock.windowToning;

        settings.rims = CARS.RimsIs(settings.id) ? CARS.RimsGet(settings.id) : settingsStock.rims;
        settings.rimsColor = CARS.RimsColorIs(settings.id) ? CARS.RimsColorGet(settings.id) : settingsStock.rimsColor;

        settings.caliperColor = CARS.CaliperColorIs(settings.id) ? CARS.CaliperColorGet(settings.id) : settingsStock.caliperColor;

        settings.shadowColorHue = CARS.ShadowColorIs(settings.id) ? CARS.ShadowColorGet(settings.id) : settingsStock.shadowColorHue;
        settings.shadowBrightness = CARS.ShadowBrightnessIs(settings.id) ? CARS.ShadowBrightnessGet(settings.id) : settingsStock.shadowBrightness;
    }

    public void Load(InfoVehicle info)
    {
        settings = info;
    }

    public void LoadRandom()
    {
        // The integer Range overload gives a whole-number hue from 0 to 359; saturation and value
        // stay within 0.75–1, so the body colour is never dull or dark.
        settings.bodyColor = HSVUtil.ConvertHsvToRgb(Random.Range(0, 360), Random.Range(0.75f, 1f), Random.Range(0.75f, 1f), 1);

        // The integer Range excludes 3, so only the styles with values 0, 1 and 2 are picked.
        settings.hoodStyle = (CAR_PARTS_STYLE)Random.Range(0, 3);
        settings.hoodColor = HSVUtil.ConvertHsvToRgb(Random.Range(0, 360), 1, 1, 1);

        settings.vinyl = Vinyls.KeyById(Random.Range(0, Vinyls.Count));
        // The colour is randomised only for vinyls that allow a colour change; all others get
        // white.
        settings.vinylColor = Vinyls.VinylByKey(settings.vinyl).ChangeColor ? HSVUtil.ConvertHsvToRgb(Random.Range(0, 360), 1, 1, 1) : Color.white;

        settings.windowColor = HSVUtil.ConvertHsvToRgb(Random.Range(0, 360), 1, Random.Range(0f, 1f), 1);
        settings.windowToning = Random.Range(0f, 1f);

        // This is a list position from 0 to Count−1, which matches how Rims looks it up.
        settings.rims = Random.Range(0, rims.Count);
        settings.rimsColor = HSVUtil.ConvertHsvToRgb(Random.Range(0, 360), 1, Random.Range(0f, 1f), 1);

        settings.caliperColor = HSVUtil.ConvertHsvToRgb(Random.Range(0, 360), 1, 1, 1);

        settings.shadowColorHue = Random.Range(0, 360);
        settings.shadowBrightness = Random.Range(0f, 1f);
    }

    public void Apply()
    {
        // BodyColor paints a MAIN_COLOR hood. Hood then sets the hood colour again from settings
        // for every style, so the saved hood style decides the final result.
        BodyColor(settings.bodyColor);

        Hood(settings.hoodStyle, settings.hoodColor);

        Vinyl(settings.vinyl);
        VinylColor(settings.vinylColor);

        WindowColor(settings.windowColor, settings.windowToning);

        Rims(settings.rims);
        RimsColor(settings.rimsColor);

        CaliperColor(settings.caliperColor);

        ShadowColor(settings.shadowColorHue, settings.shadowBrightness);
    }

    /// <summary>
    /// Removes every saved record of this car, so the next Load takes the stock settings.
    /// </summary>
    public void Delete()
    {
        CARS.BodyColorDelete(settings.id);

        CARS.HoodStyleDelete(settings.id);
        CARS.HoodColorDelete(settings.id);

        CARS.VinylDelete(settings.id);
        CARS.VinylColorDelete(settings.id);

        CARS.WindowColorDelete(settings.id);
        CARS.WindowToningDelete(settings.id);

        CARS.RimsDelete(settings.id);
        CARS.RimsColorDelete(settings.id);

        CARS.CaliperColorDelete(settings.id);

        CARS.ShadowColorDelete(settings.id);
        CARS.ShadowBrightnessDelete(settings.id);
    }

    /// <summary>
    /// Values of 1 or more are treated as wrecked. Example: damage 0.5 gives the first crack
    /// texture, body gloss 0.875 and half the saved underglow brightness. At 1 the underglow
    /// brightness reaches 0 and the projector is hidden.
    /// </summary>
    public void Damage(float damage)
    {
        WindowDamage(damage);
        BodyDamage(damage);

        // The fade starts from the saved brightness, not the current one, so repeated calls with
        // the same damage give the same result instead of compounding.
        ShadowColor(settings.shadowColorHue, Mathf.Lerp(settings.shadowBrightness,0, damage));
    }

    private void WindowDamage(float damage)
    {
        // Below half damage the window is left untouched.
        if (damage < 0.5f) return;

        // One crack texture per tenth of damage: 0.65 gives index 1, and 0.9 or above gives 4, so
        // texCrashWindow needs at least five entries.
        int tex = damage >= 0.5f && damage < 0.6f ? 0 :
               damage >= 0.6f && damage < 0.7f ? 1 :
               damage >= 0.7f && damage < 0.8f ? 2 :
               damage >= 0.8f && damage < 0.9f ? 3 : 4;

        // Textures 0–3 turn the glass white and matte. The last one keeps the saved tint colour
        // but drops metallic and emission.
        if (tex != 4)
        {
            meshWindow.materials[matWindow].SetTexture("_MainTex", texCrashWindow[tex]);

            meshWindow.materials[matWindow].SetColor("_Color", Color.white);

            meshWindow.materials[matWindow].SetFloat("_Glossiness", 0);
            meshWindow.materials[matWindow].SetFloat("_ReflectionGlossiness", 0);
        }
        else
        {
            meshWindow.materials[matWindow].SetTexture("_MainTex", texCrashWindow[tex]);

            meshWindow.materials[matWindow].SetColor("_Color", settings.windowColor);

            meshWindow.materials[matWindow].SetFloat("_Metallic", 0);

            meshWindow.materials[matWindow].SetColor("_EmissionColor", Color.black);
        }
    }

    private void BodyDamage(float damage)
    {
        // Below 1, gloss falls linearly from 1 at no damage towards 0.75; for example, 0.2 gives
        // lerp(0.75, 1, 0.8) = 0.95. Damage below 0 clamps to 1. At 1 or more, base gloss becomes
        // 0.5 and reflection 0.
        float reflectionGloss = damage < 1f ? Mathf.Lerp(0.75f, 1f, 1 - damage) : 0f;
        float baseGloss = damage < 1f ? Mathf.Lerp(0.75f, 1f, 1 - damage) : 0.5f;

        if (damage >= 1f) meshBody.materials[matBody].SetTexture("_MainTex", texCrashed);
        meshBody.materials[matBody].SetFloat("_Glossiness", baseGloss);
        meshBody.materials[matBody].SetFloat("_ReflectionGlossiness", reflectionGloss);
        meshBody.materials[matBody].SetFloat("_OverlayGlossiness", reflectionGloss);

        // A carbon hood keeps its own texture and gloss, as set by Hood.
        if (isHood && settings.hoodStyle != CAR_PARTS_STYLE.CARBON_GLOSSY)
        {
            if (damage >= 1f) meshHood.materials[matHood].SetTexture("_MainTex", texCrashed);
            meshHood.materials[matHood].SetFloat("_Glossiness", baseGloss);
            meshHood.materials[matHood].SetFloat("_ReflectionGlossiness", reflectionGloss);
            meshHood.materials[matHood].SetFloat("_OverlayGlossiness", reflectionGloss);
        }

        if (isSpoiler)
        {
            if (damage >= 1f) meshSpoiler.materials[matSpoiler].SetTexture("_MainTex", texCrashed);
            meshSpoiler.materials[matSpoiler].SetFloat("_Glossiness", baseGloss);
            meshSpoiler.materials[matSpoiler].SetFloat("_ReflectionGlossiness", reflectionGloss);
            meshSpoiler.materials[matSpoiler].SetFloat("_OverlayGlossiness", reflectionGloss);
        }
    }

    public void BodyColor(Color color)
    {
        meshBody.materials[matBody].SetColor("_Color", color);

        // The hood follows the body colour only in MAIN_COLOR style, while the spoiler always
        // does.
        if (isHood && settings.hoodStyle == CAR_PARTS_STYLE.MAIN_COLOR)
        {
            meshHood.materials[matHood].SetColor("_Color", color);
        }

        if (isSpoiler) meshSpoiler.materials[matSpoiler].SetColor("_Color", color);
    }

    public void Vinyl(int id)
    {
        // The id is a vinyl key, the same kind LoadRandom gets from Vinyls.KeyById.
        meshBody.materials[matBody].SetTexture("_OverlayMainTex", Vinyls.VinylByKey(id).GetTexture());

        if (isHood) meshHood.materials[matHood].SetTexture("_OverlayMainTex", Vinyls.VinylByKey(id).GetTexture());
        if (isSpoiler) meshSpoiler.materials[matSpoiler].SetTexture("_OverlayMainTex", Vinyls.VinylByKey(id).GetTexture());
    }

    public void VinylColor(Color color)
    {
        meshBody.materials[matBody].SetColor("_OverlayColor", color);

        if (isHood) meshHood.materials[matHood].SetColor("_OverlayColor", color);
        if (isSpoiler) meshSpoiler.materials[matSpoiler].SetColor("_OverlayColor", color);
    }

    public void WindowColor(Color color, float toning)
    {
        HsvColor hsv = HSVUtil.ConvertRgbToHsv(color);
        // Toning scales the HSV value of the emission. With value 0.8 and toning 0.5, the emission
        // value is 0.4. Toning 0 gives black emission and no metallic, and toning 1 gives the full
        // colour.
        meshWindow.materials[matWindow].SetColor("_EmissionColor", HSVUtil.ConvertHsvToRgb(hsv.H, hsv.S, Mathf.Lerp(0, hsv.NormalizedV, toning), 1));
        meshWindow.materials[matWindow].SetFloat("_Metallic", toning);
    }

    public void Hood(CAR_PARTS_STYLE style, Color color)
    {
        if (!isHood)
            return;

        // CARBON_GLOSSY puts on the carbon texture with a white tint, gloss 0.5 and no reflection.
        // Other styles clear the texture and use full gloss. CUSTOM_COLOR takes the given colour;
        // any other style takes the saved body colour.
        meshHood.materials[matHood].SetTexture("_MainTex", style == CAR_PARTS_STYLE.CARBON_GLOSSY ? texCarbon : null);
        meshHood.materials[matHood].SetColor("_Color", style == CAR_PARTS_STYLE.CARBON_GLOSSY ? Color.white : style == CAR_PARTS_STYLE.CUSTOM_COLOR ? color : settings.bodyColor);
        meshHood.materials[matHood].SetFloat("_Glossiness", style == CAR_PARTS_STYLE.CARBON_GLOSSY ? 0.5f : 1f);
        meshHood.materials[matHood].SetFloat("_ReflectionGlossiness", style == CAR_PARTS_STYLE.CARBON_GLOSSY ? 0 : 1f);
    }

    public void Rims(int id)
    {
        // rims is rebuilt from ContentRims on each access, and id is a list position; an
        // out-of-range id throws from the list indexer.
        meshFilterRimsL.ForEach(x => x.mesh = rims[id].MeshL);
        meshFilterRimsR.ForEach(x => x.mesh = rims[id].MeshR);
    }

    public void RimsColor(Color color)
    {
        meshRims.ForEach(x =>
        {
            // Rims and calipers put the same colour on both the base and the emission.
            x.materials[matRims].SetColor("_Color", color);
            x.materials[matRims].SetColor("_EmissionColor", color);
        });
    }

    public void CaliperColor(Color color)
    {
        meshCaliper.ForEach(x =>
        {
            x.materials[matCaliper].SetColor("_Color", color);
            x.materials[matCaliper].SetColor("_EmissionColor", color);
        });
    }

    public void ShadowColor(float hue, float brightness)
    {
        // Saturation is fixed at full, and brightness is the HSV value. A brightness of exactly 0
        // also switches the projector's object off.
        shadow.ShadowColor = HSVUtil.ConvertHsvToRgb(hue, 1, brightness, 1);
        shadow.gameObject.SetActive(brightness != 0);
    }
}
