/*
 * Dance lobby window that lists rooms page by page, lets the player create, quick-join or join a
 * room by number, and shows a 3D preview of the player. PrepareToShow registers network listeners
 * and attaches shared CommonUI panels; AlreadyHide removes and frees exactly those. Room lists
 * come only from SceneBriefInfoListReq, sent on paging, filtering, refresh and a timer in Update.
 * The responses drive the page counter and a pool of reused room items. A beginner-guide step
 * points at the create button and is shown or hidden by guide events.
 */
using Protocols;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DanceLobbyControl : UIWindow
{
    /// <summary>
    /// RefreshView draws at most this many rooms per response and logs and drops any extras.
    /// </summary>
    const int ItemCountPerPage = 6;   //一页显示的舞种数量

    [SerializeField]
    CreateRoomUI m_CreateRoomUI;

    [SerializeField]
    DanceRoomFilter m_DanceRoomFilter;   //舞房过滤界面

    [SerializeField]
    PasswordUI m_PasswordUI;

    [SerializeField]
    InputField m_RoomNo;

    [SerializeField]
    Transform m_MenuBarAttachPoint;

    [SerializeField]
    Transform m_ChatAttachPoint;

    [SerializeField]
    Transform m_MsgBoxAttachPoint;

    [SerializeField]
    RectTransform m_MusicPlayerPoint;

    [SerializeField]
    RectTransform m_BtnCreate;

    [SerializeField]
    Transform m_TopLeftShowModel;

    [SerializeField]
    Transform m_BottomRightShowModel;

    [SerializeField]
    FittingZoom m_FittingZoom;

    [SerializeField]
    RawImage m_ModelView;

    [SerializeField]
    PageScrollRect m_PageScrollRect;

    [SerializeField]
    Transform m_DanceRoomGrid;   //舞房布局管理

    [SerializeField]
    DanceRoomItem m_PreDanceRoomItem;  //舞房UI item预设
    [SerializeField]
    Text m_TxtPageNum;         //页码显示

    [SerializeField]
    Image m_HightLightPre;  //往左翻页图片

    [SerializeField]
    ButtonScale m_BtnScalePre;

    [SerializeField]
    Image m_HightLightNext;

    [SerializeField]
    ButtonScale m_BtnScaleNext;

    [SerializeField]
    MusicPlayer m_PreMusicPlayer;
    MusicPlayer m_MusicPlayer;

    GamePlayer m_Player;

    /// <summary>
    /// Set when a join fails with status 4; OnYesClick resends this same request object.
    /// </summary>
    Protocols.PlayerJoinSceneReq m_MsgBack;    //特殊场景权限不够 进入场景需要的数据

    /// <summary>
    /// Update counts m_CountDown down by frame time and resends the list request each time it
    /// reaches zero; both values are in seconds.
    /// </summary>
    private float m_FixedTime = 10.0f;
    private float m_CountDown = 10.0f;

    /// <summary>
    /// Sent with every list request; replaced as a whole by OnHandleRoomFilter.
    /// </summary>
    private List<SceneListFilterCond> m_CurFilterList = new List<SceneListFilterCond>();

    /// <summary>
    /// Pages are 1-based; each list response overwrites both values.
    /// </summary>
    private int m_CurrentPage = 1;   //当前页码
    private int m_TotalPage = 1;     //总的页码
    int CurrentPage
    {
        get
        {
            return m_CurrentPage;
        }
        set
        {
            m_CurrentPage = value;
        }
    }
    /// <summary>
    /// Pool of room items reused across pages: it grows when a response has more rooms than it
    /// holds, and HideAllItems only deactivates items.
    /// </summary>
    List<DanceRoomItem> m_ItemList = new List<DanceRoomItem>();

    /// <summary>
    /// At 60 fps the countdown drops about 0.0167 per frame, so a request goes out roughly every
    /// 600 frames. Any overshoot below zero is discarded because the counter is reset to 10 rather
    /// than topped up.
    /// </summary>
    void Update()
    {
        m_CountDown -= Time.deltaTime;
        if (m_CountDown <= 0)
        {
            SendRoomListReq();
            m_CountDown = m_FixedTime;
        }
    }

    #region 事件
    protected override void OnDoEnable()
    {
        // Registered on enable so GuideData can call ShowGuide when the create-room step fires.
        GuideData.Instance.RegisterResponse(EGuideStep.CreateWaitRoom_ClickCreate, ShowGuide);
    }

    protected override void PrepareToShow(object uiData)
    {
        // Each listener added here is removed in AlreadyHide with the same id and handler; an
        // unpaired add would leave a handler tied to the hidden window.
        EventManager.AddL2UEventListener<Error.ErrorID>(Protocols.MsgID.L2U_Scene_PlayerCreateRsp.ToString(), OnHandleCreateSceneRsp);
        EventManager.AddL2UEventListener<SceneBriefInfoListRsp>(Protocols.MsgID.L2U_Scene_BriefInfoListRsp.ToString(), OnHandleSceneBriefInfoList);
        EventManager.AddL2UEventListener<PlayerJoinSceneReqFailRsp>(Protocols.MsgID.L2U_Scene_JoinSceneFailRsp.ToString(), OnPlayerJoinSceneReqFailRsp);
        EventManager.AddL2UEventListener<RequirePwdNtf>(Protocols.MsgID.L2U_Scene_RequirePwdNtf.ToString(), OnHandleRequirePwdRsp);
        EventManager.AddU2UEventListener<bool>(Protocols.MsgID.U2U_GuideEnabled.ToString(), HandleGuideEnabled);
        EventManager.AddL2UEventListener<Error.ErrorID>(Protocols.MsgID.L2U_Scene_PlayerQuickJoinSceneFailRsp.ToString(), OnHandelQuickJoinSceneFailRsp);

        // Shared CommonUI panels are attached to this canvas while the lobby is shown and released
        // in AlreadyHide.
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);

        CommonUI.Instance.MenuBar.AttachTo(m_MenuBarAttachPoint, false);
        CommonUI.Instance.MiniChatControl.AttachTo(m_ChatAttachPoint, false);
        CommonUI.Instance.HalfChatControl.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.EmotionPopupControl.AttachTo(UICanvas.transform, true);

        CommonUI.Instance.MsgBoxBtn.AttachTo(m_MsgBoxAttachPoint, false);
        CommonUI.Instance.MsgBox.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.CommonRecord.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.BuffTips.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.ClothView.AttachTo(UICanvas.transform, false);
        CommonUI.Instance.ChangeRemarkName.AttachTo(UICanvas.transform, false);


        // Items from the last visit are hidden, and the counter shows a placeholder until the
        // first list response arrives.
        HideAllItems();
        m_TxtPageNum.text = "00/00";

        // AlreadyHide destroys the music player and nulls the field, so each showing makes a fresh
        // copy from the prefab.
        if (m_MusicPlayer == null)
        {
            m_MusicPlayer = GameObject.Instantiate(m_PreMusicPlayer.gameObject).GetComponent<MusicPlayer>();
        }
        if (m_MusicPlayer != null)
        {
            m_MusicPlayer.InitUI(m_MusicPlayerPoint);
            m_MusicPlayer.RefreshUI();
        }

        m_ModelView.gameObject.SetActive(false);
        m_PasswordUI.gameObject.SetActive(false);
        m_CreateRoomUI.Hide();

        // Resetting the countdown puts the first timed refresh one full period after showing;
        // paging restarts at page 1.
        m_CountDown = m_FixedTime;
        CurrentPage = 1;

        m_DanceRoomFilter.InitFilter();

        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCELOBBY;

        // Runs after the listeners above are registered, so the create response reaches
        // OnHandleCreateSceneRsp.
        AutoCreateRoom();
    } 

    protected override void ReadyToShow(object uiData)
    {
        CommonUI.Instance.MenuBar.ShowUI();
        CommonUI.Instance.MiniChatControl.ShowUI();
        CommonUI.Instance.MsgBoxBtn.ShowUI();
        // Drag gestures on the scroll area use the same paging methods as the buttons.
        m_PageScrollRect.OnGoPrePageAction = OnDragPrePage;
        m_PageScrollRect.OnGoNextPageAction = OnDragNextPage;

        // The player model is built over several frames in a coroutine while the guide step is
        // triggered.
        StartCoroutine(CreateRole());
        GuideData.Instance.Trigger(EGuideStep.CreateWaitRoom_ClickCreate);
    }

    protected override void AlreadyHide()
    {
        EventManager.RemoveL2UEventListener<Error.ErrorID>(Protocols.MsgID.L2U_Scene_PlayerCreateRsp.ToString(), OnHandleCreateSceneRsp);
        EventManager.RemoveL2UEventListener<SceneBriefInfoListRsp>(Protocols.MsgID.L2U_Scene_BriefInfoListRsp.ToString(), OnHandleSceneBriefInfoList);
        EventManager.RemoveL2UEventListener<PlayerJoinSceneReqFailRsp>(Protocols.MsgID.L2U_Scene_JoinSceneFailRsp.ToString(), OnPlayerJoinSceneReqFailRsp);
        EventManager.RemoveL2UEventListener<RequirePwdNtf>(Protocols.MsgID.L2U_Scene_RequirePwdNtf.ToString(), OnHandleRequirePwdRsp);
        EventManager.RemoveU2UEventListener<bool>(Protocols.MsgID.U2U_GuideEnabled.ToString(), HandleGuideEnabled);
        EventManager.RemoveL2UEventListener<Error.ErrorID>(Protocols.MsgID.L2U_Scene_PlayerQuickJoinSceneFailRsp.ToString(), OnHandelQuickJoinSceneFailRsp);
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);

        CommonUI.Instance.MenuBar.Free();
        CommonUI.Instance.MiniChatControl.Free();
        CommonUI.Instance.HalfChatControl.Free();
        CommonUI.Instance.EmotionPopupControl.Free();

        CommonUI.Instance.MsgBoxBtn.Free();
        CommonUI.Instance.MsgBox.Free();
        CommonUI.Instance.CommonRecord.Free();
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.BuffTips.Free();
        CommonUI.Instance.ClothView.Free();
        CommonUI.Instance.ChangeRemarkName.Free();

        // Releases what PrepareToShow and CreateRole created: the music player copy, the preview
        // player and the view's link to its render texture.
        GameObject.Destroy(m_MusicPlayer.gameObject);
        m_MusicPlayer = null;
         
        GamePlayer.DestoryPlayer(m_Player);
        m_Player = null;
        m_ModelView.texture = null;

        HideGuide();
    }
    #endregion

    #region 新手引导
    public void ShowGuide()
    {
        // StartCoroutine needs an active object, so the call is skipped while the lobby is
        // inactive.
        if (gameObject.activeSelf)
        {
            StartCoroutine(DrawGuide());
        }
    }

    void HideGuide()
    {
        // CommonGuide is shared, so it is freed only when it is showing under this window's
        // canvas; a guide owned by another window is left alone.
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf
            && CommonUI.Instance.CommonGuide.transform.parent == UICanvas.transform)
        {
            CommonUI.Instance.CommonGuide.Free();
        }
    }
    #endregion

    #region 按钮回调
    public void OnClickCreateRoom()
    {
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour))
        {
            // The key joins the role id and a name, so this report goes out at most once per role
            // in this device's PlayerPrefs.
            if (!PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "CreateRoom"))
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = (int)PlayerBehaviourId.CreateRoom;
                GlobalFunc.SendPlayerBehavious(req);
                PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "CreateRoom", (int)PlayerBehaviourId.CreateRoom);
            }
        }
        m_CreateRoomUI.Show();
        HideGuide();
    }

    public void OnClickQuickJoin()
    {
        // m_ItemList holds every item created so far, hidden ones included, so the create dialog
        // opens here only while no room item has been created yet.
        if (m_ItemList.Count == 0)
        {
            m_CreateRoomUI.Show();
            HideGuide();
        }
        else
        {
            // A failure comes back through OnHandelQuickJoinSceneFailRsp, which opens the create
            // dialog.
            SceneLogic.Instance.PlayerQuickJoinSceneReq();
        }
    }

    public void OnClickBackToWorld()
    {
        // Hides the lobby, drops the player's UI camera, resets the world camera if the current
        // scene has a WorldScene, then asks the server to leave.
        UIManager.HideUI(EWndID.UI_DanceLobby);
        GamePlayer.MainPlayer.DestroyUICamera();
        WorldScene wldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
        if (wldScene != null)
        {
            wldScene.ResetCamera(EWndID.UI_World, true);
        }

        SceneLogic.Instance.PlayerLeaveSceneReq(true);
    }
    #endregion

    #region 房间过滤
    public void OnClickJoinByRoomNo()
    {
        int roomId = 0;
        // Empty or non-numeric text such as "12a" fails TryParse and shows a tip; the field is
        // cleared on both paths.
        if (int.TryParse(m_RoomNo.text, out roomId))
        {
            SceneLogic.Instance.PlayerTryJoinSceneReq(roomId, 0);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                     SystemTips.GetTipsContent("SceneNumberIsEmpty"), string.Empty
                     , null, false), null, false);
        }
        m_RoomNo.text = string.Empty;
    }

    public void OnHandleRoomFilter(List<SceneListFilterCond> list)
    {
        // Starts again at page 1 because the filtered result may have fewer pages. Entries are
        // copied rather than keeping the caller's list, and null clears all filters.
        CurrentPage = 1;
        m_CurFilterList.Clear();
        if (list != null)
        {
            m_CurFilterList.AddRange(list);
        }

        SendRoomListReq();
    }
    #endregion

    #region 页面翻页
    public void OnDragNextPage()
    {
        // The bound is m_TotalPage from the last response; a request goes out only when the page
        // changes, and the view updates when the response arrives.
        if (CurrentPage < m_TotalPage)
        {
            CurrentPage++;
            SendRoomListReq();
        }
    }

    public void OnDragPrePage()
    {
        if (CurrentPage > 1)
        {
            CurrentPage--;
            SendRoomListReq();
        }
    }

    public void OnClickRefreshPage()
    {
        SendRoomListReq();
    }

    private void RefreshPageStatus()
    {
        // With 3 pages, page 1 enables only next, page 2 both, and page 3 only previous. The
        // single-page test comes first, so page 1 of 1 disables both.
        m_TxtPageNum.text = CurrentPage + "/" + m_TotalPage;
        if (m_TotalPage == 1)
        {
            m_HightLightPre.gameObject.SetActive(false);
            m_BtnScalePre.enabled = false;

            m_HightLightNext.gameObject.SetActive(false);
            m_BtnScaleNext.enabled = false;
        }
        else if (CurrentPage == m_TotalPage)
        {
            m_HightLightPre.gameObject.SetActive(true);
            m_BtnScalePre.enabled = true;

            m_HightLightNext.gameObject.SetActive(false);
            m_BtnScaleNext.enabled = false;
        }
        else if (CurrentPage == 1)
        {
            m_HightLightPre.gameObject.SetActive(false);
            m_BtnScalePre.enabled = false;

            m_HightLightNext.gameObject.SetActive(true);
            m_BtnScaleNext.enabled = true;
        }
        else
        {
            m_HightLightPre.gameObject.SetActive(true);
            m_BtnScalePre.enabled = true;

            m_HightLightNext.gameObject.SetActive(true);
            m_BtnScaleNext.enabled = true;
        }
    }
    #endregion

    #region 消息响应及视图刷新
    private void SendRoomListReq()
    {
        SceneLogic.Instance.SceneBriefInfoListReq(CurrentPage, m_CurFilterList);
    }

    private void OnHandleSceneBriefInfoList(SceneBriefInfoListRsp msg)
    {
        // Both server values are raised to at least 1, so the counter never shows 0 and the paging
        // bounds stay valid; an empty result reporting 0 pages shows "1/1".
        m_TotalPage = msg.totalPageCount;
        if (m_TotalPage <= 0)
        {
            m_TotalPage = 1;
        }

        CurrentPage = msg.curPageIndex;
        if (CurrentPage <= 0)
        {
            CurrentPage = 1;
        }

        RefreshPageStatus();
        RefreshView(msg.listSceneInfo);
    }

    void RefreshView(List<SceneBriefInfoNtf> infoList)
    {
        // Hiding everything first keeps unused slots hidden; six rooms followed by a response of
        // two leaves four items hidden.
        HideAllItems();
        if (infoList != null)
        {
            int iCount = infoList.Count;
            if (iCount > ItemCountPerPage)
            {
                GlobalFunc.LogError("one page room is large than " + ItemCountPerPage + "    count: " + iCount);
                iCount = ItemCountPerPage;
            }
            for (int i = 0; i < iCount; ++i)
            {
                // Existing items are refreshed in place. A new one is instantiated under the grid
                // and added only when the pool is shorter than the response, so the pool never
                // grows past ItemCountPerPage.
                if (i < m_ItemList.Count)
                {
                    DanceRoomItem item = m_ItemList[i];
                    DanceSceneBriefInfoNtf msg = infoList[i] as DanceSceneBriefInfoNtf;
                    item.RefreshUI(msg);
                }
                else
                {
                    GameObject go = GameObject.Instantiate(
                        m_PreDanceRoomItem.gameObject);
                    go.name = "DanceRoomItem" + i;
                    go.transform.SetParent(m_DanceRoomGrid);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;

                    DanceRoomItem item = go.GetComponent<DanceRoomItem>();
                    DanceSceneBriefInfoNtf msg = infoList[i] as DanceSceneBriefInfoNtf;
                    item.RefreshUI(msg);

                    m_ItemList.Add(item);
                }
            }
        }
    }

    void HideAllItems()
    {
        if (m_ItemList != null)
        {
            for (int i = 0; i < m_ItemList.Count; ++i)
            {
                m_ItemList[i].gameObject.SetActive(false);
            }   
        }
    }

    void DestroyAllItems()
    {
        if (m_ItemList != null)
        {
            for (int i = m_ItemList.Count - 1; i >= 0; --i)
            {
                GameObject.Destroy(m_ItemList[i].gameObject);
            }
            m_ItemList.Clear();
        }
    }

    void OnHandleCreateSceneRsp(Error.ErrorID error)
    {
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour))
        {
            // One-time report per role of whether the name and password flags were set by
            // CreateRoomUI, with param3 set only when both are. The flags are cleared here after
            // reporting. It runs before the error check, so a failed create also sends it.
            if (!PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "SetRoomInfo"))
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = (int)PlayerBehaviourId.SetRoomInfo;
                req.param1 = SceneLogic.Instance.m_ChangeRoomName ? 1 : 0;
                req.param2 = SceneLogic.Instance.m_ChangePassword ? 1 : 0;
                req.param3 = SceneLogic.Instance.m_ChangePassword && SceneLogic.Instance.m_ChangeRoomName ? 1 : 0;
                GlobalFunc.SendPlayerBehavious(req);

                PlayerBehaviourReportReq openRoomReq = new PlayerBehaviourReportReq();
                openRoomReq.behaviourId = (int)PlayerBehaviourId.OpenRoomBeforCreateScene;
                GlobalFunc.SendPlayerBehavious(openRoomReq);

                SceneLogic.Instance.m_ChangePassword = false;
                SceneLogic.Instance.m_ChangeRoomName = false;
                PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "SetRoomInfo", (int)PlayerBehaviourId.SetRoomInfo);
            }
        }

        // Success needs nothing here; any other code shows a bubble tip looked up by the error's
        // name.
        if (error == Error.ErrorID.OK)
        {
            return;
        }

        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(error.ToString()), false);
    }

    void OnHandelQuickJoinSceneFailRsp(Error.ErrorID errorId)
    {
        // Any failure code opens the create dialog instead.
        if (errorId != Error.ErrorID.OK)
        {
            m_CreateRoomUI.Show();
        }
    }

    void OnHandleRequirePwdRsp(RequirePwdNtf ntf)
    {
        m_PasswordUI.ShowUI(ntf.sceneId);
    }

    void OnPlayerJoinSceneReqFailRsp(PlayerJoinSceneReqFailRsp msg)
    {
        // Only this error with status 4 offers a yes/no retry; every other failure shows the
        // error's tip text.
        if (msg.errorCode == Error.ErrorID.SceneIsFullOfStatus && msg.req.status == 4)
        {
            m_MsgBack = msg.req;
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(
               SystemTips.GetTipsContent("AudienceJoinScene"), string.Empty
               , null, false), OnYesClick, null, false);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                     SystemTips.GetTipsContent(msg.errorCode.ToString()), string.Empty
                     , null, false), null, false);
        }
    }

    void OnYesClick()
    {
        // After the player agrees, the same request is resent with status set to 5.
        m_MsgBack.status = 5;
        ClientNet.SendMessage(m_MsgBack);
    }

    void HandleGuideEnabled(bool guideEnabled)
    {
        if (guideEnabled)
        {
            ShowGuide();
        }
        else
        {
            HideGuide();
        }
    }

    IEnumerator CreateRole()
    {
        // CreateBody is stepped by hand with one frame yielded per step, so building the body is
        // spread across frames.
        IEnumerator itor = null;  
        if (m_Player == null)
        {
            m_Player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
        }


        itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
        {
            yield return null;
        }

        // The camera is sized to the preview RawImage and framed between the two anchor
        // transforms; its texture is shown only after the body is ready.
        Vector2 sizeDelta = m_ModelView.transform.GetComponent<RectTransform>().rect.size;
        Camera roleCamera = m_Player.CreateUICamera(m_TopLeftShowModel.position
            , m_BottomRightShowModel.position, sizeDelta);
        m_FittingZoom.TargetPlayer = m_Player;
        m_Player.RoleAni.PlayerJustStand();
        m_ModelView.texture = roleCamera.targetTexture;
        m_ModelView.gameObject.SetActive(true);
    }

    IEnumerator DrawGuide()
    {
        // Waits one frame before reading the button's position, then checks the step again because
        // the guide may have moved on.
        yield return null;

        if (GuideData.Instance.CurrentStep == EGuideStep.CreateWaitRoom_ClickCreate)
        {
            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{
            new GuidePosData(m_BtnCreate.position
                ,m_BtnCreate.rect)}, true);
        }
    }

    private void AutoCreateRoom()
    {
        // The one-shot flag is cleared before sending so the next showing does not repeat it; the
        // room gets the default name and no password.
        if (WaitRoomLogic.waitRoomlogic.IsAutoCreateRoom)
        {
            WaitRoomLogic.waitRoomlogic.IsAutoCreateRoom = false;
            string pwd = string.Empty;
            SceneLogic.Instance.PlayerCreateSceneReq(ESceneTypeDef.DanceScene, SystemTips.GetTipsContent("Match_DanceTogether"), pwd, 0);
            WaitRoomLogic.waitRoomlogic.PassWord = pwd;
        }
    }
    #endregion
}
