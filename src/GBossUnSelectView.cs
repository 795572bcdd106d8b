/*
 * Shown while no boss is selected. It displays intro text and lets the player ask the server to
 * pick both the egg and the mode at once, starting a network wait for the select-boss response.
 * RegisterParent must be called before closing with bCloseParent set to true.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class GBossUnSelectView : MonoBehaviour
{
    [SerializeField]
    private Text m_TipsText;
    private GBossBox m_Parent;

    public void RegisterParent(GBossBox parent)
    {
        m_Parent = parent;
    }

    public void ShowView()
    {
        m_TipsText.text = SystemTips.GetIntroContent("GuildBoss_UnSelectView");
        gameObject.SetActive(true);
    }

    public void HideView(bool bCloseParent)
    {
        gameObject.SetActive(false);
        if (bCloseParent)
        {
            m_Parent.HideView();
        }
    }

    public void OnClickSelectBtn()
    {
        GuildBossSelectBossReq req = new GuildBossSelectBossReq();
        req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        // All requests a new egg and a new mode together, unlike the single rerolls in
        // GBossSelectView.
        req.Select = SelectBossActor.All;
        ClientNet.SendMessage(req);

        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_SELECT_BOSS_RSP);
    }

    public void OnClickCloseBtn()
    {
        HideView(true);
    }
}
