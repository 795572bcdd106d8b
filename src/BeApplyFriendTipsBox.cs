/*
 * Holds incoming friend requests in a queue and always shows the oldest one. Answering sends the
 * agree or refuse flag for that player to the server, removes the request and shows the next one.
 * The box hides when the queue is empty.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The friend requests other players sent, one at a time: agreeing or refusing answers the server
/// and shows the next.
/// </summary>
public class BeApplyFriendTipsBox : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Box;
    [SerializeField]
    private Text m_TipsText;
    [SerializeField]
    private FaceItem m_FaceItem;

    private readonly List<BeApplyFriendModel> m_Applies = new List<BeApplyFriendModel>();

    public void Push(BeApplyFriendModel model)
    {
        // A repeated request from the same player replaces the old one and moves to the back of
        // the queue, so each player appears only once.
        m_Applies.RemoveAll(m => m.FriendInfo.id == model.FriendInfo.id);
        m_Applies.Add(model);
        Refresh();
    }

    public void HideAll()
    {
        m_Applies.Clear();
        Refresh();
    }

    public void OnClickAgree()
    {
        Answer(true);
    }

    public void OnClickRefuse()
    {
        Answer(false);
    }

    private void Answer(bool agree)
    {
        // A click with nothing queued sends nothing.
        if (m_Applies.Count == 0)
            return;
        AnswerApplyFriendReq req = new AnswerApplyFriendReq();
        req.applyPlayerId = m_Applies[0].FriendInfo.id;
        req.agree = agree;
        ClientNet.SendMessage(req);
        // Removed right after sending, without waiting for a reply, so the next request shows at
        // once.
        m_Applies.RemoveAt(0);
        Refresh();
    }

    private void Refresh()
    {
        if (m_Applies.Count == 0)
        {
            m_Box.SetActive(false);
            return;
        }
        FriendInfo info = m_Applies[0].FriendInfo;
        m_TipsText.text = SystemTips.GetTipsContent("Friend_BeApplied", info.name);
        m_FaceItem.InitImageItem(info.id, info.sex, info.headIcon, info.headFrameID);
        m_Box.SetActive(true);
    }
}
