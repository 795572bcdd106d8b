/*
 * Plans and walks a multi-step route between game locations. GenerateDestLocations fills an
 * ordered queue of locations to pass through and records a target line and scene index.
 * GotoCurDestLocation or GotoCurManualLocation then acts on the head of that queue according to
 * GlobalDefine.s_CurPlayerLocation. A step either completes at once in the UI or sends a scene
 * request, and the scene-loaded handlers then pop the head through FinishCurDestLocation and
 * continue with the next step. When the queue empties or a step cannot continue, the loading view
 * is hidden, background music starts and ClearData resets all state.
 */
using Protocols;
using System.Collections.Generic;

/// <summary>
/// 跨界面寻路数据Model
/// </summary>
public class LocationLinkData
{
    //场景索引
    private int m_SceneIndex;
    //线路Id
    private int m_LineId;
    //目标位置数组
    private List<EPlayerLocation> m_DestLocations = new List<EPlayerLocation>();
    /// <summary>
    /// A route is in progress exactly while the queue has entries. Every Goto and Judge method
    /// checks this first to decide whether to continue the route.
    /// </summary>
    public bool IsLocationLinking
    {
        get
        {
            return m_DestLocations.Count != 0;
        }
    }

    /// <summary>
    /// 移除当前目标位置
    /// </summary>
    /// <param name="location">当前参加的位置类型</param>
    public bool FinishCurDestLocation(EPlayerLocation location)
    {
        // The head is popped only when it matches the given location, so steps must be finished in
        // queue order. A mismatch or an empty queue logs an error, leaves the queue unchanged and
        // returns false.
        if (m_DestLocations.Count > 0)
        {
            if (m_DestLocations[0] == location)
            {
                m_DestLocations.RemoveAt(0);
                return true;
            }
            else
            {
                GlobalFunc.LogError("Current destination location do not equal the param location");
                return false;
            }
        }
        else
        {
            GlobalFunc.LogError("Do not have any destination location");
            return false;
        }
    }

