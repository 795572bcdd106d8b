using Protocols;
using UnityEngine;

/// <summary>
/// The guild battle box: opens on the enroll view (once the server answers its open request), or
/// on the prepare view once the group is enrolled and the war is past enrolling; in the battle
/// phase an enrolled group's member goes to the battle hall instead. It also holds the member list
/// (dispatch) view, the prepare view's rewards and the rules tip, and shows the server's answers
/// for them.
/// </summary>
public class GBBox : MonoBehaviour
{
    [SerializeField]
    private GBEnrollView m_EnrollView;
    [SerializeField]
    private GBPrepare m_PrepareView;
    [SerializeField]
    private GBDispatchView m_DispatchView;
    [SerializeField]
    private SystemIntro m_SystemIntro;

    private void Awake()
    {
        m_EnrollView.SetParent(this);
        m_PrepareView.SetParent(this);
    }

    private void OnEnable()
    {
        EventManager.AddL2UEventListener<DanceGroupWarPrepareUIStateNtf>("L2U_GuildBattle_WarPrepareUIStateNtf", OnHandlePrepareNtf);
        EventManager.AddL2UEventListener<DanceGroupWarParticipateMemberListStateNtf>("L2U_GuildBattle_WarParticipateMemberListStateNtf", OnHandleMemberListNtf);
        EventManager.AddL2UEventListener<DanceGroupWarOpenEnrollUIRsp>("L2U_GuildBattle_WarOpenEnrollUIRsp", OnHandleOpenEnrollRsp);
        EventManager.AddL2UEventListener<DanceGroupWarOpenRewardUIRsp>("L2U_GuildBattle_DanceGroupWarOpenRewardUIRsp", OnHandleOpenRewardRsp);
        EventManager.AddL2UEventListener<DanceGroupWarSettingRsp>("L2U_GuildBattle_WarSettingRsp", OnHandleSettingRsp);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<DanceGroupWarPrepareUIStateNtf>("L2U_GuildBattle_WarPrepareUIStateNtf", OnHandlePrepareNtf);
        EventManager.RemoveL2UEventListener<DanceGroupWarParticipateMemberListStateNtf>("L2U_GuildBattle_WarParticipateMemberListStateNtf", OnHandleMemberListNtf);
        EventManager.RemoveL2UEventListener<DanceGroupWarOpenEnrollUIRsp>("L2U_GuildBattle_WarOpenEnrollUIRsp", OnHandleOpenEnrollRsp);
        EventManager.RemoveL2UEventListener<DanceGroupWarOpenRewardUIRsp>("L2U_GuildBattle_DanceGroupWarOpenRewardUIRsp", OnHandleOpenRewardRsp);
        EventManager.RemoveL2UEventListener<DanceGroupWarSettingRsp>("L2U_GuildBattle_WarSettingRsp", OnHandleSettingRsp);
    }

    public void ShowView()
    {
        if (GuildBattleLogic.Instance.State == DanceGroupWarPhase.Start && GuildBattleLogic.Instance.IsEnroll)
        {
            HideView();
            GuildBattleLogic.Instance.EnterGBScene();
            return;
        }
        gameObject.SetActive(true);
        if (GuildBattleLogic.Instance.State >= DanceGroupWarPhase.Prepare && GuildBattleLogic.Instance.IsEnroll)
        {
            m_EnrollView.gameObject.SetActive(false);
            DanceGroupWarOpenPrepareUIReq req = new DanceGroupWarOpenPrepareUIReq();
            req.opCode = 1;
            ClientNet.SendMessage(req);
        }
        else
        {
            m_PrepareView.gameObject.SetActive(false);
            DanceGroupWarOpenEnrollUIReq req = new DanceGroupWarOpenEnrollUIReq();
            req.opCode = 1;
            ClientNet.SendMessage(req);
        }
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }

    public void OpenMemberListBox()
    {
        DanceGroupWarParticipateMemberListReq req = new DanceGroupWarParticipateMemberListReq();
        req.opCode = 1;
        ClientNet.SendMessage(req);
    }

    public void OpenTipBox(string content)
    {
        m_SystemIntro.ShowView(content);
    }

    private void OnHandlePrepareNtf(DanceGroupWarPrepareUIStateNtf ntf)
    {
        m_PrepareView.ShowView(ntf);
    }

    /// <summary>
    /// The enroll view opens on the server's answer; enrolling closed, it opens in its closed state.
    /// </summary>
    private void OnHandleOpenEnrollRsp(DanceGroupWarOpenEnrollUIRsp rsp)
    {
        m_EnrollView.ShowView();
        if (rsp.errCode == Protocols.Error.ErrorID.War_EnrollClosed)
        {
            m_EnrollView.SetExpired();
        }
    }

    private void OnHandleOpenRewardRsp(DanceGroupWarOpenRewardUIRsp rsp)
    {
        m_PrepareView.OpenRewardBox(rsp);
    }

    private void OnHandleSettingRsp(DanceGroupWarSettingRsp rsp)
    {
        m_DispatchView.HandleProtobody(rsp);
    }

    private void OnHandleMemberListNtf(DanceGroupWarParticipateMemberListStateNtf ntf)
    {
        m_DispatchView.ShowView(ntf);
    }
}
