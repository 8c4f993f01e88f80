/*
 * Drives one day card of the daily reward panel. Init fills the day label, amount and icon from a
 * reward item, and Activate styles the card and claim button for a state. Update keeps a countdown
 * on the button while the card waits. RewardsDaily owns the click handler and calls both methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardsDailyContent : MonoBehaviour
{
    public Image imageGlow, imageSunburst, imageCoins, imageCar, imageButtonGlow;
    public Button buttonClaim;
    public Text textDays, textReward, textButtonClaim;
    public Animator animator;

    private bool rewardTimer;

    // Update is called once per frame
    private void Update()
    {
        RewardTimer();
    }

    public void Init(RewardsDaily.RewardsDailyItem reward)
    {
        // "# ##0" groups the thousands, so 5000 shows as "5 000" and, trimmed, 500 as "500"; car
        // rewards stay hidden behind "?".
        textReward.text = reward.rewardType == RewardDailyType.MONEY ? reward.moneyOrCarId.ToString("# ##0").Trim() : "?";
        textDays.text = "Day " + reward.day;
        imageCoins.gameObject.SetActive(reward.rewardType == RewardDailyType.MONEY);
        imageCar.gameObject.SetActive(reward.rewardType == RewardDailyType.CAR);
    }
    public void Activate(RewardDailyState state)
    {
        // Only the claimable card plays the rotating highlight; every other state returns to Idle.
        if (state == RewardDailyState.CLAIM)
        {
            animator.Play(Animator.StringToHash("rotation_back"));
        }
        else
        {
            animator.Play(Animator.StringToHash("Idle"));
            print("stopped");
        }

        rewardTimer = state == RewardDailyState.TIMER;
        buttonClaim.interactable = state == RewardDailyState.CLAIM;

        imageGlow.gameObject.SetActive(state == RewardDailyState.CLAIM);        
        imageButtonGlow.gameObject.SetActive(state == RewardDailyState.CLAIM);

        // TIMER leaves the text empty here, and RewardTimer fills it on the next frame. Claimable
        // cards use orange, received ones green and the rest white.
        textButtonClaim.text = state == RewardDailyState.CLAIM ? "Claim" : state == RewardDailyState.LOCKED ? "Locked" : state == RewardDailyState.RECEIVED ? '✓'.ToString() : string.Empty;
        textButtonClaim.color = state == RewardDailyState.CLAIM ? new Color(1, 164 / 255f, 0, 1) : state == RewardDailyState.RECEIVED ? new Color(0, 133 / 255f, 28 / 255f, 1) : Color.white;
        imageSunburst.color = state == RewardDailyState.CLAIM ? new Color(1, 164 / 255f, 0, 0.5f) : state == RewardDailyState.RECEIVED ? new Color(0, 133 / 255f, 28 / 255f, 0.2f) : new Color(1, 1, 1, 0.2f);
    }
    private void RewardTimer()
    {
        if (rewardTimer)
        {
            if (RewardsDaily.instance.CountTimer.Ticks >= 0)
            {
                // Adding the span to DateTime's zero value formats it as a clock time, so 1 h 5
                // min left shows as 1:05:00 in the current culture's long time pattern. When the
                // span is negative nothing is written here, because reading CountTimer already
                // refreshes the card states.
                textButtonClaim.text = new DateTime().Add(RewardsDaily.instance.CountTimer).ToLongTimeString();
            }
        }
    }
}