    /// <summary>
    /// 手动选择后界面条状
    /// </summary>
    public void GotoCurManualLocation(int questId)
    {
        // Differs from GotoCurDestLocation in three ways: windows are opened from UI_Manual, the
        // lobby step switches no line, and the wait-room step creates a new dance scene tied to
        // questId instead of joining m_SceneIndex. Any pairing of current and head location not
        // listed here does nothing and leaves the queue as it is.
        if (IsLocationLinking)
        {
            EPlayerLocation curLocation = GlobalDefine.s_CurPlayerLocation;
            EPlayerLocation destLocation = m_DestLocations[0];

            if (destLocation == EPlayerLocation.WORLD)
            {
                if (curLocation == EPlayerLocation.WORLD)
                {
                    UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_Manual);
                    JudgeAfterWorldSceneLoaded(destLocation);
                }
                else if (curLocation == EPlayerLocation.DANCELOBBY)
                {
                    LeaveSceneReq();
                    // The location is set to WORLD locally right after the leave request, without
                    // waiting for a reply, so the following UI calls and the Judge call treat the
                    // player as already in the world.
                    GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
                    UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_DanceLobby);
                    GamePlayer.MainPlayer.DestroyUICamera();
                    WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
                    if (worldScene != null)
                    {
                        worldScene.ResetCameraInstant();
                    }
                    // Passing false skips TrySwitchLine on this manual path. The same branch in
                    // GotoCurDestLocation lets the line switch run.
                    JudgeAfterWorldSceneLoaded(destLocation, false);
                }
            }
            else if (destLocation == EPlayerLocation.DANCELOBBY)
            {
                if (curLocation == EPlayerLocation.WORLD)
                {
                    UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_Manual);
                    UIManager.ShowUISync(EWndID.UI_DanceLobby, null, EWndID.UI_World);
                    WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
                    if (worldScene != null)
                    {
                        worldScene.OnEnterGameHallInstant();
                    }
                    // Entering the lobby from the world needs no scene load, so the step is
                    // finished right here. For example, the queue [DANCELOBBY, DANCEWAITROOM]
                    // becomes [DANCEWAITROOM], and the recursive call sends the wait-room request.
                    // If the lobby was the last entry, IsLocationLinking is false and the route
                    // ends through FailEnterWaitRoom.
                    if (FinishCurDestLocation(destLocation) && IsLocationLinking)
                    {
                        GotoCurManualLocation(questId);
                    }
                    else
                    {
                        FailEnterWaitRoom();
                    }
                }
            }
            else if (destLocation == EPlayerLocation.DANCEWAITROOM)
            {
                if (curLocation == EPlayerLocation.DANCELOBBY)
                {
                    SceneLogic.Instance.PlayerCreateSceneReq(ESceneTypeDef.DanceScene, SystemTips.GetTipsContent("Manual_ExchangeRoom"), string.Empty, questId);
                }
            }
        }
    }

    /// <summary>
    /// 当前目标位置条状
    /// </summary>
    public void GotoCurDestLocation()
    {
        if (IsLocationLinking)
        {
            EPlayerLocation curLocation = GlobalDefine.s_CurPlayerLocation;
            EPlayerLocation destLocation = m_DestLocations[0];

            if (destLocation == EPlayerLocation.WORLD)
            {
                if (curLocation == EPlayerLocation.WORLD)
                {
                    UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_Friend);
                    JudgeAfterWorldSceneLoaded(destLocation);
                }
                else if (curLocation == EPlayerLocation.WEDDINGROOM || curLocation == EPlayerLocation.GBSCENE || curLocation == EPlayerLocation.DANCEWAITROOM)
                {
                    // From these three locations only a leave request is sent. The queue advances
                    // later, when the world scene finishes loading and JudgeAfterWorldSceneLoaded
                    // runs.
                    LeaveSceneReq();
                }
                else if (curLocation == EPlayerLocation.DANCELOBBY)
                {
                    LeaveSceneReq();
                    GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
                    UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_DanceLobby);
                    GamePlayer.MainPlayer.DestroyUICamera();
                    WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
                    if (worldScene != null)
                    {
                        worldScene.ResetCameraInstant();
                    }
                    JudgeAfterWorldSceneLoaded(destLocation);
                }
            }
            else if (destLocation == EPlayerLocation.DANCELOBBY)
            {
                if (curLocation == EPlayerLocation.WORLD)
                {
                    // Switching line before showing the lobby lets a route reach a lobby on
                    // another line. TrySwitchLine sends nothing when the player is already on
                    // m_LineId.
                    TrySwitchLine();
                    UIManager.ShowUISync(EWndID.UI_DanceLobby, null, EWndID.UI_Friend);
                    WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
                    if (worldScene != null)
                    {
                        worldScene.OnEnterGameHallInstant();
                    }
                    if (FinishCurDestLocation(destLocation) && IsLocationLinking)
                    {
                        GotoCurDestLocation();
                    }
                    else
                    {
                        FailEnterWaitRoom();
                    }
                }
            }
            else if (destLocation == EPlayerLocation.DANCEWAITROOM)
            {                
                // The wait-room step is not finished here; JudgeAfterWaitRoomSceneLoaded pops it
                // once the joined scene loads. If the player is already in a wait room, only the
                // window is shown and the head stays queued.
                if (curLocation == EPlayerLocation.DANCELOBBY)
                {
                    UIManager.ShowUISync(EWndID.UI_DanceLobby, null, EWndID.UI_Friend);
                    //请求加入对应的舞蹈厅场景
                    SceneLogic.Instance.PlayerTryJoinSceneReq(m_SceneIndex);
                }
                else if (curLocation == EPlayerLocation.DANCEWAITROOM)
                {
                    UIManager.ShowUISync(EWndID.UI_WaitRoom, null, EWndID.UI_Friend);
                }
            }
        }
    }

    /// <summary>
    /// 等候室场景加载成功
    /// </summary>
    public void JudgeAfterWaitRoomSceneLoaded(int musicId)
    {
        // Without an active route the wait room was entered normally, so the loading view is
        // closed with ShowLoading(false). During a route, the last step instead uses HideViolently
        // and clears the data.
        if (IsLocationLinking)
        {
            // A true result with entries left means more steps follow. False covers both a
            // finished last step and a mismatched head, and either one ends the route.
            if (FinishCurDestLocation(EPlayerLocation.DANCEWAITROOM) && IsLocationLinking)
            {
                GotoCurDestLocation();
            }
            else
            {
                BgMusicManager.Instance.PlayBgMusic(EBgMusicType.Match, musicId);
                CommonUI.Instance.SceneLoadingControl.HideViolently();
                ClearData();
            }
        }
        else
        {
            BgMusicManager.Instance.PlayBgMusic(EBgMusicType.Match, musicId);
            CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
        }
    }

    /// <summary>
    /// 世界场景加载成功
    /// </summary>
    public void JudgeAfterWorldSceneLoaded(EPlayerLocation location, bool shouldSwitchLine = true)
    {
        if (IsLocationLinking)
        {
            if(shouldSwitchLine)
            {
                TrySwitchLine();
            }
            
            // For example, after leaving a wedding room the queue [WORLD, DANCELOBBY,
            // DANCEWAITROOM] loses WORLD here, and GotoCurDestLocation continues with the lobby
            // step.
            if (FinishCurDestLocation(location) && IsLocationLinking)
            {
                GotoCurDestLocation();
            }
            else
            {
                BgMusicManager.Instance.PlayBgMusic(EBgMusicType.World, 0, true);
                CommonUI.Instance.SceneLoadingControl.HideViolently();
                ClearData();
            }
        }
        else
        {
            BgMusicManager.Instance.PlayBgMusic(EBgMusicType.World, 0, true);
            CommonUI.Instance.SceneLoadingControl.HideViolently();
        }
    }

    /// <summary>
    /// 进入舞蹈大舞台失败
    /// </summary>
    public void FailEnterWaitRoom()
    {
        // Used both when a route ends after the lobby step and when it cannot continue. Either way
        // everything is reset in the same manner.
        BgMusicManager.Instance.PlayBgMusic(EBgMusicType.World, 0);
        CommonUI.Instance.SceneLoadingControl.HideViolently();
        ClearData();
    }

    /// <summary>
    /// 发送离开当前场景协议
    /// </summary>
    public void LeaveSceneReq()
    {
        PlayerLeaveSceneReq req = new PlayerLeaveSceneReq();
        ClientNet.SendMessage(req);
    }

    public void TrySwitchLine()
    {
        // No request or wait spinner is started when the player is already on m_LineId. The
        // spinner waits for the switch-line response.
        if (m_LineId != GamePlayer.MainPlayer.PlayerAttr.AttrData.CurLineId)
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_SCENE_PLAYER_SWITCH_LINE_RSP);
            PlayerSwitchLineReq req = new PlayerSwitchLineReq();
            req.lineId = m_LineId;
            ClientNet.SendMessage(req);
        }
    }

    /// <summary>
    /// 清空所有信息
    /// </summary>
    public void ClearData()
    {
        // A new empty list replaces the queue, so IsLocationLinking turns false.
        m_DestLocations = new List<EPlayerLocation>();
        m_SceneIndex = 0;
        m_LineId = 0;
    }

    /// <summary>
    /// 生成目标位置数组
    /// </summary>
    /// <param name="destLocation">目的地</param>
    /// <param name="lineId">线路id</param>
    /// <param name="sceneIndex">场景id</param>
    public void GenerateDestLocations(EPlayerLocation destLocation, int lineId, int sceneIndex)
    {
        // Any previous route is dropped even if unfinished. Line and scene index are overwritten
        // before the current line is compared below.
        m_DestLocations.Clear();
        m_LineId = lineId;
        m_SceneIndex = sceneIndex;
        EPlayerLocation curLocation = GlobalDefine.s_CurPlayerLocation;
        // A world target is a single step from any of the five listed locations. From anywhere
        // else the queue stays empty and no route starts.
        if (destLocation == EPlayerLocation.WORLD)
        {
            if (curLocation == EPlayerLocation.WORLD || curLocation == EPlayerLocation.DANCELOBBY || curLocation == EPlayerLocation.WEDDINGROOM || curLocation == EPlayerLocation.GBSCENE || curLocation == EPlayerLocation.DANCEWAITROOM)
            {
                m_DestLocations.Add(destLocation);
            }
        }
        else if (destLocation == EPlayerLocation.DANCEWAITROOM)
        {
            // The wedding room and GB scene must pass through the world and the lobby first,
            // giving [WORLD, DANCELOBBY, DANCEWAITROOM].
            if (curLocation == EPlayerLocation.WEDDINGROOM || curLocation == EPlayerLocation.GBSCENE)
            {
                m_DestLocations.Add(EPlayerLocation.WORLD);
                m_DestLocations.Add(EPlayerLocation.DANCELOBBY);
                m_DestLocations.Add(destLocation);
            }
            else if (curLocation == EPlayerLocation.WORLD)
            {
                m_DestLocations.Add(EPlayerLocation.DANCELOBBY);
                m_DestLocations.Add(destLocation);
            }
            else if(curLocation == EPlayerLocation.DANCELOBBY)
            {
                // In the lobby, a different target line forces a trip back through the world so
                // that TrySwitchLine can run. On the same line only the wait-room step is queued.
                if(m_LineId != GamePlayer.MainPlayer.PlayerAttr.AttrData.CurLineId)
                {
                    m_DestLocations.Add(EPlayerLocation.WORLD);
                    m_DestLocations.Add(EPlayerLocation.DANCELOBBY);
                    m_DestLocations.Add(destLocation);
                }
                else
                {
                    m_DestLocations.Add(destLocation);
                }                
            }
            else if (curLocation == EPlayerLocation.DANCEWAITROOM)
            {
                // Going straight there from a wait room is allowed only when both the line and the
                // current room's sceneIndex match; otherwise the full three-step route is queued.
                // Targets other than WORLD and DANCEWAITROOM queue nothing.
                if(m_LineId != GamePlayer.MainPlayer.PlayerAttr.AttrData.CurLineId || WaitRoomLogic.waitRoomlogic.BriefInfo.sceneIndex != m_SceneIndex)
                {
                    m_DestLocations.Add(EPlayerLocation.WORLD);
                    m_DestLocations.Add(EPlayerLocation.DANCELOBBY);
                    m_DestLocations.Add(destLocation);
                }
                else
                {
                    m_DestLocations.Add(destLocation);
                }
            }
        }
    }
}
