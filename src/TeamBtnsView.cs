using UnityEngine;
using Protocols;

/// <summary>
/// The team choice panel of a dance room, opened by the team button: a button a team (and one
/// back to none) asks the server to put the own role there; the answer and the teams come back
/// to WaitRoomLogic (TeamOperationRsp, TeamStateNtf).
/// </summary>
public class TeamBtnsView : MonoBehaviour
{
    /// <summary>The team's TeamId as its button's persistent call gives it (an int).</summary>
    public void OnClickTeam(int teamId)
    {
        ClientNet.SendMessage(new TeamOperationReq { teamId = (TeamId)teamId });
        gameObject.SetActive(false);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
