/*
 * Drives the car customization window through HostRun taps and slides, then checks the showroom
 * car's materials, wheel meshes, underglow projector and the cash and coin balances. The helpers
 * read the first material of a named child of UI_MENU.CarCustomization, so each check looks at the
 * model as drawn rather than at stored settings. One test buys a change in every tab and restarts
 * without a fresh install to see the purchases persist. A second checks that unbought previews are
 * reverted and that a coin shortfall opens the market. The third calls the customization
 * component's Load, Apply and setters directly.
 */
using UnityEngine;
using Xunit;

public class CustomizationTests {
    /// <summary>
    /// Only material slot 0 is checked; Transform.Find returns null for a missing child, so a
    /// renamed part fails here with a NullReferenceException rather than an assertion.
    /// </summary>
    static Material Mat(string part) { return UI_MENU.CarCustomization.transform.Find(part).GetComponent<MeshRenderer>().materials[0]; }
    static Color Body { get { return Mat("Body").GetColor("_Color"); } }
    static Color Hood { get { return Mat("Hood").GetColor("_Color"); } }
    static ShadowProjector Glow { get { return UI_MENU.CarCustomization.GetComponentInChildren<ShadowProjector>(true); } }
    static string Rims { get { return UI_MENU.CarCustomization.transform.Find("WheelFL/Rim").GetComponent<MeshFilter>().mesh.name; } }
    static bool Open(string path) { return Commands.Find(path).activeInHierarchy; }

