/*
 * Drives the waiting room's action buttons from the local player's entry in WaitRoomLogic.
 * RefreshButton sets sprites, visibility and interactability by the host flag, the status (dancer,
 * judge or audience) and the ready state. The click handlers send the matching requests. For the
 * host, the main button starts the game once every non-host dancer is Ready and the team condition
 * holds; otherwise it urges the others. For a non-host dancer it toggles between Ready and Wait.
 * RefreshButton and OnStateButton repeat the same all-ready test, so the two must be kept in step.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class StateBtnManager : MonoBehaviour
{
    [SerializeField]
    private Button m_StateButton;//状态按钮
    [SerializeField]
    private Image m_StateImg;//状态图片
    [SerializeField]
    private Sprite m_StartSprite;//开始按钮图片
    [SerializeField]
    private Sprite m_PrepareSprite;//准备按钮图片
    [SerializeField]
    private Sprite m_CancelSprite;//取消按钮图片
    [SerializeField]
    private Sprite m_UrgeSprite;//催按钮图片
    [SerializeField]
    private GameObject m_PrepareEff;//准备特效

    [SerializeField]
    private Button m_JudgeButton;
    [SerializeField]
    private Button m_AudianceButton;
    [SerializeField]
    private Button m_AttenedDanceFromJudge;
    [SerializeField]
    private Button m_AttenedDanceFromAudiance;
    /// <summary>
    /// Index 0 is shown only in normal team mode and index 1 only in lover team mode.
    /// </summary>
    [SerializeField]
    private GameObject[] m_TeamObjs;//战队按钮处理


    /// <summary>
    /// 刷新按钮
    /// </summary>
    public void RefreshButton()
    {
        // The effect is turned off first, so only the non-host dancer-not-ready branch turns it
        // on; with no player info it stays off.
        m_PrepareEff.SetActive(false);
        var curPlayer = WaitRoomLogic.waitRoomlogic.MyInfo;
        // With no local player info, every other button keeps its previous state.
        if (null == curPlayer)
        {
            return;
        }
        m_TeamObjs[0].SetActive(WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.NORMAL_TEAM);
        m_TeamObjs[1].SetActive(WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM);

        //不为空的话，角色影藏按钮
        //分三种情况
        if (curPlayer.PlayerInfo.bHost)
        {  //为出楼层者
            // The host itself is skipped in this test. An empty dancer list leaves isAllReady
            // true, which shows the start sprite.
            var dancers = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
            bool isAllReady = true;
            for (int i = 0; i < dancers.Count; i++)
            {
                if (false == dancers[i].PlayerInfo.bHost && (int)EDanceScenePlayerState.Ready != dancers[i].PlayerInfo.state)
                {
                    isAllReady = false;
                    break;
                }
            }
            m_StateImg.sprite = isAllReady ? m_StartSprite : m_UrgeSprite;
            m_StateButton.interactable = true;
            // Throughout this method, ButtonScale is enabled or disabled together with each
            // button's interactable flag.
            m_StateButton.GetComponent<ButtonScale>().enabled=true;

            // For the host, the audience button is shown but disabled, and attending from the
            // audience is hidden.
            m_AudianceButton.gameObject.SetActive(true);
            m_AudianceButton.interactable = false;
            m_AudianceButton.GetComponent<ButtonScale>().enabled=false;
            m_AttenedDanceFromAudiance.gameObject.SetActive(false);

            // A host who is a judge sees attend-from-judge in place of the judge button. A host
            // who is neither judge nor dancer leaves both of those buttons unchanged.
            if (curPlayer.IsStatus(EDanceScenePlayerStatus.Judge))
            {
                m_AttenedDanceFromJudge.gameObject.SetActive(true);
                m_JudgeButton.gameObject.SetActive(false);
            }
            else if (curPlayer.IsStatus(EDanceScenePlayerStatus.Dancer))
            {
                m_AttenedDanceFromJudge.gameObject.SetActive(false);
                m_JudgeButton.gameObject.SetActive(true);
                m_JudgeButton.interactable = true;
                m_JudgeButton.GetComponent<ButtonScale>().enabled=true;
            }
        }
        else
        {
            // Non-hosts get a visible but disabled judge button here; the judge branch below then
            // hides it.
            m_JudgeButton.gameObject.SetActive(true);
            m_JudgeButton.interactable = false;
            m_JudgeButton.GetComponent<ButtonScale>().enabled=false;
            // For an audience member the state button is disabled, and its sprite is left as it
            // was.
            if (curPlayer.IsStatus(EDanceScenePlayerStatus.Audiance))
            {
                m_AudianceButton.gameObject.SetActive(false);
                m_AttenedDanceFromAudiance.gameObject.SetActive(true);
                m_AttenedDanceFromJudge.gameObject.SetActive(false);

                m_StateButton.interactable = false;
                m_StateButton.GetComponent<ButtonScale>().enabled=false;
            }
            else
            {
                m_AttenedDanceFromAudiance.gameObject.SetActive(false);

                if (curPlayer.IsStatus(EDanceScenePlayerStatus.Judge))
                {
                    m_AudianceButton.gameObject.SetActive(true);
                    m_AudianceButton.interactable = false;
                    m_AudianceButton.GetComponent<ButtonScale>().enabled=false;

                    m_StateButton.interactable = false;
                    m_StateButton.GetComponent<ButtonScale>().enabled=false;

                    m_AttenedDanceFromJudge.gameObject.SetActive(true);
                    m_JudgeButton.gameObject.SetActive(false);
                }
                else if (curPlayer.IsStatus(EDanceScenePlayerStatus.Dancer))
                {
                    m_AudianceButton.gameObject.SetActive(true);
                    m_AudianceButton.interactable = true;
                    m_AudianceButton.GetComponent<ButtonScale>().enabled=true;

                    // A Ready dancer sees the cancel sprite. Any other state shows the prepare
                    // sprite together with the prepare effect.
                    if ((int)EDanceScenePlayerState.Ready == curPlayer.PlayerInfo.state)
                    {
                        m_StateImg.sprite = m_CancelSprite;
                    }
                    else
                    {
                        m_StateImg.sprite = m_PrepareSprite;
                        m_PrepareEff.SetActive(true);
                    }
                    m_StateButton.interactable = true;
                    m_StateButton.GetComponent<ButtonScale>().enabled=true;

                    m_AttenedDanceFromJudge.gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnStateButton()
    {
        var curPlayer = WaitRoomLogic.waitRoomlogic.MyInfo;
        if (curPlayer.PlayerInfo.bHost)
        {//为出楼层者
            var dancers = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
            bool isAllReady = true;
            for (int i = 0; i < dancers.Count; i++)
            {
                if (false == dancers[i].PlayerInfo.bHost && (int)EDanceScenePlayerState.Ready != dancers[i].PlayerInfo.state)
                {
                    isAllReady = false;
                    break;
                }
            }
            if (true == isAllReady)
            {
                // Starting is allowed with no team mode, or in normal team mode when IsTeamReady
                // is set, or in lover team mode when IsLoveTeamReady is set. The start request is
                // sent, and the client waits for either the prepare-start notify or the start-fail
                // response.
                if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.NONE ||
                    (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.NORMAL_TEAM && WaitRoomLogic.waitRoomlogic.IsTeamReady) ||
                    (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM && WaitRoomLogic.waitRoomlogic.IsLoveTeamReady))
                {
                    PlayerStartReq req = new PlayerStartReq();
                    ClientNet.SendMessage(req);
                    CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[]
                    {
                        ProtoID.CMD_DANCESCENE_PREPARE_START_NTF,
                        ProtoID.CMD_DANCESCENE_START_FAIL_RSP
                    });
                }
                else if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.NORMAL_TEAM && !WaitRoomLogic.waitRoomlogic.IsTeamReady)
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("WaitRoom_InvalidTeam")));
                }
                else if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM && !WaitRoomLogic.waitRoomlogic.IsLoveTeamReady)
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("PlayerNumNotAllowStart")));
                }
                else
                {
                    // Reached only for a team mode other than the three handled above; it logs and
                    // sends nothing.
                    GlobalFunc.LogError("teamMode = None");
                    return;
                }
            }
            else
            { 
                // Not everyone is ready, so the host's click sends an urge request instead, which
                // matches the urge sprite RefreshButton shows.
                HastenToReadyReq req = new HastenToReadyReq();
                ClientNet.SendMessage(req);
            }
        }
        else
        {//不为出楼层者，判断是否为选手，进行准备或者取消准备
            // Only a dancer toggles: Wait becomes Ready, and Ready becomes Wait. Other states and
            // other statuses do nothing.
            if ((int)EDanceScenePlayerState.Wait == curPlayer.PlayerInfo.state && curPlayer.IsStatus(EDanceScenePlayerStatus.Dancer))
            {//设置准备
                SceneLogic.Instance.PlayerChangeStateInSceneReq(EDanceScenePlayerState.Ready);
            }
            else if ((int)EDanceScenePlayerState.Ready == curPlayer.PlayerInfo.state && curPlayer.IsStatus(EDanceScenePlayerStatus.Dancer))
            {
                SceneLogic.Instance.PlayerChangeStateInSceneReq(EDanceScenePlayerState.Wait);
            }
        }
    }

    /// <summary>
    /// 评委按钮
    /// </summary>
    public void OnJudgeButton()
    {
        TeamId teamId = WaitRoomLogic.waitRoomlogic.GetTeamIdById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        // A player on a team must first confirm in a yes/no box, and the request is sent from that
        // box's callback; a player with no team sends it at once.
        if (teamId != TeamId.None)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("WaitRoom_SwitchingStatusCancelTeamState")),
                () =>
                {
                    SendChangeStatusReq(EDanceScenePlayerStatus.Judge);
                });
        }
        else
        {
            SendChangeStatusReq(EDanceScenePlayerStatus.Judge);
        }
    }
    /// <summary>
    /// 观众按钮
    /// </summary>
    public void OnAudianceButton()
    {
        // A Ready player cannot switch to the audience: a tip is shown, and the method returns
        // before the team check.
        if ((int)EDanceScenePlayerState.Ready == WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.state)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Match_PrepareCannotbeAudience")));
            return;
        }
        TeamId teamId = WaitRoomLogic.waitRoomlogic.GetTeamIdById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        if (teamId != TeamId.None)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("WaitRoom_SwitchingStatusCancelTeamState")),
                () =>
                {
                    SendChangeStatusReq(EDanceScenePlayerStatus.Audiance);
                });
        }
        else
        {
            SendChangeStatusReq(EDanceScenePlayerStatus.Audiance);
        }
    }
    /// <summary>
    /// 参加演出
    /// </summary>
    public void OnAttendDanceButton()
    {
        // Switching back to dancer needs no confirmation.
        SendChangeStatusReq(EDanceScenePlayerStatus.Dancer);
    }

    private void SendChangeStatusReq(EDanceScenePlayerStatus status)
    {
        // The status is sent as its integer value along with the main player's role id.
        SceneLogic.Instance.PlayerChangeStatusReq(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, (int)status);
    }
}
