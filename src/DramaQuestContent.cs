/*
 * Shows the full text, progress condition and rewards of one main-line quest and sends its reward
 * claim. RefreshContent looks up the static entry and the live status by template id, remembers
 * the id for OnSubmit, fills the texts and reward widgets, and switches between the submit button
 * and the in-progress marker. Without a static entry the panel is hidden.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DramaQuestContent : MonoBehaviour
{
    [SerializeField] DramaQuestControl m_DramaQuestCtrl;
    [SerializeField] Text m_TxtContentDesc;
    [SerializeField] Text m_ConditionDescText;
    [SerializeField] GameObject m_CommonItemPreb;
    [SerializeField] RectTransform m_CommonItemParent;
    [SerializeField] GameObject m_UnCompletedGO;
    [SerializeField] GameObject m_BtnSubmitGO;
    private int m_TemplateId;
	
    public void RefreshContent(int templateId)
    {
        m_TemplateId = templateId;
        StaticData.DramaQuestEntry cfgInfo = DramaQuestLogic.Instance.GetTemplateById(m_TemplateId);
        DramaQuestItem dQuestInfo = DramaQuestLogic.Instance.GetDramaQuestStatusById(m_TemplateId);
        if (cfgInfo != null)
        {
            //任务描述
            m_TxtContentDesc.text = "  " + cfgInfo.DetailDesc.TrimStart(new char[] { '\r', '\n' });
            // A non-zero Param is the target count shown as progress; e.g. count 3 and Param 10
            // append "(3/10)".
            if (cfgInfo.Param != 0)
            {
                m_ConditionDescText.text = cfgInfo.Desc +"        (" + dQuestInfo.count + "/" + cfgInfo.Param + ")";
            }
            else
            {
                m_ConditionDescText.text = cfgInfo.Desc;
            }

            // Rewards are built for the main player's sex, then handed with the pooled widget list
            // to GlobalFunc.CheckCreateRewardItem.
            m_Rewardinfos = RewardItem.CreateAndFill(cfgInfo.RewardList, cfgInfo.RewardList).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
            GlobalFunc.CheckCreateRewardItem(m_Rewardinfos, m_RewardList, m_CommonItemPreb, m_CommonItemParent, true);
            SetQuestStatus(dQuestInfo.flag);
            SetViewVisible(true);
        }
        else
        {
            SetViewVisible(false);
        }
    }

    /// <summary>
    /// 设置任务状态
    /// </summary>
    private void SetQuestStatus(EDramaQuestFlag status)
    {
        // Statuses other than Completed and InProgress leave both objects as they were.
        if (status == EDramaQuestFlag.Completed)
        {
            m_BtnSubmitGO.SetActive(true);
            m_UnCompletedGO.SetActive(false);
        }
        else if (status == EDramaQuestFlag.InProgress)
        {
            m_BtnSubmitGO.SetActive(false);
            m_UnCompletedGO.SetActive(true);
        }
    }

    /// <summary>
    /// 任务提交
    /// </summary>
    public void OnSubmit()
    {
        // Uses the id stored by the last RefreshContent call.
        DramaQuestRewardReq netmsg = new DramaQuestRewardReq();
        netmsg.Id = m_TemplateId;
        ClientNet.SendMessage(netmsg);
    }

    /// <summary>
    /// Kept across refreshes so reward widgets are reused; hiding the panel hides each widget as
    /// well.
    /// </summary>
    private List<GameItemBase> m_Rewardinfos = new  List<GameItemBase> ();
    private List<CommonItemBrief> m_RewardList = new List<CommonItemBrief>();
    public void SetViewVisible(bool visible)
    {
        if (!visible)
        {
            for (int i = 0; i < m_RewardList.Count; i++)
            {
                m_RewardList[i].SetViewVisible(false);
            }
        }
        this.gameObject.SetActive(visible);
    }
	
}
