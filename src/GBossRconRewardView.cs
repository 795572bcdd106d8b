/*
 * Wraps a personal reward info panel: ShowView passes the reply on and brings the view to the
 * front, and HideView closes both.
 */
using Protocols;
using UnityEngine;

public class GBossRconRewardView : MonoBehaviour
{
    [SerializeField]
    private GBossPersonalRconInfo m_PersonalRconInfo;

    public void ShowView(GuildBossPlayerOpenRewardUiRsp rsp)
    {
        m_PersonalRconInfo.ShowView(rsp);

        this.gameObject.SetActive(true);
        // Moved to the last sibling so it draws above its siblings under the same parent.
        gameObject.transform.SetAsLastSibling();
    }

    public void HideView()
    {
        m_PersonalRconInfo.HideView(true);
        this.gameObject.SetActive(false);
    }

    public void OnClickCloseBtn()
    {
        HideView();
    }
}
