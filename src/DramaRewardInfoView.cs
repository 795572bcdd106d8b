/*
 * Parses a reward string into item entries and shows them as CommonItemBrief elements under a
 * container, with one friendship text line. Resource entries with ids 200 to 255 are taken out of
 * the item list, and their count is kept as the camp friendship value. In the default hasRush mode
 * that value is shown only when positive. When hasRush is false, the line shows a min–max
 * friendship range instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DramaRewardInfoView : MonoBehaviour
{
    [SerializeField]
    RectTransform m_RewardListContainer;

    [SerializeField]
    Text m_CampFriendShipValue;

    [SerializeField]
    CommonItemBrief m_MoppingUpRewardItemPrefab;

    List<Protocols.GameItemBase> m_RewardInfos = new List<Protocols.GameItemBase>();
    /// <summary>
    /// Kept across calls and passed with the prefab and container to
    /// GlobalFunc.CheckCreateRewardItem.
    /// </summary>
    List<CommonItemBrief> m_RewardElems = new List<CommonItemBrief>();

    /// <summary>
    /// 刷新当前章节完成奖励信息
    /// </summary>
    public void RefreshRewardView(string rewards, int friendShipMin = 0, int friendShipMax = 0, bool hasRush = true)
    {
        // Null when the reward string is null or empty.
        m_RewardInfos = FillRewards(rewards);

        int index = 0;
        if (m_RewardInfos != null)
        {
            for (int i = 0; i < m_RewardInfos.Count; i++)
            {
                var tmpReward = m_RewardInfos[i];

                // Exact type comparison, so subclasses of GameResourceItem are not matched.
                if (tmpReward.GetType() == typeof(Protocols.GameResourceItem))
                {
                    var res = (Protocols.GameResourceItem)tmpReward;
                    // Each matching entry is removed and i stepped back so the next entry is not
                    // skipped. When several match, index holds the ItemCount of the last one.
                    if (res.ItemId >= 200 && res.ItemId <= 255)
                    {
                        index = res.ItemCount;
                        m_RewardInfos.RemoveAt(i);
                        i--;
                    }
                }
            }
        }


        // Receives the filtered list, which is null when the reward string was empty.
        GlobalFunc.CheckCreateRewardItem(m_RewardInfos, m_RewardElems, m_MoppingUpRewardItemPrefab.gameObject, m_RewardListContainer, true);

        if (hasRush)
        {
            // When no friendship entry was found, the text is not rewritten, only hidden.
            if (index > 0)
            {
                m_CampFriendShipValue.text = SystemTips.GetTipsContent("Drama_CampFriendShip", index.ToString());
            }

            m_CampFriendShipValue.gameObject.SetActive(index > 0);
        }
        else
        {
            // Range mode always shows the line; the range bounds default to 0 when omitted.
            m_CampFriendShipValue.text = SystemTips.GetTipsContent("Drama_RushStageFriendShip", friendShipMin.ToString(), friendShipMax.ToString());
            m_CampFriendShipValue.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 解析奖励
    /// </summary>
    private List<Protocols.GameItemBase> FillRewards(string rewards)
    {
        // Entries are split by '|', and fields by ','. Example: "1001,2,3600" gives a
        // GameNormalItem with quantity 2 and duration 3600. "1001,a:b" gives a GameNormalItem with
        // only ItemId set. "5,100" gives a GameResourceItem with amount 100. Single-field entries
        // add nothing, and an entry that fails to parse is skipped by the empty catch while the
        // rest still load.
        if (string.IsNullOrEmpty(rewards)) return null;

        string[] itemList = rewards.Split('|');

        List<Protocols.GameItemBase> info = new List<Protocols.GameItemBase>();

        for (int i = 0; i < itemList.Length; i++)
        {
            try
            {
                //物品id，物品数量/物品地址，物品过期时间
                string[] item = itemList[i].Split(',');

                int itemType = int.Parse(item[0]);

                if (item.Length > 2)
                {
                    Protocols.GameNormalItem tempItem = new Protocols.GameNormalItem();
                    tempItem.itemId = itemType;
                    tempItem.quantity = int.Parse(item[1]);
                    tempItem.duration = int.Parse(item[2]);

                    info.Add(tempItem);
                }
                else if (item.Length == 2)
                {
                    if (item[1].Contains(":"))
                    {
                        Protocols.GameNormalItem tempItem = new Protocols.GameNormalItem();
                        tempItem.ItemId = itemType;
                        info.Add(tempItem);
                    }
                    else
                    {
                        Protocols.GameResourceItem tempItem = new Protocols.GameResourceItem();
                        tempItem.ItemId = itemType;
                        tempItem.amount = int.Parse(item[1]);

                        info.Add(tempItem);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        return info;
    }
}
