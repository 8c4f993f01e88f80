using UnityEngine;
using Xunit;

/// <summary>The showroom and buying a car, through the menu's buttons.</summary>
public class ShowroomTests {
    static bool Active(string path) { return Commands.Find(path).activeInHierarchy; }
    static string Text(string path) { return Commands.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text; }
    static string Shown(string path) { return Commands.Show(Commands.Find(path)); }

    [Fact]
    public void BrowsingShowsEachCarsLookAndPriceAndTheNewCarSlotBetweenBothEnds() {
        HostRun.StartToMenu();
        Assert.Equal("5,000", Text("pnlMenuTop/txtCash"));
        Assert.Equal("20", Text("pnlMenuTop/txtCoins"));
        Assert.Contains("[bar 0/1000]", Shown("pnlMenuTop/barExp"));
        Assert.True(Active("pnlBtnCustomization/btnCustomization"));
        Assert.False(Active("pnlMenuMain/pnlLocked"));

        // A locked car priced in cash: price and BUY, no play, no customization; the owned car stays selected.
        HostRun.Do("tap pnlMenuMain/btnRight");
        Assert.Contains("txtPriceCash : \"3,000\"", Shown("pnlMenuMain/pnlLocked"));
        Assert.False(Active("pnlLocked/currencyCOINS"));
        Assert.Equal("BUY", Text("btnBuy/txtBuy"));
        Assert.Contains("[button disabled]", Shown("pnlMenuPlay/btnPlay"));
        Assert.False(Active("pnlBtnCustomization"));
        Assert.Equal(0, CARS.SelectedID);
        Assert.Equal("Brawler(Clone)", UI_MENU.CarManager.name);

        // Priced in coins and above the player's level: dimmed "LEVEL 2".
        HostRun.Do("tap pnlMenuMain/btnRight");
        Assert.Contains("txtPriceCoins : \"50\"", Shown("pnlMenuMain/pnlLocked"));
        Assert.False(Active("pnlLocked/currencyCASH"));
        Assert.Contains("btnBuy : [button] [group alpha 0.5]", Shown("pnlLocked/btnBuy"));
        Assert.Equal("LEVEL 2", Text("btnBuy/txtBuy"));

        // Past the last car: the new-car slot with the promo banner, no play panel.
        var group = ((UIGroup)Inspector.Get(StartPromo.main, "group")).gameObject;
        HostRun.Do("tap " + Commands.Path(((UnityEngine.UI.Button)Inspector.Get(StartPromo.main, "btnClose")).gameObject));
        Assert.False(group.activeInHierarchy);
        HostRun.Do("tap pnlMenuMain/btnRight");
        HostRun.Do("tap pnlMenuMain/btnRight");
        Commands.Wait(0.2f);
        Assert.True(Active("pnlMenuMain/pnlNewCar"));
        Assert.Contains("btnAddMyCar", HostRun.Screen());
        Assert.False(Active("UI_MENU/pnlMenuPlay"));
        Assert.True(group.activeInHierarchy);
        Assert.False(UI_MENU.main.cars.Exists(c => c.activeSelf));

        // Right wraps to the first car, left from there goes back through the slot to the last car.
        HostRun.Do("tap pnlMenuMain/btnRight");
        Assert.Equal("Rookie(Clone)", UI_MENU.CarManager.name);
        Assert.False(Active("pnlMenuMain/pnlNewCar"));
        Assert.Contains("btnPlay : [button]", Shown("pnlMenuPlay/btnPlay"));
        HostRun.Do("tap pnlMenuMain/btnLeft");
        Assert.True(Active("pnlMenuMain/pnlNewCar"));
        HostRun.Do("tap pnlMenuMain/btnLeft");
        Assert.Equal("Legend(Clone)", UI_MENU.CarManager.name);
        Assert.Contains("txtPriceCash : \"100,000\"", Shown("pnlMenuMain/pnlLocked"));
    }

    [Fact]
    public void BuyingPaysAndSelectsTheCarOrPlaysTheLevelRestrictionOrOpensTheMarket() {
        HostRun.StartToMenu();
        HostRun.Do("tap pnlMenuMain/btnRight");
        HostRun.Do("tap pnlLocked/btnBuy");
        Assert.True(CARS.CarGet(1));
        Assert.Equal(1, CARS.SelectedID);
        Assert.Equal(2000, Currency.Get(CURRENCY.CASH));
        Assert.False(Active("pnlMenuMain/pnlLocked"));
        Assert.True(Active("pnlBtnCustomization/btnCustomization"));
        Assert.Contains("btnPlay : [button]", Shown("pnlMenuPlay/btnPlay"));
        // The counter runs down from the old balance.
        var shown = int.Parse(Text("pnlMenuTop/txtCash").Replace(",", ""));
        Assert.InRange(shown, 2001, 4999);
        Commands.Wait(1);
        Assert.Equal("2,000", Text("pnlMenuTop/txtCash"));

        // Level 0 for a level 2 car: the restriction animation, nothing taken.
        HostRun.Do("tap pnlMenuMain/btnRight");
        HostRun.Do("tap pnlLocked/btnBuy");
        Assert.Contains("[animation level_restricted]", Shown("pnlLocked/btnBuy"));
        Assert.False(CARS.CarGet(2));
        Assert.Equal(20, Currency.Get(CURRENCY.COINS));

        // 2,000 cash for a 100,000 car: the market opens, nothing taken.
        HostRun.Do("tap pnlMenuMain/btnRight");
        HostRun.Do("tap pnlLocked/btnBuy");
        Commands.Wait(0.2f);
        Assert.True(Active("UI_MARKET/pnlMain"));
        Assert.False(CARS.CarGet(3));
        Assert.Equal(2000, Currency.Get(CURRENCY.CASH));
        Assert.Equal(1, CARS.SelectedID);

        // The next start opens on the bought car.
        PlayerPrefs.Save();
        HostRun.Start(freshInstall: false);
        Commands.Wait(6);
        Assert.Equal("Brawler(Clone)", UI_MENU.CarManager.name);
        Assert.False(Active("pnlMenuMain/pnlLocked"));
        Assert.Equal("2,000", Text("pnlMenuTop/txtCash"));
    }
}
