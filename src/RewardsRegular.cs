/*
 * Holds the list of regular reward cards and a shared instance. InitRewards, which RewardsDaily
 * calls when the panel opens with network time, hands each item to its content component; later
 * copies remove only their component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardsRegular : MonoBehaviour
{
    public List<RewardsRegularItem> rewards;

    public static RewardsRegular instance;

    private void Awake()
    {
        Init();
    }

    [Serializable]
    public class RewardsRegularItem
    {
        public RewardsRegularContent content;
        public RewardRegularType type;
        public int startReward;
    }

    private void Init()
    {
        if (!RewardsRegular.instance)
        {
            RewardsRegular.instance = this;
        }
        else
        {
            Destroy(this);
        }
    }
    public void InitRewards()
    {
        foreach (RewardsRegularItem reward in rewards)
        {
            reward.content.Init(reward);
        }
    }
}
