/*
 * Shows the first-charge rewards in a fixed number of reward slots and then makes itself visible.
 * Each slot releases its atlas when the view is disabled.
 */
using UnityEngine;
using Protocols;

public class RechargeAdView : MonoBehaviour
{
    [SerializeField]
    private CommonItemBrief[] m_RewardList;

    /// <summary>
    /// All slots are hidden first, so slots with no reward stay hidden. Slot i shows reward i, so a
    /// reward of any other type leaves its slot hidden, and rewards beyond the slot count are not
    /// shown.
    /// </summary>
    public void InitView()
    {
        for (int i = 0; i < m_RewardList.Length; i++)
        {
            m_RewardList[i].SetViewVisible(false);
        }

        // The reward list is only read when the first-charge data has a non-null m_RewardItem.
        if (ActivityLogic.Instance.GetActivityData().ActivityFirstChargeData.m_RewardItem != null)
        {
            var rewardlist = ActivityLogic.Instance.GetActivityData().ActivityFirstChargeData.RewardList;

            for (int i = 0; i < rewardlist.Count; ++i)
            {
                // Types are compared exactly with GetType, so subclasses of GameNormalItem or
                // GameResourceItem match neither branch.
                if (rewardlist[i].GetType() == typeof(GameNormalItem))
                {
                    var itemInfo = new CommonItemInfo();
                    itemInfo.ItemId = (rewardlist[i] as GameNormalItem).itemId;
                    itemInfo.Count = (rewardlist[i] as GameNormalItem).ItemCount;
                    itemInfo.LeftTime = (rewardlist[i] as GameNormalItem).ItemDuration;

                    if (i < m_RewardList.Length)
                    {
                        m_RewardList[i].InitItem(itemInfo, true, true);
                        m_RewardList[i].SetViewVisible(true);
                    }
                }
                else if (rewardlist[i].GetType() == typeof(GameResourceItem))
                {
                    var itemInfo = new CommonItemInfo();
                    itemInfo.ItemId = (rewardlist[i] as GameResourceItem).ItemId;
                    itemInfo.Count = (rewardlist[i] as GameResourceItem).ItemCount;
                    itemInfo.LeftTime = (rewardlist[i] as GameResourceItem).ItemDuration;

                    if (i < m_RewardList.Length)
                    {
                        m_RewardList[i].InitItem(itemInfo, true, true);
                        m_RewardList[i].SetViewVisible(true);
                    }
                }
            }
        }

        SetViewVisible(true);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Every slot releases its atlas each time this view is disabled.
    /// </summary>
    private void OnDisable()
    {
        for (int i = 0; i < m_RewardList.Length; i++)
        {
            m_RewardList[i].ReleaseAtlas();
        }
    }
}
