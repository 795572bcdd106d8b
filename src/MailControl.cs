/*
 * Runs the mail window, linking the paged mail list in MailElemGroup with the single-mail
 * MailDetailView. On show it attaches the shared item detail view, fills the list from MailLogic
 * and hides the detail view. While enabled it listens for read, draw, delete and new-mail events.
 * A read marks the row and opens the detail; a draw marks rows and, when it covers the open mail,
 * its attachments. Delete and new-mail events rebuild the list and close the detail.
 */
using UnityEngine;
using Protocols;

public class MailControl : UIWindow {

    [SerializeField]
    private MailElemGroup m_MailElemGroup;

    [SerializeField]
    private MailDetailView m_DetailView;

    protected override void PrepareToShow (object uiData) {
        CommonUI.Instance.ItemDetailView.AttachTo (transform, true);
        m_MailElemGroup.ShowView (MailLogic.Instance.GetMailList (), this);
        m_DetailView.ShowView (null);
    }

    protected override void AlreadyHide () {
        // Pairs with AttachTo in PrepareToShow, so the shared item detail view is released
        // whenever this window hides.
        CommonUI.Instance.ItemDetailView.Free ();
    }

    protected override void OnDoEnable () {
        EventManager.AddL2UEventListener ("L2U_Mail_DeleteMailRsp", OnHandleDeleteMailRsp);
        EventManager.AddL2UEventListener<MailItemBody> ("L2U_Mail_ReadMailRsp", OnHandleReadMailRsp);
        // Each listener added here has a matching removal in OnDoDisable with the same event name
        // and handler, so responses reach the window only while it is enabled.
        EventManager.AddL2UEventListener<System.Collections.Generic.List<long>> ("L2U_Mail_DrawAttacherRsp", OnHandleDrawAttacherRsp);
        EventManager.AddL2UEventListener ("L2U_Mail_ReceivingNtf", OnHandleMailNtf);
    }

    protected override void OnDoDisable () {
        EventManager.RemoveL2UEventListener ("L2U_Mail_DeleteMailRsp", OnHandleDeleteMailRsp);
        EventManager.RemoveL2UEventListener<MailItemBody> ("L2U_Mail_ReadMailRsp", OnHandleReadMailRsp);
        EventManager.RemoveL2UEventListener<System.Collections.Generic.List<long>> ("L2U_Mail_DrawAttacherRsp", OnHandleDrawAttacherRsp);
        EventManager.RemoveL2UEventListener ("L2U_Mail_ReceivingNtf", OnHandleMailNtf);
    }

    public void OnCloseMail () {
        UIManager.HideUI (EWndID.UI_Mail);
        UIManager.ShowUISync (GlobalFunc.GetCurSceneWndID ());
    }

    public void HideDetailView () {
        m_DetailView.ShowView (null);
    }

    private void OnHandleReadMailRsp (MailItemBody mailItem) {
        m_MailElemGroup.SetElemRead (mailItem.mailItemId);
        m_DetailView.ShowView (mailItem);
    }

    private void OnHandleDrawAttacherRsp (System.Collections.Generic.List<long> mailIdList) {
        m_MailElemGroup.SetElemAttachersDrawn (mailIdList);

        // The detail view is updated only when the mail it last showed is among the drawn ids.
        if (mailIdList.Contains (m_DetailView.CurrentMailId)) {
            m_DetailView.DrawAttachers ();
        }
    }

    private void OnHandleDeleteMailRsp () {
        m_MailElemGroup.ShowView (MailLogic.Instance.GetMailList (), this);
        m_DetailView.ShowView (null);
    }

    private void OnHandleMailNtf () {
        m_MailElemGroup.ShowView (MailLogic.Instance.GetMailList (), this);
        m_DetailView.ShowView (null);
    }
}
