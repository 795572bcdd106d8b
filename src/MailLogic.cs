/*
 * Keeps the client-side mail list in a lazily created singleton and keeps it in step with the
 * server. RegistLogicMsg ties each mail response and notification to a handler. Each handler
 * checks the error code, updates m_MailList through the helpers below, and broadcasts UI events;
 * every handler except the send response also raises L2U_Mail_MailStatusChanged, so listeners can
 * re-query HasUnreadOrNoReceive. Failed responses show a modal tip through ShowError instead.
 * ClearLogicData drops the list and the singleton, so the next Instance access starts over with an
 * empty list.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;

public class MailLogic : LogicModule
{
    private static MailLogic s_Instance;
    /// <summary>
    /// Mails in display order, with the newest received mail first through AddMail. It is null only
    /// after ClearLogicData. The query methods and AddMail, RemoveMail, MarkMailReaded and
    /// DrawAttachers check for null and do nothing in that case.
    /// </summary>
    List<MailBriefBody> m_MailList = new List<MailBriefBody>();
    /// <summary>
    /// Unread total from the brief-info notification. Only HasUnreadOrNoReceive reads it, and only
    /// when the list is null.
    /// </summary>
    int m_UnreadCount;

    /// <summary>
    /// Private, so instances come only from Instance.
    /// </summary>
    MailLogic() { }

    public static MailLogic Instance
    {
        get { return s_Instance != null ? s_Instance : (s_Instance = new MailLogic()); }
    }

    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MAIL_GETLIST_RSP, OnHandleGetMailListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MAIL_DELETEMAIL_RSP, OnHandleDeleteMailRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MAIL_READMAIL_RSP, OnHandleReadMailRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MAIL_DRAWATTACHER_RSP, OnHandleDrawAttacherRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MAIL_SENDMAIL_RSP, OnHandleSendMailRsp);

        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MAIL_RECEIVING_NTF, OnHandleMailNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MAIL_REMOVING_NTF, OnHandleMailRemoveNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MAIL_MAILLISTBRIEFINFO_NTF, OnHandleMailBriefInfoNtf);
    }

    public override void ClearLogicData()
    {
        base.ClearLogicData();
        m_MailList = null;
        m_UnreadCount = 0;
        // Nulling the singleton makes the next Instance access build a new object with an empty
        // list and a zero unread count.
        s_Instance = null;
    }

    /// <summary>
    /// False only while m_MailList is null, which happens after ClearLogicData; a new instance
    /// starts with an empty, non-null list.
    /// </summary>
    public bool HasInited
    {
        get { return
                m_MailList != null;
        }
    }

    /// <summary>
    /// 获取邮件列表
    /// </summary>
    public List<MailBriefBody> GetMailList()
    {
        // Returns the live list, so callers see later changes. When the list is null, it returns a
        // throwaway empty list, so callers need no null check.
        return m_MailList != null ? m_MailList : new List<MailBriefBody>();
    }

    /// <summary>
    /// 是否还有未读或者还有未领取的邮件
    /// </summary>
    public bool HasUnreadOrNoReceive()
    {
        // Without a list, the server's unread count from the brief-info notification decides. With
        // a list, that count is ignored and each entry is checked instead.
        if (m_MailList == null)
        {
            if (m_UnreadCount > 0)
            {
                return true;
            }
        }
        else
        {
            for (int i = 0; i < m_MailList.Count; i++)
            {
                // Status 1 means unread, since MarkMailReaded sets 2 for read. A mail without
                // attachments does not count as pending once it has been read.
                if (m_MailList[i].status == 1 || (m_MailList[i].hasAttacher && !m_MailList[i].IsDrawAttachedItems))//未查看 或 有附件尚未获取
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 是否为系统邮件
    /// </summary>
    public bool IsSystemMail(long mailId)
    {
        if (m_MailList != null)
        {
            for (int i = 0; i < m_MailList.Count; i++)
            {
                MailBriefBody mail = m_MailList[i];
                if (mail.mailItemId == mailId)
                {
                    // The first entry with this id decides; an id that is not in the list yields
                    // false.
                    return mail.mailItemType == 2;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 是否有附件可以领取
    /// </summary>
    public bool HasAttachersToDraw(long mailId)
    {
        if (m_MailList != null)
        {
            for (int i = 0; i < m_MailList.Count; i++)
            {
                MailBriefBody mail = m_MailList[i];
                if (mail.mailItemId == mailId)
                {
                    // A match with no undrawn attachment does not return, so the scan goes on and
                    // ends in false unless a later entry with the same id qualifies.
                    if (mail.hasAttacher && !mail.IsDrawAttachedItems)
                    {
                        return true;
                    } 
                }
            }
        }

        return false;
    }



    /// <summary>
    /// 获取邮件回复
    /// </summary>
    void OnHandleGetMailListRsp(Protocol protocl)
    {
        var netMsg = protocl.GetBody() as GetRoleMailListRsp;
        if (netMsg != null)
        {
            if (netMsg.error == Error.ErrorID.ERR_SUCCEED)
            {
                // A null mails array leaves the current list as it is, yet the status event below
                // still fires.
                SetMailList(netMsg.mails);
                EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_MailStatusChanged.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(netMsg.error);
            }
        }
    }

    /// <summary>
    /// 删除邮件回复
    /// </summary>
    void OnHandleDeleteMailRsp(Protocol protocl)
    {
        var netMsg = protocl.GetBody() as DeleteMailRsp;
        if (netMsg != null)
        {
            if (netMsg.error == Error.ErrorID.ERR_SUCCEED)
            {
                // Only ids the server reports as deleted are removed; RemoveMail skips ids that
                // are not in the local list.
                long[] ids = netMsg.succeededMailItemIds;
                if (ids != null)
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        RemoveMail(ids[i]);
                    }
                }

                EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_DeleteMailRsp.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
                EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_MailStatusChanged.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(netMsg.error);
            }
        }
    }

    /// <summary>
    /// 读邮件回复
    /// </summary>
    void OnHandleReadMailRsp(Protocol protocl)
    {
        var netMsg = protocl.GetBody() as ReadMailRsp;
        if (netMsg != null)
        {
            if (netMsg.error == Error.ErrorID.ERR_SUCCEED)
            {
                // Sets status 2 on the local brief entry, while the full mail item goes to the UI
                // as the event payload.
                MarkMailReaded(netMsg.mailItem.mailItemId);
                EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_ReadMailRsp.ToString(), netMsg.mailItem, MessengerMode.DONT_REQUIRE_LISTENER);
                EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_MailStatusChanged.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(netMsg.error);
            }
        }
    }

    /// <summary>
    /// 领取附件回复
    /// </summary>
    void OnHandleDrawAttacherRsp(Protocol protocl)
    {
        var netMsg = protocl.GetBody() as DrawMailAttacherRsp;
        if (netMsg != null)
        {
            if (netMsg.error == Error.ErrorID.ERR_SUCCEED)
            {
                List<long> list = netMsg.mailItemIdList;
                //错误处理
                if (netMsg.errorMap != null)
                {
                    // Walks backwards so RemoveAt does not shift entries not yet visited. For [5,
                    // 7, 9] with 7 in errorMap, i=2 keeps 9, i=1 removes 7 and i=0 keeps 5,
                    // leaving [5, 9]. The server's list is trimmed in place, so failed mails stay
                    // undrawn and are left out of the event payload.
                    for (int i = (list.Count - 1); i >= 0; i--)
                    {
                        if (netMsg.errorMap.ContainsKey(list[i]))
                        {
                            // One tip box appears for each failed mail.
                            ShowError(netMsg.errorMap[list[i]]);//打印报错
                            list.RemoveAt(i);//去掉异常的附件删除
                        }
                    }
                }

                DrawAttachers(list);
                EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_DrawAttacherRsp.ToString(), list, MessengerMode.DONT_REQUIRE_LISTENER);
                EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_MailStatusChanged.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(netMsg.error);
            }
        } 
    }

    /// <summary>
    /// 查看发送邮件回复
    /// </summary>
    void OnHandleSendMailRsp(Protocol protocl)
    {
        var netMsg = protocl.GetBody() as SendMailRsp;
        if (netMsg == null)
        {
            return;
        }
        // Sending changes no local mail state, so only the send event is raised.
        if (netMsg.error == Error.ErrorID.ERR_SUCCEED)
        {
            EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_SendMailRsp.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(netMsg.error);
        }
    }



    /// <summary>
    /// 收到新邮件的提示
    /// </summary>
    void OnHandleMailNtf(Protocol protocl)
    {
        MailReceivingNtf netMsg = protocl.GetBody() as MailReceivingNtf;
        if (netMsg != null && netMsg.briefBody != null)
        {
            // Goes to the front of the list; it is dropped without notice if the list is null.
            AddMail(netMsg.briefBody);
            EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_ReceivingNtf.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_MailStatusChanged.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// 删除邮件提示(过期)
    /// </summary>
    void OnHandleMailRemoveNtf(Protocol protocol)
    {
        MailRemovingNtf netMsg = protocol.GetBody() as MailRemovingNtf;
        if (netMsg != null)
        {
            List<long> removeMailIds = netMsg.removingMailItemIds;
            if (removeMailIds != null && removeMailIds.Count > 0)
            {
                for (int i = 0; i < removeMailIds.Count; i++)
                {
                    RemoveMail(removeMailIds[i]);
                }
            }
            // Broadcast even when the notification carries no ids.
            EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_MailStatusChanged.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    //邮件汇总
    void OnHandleMailBriefInfoNtf(Protocol protocol)
    {
        MailListBriefInfoNtf netMsg = protocol.GetBody() as MailListBriefInfoNtf;

        if (netMsg != null)
        {
            // Only the unread count is kept.
            SetMailBriefInfo(netMsg.UnReadCount, netMsg.TotalCount);
            EventManager.BroadcastL2UEvent(L2UEvent.L2U_Mail_MailStatusChanged.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }


    void ShowError(Error.ErrorID errorId)
    {
        // The error enum's name is the key for the tip text; the OK box has no callback.
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(errorId.ToString()), string.Empty), null);
    }


    //以下为MailLogic自己的接口
    void SetMailList(MailBriefBody[] mails)
    {
        if (mails != null)
        {
            // Clear then AddRange replaces the contents but keeps the same list object, so lists
            // already returned by GetMailList see the new mails.
            m_MailList.Clear();
            m_MailList.AddRange(mails);
        }
    }

    public void SetMailBriefInfo(int unreadCount,int totalCount)
    {
        m_UnreadCount = unreadCount;
    }

    public void AddMail(MailBriefBody mail)
    {
        if (mail != null && m_MailList != null)
        { 
            // Index 0 keeps the newest mail first.
            m_MailList.Insert(0, mail);
        }
    }

    public void RemoveMail(long id)
    {
        if (m_MailList != null)
        {
            for (int i = 0; i < m_MailList.Count; i++)
            {
                if (m_MailList[i].mailItemId == id)
                {
                    // Only the first entry with this id is removed; a duplicate id would remain.
                    m_MailList.RemoveAt(i); 
                    return;
                }
            }
        }
    }

    public void MarkMailReaded(long mailId)
    {
        if (m_MailList != null)
        {
            for (int i = 0; i < m_MailList.Count; i++)
            {
                // There is no break, so every entry with this id is marked.
                if (m_MailList[i].mailItemId == mailId)
                {
                    m_MailList[i].status = 2;//已读
                }
            }
        }

    }

    public void DrawAttachers(List<long> mailIdList)
    {
        if (m_MailList != null)
        {
            for (int i = 0; i < m_MailList.Count; i++)
            {
                // Compares every mail against every id, so the cost grows with list length times
                // id count; mailIdList must not be null.
                for (int j = 0; j < mailIdList.Count; j++)
                {
                    if (m_MailList[i].mailItemId == mailIdList[j])
                    { 
                        m_MailList[i].IsDrawAttachedItems = true;
                    }
                }
            }
        }

    }
}
