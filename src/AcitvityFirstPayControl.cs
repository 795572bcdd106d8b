/*
 * Shows the first-recharge activity window. On show it reads the first-charge data from
 * ActivityLogic, converts its reward list into CommonItemInfo entries, and fills a fixed set of
 * reward slots and a date range. PrepareToShow and AlreadyHide are paired. The first attaches the
 * shared item detail view to this window's canvas and bans greeting tips for this activity. The
 * second undoes both, releases the loaded texture and clears the reward lists so the next show
 * starts empty.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AcitvityFirstPayControl : UIWindow
{
    [SerializeField] private Text m_TxtMoneyDesc;
    [SerializeField] private RawImage m_AcitivityIcon;
    [SerializeField] private ActivityRewardItem[] m_Reward;
    [SerializeField] private ActivityRewardItem m_PreCommonReward;
    private List<ActivityRewardItem> m_MainRewardList = new List<ActivityRewardItem>();
    private RenderTexture m_RenderTexture;
    [SerializeField] private Text m_TxtTimeRange;
    private TextureLoader m_TextureLoader;
    /// <summary>
    /// Filled by InitRewardList and emptied only in AlreadyHide, so each show needs a hide before
    /// the next one or the same rewards are appended a second time.
    /// </summary>
    List<CommonItemInfo> m_GameMinorReward = new List<CommonItemInfo>();

    private ActivityFirstChargeData m_Data = new ActivityFirstChargeData();

    #region public

    public void OnGOTOCharge()
    {
        // Closes this window first, then opens the recharge window synchronously.
        UIManager.HideUI(EWndID.UI_ActivityFirstRecharge);
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    public void OnClose()
    {
        UIManager.HideUI(EWndID.UI_ActivityFirstRecharge);
    }

    #endregion

    #region override

    protected override void PrepareToShow(object uiData)
    {
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.LoveTipsControl.AddBan(EGreetingBanType.ActivityFirstPay);
    }

    protected override void ReadyToShow(object uiData)
    {
        m_Data = ActivityLogic.Instance.GetActivityData().ActivityFirstChargeData;
        // If the server data has not arrived, the slots and the date text keep whatever they
        // showed before, and only an error is logged.
        if (m_Data.m_IsInitedData)
        {
            InitRewardList(m_Data);
            // Slots are filled in order from the converted rewards. With 4 slots and 2 rewards,
            // slots 0 and 1 show items and slots 2 and 3 are hidden.
            for (int i = 0; i < m_Reward.Length; ++i)
            {
                if (i < m_GameMinorReward.Count)
                {
                    m_Reward[i].InitItem(m_GameMinorReward[i],false);
                    m_Reward[i].SetViewVisible(true);
                }
                else
                {
                    m_Reward[i].SetViewVisible(false);
                }
            }
            // Both dates use the yyyy-MM-dd format and are joined by a bare hyphen, the same
            // character used inside each date.
            m_TxtTimeRange.text = m_Data.BeginTime.ToString("yyyy-MM-dd") + "-" + m_Data.EndTime.ToString("yyyy-MM-dd");
        }
        else
        {
            GlobalFunc.LogError("the first charge data is not received from server");
        }

    }

    private void InitRewardList(ActivityFirstChargeData data)
    {
        List<Protocols.GameItemBase> rewardlist = data.RewardList;
        if (rewardlist!=null)
        {
            for (int i = 0; i < rewardlist.Count; ++i)
            {
                // This is an exact type comparison, so subclasses and any other item kinds are
                // skipped rather than converted. Both branches copy the same three fields: id,
                // count and duration.
                if(rewardlist[i].GetType() == typeof(Protocols.GameNormalItem))
                {
                   CommonItemInfo item = new CommonItemInfo();
                   item.ItemId = ((Protocols.GameNormalItem)rewardlist[i]).ItemId;
                   item.Count = ((Protocols.GameNormalItem)rewardlist[i]).ItemCount;
                   item.LeftTime = ((Protocols.GameNormalItem)rewardlist[i]).ItemDuration;
                   m_GameMinorReward.Add(item);
                }
                else if(rewardlist[i].GetType() == typeof(Protocols.GameResourceItem))
                {
                    CommonItemInfo item = new CommonItemInfo();
                    item.ItemId = ((Protocols.GameResourceItem)rewardlist[i]).ItemId;
                    item.Count = ((Protocols.GameResourceItem)rewardlist[i]).ItemCount;
                    item.LeftTime = ((Protocols.GameResourceItem)rewardlist[i]).ItemDuration;
                    m_GameMinorReward.Add(item);
                }
            }
        }
    }

    protected override void AlreadyHide()
    {
        base.AlreadyHide();
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.LoveTipsControl.RemoveBan(EGreetingBanType.ActivityFirstPay);
        if (m_RenderTexture != null)
        {
            m_RenderTexture.Release();
        }

        if (m_TextureLoader != null)
        {
            m_TextureLoader.ReleaseTexture();
        }
        m_TextureLoader = null;
        m_MainRewardList.Clear();
        m_GameMinorReward.Clear();
    }

    #endregion
}
