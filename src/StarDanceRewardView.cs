/*
 * Popup that lists one reward entry per item. ShowView destroys earlier entries, copies the reward
 * data, instantiates an entry per reward, sizes the container and sets the rank tip and
 * reward-type texts. A click pushes one bubble tip per known reward and hides the popup. Hiding
 * fires OnDisable, which releases each entry's atlas and destroys the entry, so entries exist only
 * while the popup is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  星舞额外星光排行界面 奖励界面
/// </summary>
public class StarDanceRewardView : MonoBehaviour 
{
    #region 数据成员定义

    [SerializeField]    
    private GameObject m_ItemParent = null;

    [SerializeField]
    private GameObject m_ItemPreb = null;

    [SerializeField]
    private Text m_TipText = null;

    [SerializeField]
    private Text m_RewardTypeText = null;

    private readonly List<GameObject> m_ItemList = new List<GameObject>();
    /// <summary>
    /// Copy of the last rewards shown, kept for OnPointerClick; it is not cleared when the popup is
    /// disabled.
    /// </summary>
    private readonly List<Protocols.ItemAddInfo> m_RewardDataList = new List<Protocols.ItemAddInfo>();

    #endregion

    #region 公共方法定义

    public void ShowView(int rank, string guildName, List<Protocols.ItemAddInfo> rewardDataList, bool hasReward)
    {
        //先清除旧物品，再添加新物品
        if (m_ItemList.Count != 0)
        {
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                UnityEngine.Object.Destroy(m_ItemList[i]);
            }
            m_ItemList.Clear();
        }
        m_RewardDataList.Clear();
        m_RewardDataList.AddRange(rewardDataList);
        for (int i = 0; i < rewardDataList.Count; i++)
        {
            GameObject obj = GameObject.Instantiate(m_ItemPreb);
            obj.transform.SetParent(m_ItemParent.transform);
            obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            StarDanceRewardItem itemObj = obj.GetComponent<StarDanceRewardItem>();
            CommonItemInfo commonItemInfo = new CommonItemInfo();
            commonItemInfo.ItemId = rewardDataList[i].ItemId;
            commonItemInfo.Count = rewardDataList[i].ItemCount;
            commonItemInfo.LeftTime = rewardDataList[i].ItemDuration;
            
            itemObj.InitItem(commonItemInfo);//刷新物品Icon
            itemObj.SetViewVisible(true);
            m_ItemList.Add(obj);
        }

        // The width is 85 per entry minus 10, capped at 415: 3 entries give 245, 5 give 415, and 6
        // would give 500 but are capped at 415.
        m_ItemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Min(85 * m_ItemList.Count - 10, 415), 0);

        // A rank of 0 or less uses the no-rank tip; otherwise the guild name and rank fill in the
        // tip.
        m_TipText.text = rank <= 0 ? SystemTips.GetTipsContent("Activity_StarDanceHasNotRank") : SystemTips.GetTipsContent("Activity_StarDanceHasRank", new string[] { guildName, rank.ToString() });
        m_RewardTypeText.text = !hasReward ? SystemTips.GetTipsContent("StarDance_RewardViewNotInRankText") : SystemTips.GetTipsContent("StarDance_RewardViewInRankText");

        SetViewVisible(true);
    }

    public void OnPointerClick()
    {
        //点击界面提示获得物品的Tips
        for (int i = 0; i < m_RewardDataList.Count; i++)
        {
            // Looked up in the item table first, then in the special item table if not found
            // there.
            StaticData.ItemStaticData itemStaticData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(m_RewardDataList[i].ItemId);
            if (itemStaticData != null)
            {
                // Props show their count, and clothing, accessories and jewelry show their
                // duration; other item types push no tip.
                if (itemStaticData.IsProps())
                {
                    CommonUI.Instance.BubbleTips.Push(
                        SystemTips.GetTipsContent("Item_ReceiveItems1", new string[] { itemStaticData.Name, m_RewardDataList[i].ItemCount.ToString() }), false);
                }
                else if (itemStaticData.IsCloth() || itemStaticData.IsAccessory() || itemStaticData.IsJewelry())
                {
                    CommonUI.Instance.BubbleTips.Push(
                        SystemTips.GetTipsContent("Item_ReceiveItems2", new string[] { itemStaticData.Name, GlobalFunc.GetItemDurationStr(m_RewardDataList[i].ItemDuration) }), false);
                }
            }
            else
            {
                StaticData.SpecialItemResStaticData specialItemStaticData = GlobalFunc.GetStaticDataById<StaticData.SpecialItemResStaticData>(m_RewardDataList[i].ItemId);
                if (specialItemStaticData != null)
                {
                    CommonUI.Instance.BubbleTips.Push(
                        SystemTips.GetTipsContent("Item_ReceiveItems1", new string[] { specialItemStaticData.Res, m_RewardDataList[i].ItemCount.ToString() }), false);
                }
            }
        }
        SetViewVisible(false);
    }

    #endregion

    #region 私有方法定义
    /// <summary>
    /// 设置界面UI的显示或隐藏
    /// </summary>
    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Also runs when a parent such as the ranking view is deactivated, so the entries are
    /// destroyed then too.
    /// </summary>
    void OnDisable()
    {
        if (m_ItemList.Count != 0)
        {
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                m_ItemList[i].GetComponent<StarDanceRewardItem>().ReleaseAtlas();
                UnityEngine.Object.Destroy(m_ItemList[i]);
            }
            m_ItemList.Clear();
        }
    }

    #endregion
}
