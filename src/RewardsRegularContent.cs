/*
 * One card of the regular rewards. Init stores the item, wires the claim button and, for the TIME
 * type, picks CLAIM or TIMER; the AD and VIDEOAD branches do nothing. The time reward's claim
 * count and last claim time are kept in PlayerPrefs under static keys, so every instance shares
 * them. Each claim pays startReward times (count + 1), then starts a wait taken from Durations at
 * index count - 1. With startReward 100, the first claim pays 100 and waits 5 minutes, and the
 * second pays 200 and waits 10.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RewardsRegularContent : MonoBehaviour
{
    private RewardsRegular.RewardsRegularItem reward;

    public Button buttonClaim;
    public Image imageGlow, imageSunburst, imageButtonGlow;
    public Text textName, textClaim, textBust;
    public Animator animator;

    private bool rewardTimer;

    private static string keyRewardTimeCount = "RewardsRegularTimeCount";
    private static string keyRewardDate = "RewardsRegularTime";

    private void Update()
    {
        RewardTimer();
    }
    public void Init(RewardsRegular.RewardsRegularItem item)
    {
        reward = item;
        textName.text = reward.type == RewardRegularType.TIME ? "Time Reward" : reward.type == RewardRegularType.AD ? "Ad Rewards" : "VideoAd Rewards";
        buttonClaim.onClick.RemoveAllListeners();
        buttonClaim.onClick.AddListener(() => ButtonReward());

        switch (reward.type)
        {
            case RewardRegularType.TIME:
                // A count of 0 means no claim yet; the short-circuit keeps CountTimer from
                // indexing Durations at -1.
                Activate(TimeRewardsCount == 0 || CountTimer.Ticks < 0 ? RewardRegularState.CLAIM : RewardRegularState.TIMER);
                break;
            case RewardRegularType.AD:
                break;
            case RewardRegularType.VIDEOAD:
                break;
        }
    }
    public void Activate(RewardRegularState state)
    {
        rewardTimer = state == RewardRegularState.TIMER;
        buttonClaim.interactable = state == RewardRegularState.CLAIM;
        imageGlow.gameObject.SetActive(state == RewardRegularState.CLAIM);
        imageButtonGlow.gameObject.SetActive(state == RewardRegularState.CLAIM);

        imageSunburst.color = state == RewardRegularState.CLAIM ? new Color(1, 164 / 255f, 0, 0.5f) : new Color(1, 1, 1, 0.2f);
        // TIMER leaves the text empty until RewardTimer writes the countdown.
        textClaim.text = state == RewardRegularState.CLAIM ? "Claim" : state == RewardRegularState.LOADING ? "Loading..." : string.Empty;

        if (state == RewardRegularState.CLAIM)
        {
            animator.Play(Animator.StringToHash("rotation_back"));
        }
        else
        {
            animator.Play(Animator.StringToHash("Idle"));
        }


        switch (SceneManager.GetActiveScene().name)
        {
            case "Menu":

                // reward is set only by Init, so a call made before it skips the multiplier label.
                if (reward != null)
                {
                    // Shows the multiplier of the next claim, so after two claims it reads "x3".
                    textBust.text = reward.type == RewardRegularType.TIME && TimeRewardsCount > 0 ? "x" + (TimeRewardsCount + 1) : string.Empty;
                }
                    break;
            case "Game":
                // The "Game" scene always shows x1.5.
                textBust.text = "x1.5";
                break;
        }
    }
    private void RewardTimer()
    {
        if (rewardTimer)
        {
            if (CountTimer.Ticks >= 0)
            {
                textClaim.text = new DateTime().Add(CountTimer).ToLongTimeString();
            }
            else
            {
                // When the wait is over the card switches to CLAIM, which also stops the
                // countdown.
                Activate(RewardRegularState.CLAIM);
            }
        }
    }
    private void ButtonReward()
    {
        switch (reward.type)
        {
            case RewardRegularType.TIME:
                // The time is stored before paying, and payment comes before the count rises, so
                // this claim pays the current multiplier.
                TimeSaved = NetworkTime.RealTime;
                ClaimReward();
                TimeRewardsCount++;
                // After the count goes up, so the card shows the next multiplier and the badge
                // counts the new wait.
                Activate(RewardRegularState.TIMER);
                RewardsDaily.instance.CheckRewardsCount();
                break;
            case RewardRegularType.AD:
                break;
            case RewardRegularType.VIDEOAD:
                break;
        }
    }
    public void ClaimReward()
    {
        Debug.Log("Congratulations\nEarned " + RewardValue + "$");
        Currency.Debit(new Points(CURRENCY.CASH, RewardValue));
    }

    private int RewardValue
    {
        get
        {
            // Example: startReward 50 with a count of 2 pays 150. The count is capped at 4, so pay
            // tops out at 5 × startReward.
            return reward.type == RewardRegularType.TIME ? (TimeRewardsCount + 1) * reward.startReward : reward.startReward;
        }
    }
    private static int TimeRewardsCount
    {
        get
        {
            return PlayerPrefs.GetInt(keyRewardTimeCount);
        }
        set
        {
            // The count is clamped past the last step, so the waits after each claim grow 5 min,
            // 10 min, 30 min, then stay at 1 h.
            PlayerPrefs.SetInt(keyRewardTimeCount, value <= Durations.Length ? value : Durations.Length);
        }
    }
    private static TimeSpan[] Durations
    {
        get
        {
            return new TimeSpan[]
               {
                new TimeSpan(0, 5 , 0),
                new TimeSpan(0, 10 , 0),
                new TimeSpan(0, 30 , 0),
                new TimeSpan(1 , 0 , 0),
                };
        }
    }

    public int TimeRewardNotificationCount(bool isOnline)
    {
        // Returns 1 when the time reward can be claimed, else 0, using device UTC when network
        // time is not known. The count-0 check comes first, so Durations is only indexed from 0
        // upwards.
        return TimeRewardsCount == 0 || (TimeSaved.Add(Durations[TimeRewardsCount - 1]) - (isOnline ? NetworkTime.RealTime : System.DateTime.UtcNow)).Ticks < 0 ? 1 : 0;
    }
    public TimeSpan CountTimer
    {
        get
        {
            // Needs a count of at least 1, since the wait after the n-th claim is Durations[n -
            // 1].
            TimeSpan timer = (TimeSaved.Add(Durations[TimeRewardsCount - 1]) - NetworkTime.RealTime);
            return timer;
        }
    }
    private DateTime TimeSaved
    {
        get
        {
            // Uses the same binary-as-string format as RewardsDaily.TimeSaved, but under its own
            // key.
            return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(keyRewardDate)));
        }
        set
        {
            PlayerPrefs.SetString(keyRewardDate, value.ToBinary().ToString());
        }
    }
    [ContextMenu("Claim")]
    private void Claim()
    {
        // Editor command that clears the claim count, making the time reward claimable again at
        // the first multiplier.
        PlayerPrefs.DeleteKey(keyRewardTimeCount);
    }
    [ContextMenu("Loading")]
    private void Loading()
    {
        // Editor command that previews the LOADING look.
        Activate(RewardRegularState.LOADING);
    }
}
