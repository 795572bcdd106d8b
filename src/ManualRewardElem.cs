using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One handbook level of the reward list: the level, the items it gives the player's sex and its
/// resources (reward text "itemId,count|itemId,count"), and its claim button, open while the
/// level's reward is ready.
/// </summary>
public class ManualRewardElem : MonoBehaviour
{
    public int m_Level;

    [SerializeField]
    private Text m_LevelText;
    [SerializeField]
    private CommonItemBrief[] m_Items;
    [SerializeField]
    private LayoutElement m_LayoutElement;
    [SerializeField]
    private Text m_StatusText;
    [SerializeField]
    private Button m_GetBtn;

    public void InitItems(ManulLevelConf conf)
    {
        m_Level = conf.ManualLevel;
        m_LevelText.text = conf.ManualLevel.ToString();
        string reward = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male ? conf.MaleReward : conf.FemaleReward;
        List<CommonItemInfo> items = ParseReward(reward);
        items.AddRange(ParseReward(conf.ResourceReward));
        for (int i = 0; i < m_Items.Length; ++i)
        {
            m_Items[i].gameObject.SetActive(i < items.Count);
            if (i < items.Count)
                m_Items[i].InitItem(items[i], false, false);
        }
        EManualRewardStatus status;
        ManualLogic.Instance.m_DicStatus.TryGetValue(conf.Id, out status);
        m_StatusText.text = SystemTips.GetTipsContent(status == EManualRewardStatus.Rewarded ? "All_HaveGet"
            : status == EManualRewardStatus.ReadyForReward ? "All_Get"
            : status == EManualRewardStatus.UnLock ? "All_NotComplete" : "All_Over");
        m_GetBtn.interactable = status == EManualRewardStatus.ReadyForReward;
    }

    public float GetPreferredWidth()
    {
        return m_LayoutElement.preferredWidth;
    }

    public void OnClickGet()
    {
        GetManualLevelRewardReq req = new GetManualLevelRewardReq();
        req.manualLevel = m_Level;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GET_MANUAL_LEVEL_REWARD_RSP);
    }

    public static List<CommonItemInfo> ParseReward(string reward)
    {
        List<CommonItemInfo> items = new List<CommonItemInfo>();
        if (string.IsNullOrEmpty(reward))
            return items;
        foreach (string part in reward.Split('|'))
        {
            string[] fields = part.Split(',');
            CommonItemInfo info = new CommonItemInfo();
            if (fields.Length == 0 || !int.TryParse(fields[0], out info.ItemId))
                continue;
            if (fields.Length > 1)
                int.TryParse(fields[1], out info.Count);
            items.Add(info);
        }
        return items;
    }
}
