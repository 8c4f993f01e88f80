/*
 * Offers a random reward for watching a rewarded ad. RewardInit picks the reward, shows it on the
 * price panel and disables the button. Once the ad finishes, it shows a success message, calls
 * Currency.Debit with the reward, logs the event, picks a new reward and starts a cooldown. The
 * cooldown drains the image fill over rewardPauseTime, then RewardReady enables the button again
 * if an ad is loaded. Start skips the cooldown, so the first reward can be taken at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

public class RewardButton : MonoBehaviour
{
    [SerializeField] PanelPrice priceReward;
    [SerializeField] Animator animatorReward;
    [SerializeField] Image imgReward;
    [SerializeField] float rewardPauseTime;
    Points reward;
    bool rewardedVideoReady;
    Coroutine rewardPause;
    float restartedTime;

    void Start(){
        RewardInit();
        RewardReady();
    }

    void RewardInit() {
        rewardedVideoReady = false;
        RewardEnable(false);
        // One entry in five is a single coin; the other four are cash of 100 to 500 in steps of
        // 100, since the upper bound 6 is excluded.
        List<Points> variant = new List<Points>(){
            new Points(CURRENCY.COINS, 1),
            new Points(CURRENCY.CASH, UnityEngine.Random.Range(1, 6)*100),
            new Points(CURRENCY.CASH, UnityEngine.Random.Range(1, 6)*100),
            new Points(CURRENCY.CASH, UnityEngine.Random.Range(1, 6)*100),
            new Points(CURRENCY.CASH, UnityEngine.Random.Range(1, 6)*100),
        };
        Points reward = variant[UnityEngine.Random.Range(0, variant.Count)];
        priceReward.Set(reward);
        // The callback uses the reward picked in this call.
        priceReward.AddListener(() => {
            if (AdmobAd.rewardedVideo != null) {
                AdmobAd.rewardedVideo.Show(() => {
                    MESSAGE.Show(new MESSAGE.MessageContainer() {
                        textHeader = "SUCCESSFUL",
                        textMessage = "You received "+reward.value+" of "+reward.currency,
                    });
                    Currency.Debit(reward);
                    RewardInit();
                    RewardRestart();
                    AnalyticsAssistant.LogEvent(
                        "reward_menu",
                        reward.currency.ToString(),
                        reward.value
                    );
                });
            }
        });
    }

    void RewardEnable(bool value) {
        animatorReward.Play(value ? "Jump" : "Idle");
        // A disabled button starts fully filled, and the cooldown empties it.
        imgReward.fillAmount = value ? 0 : 1;
        priceReward.Interactable(value);
    }

    void RewardReady(){
        rewardedVideoReady = true;
        RewardPlay();
    }

    /// <summary>
    /// Public, so the button can be enabled later, for example once an ad has loaded; it does
    /// nothing until the cooldown is over.
    /// </summary>
    public void RewardPlay() {
        if (AdmobAd.rewardedVideo == null) return;
        if (!rewardedVideoReady || !AdmobAd.rewardedVideo.IsLoaded) return;
        RewardEnable(true);
    }

    void RewardRestart() {
        // Any running cooldown is stopped so that only one counts down.
        if(rewardPause != null) {
            StopCoroutine(rewardPause);
        }
        rewardPause = StartCoroutine(RewardPauseNumerator(rewardPauseTime));
    }

    System.Collections.IEnumerator RewardPauseNumerator(float t) {
        restartedTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - restartedTime < t){
            // With rewardPauseTime 30, after 12 seconds the fill is 1 - 12/30 = 0.6.
            imgReward.fillAmount = 1f - ((Time.realtimeSinceStartup-restartedTime)/t);
            yield return null;
        }        
        yield return null;
        RewardReady();
    }

}
