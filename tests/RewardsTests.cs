/*
 * Drives the rewards panel end to end through host commands: taps, waits, and the "later" command
 * that ages saved claim times. Each step then checks the card labels, the menu badge, the cash
 * balance and the saved preferences. Small helpers read UI text by path. Open closes a panel that
 * is already showing, taps the menu button, and waits until that button is interactable again with
 * the panel shown. Tests that carry state across a restart call PlayerPrefs.Save first and then
 * start with freshInstall false.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Daily and regular rewards behind network time (chrony on 127.0.0.1 answers pool.ntp.org).
/// Days pass through the host's "later" (saved claim times move back as for a player who waited).
/// </summary>
public class RewardsTests {
    /// <summary>
    /// Seconds in one day, so "later " + Day ages every saved claim by 24 hours.
    /// </summary>
    const int Day = 86400;

    static string Txt(string path) { return Commands.Find(path).GetComponent<Text>().text; }
    static string Card(int day) { return Txt("day" + day + "/buttonClaim/textButtonClaim"); }
    static string TimeCard() { return Txt("timeReward/buttonClaim/textClaim"); }
    static bool PanelOpen() { return Commands.Find("Rewards/pnlRewards").activeInHierarchy; }
    /// <summary>
    /// Checks activeSelf on the notification object and returns its count text, or the literal
    /// "hidden", so both states compare as one string.
    /// </summary>
    static string Badge() { return Commands.Find("btnRewards/notification").activeSelf ? Txt("notification/txtCount") : "hidden"; }
    /// <summary>
    /// True only while layer 0's current state has the short-name hash of "RewardsPulsate".
    /// </summary>
    static bool Pulsing() { return Commands.Find("btnRewards/notification").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("RewardsPulsate"); }
    static bool OpenButtonOn() { return Commands.Find("Rewards/btnRewards").GetComponent<Button>().interactable; }

    /// <summary>
    /// Closing a panel that is already shown makes every call go through a fresh open from the menu
    /// button.
    /// </summary>
    static void Open() {
        if (PanelOpen()) HostRun.Do("tap Rewards/pnlRewards/btnClose");
        HostRun.Do("tap Rewards/btnRewards");
        // On failure the message is the last 30 debug lines; with fewer than 30, the negative Skip
        // count keeps the whole history.
        Assert.True(HostRun.Until(OpenButtonOn) && PanelOpen(), string.Join("\n", Debug.History.Skip(Debug.History.Count - 30)));
    }

    /// <summary>
    /// Newest claim-related log line; Last throws if no such line exists yet.
    /// </summary>
    static string LastLog() { return Debug.History.Last(l => l.StartsWith("Claimed") || l.StartsWith("Congratulations")); }

    [Fact]
    public void RewardsButtonOpensDayCardsAfterNetworkTimeAndClaimsRunTheirTimers() {
        HostRun.StartToMenu();
        // On a fresh menu two rewards are due, day 1 and the time reward, hence "2".
        Assert.Equal("2", Badge());
        Assert.True(Pulsing());
        Assert.False(PanelOpen());

        Open();
        Assert.True(PanelOpen());
        Assert.Equal(new[] { "Claim", "Locked", "Locked", "Locked", "Locked" }, Enumerable.Range(1, 5).Select(Card));
        Assert.Equal("Day 2", Txt("day2/textDays"));
        Assert.Equal("2 000", Txt("day2/textReward"));
        Assert.Equal("?", Txt("day5/textReward"));
        Assert.Equal("Claim", TimeCard());
        int cash = Currency.Get(CURRENCY.CASH);

        // Day 1 pays 1000 cash, as the log and the balance both show.
        HostRun.Do("tap day1/buttonClaim");
        Assert.Equal("Claimed 1000$", LastLog());
        Assert.Equal(cash + 1000, Currency.Get(CURRENCY.CASH));
        Commands.Wait(2);
        Assert.Equal("✓", Card(1));
        // Two seconds after the claim, day 2's countdown text contains "59:5", so its timer has
        // started.
        Assert.Contains("59:5", Card(2));
        Assert.Equal("1", Badge());

        HostRun.Do("tap timeReward/buttonClaim");
        Commands.Wait(2);
        Assert.Equal("x2", Txt("timeReward/textBust"));
        // The second time claim now waits five minutes; both rewards are taken, so the badge
        // hides.
        Assert.Contains("04:5", TimeCard());
        Assert.Equal("hidden", Badge());
        Assert.Equal(cash + 1100, Currency.Get(CURRENCY.CASH));
        // 1100 is 1000 from day 1 plus 100 from the time reward; with 5000 starting cash the
        // "###,###,##0" format gives "6,100".
        Assert.Contains("pnlMenuTop/txtCash : \"" + (cash + 1100).ToString("###,###,##0") + "\"", HostRun.Screen());

        // A day later the open panel turns day 2 claimable by itself.
        HostRun.Do("later " + Day);
        Commands.Wait(2);
        Assert.Equal("Claim", Card(2));
        HostRun.Do("tap day2/buttonClaim");
        // Back to "1" because the five-minute time reward became due again during the day that
        // passed.
        Assert.Equal("1", Badge());
        HostRun.Do("tap Rewards/pnlRewards/btnClose");
        Assert.False(PanelOpen());
    }

    [Fact]
    public void WholePeriodsCountAndMissingMoreThanOneRestartsTheStreak() {
        HostRun.StartToMenu();
        Open();
        HostRun.Do("tap day1/buttonClaim");

        // 23 h: still waiting; 25 h: one period passed, day 2 is due.
        HostRun.Do("later " + 23 * 3600);
        Open();
        Assert.Equal("Locked", Card(3));
        Assert.Contains("59:5", Card(2));
        HostRun.Do("later " + 2 * 3600);
        Open();
        Assert.Equal("Claim", Card(2));
        HostRun.Do("tap day2/buttonClaim");
        // RewardedDay holds the last claimed day, 2 here.
        Assert.Equal(2, PlayerPrefs.GetInt("RewardedDay"));

        // Two periods missed: back to day 1, earlier days no longer received.
        HostRun.Do("later " + 2 * Day + 60);
        Open();
        Assert.Equal(new[] { "Claim", "Locked", "Locked", "Locked", "Locked" }, Enumerable.Range(1, 5).Select(Card));
        // The reset writes 0 back to RewardedDay.
        Assert.Equal(0, PlayerPrefs.GetInt("RewardedDay"));
    }

    [Fact]
    public void CarDayOffersACarUntilOneWasGivenThenPaysMoneyAndTheStreakWraps() {
        HostRun.StartToMenu();
        // Each pass claims the next day and ages claims by one day plus a minute, so exactly one
        // period passes; after four passes day 5 is due.
        for (int d = 1; d <= 4; d++) {
            Open();
            HostRun.Do("tap day" + d + "/buttonClaim");
            HostRun.Do("later " + (Day + 60));
        }
        Open();
        Assert.Equal("Claim", Card(5));
        Assert.Equal("?", Txt("day5/textReward"));
        Assert.True(Commands.Find("day5/imageCar").activeSelf);
        Assert.False(Commands.Find("day5/imageCoins").activeSelf);

        // MaxCarRewardsCount (1) cars already given: the car day shows and pays its money.
        PlayerPrefs.SetInt("CarRewardsCount", 1);
        Open();
        Assert.Equal("10 000", Txt("day5/textReward"));
        Assert.True(Commands.Find("day5/imageCoins").activeSelf);
        HostRun.Do("tap day5/buttonClaim");
        Assert.Equal("Claimed 10000$", LastLog());
        Commands.Wait(2);
        // Claiming day 5 resets RewardedDay to 0 and starts day 1's countdown, so the streak
        // wraps.
        Assert.Equal(0, PlayerPrefs.GetInt("RewardedDay"));
        Assert.Contains("59:5", Card(1));
        Assert.Equal("Locked", Card(5));
    }

    [Fact]
    public void TimeRewardWaitsLongerAfterEachClaimAndPaysItsMultiplier() {
        HostRun.StartToMenu();
        // Minutes to wait after claim i; the last two are both an hour.
        var waits = new[] { 5, 10, 30, 60, 60 };
        for (int i = 0; i < waits.Length; i++) {
            Open();
            Assert.Equal("Claim", TimeCard());
            // The label is empty before the first claim and "x" + (i + 1) after it; the payout is
            // 100 × (i + 1), rising from 100 to 500.
            Assert.Equal(i == 0 ? "" : "x" + (i + 1), Txt("timeReward/textBust"));
            HostRun.Do("tap timeReward/buttonClaim");
            Assert.Equal("Congratulations\nEarned " + 100 * (i + 1) + "$", LastLog());
            Commands.Wait(2);
            // (waits[i] - 1) % 60 gives the leading countdown minutes two seconds in: 5 gives
            // "4:5", 60 gives "59:5".
            Assert.Contains((waits[i] - 1) % 60 + ":5", TimeCard());
            // Thirty seconds short of the wait keeps the card locked; the next 60 seconds pass it.
            HostRun.Do("later " + (waits[i] * 60 - 30));
            Open();
            Assert.NotEqual("Claim", TimeCard());
            HostRun.Do("later 60");
            Commands.Wait(1);
            Assert.Equal("Claim", TimeCard());   // the open card turns claimable by itself
        }
        Assert.Equal("x5", Txt("timeReward/textBust"));
    }

    [Fact]
    public void WithoutNetworkThePanelStaysShutAndTheMenuBadgeUsesTheDeviceClock() {
        HostRun.StartToMenu();
        Open();
        HostRun.Do("tap day1/buttonClaim");
        HostRun.Do("tap timeReward/buttonClaim");
        Assert.Equal("hidden", Badge());
        HostRun.Do("tap Rewards/pnlRewards/btnClose");

        // Redirecting the online check makes the network test fail: the button turns interactable
        // again, the panel stays shut, and a message is logged.
        Runtime.Settings["OnlineCheckUrl"] = "http://127.0.0.1:8765/no-internet";
        HostRun.Do("tap Rewards/btnRewards");
        Assert.True(HostRun.Until(OpenButtonOn));
        Assert.False(PanelOpen());
        Assert.Contains("Rewads disabled, network failed", Debug.History);

        // Coming back a day later, the menu counts both rewards due before any time fetch.
        HostRun.Do("later " + Day);
        // Saving before the restart keeps the claim times aged by "later", so the badge is
        // computed from the device clock.
        PlayerPrefs.Save();
        HostRun.Start(freshInstall: false);
        Commands.Wait(6);
        Assert.Equal("2", Badge());
        Assert.True(Pulsing());
    }
}
