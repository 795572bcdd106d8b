/*
 * Shows the wedding lobby's room list one page at a time and lets the player join a room, create a
 * room, or open a blessing rank panel. ReadyToShow asks the server for page 1 and sets the window
 * to Waiting. When the list reply event arrives, OnHandleSceneBriefInfoListRsp stores the page
 * numbers, sets the window to Ready and rebuilds the grid. Update asks for the current page again
 * every ten seconds. Listeners are added in OnDoEnable and removed in OnDoDisable. Row views are
 * reused through a pool rather than destroyed between pages.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Protocols;

public class WeddingHallControl : UIWindow
{
    [SerializeField]
    private GridLayoutGroup m_WeddingRoomGridLayout;
    [SerializeField]
    private Text m_TxtPage;
    [SerializeField]
    private InputField m_InputRoomNum;
    [SerializeField]
    private GameObject m_PreWeddingRoomItem;
    [SerializeField]
    private WeddingRoomCreateControl m_WeddingRoomCreateControl;
    [SerializeField]
    private PasswordUIControl m_PasswordUIControl;
	[SerializeField]
	private GameObject m_BlessRankPrab;
	/// <summary>
	/// Backing field for the BlessRankControl property; it stays null until the property is first
	/// read, and the property then fills it.
	/// </summary>
	BlessRankControl m_BlessRankControl = null;
    [SerializeField]
    private PageScrollRect m_PageScrollRect;
   
    /// <summary>
    /// The pool holds rows kept for reuse and the list holds rows now showing; RefreshGridData
    /// moves every row from the list into the pool before taking rows back out.
    /// </summary>
    List<WeddingRoomItem> m_WeddingRoomItemPool = new List<WeddingRoomItem>();
    List<WeddingRoomItem> m_WeddingRoomItemList = new List<WeddingRoomItem>();

    /// <summary>
    /// Page numbers start at 1 and are copied from the server's reply, not from the page this
    /// window asked for.
    /// </summary>
    int m_CurPageIndex = 1;
    int m_TotalPageCount = 1;
    /// <summary>
    /// Seconds left until Update requests the current page again.
    /// </summary>
    float m_RefreshTime = 10;

	private BlessRankControl BlessRankControl
	{
		get
		{
			// On first access the prefab is created under the UI canvas with its transform reset,
			// and its anchored position and sizeDelta are zeroed so its rect comes from its
			// anchors alone.
			if (m_BlessRankControl == null)
			{
                GameObject go =UnityEngine.Object.Instantiate(m_BlessRankPrab);
				Transform trans = go.transform;
                trans.SetParent(UICanvas.transform);
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                trans.localRotation = Quaternion.identity;

				RectTransform root = go.GetComponent<RectTransform>();
				root.anchoredPosition3D = Vector3.zero;
				root.sizeDelta = Vector2.zero;

				m_BlessRankControl = go.GetComponent<BlessRankControl>();
			}
			return m_BlessRankControl;
		}
	}
    /// <summary>
    /// The label reads "1/1" until the first list reply overwrites both page fields.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        m_WeddingRoomCreateControl.gameObject.SetActive(false);
        m_PasswordUIControl.gameObject.SetActive(false);
        m_InputRoomNum.text = string.Empty;
        m_CurPageIndex = 1;
        m_TotalPageCount = 1;
        SetPage();
    }

    protected override void ReadyToShow(object uiData)
    {
        // The window stays in Waiting until a wedding lobby list reply sets it to Ready.
        ChangeUIState(EUIState.Waiting);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_PLAYER_GET_MULTI_ATTR_RSP, OnHandleGetMultiAttrRSP);
        m_PageScrollRect.OnGoPrePageAction = OnPreviousPage;
        m_PageScrollRect.OnGoNextPageAction = OnNextPage;
        CommonUI.Instance.PersonalBoard.RegisterAttach(transform);
        CommonUI.Instance.WishView.RegisterAttach(transform);
        CommonUI.Instance.OperatePanel.RegisterAttach(transform);
        CommonUI.Instance.ItemDetailView.AttachTo(transform, true);
        CommonUI.Instance.ClothView.AttachTo(transform, false);
        CommonUI.Instance.ChangeRemarkName.AttachTo(transform, false);
        // The reply does not come back from this call; it arrives later through the
        // L2U_Scene_BriefInfoListRsp event.
        ReqWeddingRoomList(1);
    }

    /// <summary>
    /// Removes what ReadyToShow registered. Because it reads the BlessRankControl property, the
    /// rank panel gets created here if it was never opened.
    /// </summary>
    protected override void AlreadyHide()
    {
        DetachUIMsgProcessor((ushort)ProtoID.CMD_PLAYER_GET_MULTI_ATTR_RSP);
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(transform);
        CommonUI.Instance.WishView.UnRegisterAttach(transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(transform);
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.ClothView.Free();
        CommonUI.Instance.ChangeRemarkName.Free();
		this.BlessRankControl.AlreadyHide();

        // Only rows now on display are destroyed; rows already in m_WeddingRoomItemPool are not
        // touched here.
        while (m_WeddingRoomItemList.Count > 0)
        {
            WeddingRoomItem item = m_WeddingRoomItemList[0];
            m_WeddingRoomItemList.RemoveAt(0);
            if (item != null)
            {
                item.ClearData();
                Destroy(item.gameObject);
            }
        }
    }    
    
	/// <summary>
	/// Each handler added here is removed in OnDoDisable with the same event name and delegate, so
	/// the two lists must be changed together.
	/// </summary>
	protected override void OnDoEnable()
	{
		EventManager.AddL2UEventListener<Protocols.Error.ErrorID>("L2U_Scene_PlayerCreateRsp", OnHandleCreateSceneRSP);
        EventManager.AddL2UEventListener<Protocols.SceneBriefInfoListRsp>("L2U_Scene_BriefInfoListRsp",OnHandleSceneBriefInfoListRsp);
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>("L2U_Scene_PlayerTryJoinSceneRsp", OnHandleTryJoinSceneRsp);
        EventManager.AddL2UEventListener<Protocols.PlayerJoinSceneReqFailRsp>("L2U_Scene_JoinSceneFailRsp", OnHandleJoinScenereqFailRsp);
        EventManager.AddL2UEventListener<Protocols.RequirePwdNtf>("L2U_Scene_RequirePwdNtf", OnHandleRequirePasswordNTF);
		//Rank
		EventManager.AddL2UEventListener<GetRankListRsp>("L2U_GetRankListRsp", OnHandleGetRankRSP);
		EventManager.AddU2UEventListener<bool>("U2U_Rank_ChangeModelViewState", SetRawImageState);
	}

	protected override void OnDoDisable()
	{
		EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>("L2U_Scene_PlayerCreateRsp", OnHandleCreateSceneRSP);
        EventManager.RemoveL2UEventListener<Protocols.SceneBriefInfoListRsp>("L2U_Scene_BriefInfoListRsp", OnHandleSceneBriefInfoListRsp);
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>("L2U_Scene_PlayerTryJoinSceneRsp", OnHandleTryJoinSceneRsp);
        EventManager.RemoveL2UEventListener<Protocols.PlayerJoinSceneReqFailRsp>("L2U_Scene_JoinSceneFailRsp", OnHandleJoinScenereqFailRsp);
        EventManager.RemoveL2UEventListener<Protocols.RequirePwdNtf>("L2U_Scene_RequirePwdNtf", OnHandleRequirePasswordNTF);
		//Rank
		EventManager.RemoveL2UEventListener<GetRankListRsp>("L2U_GetRankListRsp", OnHandleGetRankRSP);
		EventManager.RemoveU2UEventListener<bool>("U2U_Rank_ChangeModelViewState", SetRawImageState);
	}

    /// <summary>
    /// A countdown fed by frame time. At 60 fps it reaches zero after about 600 frames, and then
    /// the page on display is requested again.
    /// </summary>
    void Update()
    {
        m_RefreshTime -= Time.deltaTime;
        if (m_RefreshTime < 0)
        {
            ReqWeddingRoomList(m_CurPageIndex);
            m_RefreshTime = 10;
        }
    }

    /// <summary>
    /// A null info is ignored and sends no request.
    /// </summary>
    public void TryjoinWeddingRoom(WeddingSceneInfoNtf info)
    {
        if (info != null)
        {
            TryJoinWeddingRoomByIndex(info.sceneIndex);
        }
    }

    public void TryJoinWeddingRoomByIndex(int sceneIndex)
    {
        // The result comes back through the try-join, join-failure or password-required events
        // handled below.
        SceneLogic.Instance.PlayerTryJoinSceneReq(sceneIndex, 0);
    }

	private void SetRawImageState(bool isactive)
	{
		this.BlessRankControl.SetRawImageState(isactive);
	}

	private void OnHandleGetRankRSP(Protocols.GetRankListRsp rsp)
	{
		this.BlessRankControl.HandleGetRankRSP(rsp);
	}

	private void OnHandleGetMultiAttrRSP(Protocol netMsg)
	{
		GetMultiPlayerAttrRsp rsp = netMsg.GetBody() as GetMultiPlayerAttrRsp;
		this.BlessRankControl.HandleGetMultiAttrRSP(rsp);
	}    

    /// <summary>
    /// The server's request for a password is passed on to the password panel with the scene id and
    /// status it sent.
    /// </summary>
    private void OnHandleRequirePasswordNTF(RequirePwdNtf ntf)
    {
        m_PasswordUIControl.OnPrepareShow(ntf.sceneId, ntf.status);
    }

    /// <summary>
    /// OverMaxStatusCount shows a Yes/No box, and Yes passes rsp.req.sceneId to
    /// JoinWeddingRoomAudiance. SceneIsNotValid has its own tip key. Any other error uses the enum
    /// name as the tip key.
    /// </summary>
    private void OnHandleJoinScenereqFailRsp(PlayerJoinSceneReqFailRsp rsp)
    {
        if (rsp.errorCode != Error.ErrorID.Success)
        {
            string content = string.Empty;
            if (rsp.errorCode == Error.ErrorID.OverMaxStatusCount)
            {
                content = SystemTips.GetTipsContent("Wedding_AudianceJoinRoom");
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(content), JoinWeddingRoomAudiance, rsp.req.sceneId);
            }
            else if (rsp.errorCode == Protocols.Error.ErrorID.SceneIsNotValid)
            {
                content = SystemTips.GetTipsContent("Wedding_SceneIsNotValid");
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content));
            }
            else
            {
                content = SystemTips.GetTipsContent(rsp.errorCode.ToString());
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content));
            }
        }
    }

    /// <summary>
    /// Only failures are reported: the enum name is the tip key, and the error is also logged.
    /// </summary>
    private void OnHandleTryJoinSceneRsp(Protocols.Error.ErrorID error)
    {
        if (error != Protocols.Error.ErrorID.Succeed)
        {
            string content = SystemTips.GetTipsContent(error.ToString());
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content));
            GlobalFunc.LogError(error.ToString());
        }
    }  

    /// <summary>
    /// The scene id comes back boxed through the tips box callback, so it has to be an int for this
    /// cast. It joins with the password stored in WeddingRoomLogic.
    /// </summary>
    private void JoinWeddingRoomAudiance(object sceneId)
    {
        SceneLogic.Instance.PlayerJoinSceneReq(ESceneTypeDef.WeddingScene, (int)sceneId, WeddingRoomLogic.Instance.m_WeddingRoomPassword, 7);
    }

    /// <summary>
    /// Lists for other lobby types arrive on the same event and are ignored. A total of 0 or less
    /// becomes 1, so the label shows "1/1" and OnNextPage stays blocked.
    /// </summary>
    private void OnHandleSceneBriefInfoListRsp(Protocols.SceneBriefInfoListRsp rsp)
    {  
        if (rsp.lobbySceneType==(int)ESceneTypeDef.WeddingLobbyScene)
        {
            ChangeUIState(EUIState.Ready);
            m_CurPageIndex=rsp.curPageIndex;
            m_TotalPageCount=rsp.totalPageCount;
            if (m_TotalPageCount <= 1)
            {
                m_TotalPageCount = 1;
            }
            SetPage();
            RefreshGridData(rsp.listSceneInfo);
        }
    }    

    /// <summary>
    /// ItemNotEnough sends the player to the shop and returns without a tip. Married players are
    /// sent to the ceremony item and others to the scene item. A success reply also shows a tip,
    /// under the key Wedding_TooManyPeopleAreWaiting.
    /// </summary>
    private void OnHandleCreateSceneRSP(Error.ErrorID error)
    {
        string content = string.Empty;
        if (error != Error.ErrorID.Succeed)
        {
            if (error.ToString() == Error.ErrorID.ItemNotEnough.ToString())
            {
                if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsMarried)
                {
                    ShoppingCartLogic.Instance.HandleItemNotEnough(ServerSetting.CoupleSetting.createWeddingCeremonyItemId);
                }
                else
                {
                    ShoppingCartLogic.Instance.HandleItemNotEnough(ServerSetting.CoupleSetting.createWeddingSceneItemId);
                }
                return;
            }

            content = SystemTips.GetTipsContent(error.ToString());            
        }
        else
        {
            content = SystemTips.GetTipsContent("Wedding_TooManyPeopleAreWaiting");
        }
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content));
    }

    /// <summary>
    /// Closes the rank panel first, then shows the party select window and asks to leave the
    /// current scene.
    /// </summary>
    public void OnBackToWorld()
    {
		this.BlessRankControl.OnCloseRank();
        UIManager.ShowUISync(EWndID.UI_PartySelect, null, EWndID.UI_WeddingHall);
        SceneLogic.Instance.PlayerLeaveSceneReq(true);
    }

   /// <summary>
   /// Text that does not parse as an int is ignored. For example, "12" tries to join the scene with
   /// index 12.
   /// </summary>
   public void OnEnterSelectedWeddingRoom()
    {
        int roomIndex=0;
        if (int.TryParse(m_InputRoomNum.text, out roomIndex))
        {
            TryJoinWeddingRoomByIndex(roomIndex);
        }      
    }

    public void OnEnterWeddingRankList()
    {       
		this.BlessRankControl.GetRankListFromServer(RANK_PERIOD_TYPE.TOTAL, RANK_TYPE.WeddingCeremonyBlessingValue);
    }

    /// <summary>
    /// The wait overlay stays until one of the two listed reply IDs arrives.
    /// </summary>
    public void OnEnterMyWeddingRoom()
    {
        PlayerJoinMyWeddingSceneReq req = new PlayerJoinMyWeddingSceneReq();
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_SCENE_JOINSCENE_REQ_FAIL_RSP,
                                                                     ProtoID.CMD_SCENE_PLAYER_JOIN_SCENE_RSP });
    }

    public void OnCreateWeddingRoom()
    {
        m_WeddingRoomCreateControl.PrepareToShow();
    }

    private void ReqWeddingRoomList(int page)
    {
        SceneLogic.Instance.SceneBriefInfoListReq(page, null);
    }

    /// <summary>
    /// Nothing is sent on page 1. m_CurPageIndex changes only when the reply comes, so repeated
    /// taps before that ask for the same page.
    /// </summary>
    public void OnPreviousPage()
    {
        if (m_CurPageIndex > 1)
        {
            ReqWeddingRoomList(m_CurPageIndex - 1);
        }
       
    }

    public void OnNextPage()
    {
        if (m_CurPageIndex < m_TotalPageCount)
        {
            ReqWeddingRoomList(m_CurPageIndex + 1);
        }
    }

    /// <summary>
    /// For example, page 2 of 5 shows "2/5".
    /// </summary>
    void SetPage()
    {
         m_TxtPage.text = m_CurPageIndex +"/" +m_TotalPageCount;
    }

    /// <summary>
    /// Rows are moved to the end of the sibling order one at a time, in list order, so they keep
    /// their relative order in the grid. They are then taken from the front of the pool in that
    /// same order. For example, with 6 rows showing, a 4-entry page reuses 4 rows and leaves 2
    /// cleared rows in the pool, while an 8-entry page reuses all 6 and creates 2.
    /// </summary>
    void RefreshGridData(List<SceneBriefInfoNtf> infoList)
    {
        //清理掉现有的，加入对象池
        while (m_WeddingRoomItemList.Count > 0)
        {
            WeddingRoomItem item = m_WeddingRoomItemList[0];
            m_WeddingRoomItemList.RemoveAt(0);
            if (item != null)
            {
                item.transform.SetAsLastSibling();
                m_WeddingRoomItemPool.Add(item);
                item.ClearData();
            }
        }

        for (int i = 0; i < infoList.Count; i++)
        {
            WeddingRoomItem item = null;
            if (m_WeddingRoomItemPool.Count > 0)
            {
                item = m_WeddingRoomItemPool[0];
                m_WeddingRoomItemPool.RemoveAt(0);
            }           
            else
            {              
                GameObject obj = GameObject.Instantiate(m_PreWeddingRoomItem);
                item = obj.GetComponent<WeddingRoomItem>();
                // A new row is parented under the grid and given this window by InitTemplate.
                // Pooled rows skip this step because they already had it.
                item.InitTemplate(m_WeddingRoomGridLayout.transform, this);
            }		
            // Each entry is cast to WeddingSceneInfoNtf with as before it is shown.
            item.RefreshData(infoList[i] as WeddingSceneInfoNtf);
            m_WeddingRoomItemList.Add(item);
        }
    }
}
