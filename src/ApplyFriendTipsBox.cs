using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player to confirm a friend request to another player, with the call (how the
/// applicant names the other) chosen by its toggles.
/// </summary>
public class ApplyFriendTipsBox : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_LevelText;
    [SerializeField]
    private FaceItem m_FaceItem;
    [SerializeField]
    private Toggle[] m_CallToggles;

    private FriendInfo m_FriendInfo;

    public void RefreshUI(FriendInfo info)
    {
        m_FriendInfo = info;
        m_NameText.text = info.name;
        m_LevelText.text = info.level.ToString();
        m_FaceItem.InitImageItem(info.id, info.sex, info.headIcon, info.headFrameID);
        if (m_CallToggles.Length > 0)
        {
            m_CallToggles[0].isOn = true;
        }
    }

    /// <summary>
    /// Calls count from 1, in the order of the toggles.
    /// </summary>
    public void OnClickOk()
    {
        if (m_FriendInfo != null)
        {
            ApplyAddFriendReq req = new ApplyAddFriendReq();
            req.targetPlayerId = m_FriendInfo.id;
            for (int i = 0; i < m_CallToggles.Length; i++)
            {
                if (m_CallToggles[i].isOn)
                {
                    req.call = i + 1;
                    break;
                }
            }
            ClientNet.SendMessage(req);
        }
        gameObject.SetActive(false);
    }

    public void OnClickCancel()
    {
        gameObject.SetActive(false);
    }
}
