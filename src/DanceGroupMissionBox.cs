/*
 * Fills the mission view from the server's reply and sends the draw request for the main player's
 * group. The view changes only when a new reply is passed to SetDanceGroupMission.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dance group's mission: its text, progress and reward items; the draw button works once the
/// mission is reached and its reward not yet drawn.
/// </summary>
public class DanceGroupMissionBox : MonoBehaviour
{
    [SerializeField]
    private Text m_DescText;
    [SerializeField]
    private Text m_ProgressText;
    [SerializeField]
    private CommonItemBase[] m_RewardItems;
    [SerializeField]
    private Button m_DrawBtn;
    [SerializeField]
    private GameObject m_DrawnMark;

    public void SetDanceGroupMission(GetDGActivityMissionInfoRsp rsp)
    {
        DGActivityMissionItemBody mission = rsp.MissionItem;
        m_DescText.text = mission.MissionDescription;
        // Example: 3 reached of 5 required shows "3/5".
        m_ProgressText.text = mission.ReachCount + "/" + mission.RequiredCount;
        int count = mission.RewardGameItemSet == null ? 0 : mission.RewardGameItemSet.Count;
        for (int i = 0; i < m_RewardItems.Length; ++i)
        {
            // Slots past the reward count are hidden, and all of them are when the set is null.
            // Rewards beyond the slot count are not shown.
            m_RewardItems[i].gameObject.SetActive(i < count);
            if (i < count)
                m_RewardItems[i].InitItem(mission.RewardGameItemSet[i].Key, false, false);
        }
        // Example: 5 of 5 reached and not drawn enables the button, and so does 6 of 5, because
        // the test is >=. Once drawn, the button stays off and the drawn mark shows.
        m_DrawBtn.interactable = !rsp.RewardIsDrawn && mission.ReachCount >= mission.RequiredCount;
        m_DrawnMark.SetActive(rsp.RewardIsDrawn);
    }

    public void OnClickDraw()
    {
        DrawDGActivityMissionRewardReq req = new DrawDGActivityMissionRewardReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        // The button is not disabled here; its state changes only with the next
        // SetDanceGroupMission.
        ClientNet.SendMessage(req);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
