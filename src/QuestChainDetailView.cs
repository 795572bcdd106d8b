/*
 * Shows the details of one quest chain and lets the player publish it to an agent or start its
 * stage. ShowView fills the description, condition and reward texts from the chain's static
 * template and sets the two buttons from the chain's publish status and star count. ShowView also
 * stores the chain id locally and in ManualLogic, and the click handlers and the publish-response
 * handler rely on that id. While the view is enabled it listens for the publish-task response; on
 * success it relabels the agent button, marks the chain as published in ManualLogic and disables
 * the button.
 */
using UnityEngine;
using Protocols;
using UnityEngine.UI;
using System.Collections.Generic;

public class QuestChainDetailView : UINetBehaviour
{
    [SerializeField]
    private Text m_DescTxt;
    [SerializeField]
    private Text[] m_Conditions;
    [SerializeField]
    private Text[] m_Rewards;
    [SerializeField]
    private Button m_AgentBtns;
    [SerializeField]
    private Button m_GetBtn;
    [SerializeField]
    private GameObject m_BuyTipsPreb;
    [SerializeField]
    private Text m_BtnTxts;
    private int m_QuestId;
    public int m_Index;
    private ManualBuyConfirmBox m_ManualBuyConfirmBox;

    public ManualBuyConfirmBox ManualBuyConfirmBox
    {
        get
        {
            // The confirmation box is made from the prefab on first access only, placed under this
            // view with zeroed position and unit scale, then cached for later calls.
            if (m_ManualBuyConfirmBox == null)
            {
                GameObject shopFreeTips = GameObject.Instantiate(m_BuyTipsPreb.gameObject);
                shopFreeTips.transform.SetParent(this.transform);
                shopFreeTips.transform.localPosition = Vector3.zero;
                shopFreeTips.transform.localScale = Vector3.one;
                RectTransform rt = shopFreeTips.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                m_ManualBuyConfirmBox = shopFreeTips.GetComponent<ManualBuyConfirmBox>();
            }
            return m_ManualBuyConfirmBox;
        }
    }

    protected override void OnDoEnable()
    {
        // The handler is attached on enable and detached on disable, so publish responses are
        // handled only while the view is shown.
        AttachUIMsgProcessor((ushort)ProtoID.CMD_PUBLISH_TASK_RSP, OnHandlePublishTaskRsp);
    }

    private void OnHandlePublishTaskRsp(Protocol netmsg)
    {
        PublishTaskRsp rsp = netmsg.GetBody() as PublishTaskRsp;
        if (rsp != null && rsp.error_code == Error.ErrorID.Success)
        {
            m_BtnTxts.text = SystemTips.GetTipsContent("Manual_TaskPushed");
            // m_QuestId comes from the most recent ShowView call, so the published flag is set for
            // the chain currently on screen.
            if (!ManualLogic.Instance.m_PublistList[m_QuestId])
            {
                ManualLogic.Instance.m_PublistList[m_QuestId] = true;
            }
            m_AgentBtns.interactable = false;
        }
    }

    protected override void OnDoDisable()
    {
        DetachUIMsgProcessor((ushort)ProtoID.CMD_PUBLISH_TASK_RSP);
    }

    public void ShowView(QuestChainInfo status, int id)
    {
        ManualLogic.Instance.m_CurQuestChainId = id;
        m_QuestId = id;
        StaticData.ManulQuestChainTemplate data = ManualLogic.Instance.GetManulQuestChainTemplateById(m_QuestId);
        if (data != null)
        {
            data.Parse();
            List<int> conditionValues = data.ConditionVauleList;
            // The count of condition values sets the loop, and the same index reads m_Conditions,
            // m_Rewards and RewardList, so each must have at least that many entries.
            for (int i = 0; i < conditionValues.Count; i++)
            {
                m_Conditions[i].text = SystemTips.GetTipsContent("Manual_" + (EConditionType)data.ConditionType, conditionValues[i].ToString());
                m_Rewards[i].text = data.RewardList[i].ToString();
            }
            m_DescTxt.text = data.Description;
        }
        // A chain already published or at three stars gets a disabled agent button with the pushed
        // text; otherwise the button is enabled and asks for an agent.
        if (status.isPublicTask || status.star == 3)
        {
            m_AgentBtns.interactable = false;
            m_BtnTxts.text = SystemTips.GetTipsContent("Manual_TaskPushed");
        }
        else
        {
            m_BtnTxts.text = SystemTips.GetTipsContent("Manual_AskAgent");
            m_AgentBtns.interactable = true;
        }
        // The get button is enabled only below three stars: star 2 gives true, star 3 gives false.
        m_GetBtn.interactable = status.star >= 3 ? false : true;
        this.gameObject.SetActive(true);
    }

    private void SetAgentCost(int star)
    {
        StaticData.ManulQuestChainTemplate data = ManualLogic.Instance.GetManulQuestChainTemplateById(m_QuestId);
        if (data != null)
        {
            // Reading the property creates the confirmation box if needed, then passes the
            // template's publish pay type and value, with -1 for the last two arguments.
            this.ManualBuyConfirmBox.RefreshTimes(data.PublishPayType, data.PublishPayValue, -1, -1);
        }
    }

    public void CloseView()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickDance()
    {
        // Starts the stage for the chain last passed to ShowView.
        ManualLogic.Instance.EnterStageReq(m_QuestId);
    }

    public void OnClickAgent(int index)
    {
        // The chosen star index is stored in ManualLogic before the cost box is shown.
        ManualLogic.Instance.m_AgentStar = index;
        SetAgentCost(index);
    }
}
