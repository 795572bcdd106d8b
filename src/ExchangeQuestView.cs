/*
 * Shows the current exchange quest and its points reward, or an empty panel, and makes the action
 * button either travel to the quest or claim its reward. ShowView has three outcomes. A closed
 * activity with an unfinished quest shows the empty panel, a valid template while quests remain
 * shows the quest, and any other case shows the empty panel. ShowView stores the quest id and
 * state, and OnClickGetReward reads them later to decide what to do.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class ExchangeQuestView : MonoBehaviour
{
    #region Serialize Field
    [SerializeField] private Text m_QuestDescTxt;  //任务描述
    [SerializeField] private Text m_PointsReward;  //积分奖励
    [SerializeField] private GameObject m_QuestView;   //任务面板
    [SerializeField] private GameObject m_EmptyView;   //空展示面板
    [SerializeField] private Text m_EmptyTxt;
    [SerializeField] private Button m_GetBtn;
    [SerializeField] private Text m_BtnText;
    #endregion Serialize Field

    #region Field
    EExchangeQuestState m_State;  //当前任务的状态
    /// <summary>
    /// Set from the template before its id is checked, so it can hold 0.
    /// </summary>
    private int m_CurQuestId;
    #endregion Field

    #region Public
    public void ShowView(ExchangeQuestTemplate template, EExchangeQuestState state)
    {
        // A closed activity hides the quest unless it is already completed, so a finished quest's
        // reward can still be claimed.
        if(!ManualLogic.Instance.m_ActivityStatus && state != EExchangeQuestState.Complated)
        {
            m_EmptyTxt.text = SystemTips.GetTipsContent("Manual_ActivityStatusIsClose");
            m_QuestView.SetActive(false);
            m_EmptyView.SetActive(true);
        }
        else if (template != null && !ManualLogic.Instance.m_ExchangeQuestFinish)
        {
            m_CurQuestId = template.Id;
            // An id of 0 counts as no quest: it is logged and the panels are left as they were.
            if (template.Id != 0)
            {
                m_PointsReward.text = template.RewardPoints.ToString();

                // Unopen quests are labelled as tomorrow's, and every other state as today's.
                if (state == EExchangeQuestState.Unopen)
                {
                    m_QuestDescTxt.text = SystemTips.GetTipsContent("Manual_TomorrowQuest") + "\n" + template.Description;
                }
                else
                {
                    m_QuestDescTxt.text = SystemTips.GetTipsContent("Manual_TodayQuest") + "\n" + template.Description;
                }

                m_PointsReward.gameObject.SetActive(true);
                m_QuestView.SetActive(true);
                m_EmptyView.SetActive(false);
                m_State = state;
                SetButtonStatus(state);
                gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("ExchangeQuest Is Invaild:" + m_CurQuestId);
            }
        }
        else
        {
            // The all-finished tip is set only in this case; otherwise the empty panel keeps its
            // existing text.
            if(ManualLogic.Instance.m_ExchangeQuestFinish)
            {
                m_EmptyTxt.text = SystemTips.GetTipsContent("Manual_AllExchangeQuestFinished");
            }

            m_QuestView.SetActive(false);
            m_EmptyView.SetActive(true);
        }
    }

    void SetButtonStatus(EExchangeQuestState state)
    {
        // The button is hidden for unopened quests; for states other than Accepted, Checked and
        // Complated its label stays unchanged.
        m_GetBtn.gameObject.SetActive(state != EExchangeQuestState.Unopen);
        if (state == EExchangeQuestState.Accepted || state == EExchangeQuestState.Checked)
        {
            if (!ManualLogic.Instance.m_ActivityStatus)
            {
                m_BtnText.text = SystemTips.GetTipsContent("Manual_ActivityClose");
            }
            else
            {
                m_BtnText.text = SystemTips.GetTipsContent("Manual_ToComplete");
            }
        }
        if (state == EExchangeQuestState.Complated)
        {
            m_BtnText.text = SystemTips.GetTipsContent("All_Get");
        }
    }

    public void OnClickGetReward()
    {
        // Sends the player toward the quest: location set to world, destinations generated for the
        // dance waiting room on the current line, then travel keyed by the quest id.
        if (m_State == EExchangeQuestState.Accepted || m_State == EExchangeQuestState.Checked)
        {
            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
            ManualLogic.Instance.LocationLinkData.GenerateDestLocations(EPlayerLocation.DANCEWAITROOM, GamePlayer.MainPlayer.PlayerAttr.AttrData.CurLineId, 0);
            ManualLogic.Instance.LocationLinkData.GotoCurManualLocation(m_CurQuestId);
        }

        // A completed quest sends the claim and waits on the reward response.
        if (m_State == EExchangeQuestState.Complated)
        {
            GetExchangeQuestRewardReq req = new GetExchangeQuestRewardReq();
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_EXCHANGE_QUEST_REWARD_RSP);
        }
    }
    #endregion Public
}
