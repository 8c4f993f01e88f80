using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Finish screen of a match: the standings as UI_RANK rows with the player's row selected, the
/// player's place and earnings; records the match in Statistics and credits the earnings where the
/// mode allows. Accept returns to the menu.
/// </summary>
public class UI_GAME_FINISH : MonoBehaviour {

    #region MAIN

    static UI_GAME_FINISH _main = null;
    public static UI_GAME_FINISH main { get { return _main; } }

    void Awake() {
        if (!_main)
            _main = this;
        else
            Destroy(this);
        pnlFinish.SetActive(false);
    }

    #endregion

    #region Settings

    [SerializeField] GameObject pnlFinish;
    [SerializeField] List<UI_RANK> ranks = new List<UI_RANK>();
    [SerializeField] Color colorRank = Color.black;
    [SerializeField] Color colorRankSelected = Color.white;
    [SerializeField] TextMeshProUGUI txtPlace;
    [SerializeField] TextMeshProUGUI txtCash;
    [SerializeField] TextMeshProUGUI txtCoins;
    [SerializeField] TextMeshProUGUI txtExp;
    [SerializeField] Button btnAccept;

    [Header("EARNINGS")]
    [SerializeField] int[] cashPlace = { 500, 300, 200, 150, 100, 50 };
    [SerializeField] int cashKill = 100;
    [SerializeField] float cashDamage = 0.1f;
    [SerializeField] int coinsWin = 5;
    [SerializeField] int[] expPlace = { 100, 80, 60, 40, 20, 10 };

    #endregion

    bool finished;

    void Start() {
        btnAccept.onClick.AddListener(Accept);
    }

    /// <summary>
    /// Ends the match once; later calls do nothing.
    /// </summary>
    public static void Finish() {
        if (!main || main.finished)
            return;
        main.finished = true;
        main.Show();
    }

    void Show() {
        RCCCarCamera.SetAutoChange(false);
        UI_GAME.HUD(false);
        UI_GAME.Dashboard(false);
        UI_GAME.Main(false);
        Time.timeScale = 1;
        if (GameInit.main)
            GameInit.main.targetsCarController.ForEach(x => { if (x) x.canControl = false; });

        int me = GameInit.main && GameInit.main.playerData != null ? GameInit.main.playerData.player.networkID : 0;
        List<Standings> standings = Standings.FromPool();
        Standings mine = standings.Find(x => x.NetworkID == me);
        for (int i = 0; i < ranks.Count; i++) {
            if (i >= standings.Count) {
                ranks[i].Disable();
                continue;
            }
            bool isMine = standings[i] == mine;
            ranks[i].Enable();
            ranks[i].Set(standings[i], isMine ? colorRankSelected : colorRank);
            if (isMine)
                ranks[i].Select();
        }
        if (mine != null)
            Record(mine);
        pnlFinish.SetActive(true);
        GameInit.Finished();
    }

    /// <summary>
    /// Earnings: cash for the place, kills and damage, coins for a win, exp for the place.
    /// </summary>
    void Record(Standings mine) {
        int place = Mathf.Max(1, mine.Position);
        int cash = cashPlace[Mathf.Min(place, cashPlace.Length) - 1] + cashKill * mine.Kills + (int)(mine.Damage * cashDamage);
        int coins = place == 1 ? coinsWin : 0;
        int exp = expPlace[Mathf.Min(place, expPlace.Length) - 1];

        if (Game.Settings.Statistics) {
            Statistics.GamesSet();
            Statistics.PlaceSet(place);
            Statistics.DestructionsSet(mine.Kills);
            Statistics.DamageSet(mine.Damage);
            Statistics.CashSet(cash);
            Statistics.CoinsSet(coins);
            Statistics.DistanceSet(GameInit.main ? (int)GameInit.main.Distance : 0);
        }
        if (Game.Settings.Currency) {
            Currency.Debit(new Points(CURRENCY.CASH, cash));
            Currency.Debit(new Points(CURRENCY.COINS, coins));
            Currency.Debit(new Points(CURRENCY.EXP, exp));
        } else {
            cash = coins = exp = 0;
        }
        // PromoManager keeps no count while it is missing or disabled.
        if (PromoManager.main)
            PromoManager.GamesCount++;
        AnalyticsAssistant.LogEvent("match_finish", "place", place);

        txtPlace.text = "PLACE " + place + " / " + PlayersPool.Players.Count;
        txtCash.text = "+" + cash.ToString("###,###,##0");
        txtCoins.text = "+" + coins.ToString("###,###,##0");
        txtExp.text = "+" + exp.ToString("###,###,##0");
    }

    /// <summary>
    /// Back to the menu; an online match leaves the Photon session first.
    /// </summary>
    public static void Accept() {
        Time.timeScale = 1;
        if (Game.IsOnline && PhotonNetwork.connected)
            PhotonNetwork.Disconnect();
        CORE.LoadMenu();
    }
}
