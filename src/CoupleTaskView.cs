/*
 * Builds and maintains the quest list panel, the greeting cooldown display and the relationship
 * buttons. RefreshView rebuilds the rows: it returns the current rows to a spare pool under
 * m_UnActiveRoot. It then lays out a synthetic aggregate row with id 0, followed by one row per
 * quest from the activity data. Listeners added in OnEnable and removed in OnDisable patch a
 * single row or the aggregate row when quest notifications arrive. Update polls about once a
 * second to show either the countdown with the refresh button or the greeting button. ShakeBtn,
 * called from a row, pulses whichever of those two buttons is visible, and OnDisable stops it.
 */
using UnityEngine;
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using StaticData;

public class CoupleTaskView : MonoBehaviour
{
    [SerializeField]
    private CoupleTaskItem m_CoupleTaskItemPrefab;

    [SerializeField]
    private Button m_TurnPositiveBtn;
    [SerializeField]
    private Button m_ReleaseRelationshipBtn;
    [SerializeField]
    private Button m_GreetingBtn;
    [SerializeField]
    private Button m_RefreshBtn;

    [SerializeField]
    private Transform m_UnActiveRoot;
    [SerializeField]
    private RectTransform m_ItemContainer;

    [SerializeField]
    private Text m_LeftTime;


    /// <summary>
    /// Spare rows, reused before any new row is instantiated. Only ClearAllElem adds to this list.
    /// </summary>
    List<CoupleTaskItem> m_UnActiveFriendElems = new List<CoupleTaskItem>();
    /// <summary>
    /// Rows currently shown, in display order, with the aggregate row added first by
    /// CheckCreateElem.
    /// </summary>
    List<CoupleTaskItem> m_QuestItems = new List<CoupleTaskItem>();

    private void OnEnable()
    {
        // Each listener is removed in OnDisable with the same name and handler, so any new event
        // needs a matching pair.
        EventManager.AddL2UEventListener<int>("L2U_PlayerDateQuestUpdateNtf", OnHandlePlayerDateQuestUpdateNtf);
        EventManager.AddL2UEventListener("L2U_GetLoverDateQuestRewardSuccess", OnHandleGetLoverDateQuestRewardSuccess);
        EventManager.AddL2UEventListener("L2U_PlayerCoupleChange", OnHandlePlayerCoupleChange);
        EventManager.AddL2UEventListener("L2U_PlayerDateGrossQuestUpdateNtf", OnHandlePlayerDateGrossQuestUpdateNtf);
        EventManager.AddL2UEventListener("L2U_LoverDateCdResetRsp", OnHandleLoverDateCdResetRsp);
        EventManager.AddL2UEventListener("L2U_PlayerLoveGreetingRsp", OnHandlePlayerLoveGreetingRsp); 
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<int>("L2U_PlayerDateQuestUpdateNtf", OnHandlePlayerDateQuestUpdateNtf);
        EventManager.RemoveL2UEventListener("L2U_GetLoverDateQuestRewardSuccess", OnHandleGetLoverDateQuestRewardSuccess);
        EventManager.RemoveL2UEventListener("L2U_PlayerCoupleChange", OnHandlePlayerCoupleChange);
        EventManager.RemoveL2UEventListener("L2U_PlayerDateGrossQuestUpdateNtf", OnHandlePlayerDateGrossQuestUpdateNtf);
        EventManager.RemoveL2UEventListener("L2U_LoverDateCdResetRsp", OnHandleLoverDateCdResetRsp);
        EventManager.RemoveL2UEventListener("L2U_PlayerLoveGreetingRsp", OnHandlePlayerLoveGreetingRsp);
        // Stopping the pulse here resets both buttons to unit scale, so they are not left enlarged
        // while disabled.
        StopShake();
    }

