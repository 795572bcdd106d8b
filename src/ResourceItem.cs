/*
 * Item slot that shows a quick-goods entry together with the exploit, contribution and boom
 * amounts the caller gives. ShowUseItem is the only method that sets these values, apart from the
 * ContributionCount setter. It switches the slot to its goods layout, shows the contribution label
 * and shows how many of the goods' item the player holds in the bag. The getters let other code
 * read back what the last call stored.
 */
using Protocols;

using StaticData;

using UnityEngine;
using UnityEngine.UI;

public class ResourceItem : MonoBehaviour
{
    [SerializeField]
    GameObject m_ResGroup = null;

    [SerializeField]
    GameObject m_GoodGroup = null;

    [SerializeField]
    Text m_DataNumberText = null;

    [SerializeField]
    Text m_ItemCountText = null;

    [SerializeField]
    Image m_ResIcon = null;

    [SerializeField]
    Text m_ContributionText = null;

    public int RequirCount
    {
        get
        {
            return m_RequirCount;
        }
    }

    int m_BoomAmount = 0;

    public int BoomAmount
    {
        get
        {
            return m_BoomAmount;
        }
    }

    int m_ContributionCount = 0;

    public int ContributionCount
    {
        get
        {
            return m_ContributionCount;
        }

        // Setting this only changes the stored number; the contribution label keeps the text
        // written by the last ShowUseItem.
        set
        {
            m_ContributionCount = value;
        }
    }

    int m_ExploitAmount = 0;

    public int ExploitAmount
    {
        get
        {
            return m_ExploitAmount;
        }
    }

    int m_ItemId = 0;
    public int ItemId
    {
        get
        {
            return m_ItemId;
        }
    }

    public int DataNumber
    {
        get;
        set;
    }

    int m_RequirCount = 0;

    /// <summary>
    /// Each call takes the given id as ItemId, so it always names the item the counts are for.
    /// </summary>
    public void ShowUseItem(int id, bool isRes, int data, short GivenExploitAmount, int GivenContributionAmount, int GivenBoomAmount, Sprite sprite = null)
    {
        m_ItemId = id;
        // DataNumber is reset to 0 on every call, so a value from an earlier use of this slot does
        // not carry over.
        DataNumber = 0;
        m_BoomAmount = GivenBoomAmount;
        m_ContributionCount = GivenContributionAmount;
        m_ExploitAmount = GivenExploitAmount;
        m_ContributionText.text = SystemTips.GetTipsContent("Guild_ContributeCount") + m_ContributionCount;

        m_ResGroup.SetActive(false);
        m_GoodGroup.SetActive(true);
        m_RequirCount = data;

        // The bag count uses the goods entry's own ItemId, not id. An id with no QuickGoods entry
        // is logged and the count text keeps its old value, while the amounts above are already
        // stored.
        QuickGoods goods = GlobalFunc.GetStaticDataById<QuickGoods>(id);
        if(goods == null)
        {
            GlobalFunc.Log("quickGoods is not exist:" + id);
            return;
        }
        int itemCount = ItemBagLogic.Instance.GetItemCount(goods.ItemId);
        m_ItemCountText.text = itemCount.ToString();
    }
}
