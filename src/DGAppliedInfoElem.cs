/*
 * Shows one applicant and sends approve or reject requests for them. InitDgAppliedInfo must run
 * before either button is clicked, since both read the stored applicant.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One applicant of the dance group's applied list, with approve and reject buttons.
/// </summary>
public class DGAppliedInfoElem : MonoBehaviour
{
    [SerializeField]
    private FaceItem m_FaceItem;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_LevelText;
    [SerializeField]
    private Text m_LeftTimeText;
    [SerializeField]
    private GameObject m_OnlineMark;
    [SerializeField]
    private GameObject m_VipMark;

    private JoinDanceGroupApplicantBody m_Applicant;

    public void InitDgAppliedInfo(JoinDanceGroupApplicantBody applicant)
    {
        m_Applicant = applicant;
        // The face item takes a sex value, so the applicant's male flag is mapped to one.
        m_FaceItem.InitImageItem(applicant.roleId, applicant.isMale ? ESex.Male : ESex.Female, applicant.headIcon, applicant.headFrameID);
        m_NameText.text = applicant.name;
        m_LevelText.text = applicant.level.ToString();
        // The time left is turned into a countdown text once and is not updated afterwards.
        m_LeftTimeText.text = GlobalFunc.GetCountDownTime(applicant.leftTime);
        m_OnlineMark.SetActive(applicant.isOnline);
        m_VipMark.SetActive(applicant.isVip);
    }

    public void OnClickApprove()
    {
        ApproveJoinDanceGroupApplyReq req = new ApproveJoinDanceGroupApplyReq();
        // The group id comes from the main player, not from the applicant, so it is always the
        // viewer's own group.
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        req.RoleId = m_Applicant.roleId;
        ClientNet.SendMessage(req);
    }

    public void OnClickReject()
    {
        // Sends at once and changes nothing locally; the stored applicant and the shown row stay
        // as they are.
        RejectJoinDanceGroupApplyReq req = new RejectJoinDanceGroupApplyReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        req.RoleId = m_Applicant.roleId;
        ClientNet.SendMessage(req);
    }
}