    /// <summary>
    /// Time of the last countdown refresh. Starting at 0 means the first refresh happens once
    /// Time.time passes one second.
    /// </summary>
    float m_CurTime = 0;
    void Update()
    {
        if (Time.time - m_CurTime > 1f)
        {
            m_CurTime = Time.time;
            // Remaining cooldown is the next greeting time minus the server time, clamped to zero.
            System.TimeSpan LeftSpan = ActivityLogic.Instance.GetActivityData().LoveDateData.dtNextGreeting - ServerTime.Instance.CurServerTime;
            if (LeftSpan.TotalSeconds <= 0)
            {
                LeftSpan = System.TimeSpan.Zero;
            }
            double dLeftSecond = LeftSpan.TotalSeconds;
            // The countdown and refresh button show only while cooldown remains and greetings are
            // left; otherwise the greeting button shows. The activeInHierarchy checks toggle
            // visibility only when the state flips.
            if (dLeftSecond > 0 && ActivityLogic.Instance.GetActivityData().LoveDateData.nLeftGreetingTimes > 0)
            {
                if (!m_LeftTime.gameObject.activeInHierarchy)
                {
                    m_LeftTime.gameObject.SetActive(true);
                    m_RefreshBtn.gameObject.SetActive(true);
                    m_GreetingBtn.gameObject.SetActive(false);
                }

                // For example, 3725 seconds gives 1 hour, 125 % 3600 / 60 = 2 minutes and 3725 %
                // 60 = 5 seconds, shown as "01:02:05".
                m_LeftTime.text = string.Format("{0:00}:{1:00}:{2:00}", (int)(dLeftSecond / 3600), (int)((dLeftSecond % 3600) / 60), (int)(dLeftSecond % 60));
            }
            else
            {
                if (m_LeftTime.gameObject.activeInHierarchy)
                {
                    m_LeftTime.gameObject.SetActive(false);
                    m_RefreshBtn.gameObject.SetActive(false);
                    m_GreetingBtn.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Builds a request addressed from the player to the lover in the activity data and queues it
    /// on the express-love control.
    /// </summary>
    public void OnClickTurnPositiveBtn()
    {
        ExpressLoveModel model = new ExpressLoveModel();
        model.ToId = ActivityLogic.Instance.GetActivityData().LoveDateData.lover.RoleId;
        model.ToName = ActivityLogic.Instance.GetActivityData().LoveDateData.lover.Name;
        model.FromId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        model.FromName = GamePlayer.MainPlayer.PlayerAttr.AttrData.Name;
        model.ApplyMsg = SystemTips.GetTipsContent("CoupleSayLove");
        CommonUI.Instance.ExpressLoveControl.Push(model);
    }

    public void OnReleaseRelationshipBtn()
    {
        // The break-up request is sent only after the player confirms.
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_EnsureBreakRelation"), string.Empty), delegate()
        {
            ActivityLogic.Instance.SendLoverDateBreakUpReq();
        });
    }

    /// <summary>
    /// The checks run in order: with no greetings left, an OK box shows the configured count; while
    /// in cooldown, a bubble tip shows; otherwise the greeting view opens.
    /// </summary>
    public void OnClickGreetingBtn()
    {
        if (ActivityLogic.Instance.GetActivityData().LoveDateData.nLeftGreetingTimes == 0)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("CoupleDateGreetingRunOut", ServerSetting.LoverDateSetting.greetingTimes.ToString()), string.Empty));
            return;
        }

        System.TimeSpan LeftSpan = ActivityLogic.Instance.GetActivityData().LoveDateData.dtNextGreeting - ServerTime.Instance.CurServerTime;
        if (LeftSpan.TotalSeconds <= 0)
        {
            LeftSpan = System.TimeSpan.Zero;
        }
        double dLeftSecond = LeftSpan.TotalSeconds;
        if (dLeftSecond > 0)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_GreetingInCD"));
        }
        else
        {
            CommonUI.Instance.LoveInviteControl.ShowGreetingView();
        }
    }

    /// <summary>
    /// Payment type 5 is named and paid in coupons, and any other type in M currency. If coupons
    /// are short, a second prompt offers M currency, and if that is also short, a recharge prompt
    /// follows. Balances are read when the first confirmation is accepted.
    /// </summary>
    public void OnClickRefreshBtn()
    {
        int moneyType =  ServerSetting.LoverDateSetting.resetGreetingCdPayType;
        int moneyAmount = ServerSetting.LoverDateSetting.resetGreetingCdCurrencyMount;
        string moneyName = SystemTips.GetTipsContent("All_MCoin");
        if (moneyType == 5)
            moneyName = SystemTips.GetTipsContent("All_Coupon");
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("CoupleDate_RefreshCDTip",moneyAmount.ToString(), moneyName), string.Empty), delegate ()
        {
            int nCoupon = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon;
            int nMCoin = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
            if (moneyType == 5)
            {
                if (nCoupon < moneyAmount)  //卡券不足 M币补充
                {
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCoupon"), string.Empty), delegate()
                    {
                        if (nMCoin < moneyAmount)
                        {
                            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyM"), string.Empty), OpenRechargeUI);
                        }
                        else
                        {
                            SendRefreshReq();
                        }
                    });
                }
                else
                {
                    SendRefreshReq();
                }
            }
            else
            {
                if (nMCoin < moneyAmount)
                {
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyM"), string.Empty), OpenRechargeUI);
                }
                else
                {
                    SendRefreshReq();
                }
            }
        });
    }

    void SendRefreshReq()
    {
        ActivityLogic.Instance.SendLoverDateCdResetReq();
    }
    void OpenRechargeUI()
    {
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    /// <summary>
    /// After a reward claim succeeds, a prompt offers the same action as OnClickTurnPositiveBtn,
    /// with cancel doing nothing.
    /// </summary>
    void OnHandleGetLoverDateQuestRewardSuccess()
    {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_ConsideTurnRelation"), string.Empty), SystemTips.GetTipsContent("Couple_TrunRelation"),OnClickTurnPositiveBtn, SystemTips.GetTipsContent("All_Cancel"),null);
    }

    void OnHandlePlayerCoupleChange()
    {
        RefreshTurnBtn();
    }

    public void RefreshView()
    {
        RefreshTurnBtn();
        ClearAllElem();
        CheckCreateElem(ActivityLogic.Instance.GetActivityData().LoveDateData.questList, m_ItemContainer);
    }

    /// <summary>
    /// Both buttons are hidden once HasCouple returns true and shown otherwise.
    /// </summary>
    void RefreshTurnBtn()
    {
        bool isCoulpe = CoupleDateLogic.Instance.HasCouple();
        m_TurnPositiveBtn.gameObject.SetActive(!isCoulpe);
        m_ReleaseRelationshipBtn.gameObject.SetActive(!isCoulpe);
    }

    /// <summary>
    /// Moves the shown rows into the pool and reparents the whole pool under m_UnActiveRoot without
    /// deactivating them. It must run before CheckCreateElem, whose loop starts at
    /// m_QuestItems.Count.
    /// </summary>
    void ClearAllElem()
    {
        m_UnActiveFriendElems.AddRange(m_QuestItems);
        for (int i = 0; i < m_UnActiveFriendElems.Count; i++)
        {
            m_UnActiveFriendElems[i].gameObject.transform.SetParent(m_UnActiveRoot);
        }

        m_QuestItems.Clear();
    }
    /// <summary>
    /// The aggregate count is the number of Completed or Rewarded quests. For example, flags
    /// Completed, Rewarded and Not_Completed give count 2, shown as "(2/3)". The aggregate row goes
    /// first in showList at index 0.
    /// </summary>
    void CheckCreateElem(Dictionary<int, QuestItem> dic, RectTransform parent)
    {
        int count = 0;
        List<QuestItem> Values = new List<QuestItem>(dic.Values);
        for (int j = 0; j < Values.Count; j++)
        {
            if (Values[j].flag == EQuestFlag.Completed || Values[j].flag == EQuestFlag.Rewarded)
            {
                count++;
            }
        }

        List<QuestItem> showList = new List<QuestItem>();
        QuestItem item = new QuestItem();
        item.count = count;
        item.id = 0;
        item.flag = ActivityLogic.Instance.GetActivityData().LoveDateData.grossQuestFlag;
        showList.Add(item);
        showList.AddRange(Values);
        // Starting at m_QuestItems.Count keeps rows already shown and fills only the rest; after
        // ClearAllElem this is 0.
        for (int i = m_QuestItems.Count; i < showList.Count; i++)
        {          
            // Ids missing from the static table are logged and skipped, so the QuestItem setter's
            // lookup is never reached for them. Id 0 always passes as the aggregate row.
            if (showList[i].id != 0 && !CoupleLogic.Instance.LoverDateQuestStaticDic.ContainsKey(showList[i].id))
            {
                GlobalFunc.LogError("情侣任务数据出错ID:" + showList[i].id);
            }   
            else
            {
                CoupleTaskItem element;

                // Rows are reused from the front of the pool. A new instance gets zero local
                // position and unit scale under the parent.
                if (m_UnActiveFriendElems.Count > 0)
                {
                    element = m_UnActiveFriendElems[0];
                    m_UnActiveFriendElems.RemoveAt(0);

                    element.transform.SetParent(parent);
                }
                else
                {
                    GameObject itemobj = Instantiate(m_CoupleTaskItemPrefab.gameObject);
                    itemobj.transform.SetParent(parent);
                    itemobj.transform.localPosition = Vector3.zero;
                    itemobj.transform.localScale = Vector3.one;
                    element = itemobj.GetComponent<CoupleTaskItem>();
                }
           
                // These fields are set before QuestItem because its setter reads them.
                element.m_IsAllType = showList[i].id == 0;
                // The denominator counts every quest in the dictionary, including any skipped
                // above.
                element.m_AllTaskCount = Values.Count;
                element.m_CoupleTaskView = this;
                element.QuestItem = showList[i];     
                m_QuestItems.Add(element);
            }
        }
    }

    /// <summary>
    /// Only the first row with a matching id is reassigned, and unknown ids are ignored. The
    /// aggregate row is then recomputed, because the quest's new flag can change the completed
    /// count.
    /// </summary>
    void OnHandlePlayerDateQuestUpdateNtf(int questItemId)
    {
        for (int i = 0; i < m_QuestItems.Count; i++)
        {
            if (m_QuestItems[i].QuestItem.id == questItemId)
            {
                m_QuestItems[i].QuestItem = ActivityLogic.Instance.GetActivityData().LoveDateData.questList[questItemId];
                UpdateFirstTask();
                break;
            }
        }
    }

    void OnHandlePlayerDateGrossQuestUpdateNtf()
    {
        UpdateFirstTask();
    }

    void OnHandleLoverDateCdResetRsp()
    {

    }
    void OnHandlePlayerLoveGreetingRsp()
    {

    }

    /// <summary>
    /// Repeats the aggregate calculation from CheckCreateElem and reassigns it to the id 0 row,
    /// which reruns that row's setter.
    /// </summary>
    void UpdateFirstTask()
    {
        for (int i = 0; i < m_QuestItems.Count; i++)
        {
            if (m_QuestItems[i].QuestItem.id == 0)
            {
                int count = 0;
                List<QuestItem> Values = new List<QuestItem>(ActivityLogic.Instance.GetActivityData().LoveDateData.questList.Values);
                for (int j = 0; j < Values.Count; j++)
                {
                    if (Values[j].flag == EQuestFlag.Completed || Values[j].flag == EQuestFlag.Rewarded)
                    {
                        count++;
                    }
                }
                QuestItem item = new QuestItem();
                item.count = count;
                item.id = 0;
                item.flag = ActivityLogic.Instance.GetActivityData().LoveDateData.grossQuestFlag;
                m_QuestItems[i].QuestItem = item;
            }
        }
    }

    TweenScale m_RefreshTweenScale;
    TweenScale m_GreetingTweenScale;
    /// <summary>
    /// Any earlier pulse is stopped first. Then each visible button gets a new ping-pong tween to
    /// 1.15 scale over 0.25 seconds, and its stored reference is replaced.
    /// </summary>
    public void ShakeBtn()
    {
        StopShake();
        if (m_GreetingBtn.gameObject.activeInHierarchy)
        {
            if (m_GreetingTweenScale != null)
            {
                m_GreetingTweenScale.enabled = true;
            }
            m_GreetingTweenScale = TweenScale.Tween(m_GreetingBtn.gameObject, new Vector3(1.15f, 1.15f), EaseType.Linear, LoopType.Pingpong, 0.25f);
        }

        if (m_RefreshBtn.gameObject.activeInHierarchy)
        {
            if (m_RefreshTweenScale != null)
            {
                m_RefreshTweenScale.enabled = true;
            }
            m_RefreshTweenScale = TweenScale.Tween(m_RefreshBtn.gameObject, new Vector3(1.15f, 1.15f), EaseType.Linear, LoopType.Pingpong, 0.25f);
        }
    }

    /// <summary>
    /// The null checks cover tweens that were never started. Scales are reset because disabling a
    /// tween leaves the button at whatever size it had reached.
    /// </summary>
    void StopShake()
    {
        if (m_RefreshTweenScale != null)
        {
            m_RefreshTweenScale.enabled = false;
        }
        if (m_GreetingTweenScale != null)
        {
            m_GreetingTweenScale.enabled = false;
        }
        
        m_RefreshBtn.transform.localScale = Vector3.one;
        m_GreetingBtn.transform.localScale = Vector3.one;
    }
}
