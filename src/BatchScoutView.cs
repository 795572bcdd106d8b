/*
 * Runs a panel for choosing how many scouts to buy in one batch for a guild boss phase, showing
 * the reward per scout and the total price. ShowVeiw loads the phase config for a scout type and
 * sets Count, whose setter clamps the value, sets the +/- buttons and rewrites all three texts.
 * Confirming walks a chain of yes/no boxes, OnConfirmBtnClick then CheckCostYes then ScoutReq, and
 * the final step sends the request and hides the panel. Each step reads the amount back from
 * m_CountText rather than from m_Count.
 */
using UnityEngine;
using UnityEngine.UI;

using Protocols;
using StaticData;

public class BatchScoutView : MonoBehaviour
{
    [SerializeField]
    Button m_DecreaseBtn = null;
    [SerializeField]
    Button m_IncreaseBtn = null;
    [SerializeField]
    Text m_CountText = null;

    [SerializeField]
    Text m_ScoutCostText = null;
    [SerializeField]
    Text m_ScoutGainText = null;

    /// <summary>
    /// The setter clamps the value to the range 1..m_TotalCount, or to 0 when m_TotalCount is not
    /// positive. It enables each button only when moving that way stays in range, then redraws the
    /// count, gain and cost texts from m_GuildBossScountPhaseConf.
    /// </summary>
    int Count
    {
        set
        {
            // With no allowed total, both buttons are disabled and the count is forced to 0, so
            // the cost shown below also becomes 0.
            if(m_TotalCount <= 0)
            {
                m_DecreaseBtn.interactable = false;
                m_IncreaseBtn.interactable = false;
                m_Count = 0;
            }
            else
            {
                // With m_TotalCount 99, setting 0 (for example by pressing decrease at 1) gives 1
                // with decrease disabled. Setting 150 gives 99 with increase disabled.
                if(value <= 1)
                {
                    m_DecreaseBtn.interactable = false;
                    m_IncreaseBtn.interactable = m_TotalCount != 1;
                    m_Count = 1;
                }
                else if(value > 1 && value < m_TotalCount)
                {
                    m_DecreaseBtn.interactable = true;
                    m_IncreaseBtn.interactable = true;
                    m_Count = value;
                }
                else if(value >= m_TotalCount)
                {
                    m_DecreaseBtn.interactable = true;
                    m_IncreaseBtn.interactable = false;
                    m_Count = m_TotalCount;
                }
            }
            // This text is what later cost checks and the sent request parse, so it must be
            // written before the cost is computed below.
            m_CountText.text = m_Count.ToString();

            // Only the first reward item is displayed. When the list is empty, or its resource
            // data is missing, the gain text keeps its previous value.
            var rewardItems = m_GuildBossScountPhaseConf.GetRewardGameResourceItem();
            if (rewardItems.Count > 0)
            {
                var rewardRes = StaticDataVisitor.Instance.GetDataById<SpecialItemResStaticData>(rewardItems[0].ItemId);
                if (rewardRes != null)
                {
                    m_ScoutGainText.text = SystemTips.GetTipsContent("GuildBoss_BatchScoutGain", new string[] { rewardRes.Res, rewardItems[0].ItemCount.ToString(), m_GuildBossScountPhaseConf.AddScountNum.ToString() });
                }
            }
            var moneyType = ItemBagLogic.Instance.GetMoneyTypeByPayType((EPayType)m_GuildBossScountPhaseConf.PayType);
            if (moneyType != GameResourceTypes.None)
            {
                var moneyRes = StaticDataVisitor.Instance.GetDataById<SpecialItemResStaticData>((int)moneyType);
                if (moneyRes != null)
                {
                    // The total price is the per-scout price times the displayed count. For
                    // example, a CostMoneyNum of 20 with a count of 3 shows a total of 60.
                    var totalCostMoney = m_GuildBossScountPhaseConf.CostMoneyNum * int.Parse(m_CountText.text);

                    m_ScoutCostText.text = SystemTips.GetTipsContent("GuildBoss_BatchScoutCost", new string[] { moneyRes.Res + "*" + totalCostMoney });
                }
            }
        }
        get
        {
            return m_Count;
        }
    }