    /// <summary>
    /// Sums the absolute r, g and b differences and ignores alpha; expected (0,1,0) against
    /// (0.004,0.996,0.003) sums to 0.011 and fails.
    /// </summary>
    static void Near(Color expected, Color actual) {
        Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.01f, expected + " != " + actual);
    }

    /// <summary>
    /// The one-second wait lets the panel open before the checks; the orbit camera must be disabled
    /// while the window is up, and closing the window turns it back on.
    /// </summary>
    static void OpenWindow() {
        HostRun.Do("tap btnCustomization");
        Commands.Wait(1);
        Assert.True(Open("UI_CUSTOMIZATION/pnlMain"));
        Assert.False(bl_CameraOrbit.main.enabled);
    }

    [Fact]
    public void PlayerCustomizesTheCarBuysEachPartAndKeepsItAfterRestart() {
        HostRun.StartToMenu();
        OpenWindow();
        // The price panel's cash field reads 1,000; after buying, the balance is 4000, which is
        // the first 1000 taken from 5000 in the final cash sum.
        Assert.Contains("panelPrice/cash/txt : \"1,000\"", HostRun.Screen());
        // Hue 120 at the starting saturation and value gives pure green on both body and hood, so
        // the stock hood follows the body colour.
        HostRun.Do("slide sliderHue 120");
        Near(Color.green, Body);
        Near(Color.green, Hood);
        HostRun.Do("tap btnBuy");
        Assert.Equal(4000, Currency.Get(CURRENCY.CASH));

        HostRun.Do("tap btnHOOD");
        // The carbon hood is textured with a white tint so the texture shows unaltered; it is paid
        // in coins, leaving 15.
        HostRun.Do("tap CARBON_GLOSSY");
        Assert.Equal("carbon", Mat("Hood").GetTexture("_MainTex").name);
        Near(Color.white, Hood);
        HostRun.Do("tap btnBuy");
        Assert.Equal(15, Currency.Get(CURRENCY.COINS));

        HostRun.Do("tap btnVINYL");
        HostRun.Do("tap Vinyl1");
        HostRun.Do("slide sliderSaturation 1");
        Assert.Equal("flames", Mat("Body").GetTexture("_OverlayMainTex").name);
        Near(Color.red, Mat("Body").GetColor("_OverlayColor"));
        HostRun.Do("tap btnBuy");

        HostRun.Do("tap btnWINDOW");
        HostRun.Do("slide sliderValue 1");
        HostRun.Do("slide sliderTint 0.5");
        // Value 1 with tint 0.5 gives a mid-grey emission of (0.5, 0.5, 0.5) and a metallic value
        // of exactly 0.5.
        Near(new Color(0.5f, 0.5f, 0.5f), Mat("Window").GetColor("_EmissionColor"));
        Assert.Equal(0.5f, Mat("Window").GetFloat("_Metallic"));
        HostRun.Do("tap btnBuy");

        HostRun.Do("tap btnRIMS");
        HostRun.Do("tap Rims2");
        Assert.Equal("rims2L", Rims);
        HostRun.Do("tap btnBuy");
        HostRun.Do("tap btnRIMS_COLOR");
        HostRun.Do("slide sliderHue 240");
        HostRun.Do("slide sliderSaturation 1");
        HostRun.Do("slide sliderValue 1");
        // The rear-right wheel is read after the front-left one was used for the mesh, so the rim
        // colour must reach every wheel; hue 240 at full saturation and value is pure blue.
        Near(Color.blue, UI_MENU.CarCustomization.transform.Find("WheelRR/Rim").GetComponent<MeshRenderer>().materials[0].GetColor("_Color"));
        HostRun.Do("tap btnBuy");
        HostRun.Do("tap btnCALIPER");
        HostRun.Do("slide sliderValue 0.5");
        // Value 0.5 on the caliper gives half-bright red emission, (0.5, 0, 0).
        Near(new Color(0.5f, 0, 0), UI_MENU.CarCustomization.transform.Find("WheelFL/Caliper").GetComponent<MeshRenderer>().materials[0].GetColor("_EmissionColor"));
        HostRun.Do("tap btnBuy");
        HostRun.Do("tap btnUNDERGLOW");
        HostRun.Do("slide sliderHue 60");
        HostRun.Do("slide sliderValue 0.5");
        // Hue 60 at value 0.5 gives (0.5, 0.5, 0) on the projector's shadow colour.
        Near(new Color(0.5f, 0.5f, 0), Glow.ShadowColor);
        HostRun.Do("tap btnBuy");
        // Of the seven purchases, five are paid in cash and three in coins: 5000 - 3100 leaves
        // 1900 cash and 20 - 18 leaves 2 coins.
        Assert.Equal(5000 - 1000 - 400 - 800 - 600 - 300, Currency.Get(CURRENCY.CASH));
        Assert.Equal(20 - 5 - 10 - 3, Currency.Get(CURRENCY.COINS));
        Commands.Wait(1);
        // The menu's coin label only shows the new balance after a one-second wait.
        Assert.Equal("2", UI_MENU.main.txtCoins.text);
        HostRun.Do("tap UI_CUSTOMIZATION/pnlMain/btnClose");
        Assert.True(bl_CameraOrbit.main.enabled);

        // Saving before the restart writes the purchases to disk; freshInstall: false keeps them,
        // and six seconds lets the menu scene load again.
        PlayerPrefs.Save();
        HostRun.Start(freshInstall: false);
        Commands.Wait(6);
        Near(Color.green, Body);
        Assert.Equal("carbon", Mat("Hood").GetTexture("_MainTex").name);
        Assert.Equal("flames", Mat("Body").GetTexture("_OverlayMainTex").name);
        Assert.Equal(0.5f, Mat("Window").GetFloat("_Metallic"));
        Assert.Equal("rims2L", Rims);
        Near(new Color(0.5f, 0.5f, 0), Glow.ShadowColor);
    }

    [Fact]
    public void UnboughtPreviewIsUndoneOnTabChangeAndCloseAndShortfallOpensMarket() {
        HostRun.StartToMenu();
        OpenWindow();
        // With nothing changed from what the car already has, Buy stays disabled.
        Assert.Contains("panelPrice/btnBuy : [button disabled]", HostRun.Screen());
        HostRun.Do("slide sliderHue 120");
        // Changing tab drops the unbought green hue, so the body is back to red.
        HostRun.Do("tap btnRIMS");
        Near(Color.red, Body);
        HostRun.Do("tap Rims1");
        // Closing the window also reverts the Rims1 preview to the fitted rims0L mesh.
        HostRun.Do("tap UI_CUSTOMIZATION/pnlMain/btnClose");
        Assert.Equal("rims0L", Rims);
        Assert.False(Open("UI_CUSTOMIZATION/pnlMain"));

        OpenWindow();
        // What the car already has costs nothing: any hue of its grey rims, the fitted vinyl.
        HostRun.Do("tap btnRIMS_COLOR");
        HostRun.Do("slide sliderHue 200");
        Assert.Contains("panelPrice/btnBuy : [button disabled]", HostRun.Screen());
        HostRun.Do("tap btnVINYL");
        HostRun.Do("tap Vinyl0");
        Assert.Contains("panelPrice/btnBuy : [button disabled]", HostRun.Screen());
        HostRun.Do("tap Vinyl2");
        // Picking Vinyl2 hides the colour panel.
        Assert.False(Open("UI_CUSTOMIZATION/pnlMain/pnlColor"));
        // The credit still leaves too few coins: the buy opens the market, charges nothing and
        // leaves the balance at 15.
        Currency.Credit(new Points(CURRENCY.COINS, 5));
        HostRun.Do("tap btnBuy");
        Commands.Wait(1);
        Assert.True(Open("UI_MARKET/pnlMain"));
        Assert.False(CARS.VinylIs(0));
        Assert.Equal(15, Currency.Get(CURRENCY.COINS));
        HostRun.Do("tap UI_MARKET/pnlMain/btnClose");
        HostRun.Do("tap UI_CUSTOMIZATION/pnlMain/btnClose");
        Assert.Equal("stripes", Mat("Body").GetTexture("_OverlayMainTex").name);
        Assert.True(bl_CameraOrbit.main.enabled);
    }

    [Fact]
    public void SavedValuesWinOverStockAndHoodStyleDecidesItsColour() {
        HostRun.StartToMenu();
        var car = UI_MENU.CarCustomization;
        // Saved values for car 0 are written before Load, so the loaded body colour and rims come
        // from them, while the hood style, window toning and shadow hue keep their stock values.
        CARS.BodyColorSet(0, Color.blue);
        CARS.RimsSet(0, 1);
        car.Load();
        Assert.Equal(Color.blue, car.settings.bodyColor);
        Assert.Equal(1, car.settings.rims);
        Assert.Equal(CAR_PARTS_STYLE.MAIN_COLOR, car.settings.hoodStyle);
        Assert.Equal(0.5f, car.settings.windowToning);
        Assert.Equal(200f, car.settings.shadowColorHue);

        // With the MAIN_COLOR hood style, Apply paints the hood in the body's blue.
        car.Apply();
        Near(Color.blue, Hood);
        // A CUSTOM_COLOR hood keeps its own green when the body changes to yellow and carries no
        // main texture.
        car.settings.hoodStyle = CAR_PARTS_STYLE.CUSTOM_COLOR;
        car.Hood(CAR_PARTS_STYLE.CUSTOM_COLOR, Color.green);
        car.BodyColor(Color.yellow);
        Near(Color.green, Hood);
        Assert.Null(Mat("Hood").GetTexture("_MainTex"));
        // A second argument of 0 switches the underglow projector's object off.
        car.ShadowColor(10, 0);
        Assert.False(Glow.gameObject.activeSelf);
    }
}
