/*
 * Fills one row of the paged message view with rich-text colour markup and a yyyy-MM-dd date. The
 * date is white for Normal messages and yellow for every other type.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CoupleMoreMsgItem : MonoBehaviour
{
    [SerializeField]
    private Text m_MsgText;
    [SerializeField]
    private Text m_DateText;

    public void InitItem(CoupleMsgItem msgItem, CoupleData coupleData)
    {
        StringBuilder totalMsgSB = new StringBuilder("<color=#FFFFFF>[</color>");
        // For FinishWish the bracket holds the message itself and is closed here. No later branch
        // matches FinishWish, so nothing more is appended.
        if (msgItem.MsgType != CoupleMsgType.FinishWish)
        {
            // The colour tag opened here is closed by whichever branch below matches.
            totalMsgSB.Append ("<color=#80ECEE>");
            totalMsgSB.Append(msgItem.SenderName);
        }
        else
        {
            totalMsgSB.Append("<color=#80ECEE>");
            totalMsgSB.Append(msgItem.Msg);
            totalMsgSB.Append("</color>");
            totalMsgSB.Append("<color=#FFFFFF>");
            totalMsgSB.Append("]");
            totalMsgSB.Append("</color>");
        }
        
        // Normal gives "[sender]:msg" with the message in white. The listed event types give
        // "[sender" + joiner + receiver + "]" followed by the message in #CDC429.
        if (msgItem.MsgType == CoupleMsgType.Normal)
        {
            totalMsgSB.Append("</color>");
            totalMsgSB.Append("]");
            totalMsgSB.Append(":");
            totalMsgSB.Append("<color=#FFFFFF>");
            totalMsgSB.Append(msgItem.Msg);
            totalMsgSB.Append("</color>");
        }
        else if (msgItem.MsgType == CoupleMsgType.StartLove 
            || msgItem.MsgType == CoupleMsgType.GetCoupleCloth 
            || msgItem.MsgType == CoupleMsgType.BreakUp
            || msgItem.MsgType == CoupleMsgType.Festival
            || msgItem.MsgType == CoupleMsgType.BreakUpMarry)
        {
            totalMsgSB.Append(SystemTips.GetTipsContent("All_And"));
            totalMsgSB.Append(msgItem.ReceivePlayerName);
            totalMsgSB.Append("</color>");
            totalMsgSB.Append("]");
            totalMsgSB.Append("<color=#CDC429>");
            totalMsgSB.Append(msgItem.Msg);
            totalMsgSB.Append("</color>");
        }
        m_MsgText.text = totalMsgSB.ToString();

        if (msgItem.MsgType == CoupleMsgType.Normal)
        {
            m_DateText.color = Color.white;
        }
        else
        {
            m_DateText.color = Color.yellow;
        }
        StringBuilder posSB = new StringBuilder(msgItem.SendDate.Year.ToString());
        posSB.Append("-").Append(msgItem.SendDate.Month.ToString("D2"))
            .Append("-").Append(msgItem.SendDate.Day.ToString("D2"));
        m_DateText.text = posSB.ToString();
    }
}
