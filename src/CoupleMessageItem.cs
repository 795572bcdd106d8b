/*
 * Lays out one message row and reports its height so a list can stack rows. It builds the
 * bracketed sender text and sizes the text box to fit it. It writes a yyyy-MM-dd date, placed
 * either on the last text line or under it. It then places a split line and adds each part's
 * height into m_ItemHeight.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CoupleMessageItem : MonoBehaviour
{
    [SerializeField]
    private Text m_DateText;
    [SerializeField]
    private float m_LineWidth;
    [SerializeField]
    private Text m_MsgText;
    [SerializeField]
    private Image m_SplitLine;
    private float m_ItemHeight = 0.0f;

    public void InitItem(CoupleMsgItem msgItem)
    {
        // Height is reset first, so a null item reports zero.
        m_ItemHeight = 0.0f;
        if (msgItem == null)
        {
            return;
        }

        StringBuilder totalMsgSB = new StringBuilder("[");
        totalMsgSB.Append(msgItem.SenderName);
        // Normal messages read "[sender]:msg", and the listed event types read "[sender" + joiner
        // + receiver + "]msg". Any other type gets no closing bracket.
        if (msgItem.MsgType == CoupleMsgType.Normal)
        {
            totalMsgSB.Append("]:");
        }
        else if (msgItem.MsgType == CoupleMsgType.StartLove 
            || msgItem.MsgType == CoupleMsgType.GetCoupleCloth 
            || msgItem.MsgType == CoupleMsgType.BreakUp
            || msgItem.MsgType == CoupleMsgType.Festival
            || msgItem.MsgType == CoupleMsgType.FinishWish
            || msgItem.MsgType == CoupleMsgType.BreakUpMarry)
        {
            totalMsgSB.Append(SystemTips.GetTipsContent("All_And"));
            totalMsgSB.Append(msgItem.ReceivePlayerName);
            totalMsgSB.Append("]");
        }
        totalMsgSB.Append(msgItem.Msg);

        m_MsgText.text = totalMsgSB.ToString();
        m_MsgText.rectTransform.sizeDelta = new Vector2(m_MsgText.rectTransform.sizeDelta.x, m_MsgText.preferredHeight + 1);
        m_ItemHeight += m_MsgText.rectTransform.sizeDelta.y;

        // Estimated wrapped line count. For example, preferredWidth 450 with m_LineWidth 200 gives
        // 2 after truncation, plus 1, so 3 lines.
        int lineCount = (int)(m_MsgText.preferredWidth / m_LineWidth) + 1;

        StringBuilder posSB = new StringBuilder(msgItem.SendDate.Year.ToString());
        posSB.Append("-").Append(msgItem.SendDate.Month.ToString("D2"))
            .Append("-").Append(msgItem.SendDate.Day.ToString("D2"));
        m_DateText.text = posSB.ToString();
        m_DateText.rectTransform.sizeDelta = new Vector2(m_DateText.rectTransform.sizeDelta.x, m_DateText.preferredHeight + 1);


        float dateTextPosY;
        float splitLinePosY;
        // Message and date widths are checked against the room on those lines, e.g. 450+80=530 <=
        // 600. If they fit, the date sits on the last line, one date height above the text bottom.
        // If not, it goes below the text and its height is added to the row.
        if (m_MsgText.preferredWidth + m_DateText.preferredWidth <= m_LineWidth * lineCount)
        {
            dateTextPosY = -m_MsgText.rectTransform.sizeDelta.y + m_DateText.rectTransform.sizeDelta.y;
        }
        else
        {
            dateTextPosY = -m_MsgText.rectTransform.sizeDelta.y;
            m_ItemHeight += m_DateText.rectTransform.sizeDelta.y;
        }
        m_DateText.rectTransform.anchoredPosition = new Vector2(m_DateText.rectTransform.anchoredPosition.x, dateTextPosY);

        // The line sits 2 units below the date. The extra 4 in the height leaves a gap around it.
        splitLinePosY = dateTextPosY - m_DateText.rectTransform.sizeDelta.y - 2;
        m_SplitLine.rectTransform.anchoredPosition = new Vector2(m_SplitLine.rectTransform.anchoredPosition.x, splitLinePosY);
        m_ItemHeight += m_SplitLine.rectTransform.sizeDelta.y + 4;
    }

    public float GetItemHeight()
    {
        return m_ItemHeight;
    }
}
