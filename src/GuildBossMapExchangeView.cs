/*
 * Wraps the boss fragment exchange panel: ShowView fills it from the reward reply, activates it,
 * and moves it last among its siblings so it draws on top.
 */
using Protocols;
using UnityEngine;

public class GuildBossMapExchangeView : MonoBehaviour
{
    [SerializeField]
    private GBossFragmentExchangeInfo m_BossFragmentExchangeInfo;

    public void ShowView(GuildBossPlayerOpenRewardUiRsp rsp)
    {
        m_BossFragmentExchangeInfo.ShowView(rsp);
        gameObject.SetActive(true);
        gameObject.transform.SetAsLastSibling();
    }

    public void HideView()
    {
        m_BossFragmentExchangeInfo.HideView();
        gameObject.SetActive(false);
    }

    public void OnClickCloseBtn()
    {
        HideView();
    }
}
