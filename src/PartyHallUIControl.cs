/*
 * Drives the party hall lobby: it shows a paged grid of party rooms, refreshes it from the server,
 * and turns clicks into create, join, quick-join and ranking requests. PrepareToShow resets the
 * page counters and picks the tag sprite. ReadyToShow puts the window into a waiting state and
 * requests page 1. Server replies come back through listeners added in OnDoEnable and removed in
 * OnDoDisable. The room-list reply stores the page numbers, redraws the grid and returns the
 * window to Ready. Update re-requests the current page every ten seconds, and page changes go
 * through the same request path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;
using Protocols.Error;
using StaticData;

public class PartyHallUIControl : UIWindow
{
    [SerializeField]
    private GridLayoutGroup m_Layout;
    [SerializeField]
    private Text m_TxtPage;
    [SerializeField]
    private InputField m_InputRoomNum;

    [SerializeField]
    private PartyCreateRoomUI m_CreateRoomUI;
    [SerializeField]
    private PasswordUIControl m_PasswordUIControl;
    [SerializeField]
    private PageScrollRect m_PageScrollRect;
    [SerializeField]
    private GameObject m_PartyRoomItemPreb;
    [SerializeField]
    private Image m_TagImg;
    [SerializeField]
    private Sprite[] m_TagSprites;
    [SerializeField]
    private GameObject m_SystemInfoPreb;
    [SerializeField]
    private GameObject m_ActivityRankPreb;
    [SerializeField]
    private PartyJoinSceneTipView m_JoinSceneTipView;
    [SerializeField]
    private GameObject m_CreateRoomEffect;

    /// <summary>
    /// Pool of room item views, reused across refreshes; it only grows, and entries beyond the
    /// current list length are hidden rather than destroyed.
    /// </summary>
    private List<UIPartyRoomItem> m_PartyRoomItemList = new List<UIPartyRoomItem>();
    /// <summary>
    /// Scene entry id passed in as uiData; it keeps its previous value when a show call passes
    /// null.
    /// </summary>
    private int m_curSceneEntryId;
    private SystemIntro m_SystemIntro;
    private PartyActivityRankView m_RankView;

    /// <summary>
    /// Lazily instantiates the intro panel under this window on first access and stretches it to
    /// the parent by zeroing the position and sizeDelta.
    /// </summary>
    private SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                var go = GameObject.Instantiate(m_SystemInfoPreb);
                go.transform.SetParent(this.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                var rect = go.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;
                this.m_SystemIntro = go.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    /// <summary>
    /// Lazily instantiates the rank view under the UI canvas rather than this window, sized the
    /// same way as the intro panel; later accesses reuse that instance.
    /// </summary>
    private PartyActivityRankView RankView
    {
        get
        {
            if (this.m_RankView == null)
            {
                var go = GameObject.Instantiate(m_ActivityRankPreb);
                go.name = "RankView";
                go.transform.SetParent(this.UICanvas.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                var rect = go.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;
                this.m_RankView = go.GetComponent<PartyActivityRankView>();
            }
            return m_RankView;
        }
    }
    public int CurSceneEntryId
    {
        get { return m_curSceneEntryId; }
    }

    protected override void PrepareToShow(object uiData)
    {
        m_CreateRoomUI.gameObject.SetActive(false);
        m_PasswordUIControl.gameObject.SetActive(false);
        m_InputRoomNum.text = string.Empty;
        // Resets paging to 1/1 so the label does not show stale numbers from the last visit until
        // the first list reply arrives.
        m_CurPageIndex = 1;
        m_TotalPageCount = 1;
        
        SetPage();

        if (null != uiData)
        {
            // Unboxes uiData as an int, so callers must pass a boxed int or null.
            m_curSceneEntryId = (int)uiData;
        }

        StaticData.PartySceneEntry sceneEntry = PartyLogic.partyLogic.PartyData.GetSceneDataById(m_curSceneEntryId);
        if (null != sceneEntry)
        {
            // Converts the 1-based scene type to a sprite index and clamps it into range: type 1
            // gives 0, type 0 also gives 0, and type 5 with three sprites gives 2.
            var index = Mathf.Clamp(sceneEntry.Type - 1, 0, m_TagSprites.Length - 1);
            m_TagImg.sprite = m_TagSprites[index];
        }
    }

    protected override void ReadyToShow(object uiData)
    {
        // Stays in the Waiting state until OnHandleSceneBriefInfoListRsp switches to Ready.
        ChangeUIState(EUIState.Waiting);
            this.m_PageScrollRect.OnGoPrePageAction = OnPreviousPage;
            this.m_PageScrollRect.OnGoNextPageAction = OnNextPage;
            // Attaches the shared panels to this window; AlreadyHide undoes each of these.
            CommonUI.Instance.PersonalBoard.RegisterAttach(this.transform);
            CommonUI.Instance.WishView.RegisterAttach(this.transform);
            CommonUI.Instance.OperatePanel.RegisterAttach(this.transform);
            CommonUI.Instance.ItemDetailView.AttachTo(base.transform, true);
            CommonUI.Instance.ClothView.AttachTo(base.transform, false);
            CommonUI.Instance.ChangeRemarkName.AttachTo(base.transform, false);
            ReqPartyRoomList(1);
    }

    /// <summary>
    /// Reverses the attachments made in ReadyToShow and clears and hides every pooled room item, so
    /// the next show starts from an empty grid.
    /// </summary>
    protected override void AlreadyHide()
    {
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(this.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(this.transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(this.transform);

        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.ClothView.Free();
        CommonUI.Instance.ChangeRemarkName.Free();

        if (m_RankView != null)
        {
            m_RankView.HideView();
        }
        for (int i = 0; i < m_PartyRoomItemList.Count; ++i)
        {
            m_PartyRoomItemList[i].ClearData();
            m_PartyRoomItemList[i].gameObject.SetActive(false);
        }
    }

    public void ShowJoinSceneTipView(int roomIndex, string tip)
    {
        m_JoinSceneTipView.ShowView(roomIndex, tip);
    }

    public void OnClickRankingBtn()
    {
        Protocols.PartySceneActivityRankListReq req = new Protocols.PartySceneActivityRankListReq();
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// Every listener added here has a matching removal in OnDoDisable with the same event name,
    /// type and handler; the two lists must be changed together.
    /// </summary>
    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener<ErrorID>("L2U_Scene_PlayerCreateRsp", OnHandleCreateSceneRSP);
        EventManager.AddL2UEventListener<SceneBriefInfoListRsp>("L2U_Scene_BriefInfoListRsp", OnHandleSceneBriefInfoListRsp);
        EventManager.AddL2UEventListener<ErrorID>("L2U_Scene_PlayerTryJoinSceneRsp", OnHandleTryJoinSceneRsp);
        EventManager.AddL2UEventListener<PlayerJoinSceneReqFailRsp>("L2U_Scene_JoinSceneFailRsp", OnHandleJoinScenereqFailRsp);
        EventManager.AddL2UEventListener<RequirePwdNtf>("L2U_Scene_RequirePwdNtf", OnHandleRequirePasswordNTF);
        EventManager.AddL2UEventListener<PartySceneActivityRankListRsp>("Party_PartySceneActivityRankListRsp", OnHandlePartySceneActivityRankListRsp);
        EventManager.AddL2UEventListener<ErrorID>("L2U_Scene_PlayerQuickJoinSceneFailRsp", OnHandelQuickJoinSceneFailRsp);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<ErrorID>("L2U_Scene_PlayerCreateRsp", OnHandleCreateSceneRSP);
        EventManager.RemoveL2UEventListener<SceneBriefInfoListRsp>("L2U_Scene_BriefInfoListRsp", OnHandleSceneBriefInfoListRsp);
        EventManager.RemoveL2UEventListener<ErrorID>("L2U_Scene_PlayerTryJoinSceneRsp", OnHandleTryJoinSceneRsp);
        EventManager.RemoveL2UEventListener<PlayerJoinSceneReqFailRsp>("L2U_Scene_JoinSceneFailRsp", OnHandleJoinScenereqFailRsp);
        EventManager.RemoveL2UEventListener<RequirePwdNtf>("L2U_Scene_RequirePwdNtf", OnHandleRequirePasswordNTF);
        EventManager.RemoveL2UEventListener<PartySceneActivityRankListRsp>("Party_PartySceneActivityRankListRsp", OnHandlePartySceneActivityRankListRsp);
        EventManager.RemoveL2UEventListener<ErrorID>("L2U_Scene_PlayerQuickJoinSceneFailRsp", OnHandelQuickJoinSceneFailRsp);
    }

    public void OnClickTipBtn()
    {
        SystemIntro.ShowView(SystemTips.GetIntroContent("Party_PartyHall"));
    }

    /// <summary>
    /// An empty grid opens the create-room dialog. Otherwise it shows a confirm box with the cost
    /// item's name and count, and sends the quick-join request only if the player accepts.
    /// </summary>
    public void OnClickQuickJoinBtn()
    {
        if(m_PartyRoomItemList.Count == 0)
        {
            m_CreateRoomUI.Show();
        }
        else
        {
            ItemStaticData costItemData = GlobalFunc.GetStaticDataById<ItemStaticData>(ServerSetting.PartySetting.sandData.CreateCostItemId);
            if (costItemData != null)
            {
				string content = SystemTips.GetTipsContent("Party_JoinRoomCondition", new string[] {costItemData.Name, ServerSetting.PartySetting.sandData.CreateCostItemCount.ToString()});
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(content, string.Empty), delegate() {
                    SceneLogic.Instance.PlayerQuickJoinSceneReq();
                });
            }
            else
            {
                // When the cost item has no static data, only an error is logged and no dialog is
                // shown.
                GlobalFunc.LogError("ItemStaticData is null,id = " + ServerSetting.PartySetting.sandData.CreateCostItemId);
            }
        }
    }

    public void TryJoinPartyRoomByIndex(int sceneIndex, int status)
    {
        SceneLogic.Instance.PlayerTryJoinSceneReq(sceneIndex, status);
    }

    private void OnHandleRequirePasswordNTF(RequirePwdNtf ntf)
    {
        m_PasswordUIControl.OnPrepareShow(ntf.sceneId, ntf.status);
    }

    /// <summary>
    /// A failed quick join opens the create-room dialog, so the player can make a room instead.
    /// </summary>
    private void OnHandelQuickJoinSceneFailRsp(ErrorID errorId)
    {
        if(errorId != ErrorID.OK)
        {
            m_CreateRoomUI.Show();
        }
    }

    private void OnHandlePartySceneActivityRankListRsp(PartySceneActivityRankListRsp rsp)
    {
        this.RankView.ShowView(rsp);
    }

    private void OnHandleJoinScenereqFailRsp(PlayerJoinSceneReqFailRsp rsp)
    {
        if(rsp.errorCode != ErrorID.OK)
        {
            string content = string.Empty;
            // When the server reports OverMaxStatusCount, the player is offered to join as
            // audience. The scene id from the original request is passed as the dialog argument,
            // and JoinPartyRoomAudiance receives it.
            if (rsp.errorCode == ErrorID.OverMaxStatusCount)
            {
                content = SystemTips.GetTipsContent("Party_AudianceJoinRoom");
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(content, string.Empty), JoinPartyRoomAudiance, rsp.req.sceneId);
            }
            else
            {
                // Other error codes are shown as the tip text keyed by the enum name.
                content = SystemTips.GetTipsContent(rsp.errorCode.ToString());
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content, string.Empty));
            }
        }
    }

    private void OnHandleTryJoinSceneRsp(ErrorID error)
    {
        if(error != ErrorID.OK)
        {
            string content = SystemTips.GetTipsContent(error.ToString());
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content, string.Empty));
            GlobalFunc.LogError(error.ToString());
        }
    }

    private void JoinPartyRoomAudiance(object sceneId)
    {
        // Unboxes the scene id passed through the tips box and joins with the stored party
        // password and status 3.
        SceneLogic.Instance.PlayerJoinSceneReq(ESceneTypeDef.PartyScene, (int)sceneId, PartyLogic.partyLogic.PassWord, 3);
    }

    private void OnHandleCreateSceneRSP(ErrorID error)
    {
        if (error != ErrorID.OK)
        {
            // Compares by enum name. When items are lacking, the shopping cart flow takes over and
            // gets OnCreatePartyRoom as its callback, which reopens the create dialog.
            if (error.ToString() == "ItemNotEnough")
            {
                ShoppingCartLogic.Instance.HandleItemNotEnough(ServerSetting.PartySetting.sandData.CreateCostItemId, OnCreatePartyRoom);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent("" + error.ToString(), string.Empty));
            }
        }
    }

    private void OnHandleSceneBriefInfoListRsp(SceneBriefInfoListRsp rsp)
    {
        // Only replies with lobbySceneType 9 are handled, and others are ignored. This keeps the
        // hall in Waiting when the reply is for another lobby.
        if (rsp.lobbySceneType == 9)
        {
            ChangeUIState(EUIState.Ready);
            m_CurPageIndex = rsp.curPageIndex;
            m_TotalPageCount = rsp.totalPageCount;
            // A total of 0 from the server is shown as 1, so the label reads 1/1 and OnNextPage
            // never moves past page 1.
            if (m_TotalPageCount <= 1)
            {
                m_TotalPageCount = 1;
            }
            SetPage();
            RefreshGridData(rsp.listSceneInfo);
            // Shows the create-room effect only when the page has no rooms.
            m_CreateRoomEffect.SetActive(rsp.listSceneInfo == null || rsp.listSceneInfo.Count <= 0);
        }
    }

    public void OnBackToWorld()
    {
        // Opens the party select window in place of this one, then asks the server to leave the
        // scene.
        UIManager.ShowUISync(EWndID.UI_PartySelect, null, EWndID.UI_PartyHall);
        SceneLogic.Instance.PlayerLeaveSceneReq(true);
    }

    public void OnCreatePartyRoom()
    {
        m_CreateRoomUI.Show();
    }

    private void ReqPartyRoomList(int page)
    {
        SceneLogic.Instance.SceneBriefInfoListReq(page, null);
    }

    /// <summary>
    /// Page moves only send a request. The index changes when the reply arrives, so fast repeated
    /// clicks from page 2 all ask for page 1.
    /// </summary>
    public void OnPreviousPage()
    {
        if (m_CurPageIndex > 1)
        {
            ReqPartyRoomList(m_CurPageIndex - 1);
        }
    }

    public void OnNextPage()
    {
        if (m_CurPageIndex < m_TotalPageCount)
        {
            ReqPartyRoomList(m_CurPageIndex + 1);
        }
    }

    private void SetPage()
    {
        m_TxtPage.text = m_CurPageIndex + "/" + m_TotalPageCount;
    }

    /// <summary>
    /// Page state is 1-based and is overwritten by each list reply.
    /// </summary>
    private int m_CurPageIndex = 1;
    private int m_TotalPageCount = 1;

    /// <summary>
    /// Seconds left until the next automatic refresh of the current page.
    /// </summary>
    private float m_RefreshTime = 10f;

    private void Update()
    {
        // Update runs only while this component is enabled. The countdown restarts at 10 after
        // each automatic request, and any reply resets nothing here.
        m_RefreshTime -= Time.deltaTime;
        if (m_RefreshTime < 0f)
        {
            ReqPartyRoomList(m_CurPageIndex);
            m_RefreshTime = 10f;
        }
    }

    /// <summary>
    /// Fills pooled items in order, adding new ones from the prefab as needed. For example, with 3
    /// pooled items and 2 entries, items 0 and 1 are refreshed and item 2 is hidden.
    /// </summary>
    private void RefreshGridData(List<SceneBriefInfoNtf> infoList)
    {
        for (int i = 0; i < infoList.Count; i++)
        {
            UIPartyRoomItem item = null;
            if (i < m_PartyRoomItemList.Count)
            {
                item = m_PartyRoomItemList[i];
            }
            else
            {
                GameObject go = GameObject.Instantiate(m_PartyRoomItemPreb);
                item = go.GetComponent<UIPartyRoomItem>();
                item.InitTemplate(m_Layout.transform, this);
                m_PartyRoomItemList.Add(item);
            }
            // Each entry is cast to PartySceneInfoNtf; an entry of another subtype arrives as
            // null.
            item.RefreshData(infoList[i] as PartySceneInfoNtf);
        }
        if (infoList.Count < m_PartyRoomItemList.Count)
        {
            for (int i = infoList.Count; i < m_PartyRoomItemList.Count; i++)
            {
                m_PartyRoomItemList[i].gameObject.SetActive(false);
            }
        }
    }
}