    int m_Count = -1;
    /// <summary>
    /// Upper bound for Count, used by the clamp and by OnMaxBtnClick. It is private and nothing in
    /// this class changes it.
    /// </summary>
    int m_TotalCount = 99;

    StaticData.GuildBossScountPhaseConf m_GuildBossScountPhaseConf;

    int m_ScoutType = 0;
    /// <summary>
    /// The config must be assigned before Count is set, because the Count setter reads it to build
    /// the gain and cost texts.
    /// </summary>
    public void ShowVeiw(int scoutType, int count = 1)
    {
        m_GuildBossScountPhaseConf = GuildBossLogic.Instance.GetScoutPhaseConf(scoutType);
        m_ScoutType = scoutType;
        Count = count;
        gameObject.SetActive(true);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }

    // delegate
    public void OnDecreaseBtnClick()
    {
        Count--;
    }
    public void OnIncreaseBtnClick()
    {
        Count++;
    }
    public void OnMaxBtnClick()
    {
        Count = m_TotalCount;
    }

    /// <summary>
    /// Opens a yes/no box stating the full price. Nothing is sent here. The scout type is passed as
    /// the box's data so CheckCostYes can forward it.
    /// </summary>
    public void OnConfirmBtnClick()
    {
        int count = 0;
        bool success = int.TryParse(m_CountText.text, out count);
        if(success)
        {
            if(m_GuildBossScountPhaseConf != null)
            {
                var moneyType = ItemBagLogic.Instance.GetMoneyTypeByPayType((EPayType)m_GuildBossScountPhaseConf.PayType);
                if (moneyType != GameResourceTypes.None)
                {
                    var moneyRes = StaticDataVisitor.Instance.GetDataById<SpecialItemResStaticData>((int)moneyType);
                    if (moneyRes != null)
                    {
                        var totalCostMoney = m_GuildBossScountPhaseConf.CostMoneyNum * int.Parse(m_CountText.text);
                        var tips = SystemTips.GetTipsContent("GuildBoss_ScoutCost", new string[] {moneyRes.Res,totalCostMoney.ToString() });
                        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(tips), CheckCostYes, m_ScoutType);
                    }
                }
            }
        }
    }

    private void CheckCostYes(object data)
    {
        var scountType = (int)data;
        var moneyType = ItemBagLogic.Instance.GetMoneyTypeByPayType((EPayType)m_GuildBossScountPhaseConf.PayType);

        if (moneyType != GameResourceTypes.None)
        {
            var totalCostMoney = m_GuildBossScountPhaseConf.CostMoneyNum * int.Parse(m_CountText.text);
            // Only coupons are checked against the bag balance here. When the balance is short, a
            // second box is shown, and confirming it still leads to ScoutReq with the same scout
            // type.
            if(moneyType == GameResourceTypes.Coupon && ItemBagLogic.Instance.GetResCount((short)moneyType) < totalCostMoney)
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCoupon")), ScoutReq, scountType);
            }
            else
            {
                ScoutReq(scountType);
            }
        }
    }

    /// <summary>
    /// Starts the network wait for the scout response before sending. It sends the count parsed
    /// from the displayed text as the number of times, then closes the panel.
    /// </summary>
    void ScoutReq(object data)
    {
        var scountType = (int)data;
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_SCOUNT_RSP);
        GuildBossPlayerScountReq msg = new GuildBossPlayerScountReq();
        msg.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        msg.ScountType = scountType;
        msg.times = int.Parse(m_CountText.text);
        ClientNet.SendMessage(msg);
        HideView();
    }

    public void OnCloseBtnClick()
    {
        HideView();
    }
}
