/*
 * Builds the list of quest chains from ManualLogic's chain configuration and fills each item with
 * its stars, total stars and whether the chain is in the given reward list. ShowView stores that
 * list, sends a branch-UI request when ManualStageLogic reports a return, rebuilds the items and
 * warns when the manual level is 0. Item objects are pooled: every existing one is hidden, only
 * the shortfall is instantiated, and each config entry then refills and shows its own slot. A
 * branch response passed to OpenBranchUI fills a message view that is created on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;

public class QuestLineView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_QuestItemPreb;
    [SerializeField]
    private RectTransform m_ItemContainer;

    private List<ManualQuestElem> m_Elems = new List<ManualQuestElem>();
    private Dictionary<int, StaticData.ManulQuestChainConf> m_Conf = new Dictionary<int, StaticData.ManulQuestChainConf>();
    private List<int> m_RewardChainList = new List<int>();
    [SerializeField]
    private GameObject m_QuestMessagePreb;
    private QuestMessageView m_QuestMessageView;

    public QuestMessageView QuestMessageView
    {
        get
        {
            // The message view is instantiated once, parented to this view's grandparent with zero
            // position and size, and then cached.
            if (m_QuestMessageView == null)
            {
                GameObject msgView = GameObject.Instantiate(m_QuestMessagePreb);
                msgView.transform.SetParent(this.transform.parent.parent);
                msgView.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                msgView.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                msgView.transform.localScale = Vector3.one;
                m_QuestMessageView = msgView.GetComponent<QuestMessageView>();
            }
            return m_QuestMessageView;
        }
    }

    public void ShowView(List<int> templateList)
    {
        m_RewardChainList = templateList;
        // When returning from a stage, this requests the branch UI for the quest type of the chain
        // last shown, taken from m_CurQuestChainId.
        if (ManualStageLogic.Instance.m_Return)
        {
            int QuestTypeID = ManualLogic.Instance.GetManulQuestChainTemplateById(ManualLogic.Instance.m_CurQuestChainId).QuestTypeID;
            var req = new OpenQuestChainBranchUIReq();
            req.questChainTypeID = QuestTypeID;
            ClientNet.SendMessage(req);
        }
        CheckAndReuseItem();
        if (ManualLogic.Instance.m_ManualLevel == 0)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Manual_InactiveManual"), false);
        }
        this.gameObject.SetActive(true);
    }

    public void HideView()
    {
        // Reading the property instantiates the message view if it does not exist yet, so it is
        // created before being hidden.
        if (this.QuestMessageView != null)
        {
            this.QuestMessageView.HideView();
        }
        this.gameObject.SetActive(false);
    }

    private void CheckAndReuseItem()
    {
        // The configuration reference is taken from ManualLogic only while the local dictionary is
        // empty, and is then kept for later calls.
        if (m_Conf == null || m_Conf.Count == 0)
        {
            m_Conf = ManualLogic.Instance.m_DicQuestChainConf;
        }
        // All pooled items are hidden first, so slots without a matching config stay hidden.
        for (int i = 0; i < m_Elems.Count; i++)
        {
            m_Elems[i].gameObject.SetActive(false);
        }
        // Only the shortfall is created: with 3 pooled items and 5 configs, 2 new items are
        // instantiated.
        for (int i = m_Elems.Count; i < m_Conf.Count; i++)
        {
            GameObject item = Instantiate(m_QuestItemPreb);
            ManualQuestElem elem = item.GetComponent<ManualQuestElem>();
            m_Elems.Add(elem);
            var rt = item.gameObject.transform;
            rt.SetParent(m_ItemContainer);
            GlobalFunc.InitialTransform(rt);
            item.SetActive(false);
        }

        foreach (var config in m_Conf)
        {
            int star = 0;
            int totalStar = 0;
            bool TipsStatus = false;
            // If a chain has no entry, TryGetValue leaves star and totalStar at 0.
            if (ManualLogic.Instance.m_Stars != null)
            {
                ManualLogic.Instance.m_Stars.TryGetValue(config.Key, out star);
            }
            if (ManualLogic.Instance.m_TotalStar != null)
            {
                ManualLogic.Instance.m_TotalStar.TryGetValue(config.Key, out totalStar);
            }
            // A null or empty reward list leaves the tip off for every chain.
            if (m_RewardChainList != null && m_RewardChainList.Count > 0)
            {
                TipsStatus = m_RewardChainList.Contains(config.Value.Id);
            }
            // The slot is config.Key - 1, so keys must run from 1 to the config count: key 1 fills
            // slot 0.
            m_Elems[config.Key - 1].InitItem(config.Value, totalStar, star, TipsStatus);
            m_Elems[config.Key - 1].gameObject.SetActive(true);

        }
    }

    public void RefreshTipsStatus(List<int> templateList)
    {
        // Every pooled item is refreshed, including hidden ones; a null or empty list turns all
        // tips off.
        if (templateList != null && templateList.Count > 0)
        {
            bool status = false;
            for (int i = 0; i < m_Elems.Count; i++)
            {
                status = templateList.Contains(m_Elems[i].m_ChainId);
                m_Elems[i].RefreshTips(status);
            }
        }
        else
        {
            for (int i = 0; i < m_Elems.Count; i++)
            {
                m_Elems[i].RefreshTips(false);
            }
        }
    }

    public void OpenBranchUI(Protocols.OpenQuestChainBranchUIRsp rsp)
    {
        // Reading the property creates the message view if needed, and the view is then filled
        // from the response.
        this.QuestMessageView.InitView(rsp);
    }
}
