/*
 * A single row in the server list. SelectServerControl calls InitTemplate once per new row, then
 * RefreshData to fill and show it, and ClearData when it goes back to the pool. A click sends the
 * row to SelectServerControl.SelectServer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerItem : MonoBehaviour
{
    [SerializeField]
    Text m_TxtServerName;

    [SerializeField]
    Text m_TxtState;

    [SerializeField]
    Image m_SignImage;

    SelectServerControl m_SelectServerControl;

    public ServerInfo m_ServerInfo;

    /// <summary>
    /// Resets scale, rotation and position after parenting so every row starts from the same
    /// layout; it also stores the callback target that OnSelectServer needs.
    /// </summary>
    public void InitTemplate(Transform m_ParentTrans, SelectServerControl selectServerControl)
    {
        this.gameObject.SetActive(false);
        RectTransform rectItem = this.GetComponent<RectTransform>();
        rectItem.SetParent(m_ParentTrans);
        rectItem.localScale = Vector3.one;
        rectItem.localRotation = Quaternion.identity;
        rectItem.anchoredPosition3D = Vector3.zero;
        m_SelectServerControl = selectServerControl;
    }

    public void RefreshData(ServerInfo info)
    {
        m_ServerInfo = info;
        m_TxtServerName.text = info.m_ServerName;
        if(info.m_ServerRecommend==(int)ServerReCommends.Recommended)
        {
            this.m_SignImage.gameObject.SetActive(true);
        }
        else
        {
            this.m_SignImage.gameObject.SetActive(false);
        }

        // Any state other than Normal, Idle or Busy, including unknown values, shows the
        // maintenance text.
        switch ((ServerStates)info.m_ServerState)
        { 
            case ServerStates.Normal:
                m_TxtState.text = SystemTips.GetTipsContent("Line_Normal");
                break;
            case ServerStates.Idle:
                m_TxtState.text = SystemTips.GetTipsContent("Line_Idle");
                break;
            case ServerStates.Busy:
                m_TxtState.text = SystemTips.GetTipsContent("Line_Busy");
                break;
            default:
                m_TxtState.text = SystemTips.GetTipsContent("Server_Maintain");
                break;
        }
        this.gameObject.SetActive(true);
    }

    public void OnSelectServer()
    {
        m_SelectServerControl.SelectServer(this);
    }

    /// <summary>
    /// With m_ServerInfo null, SelectServer ignores the row and only hides the list.
    /// </summary>
    public void ClearData()
    {
        this.m_ServerInfo = null;
    }
}
