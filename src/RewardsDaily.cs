/*
 * Runs a daily reward streak: a row of day cards where only the current day can be claimed, once a
 * configured period has passed since the last claim. The streak day, last claim time, first start
 * flag and claimed car count live in PlayerPrefs, so they survive restarts. Open asks NetworkTime
 * for the current time and, only when that succeeds, builds RewardsRegular's cards and this
 * panel's cards. CheckRewardsCount adds this streak, videoRewardCount and the regular time reward
 * into the menu badge, and falls back to device UTC until network time has been received.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RewardsDaily : MonoBehaviour
{
    public DurationSettings timeSettings;
    private static string keyDate = "RewardDailyTime";
    private static string keyDayStrick = "RewardedDay";
    private static string keyFirstStart = "FirstStart";
    private static string keyCarRewardsCount = "CarRewardsCount";
    /// <summary>
    /// Setting it refreshes the badge, since the count is part of the total.
    /// </summary>
    public int VideoRewardCount
    {
        get
        {
            return videoRewardCount;
        }
        set
        {
            videoRewardCount = value;
            CheckRewardsCount();
        }
    }
    public List<RewardsDailyItem> rewards;
    public static RewardsDaily instance;
    public int MaxCarRewardsCount = 1;
    public GameObject rewardPanel;
    public Button buttonOpen;
    public GameObject rewardNotification;
    public Text txtRewardsCount;
    public Animator rewardAnimator;
    public int notificationCount;
    private int videoRewardCount;
    private bool getOnlineTime = false;

    private void Awake()
    {
        // The first instance becomes the shared one; later copies remove only this component, not
        // their GameObject.
        if (!RewardsDaily.instance)
        {
            RewardsDaily.instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    private void OnEnable()
    {
        this.Init();
    }

    [Serializable]
    public class DurationSettings
    {
        public int days;
        public int hours;
        public int minutes;
        public int seconds;
    }
    [Serializable]
    public class RewardsDailyItem
    {
        public RewardsDailyContent content;
        public int day;
        public RewardDailyType rewardType;
        public int moneyOrCarId;
    }
    public void Init()
    {
        rewardPanel.SetActive(false);
        CheckRewardsCount();
    }
    public void CheckRewardsCount()
    {
        // Outside the "Menu" scene the badge objects are not updated at all.
        if (SceneManager.GetActiveScene().name != "Menu") return;

        // Needs RewardsRegular.instance with at least one reward, and treats that first entry as
        // the time reward. Example: daily claimable (1) + 2 video rewards + time reward ready (1)
        // gives a badge of 4.
        notificationCount = dailyCount(getOnlineTime) + videoRewardCount + RewardsRegular.instance.rewards[0].content.TimeRewardNotificationCount(getOnlineTime);

        rewardNotification.SetActive(notificationCount > 0);
        txtRewardsCount.text = notificationCount.ToString();

        rewardAnimator.Play(notificationCount > 0 ? "RewardsPulsate" : "Idle");
    }
    public void Open()
    {
        // The button stays disabled until OnTimeUpdated runs; subscribing before UpdateTime2 makes
        // sure its callback is caught.
        buttonOpen.interactable = false;
        NetworkTime.OnUpdate += OnTimeUpdated;
        NetworkTime.UpdateTime2();
    }
    public void Close()
    {
        rewardPanel.SetActive(false);
    }
    private void OnTimeUpdated(bool isActive)
    {
        buttonOpen.interactable = true;
        // Unsubscribes at once, so each Open produces a single panel build.
        NetworkTime.OnUpdate -= OnTimeUpdated;
        getOnlineTime = isActive;
        if (isActive)
        {
            RewardsRegular.instance.InitRewards();
            instance.InitRewards();
        }
        else
        {
            Debug.Log("Rewads disabled, network failed");
        }
    }
    private void InitRewards()
    {
        rewardPanel.SetActive(true);
        InitRewardsContent();
        CheckRewardsButtonsState();
    }
    private void InitRewardsContent()
    {
        foreach (var reward in rewards)
        {
            // A CAR reward becomes MONEY when no rewarded car is available, and the new type is
            // written back into the item, so later builds see MONEY.
            reward.rewardType = (reward.rewardType == RewardDailyType.CAR) ? (AvailableRewardedCar ? RewardDailyType.CAR : RewardDailyType.MONEY) : RewardDailyType.MONEY;

            reward.content.Init(reward);

            // Clearing listeners first keeps repeated builds from stacking claim handlers on the
            // same button.
            reward.content.buttonClaim.onClick.RemoveAllListeners();
            reward.content.buttonClaim.onClick.AddListener(() => ClaimDailyReward(reward.rewardType, reward.moneyOrCarId));
        }
    }
    private void CheckRewardsButtonsState()
    {
        // Counts whole periods since the last claim by integer tick division. With a 1-day
        // duration, 10 h gives 0 (TIMER), 30 h gives 1 (CLAIM), and 50 h gives 2, which resets the
        // streak to day 0 and still allows a claim. FirstStart is checked first, so TimeSaved is
        // read only once a date has been stored.
        int periodsPast = FirstStart ? 1 : Mathf.Abs((int)((NetworkTime.RealTime - TimeSaved).Ticks / RewardsDuration.Ticks));       
        int checkedPeriodsPast = periodsPast > 1 ? 1 : periodsPast;

        // Missing a period breaks the streak; the setter persists day 0.
        RewardDay = FirstStart || periodsPast > 1 ? 0 : RewardDay;

        for (int i = 0; i < rewards.Count; i++)
        {
            RewardDailyState state = RewardDailyState.RECEIVED;

            // Days before the streak position are claimed and days after it are locked; only the
            // current day can be CLAIM or TIMER.
            if (i < RewardDay)
            {
                state = RewardDailyState.RECEIVED;
            }
            else if (i > RewardDay)
            {
                state = RewardDailyState.LOCKED;
            }
            else
            {
                state = FirstStart || checkedPeriodsPast == 1 ? RewardDailyState.CLAIM : RewardDailyState.TIMER;

                if (checkedPeriodsPast > 1)
                {
                    Debug.LogWarning("Rewards Period Over 2 Times! p=" + checkedPeriodsPast);
                }
            }

            rewards[i].content.Activate(state);
        }
    }
    private int dailyCount(bool isOnline)
    {
        int count = 0;
        // Uses the same period count as CheckRewardsButtonsState, but takes device UTC when
        // network time is not known. It also resets the streak on a missed period, so computing
        // the badge has that side effect.
        int periodsPast = FirstStart ? 1 : Mathf.Abs((int)(((isOnline ? NetworkTime.RealTime : System.DateTime.UtcNow) - TimeSaved).Ticks / RewardsDuration.Ticks));

        int checkedPeriodsPast = periodsPast > 1 ? 1 : periodsPast;

        RewardDay = FirstStart || periodsPast > 1 ? 0 : RewardDay;

        // At most one card matches RewardDay, so the result is 0 or 1.
        for (int i = 0; i < rewards.Count; i++)
        {
            if (i == RewardDay)
            {
                if (FirstStart || checkedPeriodsPast == 1)
                {
                    count++;
                }
            }
        }

        return count;
    }

    private void ClaimDailyReward(RewardDailyType type, int value)
    {
        // Clearing FirstStart, advancing the day and storing the network time restart the period
        // from this claim. The RewardDay setter wraps to 0 after the last card, so with 7 cards
        // day 6 is followed by day 0.
        FirstStart = false;
        RewardDay++;
        TimeSaved = NetworkTime.RealTime;

        switch (type)
        {
            case RewardDailyType.MONEY:
                Debug.Log("Claimed " + value + "$");
                // The amount is passed to Currency.Debit as CASH points.
                Currency.Debit(new Points(CURRENCY.CASH, value));
                break;
            case RewardDailyType.CAR:
                if (AvailableRewardedCar)
                {
                    var carID = RewardedCarID;

                    Debug.Log("Claimed " + ContentManager.NamesCar[carID]);

                    // Loads the car, makes it the selected car and counts it against
                    // MaxCarRewardsCount.
                    ChangeItem.instance.LoadCar(carID);
                    PlayerPrefs.SetInt("selectcar", carID);
                    ReceivedCarsCount++;
                }
                else
                {
                    // Pays the money amount of the second-to-last entry; with 7 rewards that is
                    // rewards[5]. This needs at least two rewards.
                    ClaimDailyReward(RewardDailyType.MONEY, rewards[(rewards.Count-2)].moneyOrCarId);
                }

                break;
        }
        // Rebuilds the cards, their states and the badge so the claimed card shows as received.
        InitRewardsContent();
        CheckRewardsButtonsState();
        CheckRewardsCount();
    }

    public int ReceivedCarsCount
    {
        get
        {
            return PlayerPrefs.GetInt(keyCarRewardsCount);
        }
        set
        {
            PlayerPrefs.SetInt(keyCarRewardsCount, value);
        }
    }
    /// <summary>
    /// False when the next car index is 0 or past the list, or when the car quota is used up.
    /// </summary>
    private bool AvailableRewardedCar { get { return RewardedCarID > 0 && RewardedCarID < ContentManager.NamesCar.Count && MaxCarRewardsCount > 0 && ReceivedCarsCount < MaxCarRewardsCount; } }
    private int RewardedCarID
    {
        get
        {
            int lastOpenedCar = 0;
            int lastCarIndex = ContentManager.NamesCar.Count - 1;

            // Finds the highest car index whose "opencar" key is 1; when none is set,
            // lastOpenedCar stays 0.
            for (int i = lastCarIndex; i >= 0; i--)
            {
                if (PlayerPrefs.GetInt("opencar" + i) == 1)
                {
                    lastOpenedCar = i;
                    break;
                }
            }

            // When the last car is already open, offers the highest unopened car below it; if all
            // are open, returns Count, which AvailableRewardedCar rejects. With 5 cars, having 0
            // to 2 open gives 3, and having 4 open but not 3 also gives 3.
            if (lastOpenedCar == lastCarIndex)
            {
                for (int j = lastCarIndex - 1; j >= 0; j--)
                {
                    if (PlayerPrefs.GetInt("opencar" + j) == 0)
                    {
                        return j;
                    }
                }
                return lastCarIndex + 1;
            }
            return lastOpenedCar + 1;
        }
    }

    /// <summary>
    /// Stored as the DateTime's ToBinary value, written as a decimal string.
    /// </summary>
    public static DateTime TimeSaved
    {
        get
        {
            return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(keyDate)));
        }
        set
        {
            PlayerPrefs.SetString(keyDate, value.ToBinary().ToString());
        }
    }
    public int RewardDay
    {
        get
        {
            return PlayerPrefs.GetInt(keyDayStrick);
        }
        set
        {
            PlayerPrefs.SetInt(keyDayStrick, value < rewards.Count ? value : 0);
        }
    }
    public bool FirstStart
    {
        get
        {
            // An unset key reads as 0, so a fresh install counts as a first start; it also stays
            // true while no claim time has been saved.
            return PlayerPrefs.GetInt(keyFirstStart) == 0 || !PlayerPrefs.HasKey(keyDate);
        }
        set
        {
            PlayerPrefs.SetInt(keyFirstStart, value ? 0 : 1);
        }
    }
    public TimeSpan CountTimer
    {
        get
        {
            // Time left until the current period ends, measured against network time;
            // RewardsDailyContent reads this every frame for the TIMER card.
            TimeSpan timer = (TimeSaved.Add(RewardsDuration) - NetworkTime.RealTime);

            // Once the seconds part of the remaining span is negative, card states are recomputed
            // so the waiting card can turn to CLAIM.
            if (timer.Seconds < 0)
            {
                CheckRewardsButtonsState();
            }
            return timer;
        }
    }
    public TimeSpan RewardsDuration
    {
        get
        {
            // Built from the inspector values in timeSettings.
            return new TimeSpan(timeSettings.days, timeSettings.hours, timeSettings.minutes, timeSettings.seconds);
        }
}

    /// <summary>
    /// Editor context-menu command that deletes the unlock keys of cars 10 to 17, which changes
    /// what RewardedCarID picks.
    /// </summary>
    [ContextMenu("RUN")]
    public void RUN()
    {
        PlayerPrefs.DeleteKey("opencar10");
        PlayerPrefs.DeleteKey("opencar11");
        PlayerPrefs.DeleteKey("opencar12");
        PlayerPrefs.DeleteKey("opencar13");
        PlayerPrefs.DeleteKey("opencar14");
        PlayerPrefs.DeleteKey("opencar15");
        PlayerPrefs.DeleteKey("opencar16");
        PlayerPrefs.DeleteKey("opencar17");
    }
}
