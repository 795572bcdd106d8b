/*
 * Holds the first-charge offer state sent by the server and builds its reward list for the main
 * player's sex. InitData copies a PlayerActivityFirstChargeStateNtf into the properties and drops
 * the cached list. RewardList then rebuilds that list on its next read. The reward fields are
 * filled only when the notification allows a first charge; otherwise they keep whatever a previous
 * InitData stored.
 */
using Protocols;
using System.Collections.Generic;
using System;

/// <summary>
/// 首冲活动信息
/// </summary>
public class ActivityFirstChargeData
{
    /// <summary>
    /// data init falg
    /// </summary>
    public bool m_IsInitedData { get; set; }

    /// <summary>
    /// list init falg
    /// </summary>
    public bool m_IsInitedList{ get; set; }

    /// <summary>
    /// Copied from every notification, whether or not the reward fields below are refreshed.
    /// </summary>
    public bool canFirstCharge { get; set; }

    public string Slogan { get; set; }

    public string ActivityIcon { get; set; }

    public int ActivityId { get; set; }

    /// <summary>
    /// Built by data.reward.OnInit() and read lazily by RewardList; it must be set before
    /// RewardList is first read.
    /// </summary>
    public RewardItem m_RewardItem { get; set; }

    /// <summary>
    /// Extra reward text passed as both the male and female argument of RewardItem.CreateAndFill,
    /// so every sex gets the same extra items.
    /// </summary>
    public string m_GameResourceItem { get; set; }
    
    public System.DateTime BeginTime { get; set; }

    public System.DateTime EndTime { get; set; }

    /// <summary>
    /// Cache behind RewardList; null means the list must be rebuilt.
    /// </summary>
    private List<Protocols.GameItemBase> m_RewardList;
    public List<Protocols.GameItemBase> RewardList
    {
        get
        {
            if (m_RewardList == null)
            {
                // The list is built once per InitData, using the main player's sex at the time of
                // the first read. A later sex change has no effect until InitData clears the
                // cache.
                m_RewardList = m_RewardItem.GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);

                // 另加的
                if(m_GameResourceItem != null )
                {
                    // The extra resource items are added to the end of the same cached list, after
                    // the normal rewards.
                    m_RewardList.AddRange(Protocols.RewardItem.CreateAndFill(m_GameResourceItem, m_GameResourceItem).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
                }
            }

            return m_RewardList;
        }
    }

    public void InitData(PlayerActivityFirstChargeStateNtf data)
    {
        // Clearing the cache first makes the next RewardList read use the new reward data.
        m_RewardList = null;

        canFirstCharge = data.canFirstCharge;

        if (data.canFirstCharge)
        {
            m_RewardItem = data.reward.OnInit();
            m_GameResourceItem = data.reward.RewardResource;
            Slogan = data.reward.slogan;
            ActivityIcon = data.reward.Icon;
            ActivityId = data.reward.ActivityId;
            BeginTime = data.reward.BeginTime;
            EndTime = data.reward.EndTime;
        }
        // Set even when canFirstCharge is false, because a notification without a reward still
        // counts as received data.
        m_IsInitedData = true;
    }
}
