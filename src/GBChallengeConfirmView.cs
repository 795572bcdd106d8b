using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks before a guild battle challenge on a stage, showing the challenges left; yes sends the
/// challenge.
/// </summary>
public class GBChallengeConfirmView : MonoBehaviour
{
    [SerializeField]
    private Text m_LeftTimes;

    private int m_StageId;

    public void ShowView(int stageId)
    {
        m_StageId = stageId;
        m_LeftTimes.text = GuildBattleLogic.Instance.LeftChallengeTimes + "/" + GuildBattleLogic.Instance.TotalChallengeTimes;
        gameObject.SetActive(true);
    }

    public void OnClickConfirm()
    {
        DanceGroupWarChallengeReq req = new DanceGroupWarChallengeReq();
        req.stageId = m_StageId;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_WarChallengeRsp);
        gameObject.SetActive(false);
    }

    public void OnClickCancel()
    {
        gameObject.SetActive(false);
    }
}
