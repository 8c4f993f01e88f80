/*
 * Keeps coin, cash and experience balances as PlayerPrefs ints. Debit adds an amount and Credit
 * subtracts it; each then animates the matching menu counter from the old value to the new one
 * when the menu UI exists. Buy checks the balance before charging, and Level and ExtraExp split
 * experience into whole levels and a remainder.
 */
using UnityEngine;
using UnityEngine.Events;

public class Currency {

    #region CURRENCY

    const string keyCoins = "coins", keyCash = "cash", keyExp = "exp";

    public static int Get(CURRENCY type) {
        switch (type) {
            case CURRENCY.COINS: return ParameterCoins;
            case CURRENCY.CASH: return ParameterCash;
            // Any type other than COINS or CASH reads experience.
            default: return ParameterExp;
        }
    }

    public static void Debit(Points c) {
        switch (c.currency) {
            case CURRENCY.COINS:
                // The old value for the animation is rebuilt as the new value minus the amount:
                // 100 coins plus 50 counts from 100 to 150.
                ParameterCoins += c.value;
                if (UI_MENU.main)
                    CLASSES.LoadIntRange(UI_MENU.main.txtCoins, ParameterCoins - c.value, ParameterCoins, 0.3f, 0.01f, "###,###,##0");
                break;
            case CURRENCY.CASH:
                ParameterCash += c.value;
                if (UI_MENU.main)
                    CLASSES.LoadIntRange(UI_MENU.main.txtCash, ParameterCash - c.value, ParameterCash, 0.3f, 0.01f, "###,###,##0");
                break;
            case CURRENCY.EXP:
                ParameterExp += c.value;
                if (UI_MENU.main)
                    CLASSES.LoadIntRange(UI_MENU.main.barExp, ParameterExp - c.value, ParameterExp, 0.3f, 0.01f, "### ### ##0");
                break;
        }
    }

    /// <summary>
    /// Credit itself does not check the balance; Buy does.
    /// </summary>
    public static void Credit(Points c) {
        switch (c.currency) {
            case CURRENCY.COINS:
                ParameterCoins -= c.value;
                if (UI_MENU.main)
                    CLASSES.LoadIntRange(UI_MENU.main.txtCoins, ParameterCoins + c.value, ParameterCoins, 0.3f, 0.01f, "###,###,##0");
                break;
            case CURRENCY.CASH:
                ParameterCash -= c.value;
                if (UI_MENU.main)
                    CLASSES.LoadIntRange(UI_MENU.main.txtCash, ParameterCash + c.value, ParameterCash, 0.3f, 0.01f, "###,###,##0");
                break;
            case CURRENCY.EXP:
                ParameterExp -= c.value;
                if (UI_MENU.main)
                    CLASSES.LoadIntRange(UI_MENU.main.barExp, ParameterExp + c.value, ParameterExp, 0.3f, 0.01f, "### ### ##0");
                break;
        }
    }

    public static void Buy(Points c, UnityAction successAction) {
        if (Get(c.currency) >= c.value) {
            // successAction runs before the deduction, so an exception in it leaves the balance
            // unchanged; when funds are short, the market opens instead.
            successAction();
            Credit(c);
        } else UI_MARKET.main.Open();
    }

    static int ParameterCoins {
        get {
            // A missing key reads as 0, so a new player starts at zero until CORE's first start
            // adds amounts.
            return PlayerPrefs.GetInt(keyCoins);
        }
        set {
            PlayerPrefs.SetInt(keyCoins, value);
        }
    }

    static int ParameterCash {
        get {
            return PlayerPrefs.GetInt(keyCash);
        }
        set {
            PlayerPrefs.SetInt(keyCash, value);
        }
    }

    static int ParameterExp {
        get {
            return PlayerPrefs.GetInt(keyExp);
        }
        set {
            PlayerPrefs.SetInt(keyExp, value);
        }
    }

    #endregion

    #region EXP

    public static int Level {
        get {
            // Integer division that requires a nonzero ExpLimit: a limit of 1000 and 2350 exp give
            // level 2 and an ExtraExp of 350.
            return ParameterExp / CORE.ExpLimit;
        }
    }

    public static int ExtraExp {
        get {
            return ParameterExp - Level * CORE.ExpLimit;
        }
    }


    #endregion

}
