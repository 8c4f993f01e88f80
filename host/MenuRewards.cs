/*
 * Builds the menu's rewards UI under one "Rewards" object that carries both RewardsDaily and
 * RewardsRegular. It creates an open button with a notification badge, a hidden panel with a close
 * button, one daily card per entry of RewardDayMoney, and a single time-reward card. Each widget
 * is created and then stored into a field of the daily, regular or card component, so those
 * components find their references as if a scene had set them. RewardsClock works apart from the
 * UI: it shifts the claim times saved in PlayerPrefs to act out time passing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// The menu's rewards button with its badge, and the rewards panel (daily day cards and the
/// regular time reward) that RewardsDaily opens once network time is fetched.
/// </summary>
public static partial class SceneMenu {
    /// <summary>
    /// Money per daily day, in order: index i becomes day i + 1, so five day cards are built. The
    /// last entry (10000) is passed as moneyOrCarId of the CAR card, not as money.
    /// </summary>
    static readonly int[] RewardDayMoney = { 1000, 2000, 3000, 5000, 10000 };

    static partial void Rewards(Transform canvas) {
        var root = Obj("Rewards", canvas, typeof(RectTransform), typeof(RewardsRegular), typeof(RewardsDaily));
        var daily = root.GetComponent<RewardsDaily>();
        var regular = root.GetComponent<RewardsRegular>();
        // New fills a RewardsDaily.DurationSettings from name/value pairs; here "days" is 1.
        daily.timeSettings = New<RewardsDaily.DurationSettings>("days", 1);
        // Both lists must exist before the loops below Add to them. The daily list ends up in day
        // order.
        daily.rewards = new System.Collections.Generic.List<RewardsDaily.RewardsDailyItem>();
        regular.rewards = new System.Collections.Generic.List<RewardsRegular.RewardsRegularItem>();

        var open = Button("btnRewards", root.transform, "REWARDS");
        daily.buttonOpen = open;
        // Opening goes through RewardsDaily.Open for the whole panel, which also holds the regular
        // reward.
        open.onClick.AddListener(daily.Open);
        var badge = Panel("notification", open.transform, typeof(Image), typeof(Animator));
        daily.rewardNotification = badge.gameObject;
        daily.rewardAnimator = badge.GetComponent<Animator>();
        daily.txtRewardsCount = RewardText("txtCount", badge, "");

        var pnl = Panel("pnlRewards", root.transform);
        daily.rewardPanel = pnl.gameObject;
        Button("btnClose", pnl, "CLOSE").onClick.AddListener(daily.Close);

        var days = Panel("Daily", pnl);
        for (int i = 0; i < RewardDayMoney.Length; i++) {
            var card = Obj("day" + (i + 1), days, typeof(RectTransform), typeof(RewardsDailyContent), typeof(Animator)).GetComponent<RewardsDailyContent>();
            card.animator = card.GetComponent<Animator>();
            card.textDays = RewardText("textDays", card.transform, "");
            card.textReward = RewardText("textReward", card.transform, "");
            card.buttonClaim = Button("buttonClaim", card.transform);
            card.textButtonClaim = RewardText("textButtonClaim", card.buttonClaim.transform, "");
            // Only the last index (i = 4 of five) is the car reward, so days 1 to 4 give money.
            bool car = i == RewardDayMoney.Length - 1;
            daily.rewards.Add(New<RewardsDaily.RewardsDailyItem>("content", card, "day", i + 1,
                "rewardType", car ? RewardDailyType.CAR : RewardDailyType.MONEY, "moneyOrCarId", RewardDayMoney[i]));
        }

        // The regular side gets a single TIME card with startReward 100, under its own "Regular"
        // panel.
        var time = Obj("timeReward", Panel("Regular", pnl), typeof(RectTransform), typeof(RewardsRegularContent), typeof(Animator)).GetComponent<RewardsRegularContent>();
        time.animator = time.GetComponent<Animator>();
        time.textName = RewardText("textName", time.transform, "");
        time.textBust = RewardText("textBust", time.transform, "");
        time.buttonClaim = Button("buttonClaim", time.transform);
        time.textClaim = RewardText("textClaim", time.buttonClaim.transform, "");
        regular.rewards.Add(New<RewardsRegular.RewardsRegularItem>("content", time, "type", RewardRegularType.TIME, "startReward", 100));
        // The panel is built with all its children and then hidden, so only the open button's
        // listener shows it.
        pnl.gameObject.SetActive(false);
    }

    /// <summary>
    /// Makes a Text on a new panel and sets its starting string, which is empty for every reward
    /// label here.
    /// </summary>
    static Text RewardText(string name, Transform parent, string text) {
        var t = Panel(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }
}

/// <summary>
/// The wall clock moving on while the player is away: NTP (chrony) answers the machine's clock, so
/// "N seconds later" moves the saved claim times N seconds back, as they stand for a player who waited.
/// </summary>
public static class RewardsClock {
    /// <summary>
    /// Each saved claim time is a DateTime.ToBinary value stored as a string. It is parsed, moved
    /// back by seconds and written back. Example: Later(3600) turns a claim at 12:00 into 11:00, so
    /// a one-hour wait reads as over. Keys not yet saved are left alone, and a negative value moves
    /// times forward.
    /// </summary>
    public static void Later(double seconds) {
        foreach (var key in new[] { "RewardDailyTime", "RewardsRegularTime" })
            if (PlayerPrefs.HasKey(key))
                PlayerPrefs.SetString(key, DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(key))).AddSeconds(-seconds).ToBinary().ToString());
    }
}
