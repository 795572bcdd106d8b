using UnityEngine;
using UnityEngine.UI;
using Protocols;

/// <summary>
/// Result window for a finished manual (comic) stage: the quest, the score and counts, the stars
/// won and the manual exp a helped task gave. It leaves the stage to the manual, or continues with
/// the same quest.
/// </summary>
public class SummarizeManualWnd : UIWindow
{
    [SerializeField] private Text m_QuestName;
    [SerializeField] private Text m_ScoreText;
    [SerializeField] private Text m_ComboText;
    [SerializeField] private Text m_PerfectText;
    [SerializeField] private Text m_ContinuePerfectText;
    [SerializeField] private GameObject[] m_Stars;
    [SerializeField] private Text m_AddExpText;
    [SerializeField] private Text m_FailureTxt;
    [SerializeField] private GameObject m_ContinueBtn;

    private int m_QuestId;

    protected override void PrepareToShow(object uiData)
    {
        ManualScoreNtf ntf = uiData as ManualScoreNtf;
        if (ntf != null)
        {
            m_QuestId = ntf.questID;
            // A helped task's stage returns to the agent tasks, the own quest's to its chain.
            ManualStageLogic.Instance.m_AgentId = ntf.proxyQuestID;
            StaticData.ManulQuestChainTemplate quest = ManualLogic.Instance.GetManulQuestChainTemplateById(ntf.questID);
            m_QuestName.text = quest != null ? quest.QuestName : string.Empty;
            m_ScoreText.text = ntf.socre.ToString();
            m_ComboText.text = ntf.ComboNum.ToString();
            m_PerfectText.text = ntf.PerfectNum.ToString();
            m_ContinuePerfectText.text = ntf.ContinuePerfectNum.ToString();
            for (int i = 0; i < m_Stars.Length; i++)
            {
                m_Stars[i].SetActive(i < ntf.star);
            }
            m_AddExpText.text = SystemTips.GetTipsContent("Manual_AddExpNum", ntf.AddManualExp.ToString());
            m_AddExpText.gameObject.SetActive(ntf.AddManualExp > 0);
            m_FailureTxt.text = SystemTips.GetTipsContent(ETipsCode.Manual_SummarizeFailureTip);
            m_FailureTxt.gameObject.SetActive(ntf.isOtherComplated);
            // Only the own quest is danced again, and only below three stars.
            m_ContinueBtn.SetActive(ntf.proxyQuestID == 0 && ntf.star < 3);
        }
    }

    public void OnClickBack()
    {
        SceneLogic.Instance.PlayerLeaveSceneReq(false);
    }

    public void OnClickContinue()
    {
        // The stage is left and the same quest entered again, without the world in between.
        ManualStageLogic.Instance.mCurManualQuestId = m_QuestId;
        ManualStageLogic.Instance.mContinue = true;
        SceneLogic.Instance.PlayerLeaveSceneReq(false);
    }
}
