/*
 * One seven-day target row. RefreshUI with a config fills the title, description and reward icons,
 * while RefreshUI with a status sets the status text and whether the claim button works. Reward
 * icons come from a pool of ActivityRewardItem objects that grows to the reward count and hides
 * extras, so rebinding a row reuses them. Clicking claim sends a reward request for the row's
 * activity and target ids, then waits on the seven-day target state notification. The config must
 * be set before a click, since the request reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;

public class ActivityElem7DaysTarget : MonoBehaviour
{
    [SerializeField]
    private Text m_Title;
    [SerializeField]
    private Text m_Description;
    [SerializeField]
    private Text m_Status;
    [SerializeField]
    private GameObject m_RewardItemPrefab;
    [SerializeField]
    private RectTransform m_ItemContainer;
    [SerializeField]
    private Button m_ReceiveBtn;
    [SerializeField]
    private Text m_ReceiveBtnTxt;


    public StaticData.SevenDayTargetConf SevenDayTargetConf { private set; get; }

    /// <summary>
    /// Holds the last status passed to RefreshUI; the detail panel scans it for the first COMPLETED
    /// row.
    /// </summary>
    public ACTIVITY_TARGET_STATUS_TYPE CurType { set; get; }

    /// <summary>
    /// Rewards for the current config, in the same order as the pooled items that display them.
    /// </summary>
    private List<Protocols.GameItemBase> m_UpgradeRewards;
    private List<ActivityRewardItem> m_VipRewardItems = new List<ActivityRewardItem>();


    public Button GetReceiveBtn()
    { return m_ReceiveBtn; }
    public RectTransform GetDesc()
    { return m_Description.gameObject.GetComponent<RectTransform>(); }

    public void OnClickReceiveBtn()
    {
        // The behaviour report is sent only when the behaviour system switch is on and the guide
        // is at the claim-button step; the claim itself is sent either way.
        if (SystemOnOffData.IsOn(Protocols.SystemOnOffType.PlayerBehaviour))
        {
            if (GuideData.Instance.CurrentStep == EGuideStep.SevenDayTarget_ClickRewardBtn)
            {
                Protocols.PlayerBehaviourReportReq req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 18;
                GlobalFunc.SendPlayerBehavious(req);
            }
        }
        Protocols.PlayerActivityClaimRewardReq claimReq = new Protocols.PlayerActivityClaimRewardReq();
        claimReq.activityId = SevenDayTargetConf.ActivityId;
        claimReq.targetId = SevenDayTargetConf.Id;
        ClientNet.SendMessage(claimReq);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_ACTIVITY_SevenDayTarget_STATE_NTF);
    }

    public void RefreshUI(ACTIVITY_TARGET_STATUS_TYPE type)
    {
        CurType = type;
        // Only COMPLETED enables the button. A value outside the four cases leaves every field as
        // it was.
        switch (type)
        {
            case ACTIVITY_TARGET_STATUS_TYPE.UNOPENED:
                m_ReceiveBtn.interactable = false;

                m_Status.text = SystemTips.GetTipsContent("All_NotOpen");
                m_ReceiveBtnTxt.text = SystemTips.GetTipsContent("All_Get");
                break;
            case ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED:
                m_ReceiveBtn.interactable = false;
                m_Status.text = SystemTips.GetTipsContent("All_NotComplete");
                m_ReceiveBtnTxt.text = SystemTips.GetTipsContent("All_Get");
                break;
            case ACTIVITY_TARGET_STATUS_TYPE.COMPLETED:
                m_ReceiveBtn.interactable = true;
                m_Status.text = SystemTips.GetTipsContent("All_Complete");
                m_ReceiveBtnTxt.text = SystemTips.GetTipsContent("All_Get");
                break;
            case ACTIVITY_TARGET_STATUS_TYPE.CLAIMED:
                m_ReceiveBtn.interactable = false;
                m_Status.text = SystemTips.GetTipsContent("All_HaveGet");
                m_ReceiveBtnTxt.text = SystemTips.GetTipsContent("All_HaveGet");
                break;
        }
    }

    public void RefreshUI(StaticData.SevenDayTargetConf data)
    {
        SevenDayTargetConf = data;
        m_Title.text = data.TargetTitle;
        m_Description.text = data.TargetDescription;
        // The male or female reward list is picked by the main player's sex. RewardResource is
        // passed as both lists, so it is added for either sex.
        m_UpgradeRewards = Protocols.RewardItem.CreateAndFill(data.MaleRewardItem, data.FemaleRewardItem).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        if (data.RewardResource != null)
            m_UpgradeRewards.AddRange(Protocols.RewardItem.CreateAndFill(data.RewardResource, data.RewardResource).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
        CheckCreateUpgradeRewardItem();
    }

    void CheckCreateUpgradeRewardItem()
    {
        // With more pooled items than rewards, the items past the reward count are hidden and the
        // rest keep their current active state. Otherwise existing items are shown and the missing
        // ones created; for example, 2 pooled items and 5 rewards gives 3 new items.
        if (m_VipRewardItems.Count > m_UpgradeRewards.Count)
        {
            for (int i = m_UpgradeRewards.Count; i < m_VipRewardItems.Count; ++i)
            {
                m_VipRewardItems[i].gameObject.SetActive(false);
            }
        }
        else
        {
            int createCount = m_VipRewardItems.Count;
            for (int i = 0; i < m_UpgradeRewards.Count; ++i)
            {
                //先显示已有的
                if (i < createCount)
                {
                    m_VipRewardItems[i].gameObject.SetActive(true);
                }
                else
                {
                    //显示不足的，创建
                    GameObject go = Instantiate<GameObject>(m_RewardItemPrefab.gameObject);
                    m_VipRewardItems.Add(go.GetComponent<ActivityRewardItem>());
                }
            }
        }

        for (int i = 0; i < m_VipRewardItems.Count; ++i)
        {
            // Only active items are bound, and each active item i shows reward i.
            if (m_VipRewardItems[i].gameObject.activeSelf == true)//只设置显示的
            {
                ActivityRewardItem item = m_VipRewardItems[i];
                Transform trans = item.gameObject.transform;
                trans.SetParent(m_ItemContainer);
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                CommonItemInfo itemInfo = new CommonItemInfo();
                if(m_UpgradeRewards[i].GetType() == typeof(Protocols.GameNormalItem))//道具
                {
                    itemInfo.ItemId = (m_UpgradeRewards[i] as Protocols.GameNormalItem).itemId;
                    itemInfo.Count = (m_UpgradeRewards[i] as Protocols.GameNormalItem).quantity;
                    itemInfo.LeftTime = (m_UpgradeRewards[i] as Protocols.GameNormalItem).duration;
                }
                else if(m_UpgradeRewards[i].GetType() == typeof(Protocols.GameResourceItem))//资源
                {
                    itemInfo.ItemId = (m_UpgradeRewards[i] as Protocols.GameResourceItem).ItemId;
                    itemInfo.Count = (m_UpgradeRewards[i] as Protocols.GameResourceItem).amount;
                }
                // The catalog decides which reward type the entry is cast to and which fields feed
                // the item. Entries of any other catalog are parented but not initialised.
                if (m_UpgradeRewards[i].catalog == Protocols.EItemCatalogues.NORMAL_ITEM)
                {
                    Protocols.GameNormalItem data = m_UpgradeRewards[i] as Protocols.GameNormalItem;
                    item.InitItem(new CommonItemInfo(){ItemId = data.ItemId, Count = data.ItemCount,LeftTime = data.ItemDuration}, false);
                    item.SetViewVisible(true);
                }
                else if (m_UpgradeRewards[i].catalog == Protocols.EItemCatalogues.Resource)
                {
                    Protocols.GameResourceItem data = m_UpgradeRewards[i] as Protocols.GameResourceItem;
                    item.InitItem(new CommonItemInfo(){ItemId = data.ItemId, Count = data.ItemCount, LeftTime = data.ItemDuration}, false);
                    item.SetViewVisible(true);
                }
            }
        }
    }
}
