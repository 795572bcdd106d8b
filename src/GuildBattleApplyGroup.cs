/*
 * Turns a dance group's automatic war application on or off. Each click sends one
 * DanceGroupWarSettingReq for the WarAutoApplication setting, starts a network wait for
 * CMD_DANCEGROUP_WarSettingRsp and shows a confirmation tip. The m_ProtolIsBack flag gates the
 * clicks: Init must run first to set the shown state and open the gate, and after a send every
 * click is ignored until Init runs again.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 报名舞团战
/// </summary>
public class GuildBattleApplyGroup : MonoBehaviour 
{
    [SerializeField] private Button m_ApplyBtn;
    [SerializeField] private Button m_CancelApplyBtn;
    [SerializeField] private GameObject m_ApplyTag;
    [SerializeField] private GameObject m_CancelApplyTag;

    /// <summary>
    /// Only Init sets this to true, and each send clears it, so a second click before the next Init
    /// sends nothing.
    /// </summary>
    private bool m_ProtolIsBack = false;
    private bool m_CurApplyState = true;

    /// <summary>
    /// This property is write-only. Setting it shows exactly one tag: m_ApplyTag for true and
    /// m_CancelApplyTag for false.
    /// </summary>
    private bool CurApplyState
    {
        set
        {
            m_CurApplyState = value;
            if (true == m_CurApplyState)
            {
                m_ApplyTag.SetActive(true);
                m_CancelApplyTag.SetActive(false);
            }
            else
            {
                m_ApplyTag.SetActive(false);
                m_CancelApplyTag.SetActive(true);
            }
        }
    }
	
    /// <summary>
    /// 报名
    /// </summary>
    public void OnClickApply()
    {
        if (true == m_ProtolIsBack)
        {
            DanceGroupWarSettingReq req = new DanceGroupWarSettingReq();
            req.settingType = DanceGroupWarSettingType.WarAutoApplication;
            // true switches automatic application on. OnClickCancelApply sends the same request
            // with false.
            req.settting = true;
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_WarSettingRsp);
            m_ProtolIsBack = false;
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("GuildBattle_SendMessageToApply"), "", null), null);
        }
    }

    /// <summary>
    /// 取消报名
    /// </summary>
    public void OnClickCancelApply()
    {
        if (true == m_ProtolIsBack)
        {
            DanceGroupWarSettingReq req = new DanceGroupWarSettingReq();
            req.settingType = DanceGroupWarSettingType.WarAutoApplication;
            req.settting = false;
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_WarSettingRsp);
            m_ProtolIsBack = false;
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("GuildBattle_SendMessageToCancelApply"), "", null), null);
        } 
    }

    /// <summary>
    /// HasApply picks which tag is visible, and Init also reopens the click gate.
    /// </summary>
    public void Init(bool HasApply)
    {
        CurApplyState = HasApply;
        m_ProtolIsBack = true;
    }
}
