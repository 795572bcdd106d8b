/*
 * One row of the daily detail list: name, target, progress, rewards and a claim button.
 * DramaDetailZone creates it with InitRect, which parents it and keeps the zone for tip callbacks,
 * then calls RefreshUI with the static entry and live status on each refresh. RefreshUI rebuilds
 * the rewards for the main player's sex, matches a pooled set of brief widgets to them and sets
 * the button by status. The claim button sends a reward request for the stored quest id.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DramaQuestElem : MonoBehaviour
{
    [SerializeField] Text m_TxtName;
    [SerializeField] Text m_TxtTargetDesc;
    [SerializeField] Text m_TxtTargetStatus;
    [SerializeField] GameObject m_CommonItemPreb;
    [SerializeField] RectTransform m_CommonItemParent;
    [SerializeField] GameObject m_UnCompletedGO;
    [SerializeField] GameObject m_BtnSubmitGO;
    [SerializeField] Text m_BtnText;

    /// <summary>
    /// Set by RefreshUI and read by the tip and claim handlers.
    /// </summary>
    private int m_QuestId;
    private DramaDetailZone m_DetailTitleZone;

    public int QuestId
    {
        get { return m_QuestId; }
    }

    private List<GameItemBase> m_RewardInfos = new List<GameItemBase>();
    private List<CommonItemBrief> m_RewardList = new List<CommonItemBrief>();

    public void InitRect(RectTransform rect, DramaDetailZone zone)
    {
        m_DetailTitleZone = zone;
        transform.SetParent(rect);
        GlobalFunc.InitialRectTransform(transform.GetComponent<RectTransform>());
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    public void RefreshUI(StaticData.DramaQuestEntry info , DramaQuestItem status)
    {
        // A missing entry or status hides the row instead of filling it.
        if(info != null &&  status != null)
        {
            m_QuestId = info.Id;
            m_TxtName.text = info.Name;
            m_TxtTargetDesc.text = info.Desc;
            // E.g. count 2 with Param 5 shows "2/5".
            m_TxtTargetStatus.text = status.count + "/" + info.Param;
            m_RewardInfos = RewardItem.CreateAndFill(info.RewardList ,info.RewardList).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
            CheckCreateRewardItem();
            SetQuestStatus(status.flag);
            SetViewVisible(true);
        }
        else
        {
            SetViewVisible(false);
        }
    }

    /// <summary>
    /// 检查创建item
    /// </summary>
    private void CheckCreateRewardItem()
    {
        // With more widgets than rewards the extras are deactivated, e.g. 4 widgets and 2 rewards
        // keep slots 0 and 1 active; otherwise existing widgets are activated and the shortfall is
        // instantiated.
        if(m_RewardList.Count > m_RewardInfos.Count)
        {
            for (int i = 0; i < m_RewardList.Count; i++)
            {
                m_RewardList[i].gameObject.SetActive(i < m_RewardInfos.Count);
            }
        }
        else
        {
            int curCount = m_RewardList.Count;
            for (int i = 0; i < m_RewardInfos.Count; i++)
            {
                if(i < curCount)
                {
                    m_RewardList[i].gameObject.SetActive(true);
                    continue;
                }

                GameObject reward = GameObject.Instantiate(m_CommonItemPreb.gameObject);
                m_RewardList.Add(reward.GetComponent<CommonItemBrief>());
            }
        }


        // Widget i is filled from reward i, so only active widgets are touched and the deactivated
        // extras are skipped.
        for (int i = 0; i < m_RewardList.Count; i++)
        {
            if (m_RewardList[i].gameObject.activeSelf)
            {
                CommonItemBrief item = m_RewardList[i];
                Transform itemTf = item.gameObject.transform;
                // Each pass reparents and resets the widget under m_CommonItemParent, so reused
                // and new widgets end up in the same place and scale.
                itemTf.SetParent(m_CommonItemParent);
                itemTf.localPosition = Vector3.zero;
                itemTf.localScale = Vector3.one;

                CommonItemInfo info = new CommonItemInfo();
                if (m_RewardInfos[i].GetType() == typeof(GameNormalItem))
                {
                    info.ItemId = ((GameNormalItem)(m_RewardInfos[i])).itemId;
                    info.Count = ((GameNormalItem)(m_RewardInfos[i])).quantity;
                    info.LeftTime = ((GameNormalItem)(m_RewardInfos[i])).duration;
                }
                else if (m_RewardInfos[i].GetType() == typeof(GameResourceItem))
                {
                    info.ItemId = ((GameResourceItem)(m_RewardInfos[i])).ItemId;
                    info.Count = ((GameResourceItem)(m_RewardInfos[i])).amount;
                }
                // The widget is filled by catalog: Normal rewards are cast to GameNormalItem,
                // Resource rewards to GameResourceItem; other catalogs leave the widget unfilled.
                if (m_RewardInfos[i].catalog == EItemCatalogues.Normal)
                {
                    GameNormalItem gI = (GameNormalItem)(m_RewardInfos[i]);
                    item.InitItem(new CommonItemInfo { ItemId = gI.ItemId, Count = gI.ItemCount, LeftTime = gI.ItemDuration }, false , true);
                    item.SetViewVisible(true);
                }
                else if(m_RewardInfos[i].catalog == EItemCatalogues.Resource)
                {
                    GameResourceItem gI = (GameResourceItem)(m_RewardInfos[i]);
                    item.InitItem(new CommonItemInfo { ItemId = gI.ItemId, Count = gI.ItemCount, LeftTime = gI.ItemDuration }, false, true);
                    item.SetViewVisible(true);
                }
            }
        }
    }
	
    /// <summary>
    /// Completed and Rewarded both show the button, enabled with the claim text or disabled with
    /// the claimed text; InProgress shows the in-progress marker instead.
    /// </summary>
    private void SetQuestStatus(EDramaQuestFlag status)
    {
        if (status == EDramaQuestFlag.Completed)        //可提交
        {
            m_BtnSubmitGO.SetActive(true);
            m_UnCompletedGO.SetActive(false);
            m_BtnSubmitGO.gameObject.GetComponent<Button>().interactable = true;
            m_BtnText.text = SystemTips.GetTipsContent("All_Get");
        }
        else if (status == EDramaQuestFlag.InProgress)   //任务进行中
        {
            m_BtnSubmitGO.SetActive(false);
            m_UnCompletedGO.SetActive(true);
        }
        else if (status == EDramaQuestFlag.Rewarded)        //已领取
        {
            m_BtnSubmitGO.SetActive(true);
            m_UnCompletedGO.SetActive(false);
            m_BtnSubmitGO.gameObject.GetComponent<Button>().interactable = false;
            m_BtnText.text = SystemTips.GetTipsContent("All_HaveGet");
        }
    }

    /// <summary>
    /// 点击tips
    /// </summary>
    public void OnClickShowTips()
    {
        // The tip is anchored to the row's parent, the list container.
        m_DetailTitleZone.OnShowTips(m_QuestId, gameObject.transform.parent);
    }
    
    /// <summary>
    /// 设置visibleflag
    /// </summary>
    public void SetViewVisible(bool visible)
    {
        // Hiding also hides each reward widget through its own SetViewVisible.
        if (!visible)
        {
            for (int i = 0; i < m_RewardList.Count; i++)
            {
                m_RewardList[i].SetViewVisible(false);
            }
        }
        this.gameObject.SetActive(visible);
    }

    public void OnClickGetRewardBtn()
    {
        // Claims the reward for the quest this row last showed.
        DramaQuestRewardReq netmsg = new DramaQuestRewardReq();
        netmsg.Id = m_QuestId;
        ClientNet.SendMessage(netmsg);
    }
}
