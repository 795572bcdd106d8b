using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One quest chain of the handbook: its name, stars earned of the total, a lock below its unlock
/// level and the reward hint; a click asks the server for the chain's quests.
/// </summary>
public class ManualQuestElem : MonoBehaviour
{
    public int m_ChainId;

    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_StarText;
    [SerializeField]
    private GameObject m_LockObj;
    [SerializeField]
    private GameObject m_RewardTips;

    private ManulQuestChainConf m_Conf;

    public void InitItem(ManulQuestChainConf conf, int totalStar, int star, bool tipsStatus)
    {
        m_Conf = conf;
        m_ChainId = conf.Id;
        m_NameText.text = conf.QuestChainName;
        m_StarText.text = star + "/" + totalStar;
        m_LockObj.SetActive(ManualLogic.Instance.m_ManualLevel < conf.UnlockLevel);
        RefreshTips(tipsStatus);
    }

    public void RefreshTips(bool status)
    {
        m_RewardTips.SetActive(status);
    }

    public void OnClickItem()
    {
        if (ManualLogic.Instance.m_ManualLevel < m_Conf.UnlockLevel)
            return;
        OpenQuestChainBranchUIReq req = new OpenQuestChainBranchUIReq();
        req.questChainTypeID = m_Conf.Id;
        ClientNet.SendMessage(req);
    }
}
