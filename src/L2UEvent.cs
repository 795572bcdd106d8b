/// <summary>
/// Logic-to-UI events the mail and mall parts name as enum values; callers pass ToString(), which is
/// the event's name.
/// </summary>
public enum L2UEvent
{
    L2U_GetUpdateGoodsListRsp,
    L2U_Mail_DeleteMailRsp,
    L2U_Mail_DrawAttacherRsp,
    L2U_Mail_MailStatusChanged,
    L2U_Mail_ReadMailRsp,
    L2U_Mail_ReceivingNtf,
    L2U_Mail_SendMailRsp
}
