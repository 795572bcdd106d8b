using Protocols;
using UnityEngine;

/// <summary>
/// The guild battle box: opens on the enroll view, or on the prepare view once the group is
/// enrolled and the war is past enrolling; it also holds the member list (dispatch) view and the
/// rules tip, and shows the server's answers for them.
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
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<DanceGroupWarPrepareUIStateNtf>("L2U_GuildBattle_WarPrepareUIStateNtf", OnHandlePrepareNtf);
        EventManager.RemoveL2UEventListener<DanceGroupWarParticipateMemberListStateNtf>("L2U_GuildBattle_WarParticipateMemberListStateNtf", OnHandleMemberListNtf);
    }

    public void ShowView()
    {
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
            m_EnrollView.ShowView();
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

    private void OnHandleMemberListNtf(DanceGroupWarParticipateMemberListStateNtf ntf)
    {
        m_DispatchView.ShowView(ntf);
    }
}
