/*
 * Sends a find-group request for the id typed in m_SearchDGid, but only when the text is non-empty
 * and made solely of the digits '0' to '9'; otherwise a tip explains the problem.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
public class SearchDGGroup : MonoBehaviour
{
    [SerializeField]
    private InputField  m_SearchDGid;
    [SerializeField]
    private DanceGroupPagination m_DGPagination;

    public void OnSearchClick()
    {
        uint id = 0;
        // The request is built before validation but sent only when the text passes both checks.
        uint.TryParse(m_SearchDGid.text, out id);
        FindDanceGroupReq req = new FindDanceGroupReq();
        req .GroupId = id;
        bool isOnlyNumber = true;
        foreach (char c in m_SearchDGid.text)
        {
            short charCode = System.Convert.ToInt16(c);
            // 48 and 57 are the codes of '0' and '9'; any other character marks the text invalid.
            if (charCode < 48 || charCode > 57)
            {
                isOnlyNumber = false;
                break;
            }
        }
        if (m_SearchDGid.text.Length > 0)
        {
            if(!isOnlyNumber)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_OnlyNumberId"), string.Empty, null, false), null);
            }
            else
            {
                ClientNet.SendMessage(req);
            }
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("DG_IdIsEmpty"), false);
        }
    }
}
