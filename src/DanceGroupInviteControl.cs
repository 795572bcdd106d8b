/*
 * Queues incoming dance group invitations and shows them one at a time in a single dialog. Push
 * adds an invite unless one from the same role name is already waiting. ShowView then displays the
 * head of the queue, but only when nothing is on screen. Accepting sends an accepting request and
 * drops the whole queue, while declining refuses the current invite, removes it and shows the next
 * one.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class DanceGroupInviteControl : MonoBehaviour
{
    private uint m_DGId;
    [SerializeField]
    private Text m_PlayerName;
    [SerializeField]
    private Text m_Level;
    [SerializeField]
    private Text m_DGName;
    [SerializeField]
    private Image m_Bradge;
    /// <summary>
    /// Guards ShowView so that a new Push does not overwrite the invite already on screen.
    /// </summary>
    private bool m_IsShowing;
    private List<InviteInfor> m_InviteInforList = new List<InviteInfor>();
    private InviteInfor m_CurrentInfor;
    
    public Text PlayerName
    {
        get { return m_PlayerName; }
        set { m_PlayerName = value; }
    }

    public Text Level
    {
        get { return m_Level;}
        set { m_Level = value;}
    }

    public Text DGName
    {
        get { return m_DGName; }
        set { m_DGName = value; }
    }

    public Image Bradge
    {
        get { return m_Bradge; }
    }

    public uint DGId
    {
        get { return m_DGId; }
        set { m_DGId = value; }
    }
    public void Push(InviteInfor infor)
    {
        // Duplicates are matched by sender name only, so a second invite from the same player is
        // ignored while the first is still queued.
        for (int i = 0; i < m_InviteInforList.Count; i++)
        {
            if (m_InviteInforList[i].FromRoleName == infor.FromRoleName)
            {
                return;
            }
        }
        m_InviteInforList.Add(infor);
        ShowView();
    }

    public void ShowView()
    {
        if (!m_IsShowing && m_InviteInforList.Count > 0)
        {
            m_IsShowing = true;
            m_CurrentInfor = m_InviteInforList[0];
            m_PlayerName.text = m_CurrentInfor.FromRoleName;
            m_DGName.text = m_CurrentInfor.JoinDGName;
            m_DGId = m_CurrentInfor.JoinDGId;
            m_Level.text = SystemTips.GetTipsContent("All_Level") + m_CurrentInfor.DGLevel;

            // The badge is only changed for indices up to 2, looked up at index minus one. Index 1
            // gives badge 0, index 0 gives -1, which GetGuildBadge answers with null, and larger
            // indices keep the previous invite's sprite.
            if (m_CurrentInfor.BradgeIndex <= 2)
            {
                m_Bradge.sprite = CommonUI.Instance.GetGuildBadge(m_CurrentInfor.BradgeIndex - 1);
            }

            SetViewVisible(true);
        }
    }

    public void OnClickConfirm()
    {
        // The queue is cleared before OnClickClose, so that method finds it empty and only hides
        // the view. m_CurrentInfor still holds the accepted invite for the request.
        m_IsShowing = false;
        m_InviteInforList.Clear();

        ConfirmFriendJoinDanceGroupInvitingReq msg = new ConfirmFriendJoinDanceGroupInvitingReq();
        msg.JoiningDanceGroupId = m_DGId;
        msg.InviterId = m_CurrentInfor.InviterId;
        msg.Accepted = true;
        ClientNet.SendMessage(msg);

        m_InviteInforList.Clear();
        OnClickClose();
    }

    public void OnClickCancle()
    {
        ConfirmFriendJoinDanceGroupInvitingReq msg = new ConfirmFriendJoinDanceGroupInvitingReq();
        msg.JoiningDanceGroupId = m_DGId;
        msg.InviterId = m_CurrentInfor.InviterId;
        msg.Accepted = false;
        ClientNet.SendMessage(msg);

        // The flag is reset so that ShowView can display the next invite, which is at the head
        // once OnClickClose has removed this one.
        m_IsShowing = false;
        OnClickClose();
        this.ShowView();
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
        m_DGId = 0;
        m_IsShowing = false;
        SetViewVisible(false);
    }

    private void OnClickClose()
    {
        if (m_InviteInforList.Count > 0)
        {
            m_InviteInforList.RemoveAt(0);
        }
        SetViewVisible(false);
    }
}
