using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

/// <summary>
/// The handbook's level rewards: every level that gives one, in order, scrolled to and marking the
/// first ready to claim; drawn again when a claim is answered.
/// </summary>
public class ManualRewardView : UINetBehaviour
{
    [SerializeField]
    private ManualListView m_ListView;

    protected override void OnDoEnable()
    {
        AttachUIMsgProcessor((ushort)ProtoID.CMD_GET_MANUAL_LEVEL_REWARD_RSP, netmsg => InitRewardView());
    }

    protected override void OnDoDisable()
    {
        DetachUIMsgProcessor((ushort)ProtoID.CMD_GET_MANUAL_LEVEL_REWARD_RSP);
    }

    public void InitRewardView()
    {
        List<ManulLevelConf> levels = new List<ManulLevelConf>(ManualLogic.Instance.m_RewardDic.Values);
        levels.Sort((a, b) => a.ManualLevel.CompareTo(b.ManualLevel));
        int top = levels.FindIndex(conf => ManualLogic.Instance.m_DicStatus[conf.Id] == EManualRewardStatus.ReadyForReward);
        gameObject.SetActive(true);
        m_ListView.RefreshData(levels, top, top >= 0);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }
}
