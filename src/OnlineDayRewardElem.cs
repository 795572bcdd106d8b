using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day of the online reward activity: its time, the items for the player's sex and the get
/// button, which works while the reward can be got.
/// </summary>
public class OnlineDayRewardElem : MonoBehaviour
{
    public OnlineRewardStaticData m_OnlineRewardStaticData;

    [SerializeField]
    private Text m_TimeText;
    [SerializeField]
    private CommonItemBrief[] m_Items;
    [SerializeField]
    private Button m_GetBtn;
    [SerializeField]
    private GameObject m_GotMark;

    public void InitUI(OnlineRewardStaticData data)
    {
        m_OnlineRewardStaticData = data;
        m_TimeText.text = data.BeginTime + " - " + data.EndTime;
        string reward = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male ? data.MaleRewardItem : data.FemaleRewardItem;
        List<CommonItemInfo> items = ManualRewardElem.ParseReward(reward);
        for (int i = 0; i < m_Items.Length; ++i)
        {
            m_Items[i].gameObject.SetActive(i < items.Count);
            if (i < items.Count)
                m_Items[i].InitItem(items[i], false, false);
        }
    }

    public void RefreshUI(EOnlineRewardState state)
    {
        m_GetBtn.interactable = state == EOnlineRewardState.CanGetReward;
        m_GotMark.SetActive(state == EOnlineRewardState.AlreadyGetGetReward);
    }

    public void OnClickGet()
    {
        ActivityLogic.Instance.SendPlayerGetOnlineRewardReq(m_OnlineRewardStaticData.ActivityId, m_OnlineRewardStaticData.Id);
    }
}
