/*
 * Drives a tabbed profile panel for one player, with one tab per EPersonalBoardState value.
 * ShowView stores the player data and resets the sub-dialogs. It then parents the panel under the
 * front registered attach point and starts loading a medal atlas. Setting State switches the
 * visible view, disables that tab's button and rebuilds the character models once the atlas flag
 * is set. Tab clicks send requests, and the replies come back through listeners registered once
 * behind m_IsEventsRegistered. Those listeners stay registered while the panel is hidden, so most
 * handlers first check gameObject.activeSelf.
 */
using Protocols;
using StaticData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The State setter compares against each of these values to choose the one visible view and the
/// one non-interactable tab button.
/// </summary>
public enum EPersonalBoardState
{
    PersonalInfo = 0,
    CoupleInfo = 1,
    PhotoWallInfo = 2,
    AchievementInfo = 3,
    MomoInfo =4,
}

public class PersonalBoardControl : MonoBehaviour
{
    [SerializeField]
    PersonalInfoView m_PersonalInfoView;
    [SerializeField]
    CoupleInfoView m_CoupleInfoView;
    [SerializeField]
    MomoInfoView m_MomoInfoView;
    [SerializeField]
    AchievementInfoView m_AchievementInfoView;
    [SerializeField]
    PhotoWallInfoView m_PhotoWallInfoView;

    [SerializeField]
    Button m_PersonalInfoBtn;
    [SerializeField]
    Button m_CoupleInfoBtn;
    [SerializeField]
    Button m_MomoInfoBtn;
    [SerializeField]
    Button m_PhotoWallBtn;
    [SerializeField]
    Button m_AchievementBtn;
    [SerializeField]
    Image m_MMLockImg;
    [SerializeField]
    CoupleInputView m_InputView;
    [SerializeField]
    GameObject m_UseItemPreb;

    [SerializeField]
    private int m_CoupleAnimInterval;
    /// <summary>
    /// The player shown on the board. ShowView replaces it, and HandlePlayerChangeAttrRsp replaces
    /// it with the local player's data when the board shows the local player.
    /// </summary>
    public PlayerAttrData PlayerAttrData { get; private set; }
    /// <summary>
    /// On first access this instantiates m_SystemDescriptionSmallPre as a child of the panel and
    /// then keeps reusing it. Awake's SetViewVisible(false) calls HideView through this property,
    /// so the instance already exists after startup.
    /// </summary>
    SystemIntro SystemIntroSmall
    {
        get
        {
            if (m_SystemIntroSmall == null)
            {
                GameObject go = GameObject.Instantiate(m_SystemDescriptionSmallPre);
                // SetParent keeps the world position by default, so the local position and scale
                // are reset afterwards to sit at the parent's origin at unit scale.
                go.transform.SetParent(this.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                RectTransform rectTrans = go.GetComponent<RectTransform>();
                rectTrans.anchoredPosition3D = Vector3.zero;
                // A zero sizeDelta makes the rect exactly span its anchors.
                rectTrans.sizeDelta = Vector2.zero;

                m_SystemIntroSmall = go.GetComponent<SystemIntro>();
            }
            return m_SystemIntroSmall;
        }
    }

    /// <summary>
    /// Cached in Awake and used whenever the panel is reparented onto an attach point.
    /// </summary>
    Transform m_Transform;
    RectTransform m_RectTransform;
    /// <summary>
    /// RegisterEvents is called from Awake, OnEnable and ShowView, and this flag keeps the
    /// listeners from being added more than once.
    /// </summary>
    bool m_IsEventsRegistered;

    /// <summary>
    /// Ordered list of candidate parents; the panel is always shown under index 0. It is created on
    /// first use.
    /// </summary>
    List<Transform> AttachedPointList
    {
        get
        {
            if (m_AttachedPointList == null)
            {
                m_AttachedPointList = new List<Transform>();
            }

            return m_AttachedPointList;
        }
    }
    List<Transform> m_AttachedPointList;

    /// <summary>
    /// There is no equality check, so assigning the current value still reruns the whole switch.
    /// The old models are removed before new ones are requested. The couple tab is skipped here
    /// because HandleGetCoupleInfoRsp starts its own CreateModels call with both partners.
    /// </summary>
    EPersonalBoardState State
    {
        set
        {
            m_State = value;
            RefreshMMInfoBtn();
            m_ModelView.RemoveModels();

            m_PersonalInfoView.SetViewVisible(m_State == EPersonalBoardState.PersonalInfo);
            m_CoupleInfoView.SetViewVisible(m_State == EPersonalBoardState.CoupleInfo);
            m_MomoInfoView.SetViewVisible(m_State == EPersonalBoardState.MomoInfo);
            // The photo wall is toggled by activating its GameObject rather than through
            // SetViewVisible.
            m_PhotoWallInfoView.gameObject.SetActive(m_State == EPersonalBoardState.PhotoWallInfo);
            m_AchievementInfoView.SetViewVisible(m_State == EPersonalBoardState.AchievementInfo);

            // The active tab's button is disabled, and each click handler also checks State, so
            // re-selecting a tab does nothing.
            m_PersonalInfoBtn.interactable = (m_State != EPersonalBoardState.PersonalInfo);
            m_CoupleInfoBtn.interactable = (m_State != EPersonalBoardState.CoupleInfo);
            m_AchievementBtn.interactable = (m_State != EPersonalBoardState.AchievementInfo);
            m_MomoInfoBtn.interactable = (m_State != EPersonalBoardState.MomoInfo);
            m_PhotoWallBtn.interactable = (m_State != EPersonalBoardState.PhotoWallInfo);

            if (m_State != EPersonalBoardState.CoupleInfo)
            {
                // Passes a null second player, so only the shown player's model appears; the
                // coroutine waits for InitedResurces first.
                StartCoroutine(CreateModels(PlayerAttrData, null));
            }
        }

        get
        {
            return m_State;
        }
    }
    private EPersonalBoardState m_State = EPersonalBoardState.PersonalInfo;

    #region 对外接口
    /// <summary>
    /// A null argument only logs an error. SetViewVisible(true) must come before the StartCoroutine
    /// calls here and in the State setter, because Unity cannot start coroutines on an inactive
    /// GameObject.
    /// </summary>
    public void ShowView(PlayerAttrData playerAttrData)
    {
        if (playerAttrData != null)
        {
            EventManager.BroadcastU2UEvent<bool>("U2U_PersonalBoard_OpenClose", true);
            EventManager.BroadcastU2UEvent<bool>("U2U_Rank_ChangeModelViewState", false);
            EventManager.BroadcastU2UEvent<bool>("U2U_GuideEnabled", false);
            RegisterEvents();

            PlayerAttrData = playerAttrData;
            InitView();
            SetViewVisible(true);

            // OnDisable clears InitedResurces, so every reopen after a close loads the atlas
            // again.
            if (!InitedResurces)
            {
                StartCoroutine(LoadAniAndPlayer(playerAttrData));
            }
            // The reply arrives through the L2U_OnGetMMPlayerInfo listener in OnGetMMPlayerInfo.
            if (PCommonLogic.PlatformID == EPID.MOMO)
            {
                PCommonLogic.GetMMPlayerInfo(playerAttrData.Puid);
            }
            // This is assigned even when State is already PersonalInfo, so the setter reruns and
            // rebuilds the models for the new player.
            State = EPersonalBoardState.PersonalInfo;
            m_PersonalInfoView.RefreshView(playerAttrData);
            m_PersonMedalView.Init(playerAttrData.Medal);
        }
        else
        {
            GlobalFunc.LogError("playerAttrData is null");
        }
    }

    /// <summary>
    /// Moves an existing point to the front or inserts a new one there, without duplicates.
    /// Example: [A,B] plus B gives [B,A], then C gives [C,B,A]. The panel is reparented on the next
    /// SetViewVisible(true), not here.
    /// </summary>
    public void RegisterAttach(Transform attachedPoint)
    {
        if (attachedPoint != null)
        {
            int index = AttachedPointList.IndexOf(attachedPoint);
            if (index != -1)
            {
                if (index != 0)
                {
                    AttachedPointList.RemoveAt(index);
                    AttachedPointList.Insert(0, attachedPoint);
                }
            }
            else
            {
                AttachedPointList.Insert(0, attachedPoint);
            }
        }
    }

    /// <summary>
    /// Removes a registered point, reparents the panel under the new front and hides it. Example:
    /// [C,B,A] minus C leaves the panel under B. Removing a point that is not at the front also
    /// hides the panel. Unknown points are ignored.
    /// </summary>
    public void UnRegisterAttach(Transform attachedPoint)
    {
        if (attachedPoint != null)
        {
            int index = AttachedPointList.IndexOf(attachedPoint);
            if (index >= 0)
            {
                AttachedPointList.RemoveAt(index);
                m_Transform.SetParent(AttachedPointList[0]);
                m_RectTransform.anchoredPosition3D = Vector3.zero;
                m_RectTransform.sizeDelta = Vector2.zero;
                m_Transform.localScale = Vector3.one;
                SetViewVisible(false);
            }
        }
    }

    /// <summary>
    /// The tab switches at once. The fresh attributes requested here arrive through
    /// HandleGetPlayerAttrRsp, which refreshes the personal view when that tab is still active.
    /// </summary>
    public void OnPersonalBtnClick()
    {
        if (State != EPersonalBoardState.PersonalInfo)
        {
            State = EPersonalBoardState.PersonalInfo;
            SendGetPlayerAttrReq(PlayerAttrData.RoleId);
        }
    }

    /// <summary>
    /// This does not change State itself. The tab opens only when HandleGetCoupleInfoRsp receives
    /// data with a nonzero TargetPlayerId.
    /// </summary>
    public void OnCoupleBtnClick()
    {
        if (State != EPersonalBoardState.CoupleInfo)
        {
            // A CoupleId of 0 takes the no-couple path. If the activity's love-date data has a
            // lover, and the shown player is either the local player or that lover, lover info is
            // requested. Otherwise a tip is shown, worded for self or for another player.
            if (PlayerAttrData.CoupleId == 0)
            {
                if (ActivityLogic.Instance.GetActivityData().LoveDateData != null &&
                    ActivityLogic.Instance.GetActivityData().LoveDateData.lover != null &&
                    (PlayerAttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId || PlayerAttrData.RoleId ==
                    ActivityLogic.Instance.GetActivityData().LoveDateData.lover.RoleId))
                {
                    CoupleLogic.Instance.SendPlayerGetLoverDateLoverInfoReq(PlayerAttrData.RoleId, false);
                }
                else
                {
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == PlayerAttrData.RoleId)
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_NoCoupleInfo"), string.Empty, null, false));
                    }
                    else
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_PlayerNoCouple"), string.Empty, null, false));
                    }
                }

            }
            else
            {
                CoupleLogic.Instance.SendGetCoupleInfoReq(PlayerAttrData.RoleId);
            }
        }
    }
    /// <summary>
    /// The lock image's visibility, set by RefreshMMInfoBtn, decides between showing the lock tip
    /// and opening the tab with the cached m_MMInfo.
    /// </summary>
    public void OnMomoBtnClick()
    {
        if (State != EPersonalBoardState.MomoInfo)
        {
            if (m_MMLockImg.gameObject.activeSelf)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("MoMo_Lock"), string.Empty, null, false));
            }
            else
            {
                State = EPersonalBoardState.MomoInfo;
                m_MomoInfoView.OnGetMoMoInfoRsp(m_MMInfo, PlayerAttrData);
            }
        }
    }
    public void OnPhotoWallBtnClick()
    {
        if (State != EPersonalBoardState.PhotoWallInfo)
        {
            State = EPersonalBoardState.PhotoWallInfo;
            m_PhotoWallInfoView.RefreshView(PlayerAttrData);
        }
    }

    /// <summary>
    /// The tab opens empty, and HandleOtherPlayerAchievementListRsp fills it when the reply
    /// arrives.
    /// </summary>
    public void OnAchievementBtnClick()
    {
        if (State != EPersonalBoardState.AchievementInfo)
        {
            State = EPersonalBoardState.AchievementInfo;

            OtherPlayerAchievementListReq req = new OtherPlayerAchievementListReq();
            req.OtherPlayerId = PlayerAttrData.RoleId;
            ClientNet.SendMessage(req);
        }
    }

    /// <summary>
    /// Only info whose UserID matches the shown player's Puid is cached. An empty UserID on the
    /// MOMO platform sends the same request again, once for each empty reply.
    /// </summary>
    private void OnGetMMPlayerInfo(MMInfo mmInfo)
    {
        if (PlayerAttrData.Puid == mmInfo.UserID)
        {
            m_MMInfo = mmInfo;
            RefreshMMInfoBtn();
        }
        else if (string.IsNullOrEmpty(mmInfo.UserID) && PCommonLogic.PlatformID == EPID.MOMO)
        {
            PCommonLogic.GetMMPlayerInfo(PlayerAttrData.Puid);
        }
    }
    /// <summary>
    /// Read by RefreshMMInfoBtn and passed to the Momo view when that tab opens. It is replaced
    /// only by a matching OnGetMMPlayerInfo reply.
    /// </summary>
    private MMInfo m_MMInfo;

    public void OnCloseBtnClick()
    {
        SetViewVisible(false);
    }

    /// <summary>
    /// Each call overwrites both callbacks on the shared input view; InitView hides the view again
    /// on the next ShowView.
    /// </summary>
    public void ShowInputView(System.Action<string> confirmAction,System.Action<string> completedAction)
    {
        m_InputView.gameObject.SetActive(true);
        m_InputView.OnConfirmAction = confirmAction;
        m_InputView.OnCompletedAction = completedAction;
    }

    /// <summary>
    /// Each call creates a new instance under the panel. A null prefab does nothing, and an
    /// instance without UseItemControl is destroyed right away.
    /// </summary>
    public void ShowUseItemView(ItemStaticData itemData, string titleText,System.Action<int> confirmAction,string confirmText=null)
    {
        if (m_UseItemPreb != null)
        {
            var go = GameObject.Instantiate(m_UseItemPreb);
            go.transform.SetParent(this.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            var useItemControl = go.GetComponent<UseItemControl>();
            if (useItemControl != null)
            {
                useItemControl.Init(itemData, int.MaxValue, titleText, confirmAction,confirmText);
            }
            else
            {
                Destroy(go);
            }
        }
    }

	/// <summary>
	/// Awake hands this method to the couple view so it can show text in the shared intro popup.
	/// </summary>
	public void ShowSystemInfoView(string content)
	{
		SystemIntroSmall.ShowView(content);
	}

    /// <summary>
    /// These accessors expose the serialized sub-dialogs to other views; InitView hides every one
    /// of them on each ShowView.
    /// </summary>
    public ModifyNameView GetModifyNameView()
    {
        return m_ModifyNameView;
    }

    public ModifyOathView GetModifyOathView()
    {
        return m_ModifyOathView;
    }

    public ModifyBasicInfoView GetModifyBasicInfoView()
    {
        return m_ModifyBasicInfoView;
    }

    public PicAddView GetPicAddView()
    {
        return m_PicAddView;
    }

    public PicView GetPicView()
    {
        return m_PicView;

    }
    #endregion

    #region 成员

    [SerializeField]
    private ModifyNameView m_ModifyNameView;

    [SerializeField]
    private ModifyOathView m_ModifyOathView;

    [SerializeField]
    private ModifyBasicInfoView m_ModifyBasicInfoView;

    [SerializeField]
    private PicView m_PicView;

    [SerializeField]
    private PicAddView m_PicAddView;

    [SerializeField]
    GameObject m_SystemDescriptionSmallPre;

    [SerializeField]
    private RankModelView m_ModelView;

    [SerializeField]
    private PersonMedalView m_PersonMedalView;

    bool InitedResurces;
    AtlasLoader m_MedalLoader;

	SystemIntro m_SystemIntroSmall;

    /// <summary>
    /// Clears what the previous player left behind. The Momo button hidden here may be shown again
    /// by RefreshMMInfoBtn when State is set.
    /// </summary>
    void InitView()
    {
		m_ModelView.RemoveModels();
        m_InputView.gameObject.SetActive(false);
        m_ModifyOathView.gameObject.SetActive(false);
        m_ModifyNameView.gameObject.SetActive(false);
        m_ModifyBasicInfoView.gameObject.SetActive(false);
        m_PicAddView.gameObject.SetActive(false);
        m_PicView.gameObject.SetActive(false);
		m_MomoInfoBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// Showing parents the panel under the front attach point and draws it last. Hiding broadcasts
    /// the reverse of ShowView's three events and hides the intro popup. U2U_HideCamera is sent as
    /// false before the change and as true only after a show.
    /// </summary>
    void SetViewVisible(bool visible)
    {
        if (visible == false)
        {
            EventManager.BroadcastU2UEvent<bool>("U2U_HideCamera", false);
        }
        if (visible)
        {
            // At least one attach point must be registered before the panel is shown, since this
            // reads index 0.
            if (m_Transform.parent != AttachedPointList[0])
            {
                m_Transform.SetParent(AttachedPointList[0]);
                m_RectTransform.anchoredPosition3D = Vector3.zero;
                m_RectTransform.sizeDelta = Vector2.zero;
                m_Transform.localScale = Vector3.one;
            }
            // In UGUI the last sibling draws on top of the others.
            m_Transform.SetAsLastSibling();
        }
        else
        {
            EventManager.BroadcastU2UEvent<bool>("U2U_PersonalBoard_OpenClose", false);
            EventManager.BroadcastU2UEvent<bool>("U2U_Rank_ChangeModelViewState", true);
            EventManager.BroadcastU2UEvent<bool>("U2U_GuideEnabled", true);
            SystemIntroSmall.HideView();
        }
        // Deactivating triggers OnDisable, which releases the atlas and clears the models.
        gameObject.SetActive(visible);
        if (visible)
        {
            EventManager.BroadcastU2UEvent<bool>("U2U_HideCamera", true);
        }
    }
    /// <summary>
    /// Loads the atlas only when no loader is held, polling AssetReady once per frame. It then sets
    /// InitedResurces, which lets pending CreateModels calls go ahead. When a loader already
    /// exists, the flag is set on the first step.
    /// </summary>
    IEnumerator LoadAniAndPlayer(PlayerAttrData attrData)
    {
        if (attrData != null)
        {
            if (m_MedalLoader == null)
            {
                m_MedalLoader = AtlasLoader.LoadAtlas("item_3");
	            while(!m_MedalLoader.AssetReady)
	            {
                    yield return null;
	            }
            }
			InitedResurces = true;
        }
    }

    /// <summary>
    /// Waits for InitedResurces before showing the models. The couple experience passed on is 0
    /// when coupleData is null, as in every call from the State setter.
    /// </summary>
    IEnumerator CreateModels(PlayerAttrData first, PlayerAttrData secondFemale, CoupleData coupleData = null)
    {
        while (!InitedResurces)
        {
            yield return null;
        }
        m_ModelView.ShowModels(first, secondFemale);
        m_ModelView.ShowQiubiteView(first, secondFemale, (coupleData != null ? coupleData.CoupleExp : 0));
    }
    #endregion

    #region 接收消息

    public bool IsSelf()
    {
        return PlayerAttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
    }

	/// <summary>
	/// Only the PersonBoard use type is handled. A new PlayerAttrData is built from the attribute
	/// dictionary, the requested ID and the wish map, and it refreshes whichever of the photo-wall
	/// or personal views is active. The PlayerAttrData property itself is not replaced.
	/// </summary>
	void HandleGetPlayerAttrRsp(GetPlayerAttrRsp rsp)
	{
        EUseType useType = (EUseType)rsp.req.useType;
		switch (useType)
		{
			case EUseType.PersonBoard:
				Dictionary<string, object> dict = rsp.ntf.AttrsDict;
				ulong id = rsp.req.playerId;
                Dictionary<int, WishItem> wishListMap = rsp.wishMap;
                if (dict != null)
				{
					PlayerAttrData playerAttrData = new PlayerAttrData();
					playerAttrData.Merge(dict);
					playerAttrData.SetRoleId(id);
                    playerAttrData.WishItemList = wishListMap;
                    if (m_State == EPersonalBoardState.PhotoWallInfo)
                    {
                        m_PhotoWallInfoView.RefreshView(playerAttrData);
                    }
                    else if (m_State == EPersonalBoardState.PersonalInfo)
                    {
                        m_PersonalInfoView.RefreshView(playerAttrData);
                    }
				}
				break;
			default:
				break;
		}
	}

    /// <summary>
    /// When the board shows the local player, it switches to the live local attribute object and
    /// refreshes the personal view and the Momo lock from it.
    /// </summary>
    void HandlePlayerChangeAttrRsp()
    {
        if (gameObject.activeSelf)
        {
            if (IsSelf())
            {
                PlayerAttrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
                m_PersonalInfoView.RefreshView(GamePlayer.MainPlayer.PlayerAttr.AttrData);
                m_MomoInfoView.RefreshLockInfo(GamePlayer.MainPlayer.PlayerAttr.AttrData.IsPuInfoVisible);
            }
        }
    }

    /// <summary>
    /// Zeroing CoupleId makes the next couple-tab click take the no-couple path.
    /// </summary>
    void HandleBreakUpCouple()
    {
        if (gameObject.activeSelf)
        {
            m_CoupleInfoView.OnGetBreakUpCoupleRsp();
            PlayerAttrData.CoupleId = 0;
        }
    }

    /// <summary>
    /// Null data or a TargetPlayerId of 0 is ignored, so the board stays on its current tab.
    /// Setting State first clears the models, then both partners are shown only when both attribute
    /// sets are present.
    /// </summary>
    void HandleGetCoupleInfoRsp(CoupleData coupleData)
    {
        if (gameObject.activeSelf && PlayerAttrData != null )
        {
            if (coupleData != null && coupleData.TargetPlayerId != 0)
            {
                State = EPersonalBoardState.CoupleInfo;
                m_CoupleInfoView.RefreshView(coupleData);
                if (coupleData.MaleAttrData != null && coupleData.FemaleAttrData != null)
                {
                    StartCoroutine(CreateModels(coupleData.MaleAttrData, coupleData.FemaleAttrData, coupleData));
                }
            }
        }
    }

    void HandleOtherPlayerAchievementListRsp(List<AchievementItem> list)
    {
        if (gameObject.activeSelf && PlayerAttrData != null && list != null)
        {
            m_AchievementInfoView.RefreshView(list, PlayerAttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        }
    }

    /// <summary>
    /// These three forwarders have no activeSelf check, unlike the other handlers.
    /// </summary>
    void HandleGetCoupleMessageInfoRsp(int pageIndex,int totalPage, List<CoupleMsgItem> itemList)
    {
        m_CoupleInfoView.OnGetCoupleMessageInfoRsp(itemList, pageIndex, totalPage);
    }

    void HandlePlayerSendCoupleMessageInfoRsp()
    {
        m_CoupleInfoView.OnGetSendMessageInfoRsp();
    }

    void HandlePlayerBlessForCoupleRsp(ulong coupleId, uint blessingValue) 
    {
        m_CoupleInfoView.OnGetBlessRsp(coupleId, blessingValue);
    }

    void HandlePlayerAddPopularityRsp(ulong targetPlayerId, uint popularityValue)
    {
        if (gameObject.activeSelf)
        {
            m_PersonalInfoView.OnGetPlayerAddPopularityRsp(targetPlayerId, popularityValue);
        }
    }
    void HandlePlayerDivorceRsp()
    {
        if (gameObject.activeSelf)
        {
            m_CoupleInfoView.OnGetDivorceRsp();
        }
    }

    void HandlePlayerDivorceNtf()
    {

    }

    void HandlePlayerCancelDivorceRsp()
    {
        if (gameObject.activeSelf)
        {
            m_CoupleInfoView.OnGetCancelDivorceRsp();
        }
    }

    void HandlePlayerChangeOathRsp()
    {
        if (gameObject.activeSelf)
        {
            m_CoupleInfoView.OnChangeOathRsp();
        }
    }

    /// <summary>
    /// Reacts only when the new friend is the player currently shown.
    /// </summary>
    void HandleAddFriendNtf(ulong id)
    {
        if (gameObject.activeSelf && PlayerAttrData != null)
        {
            if (id == PlayerAttrData.RoleId)
            {
                m_PersonalInfoView.OnAddFriendNtf();
            }
        }
    }

    /// <summary>
    /// Same effect on CoupleId as HandleBreakUpCouple.
    /// </summary>
    void HandlePlayerBreakingUpMarryNtf()
    {
        if (gameObject.activeSelf)
        {
            m_CoupleInfoView.OnGetBreakingUpNtf();
            PlayerAttrData.CoupleId = 0;
        }
    }
    #endregion

    #region 发送消息

    /// <summary>
    /// Only playerId is set on the request.
    /// </summary>
    void SendGetPlayerAttrReq(ulong playerId)
    {
        GetPlayerAttrReq req = new GetPlayerAttrReq()
        {
            playerId = playerId
        };
        ClientNet.SendMessage(req);
    }
    #endregion

    /// <summary>
    /// DontDestroyOnLoad keeps the panel across scene loads. Listeners are registered before the
    /// panel hides itself, and OnDisable never removes them, so they stay active while the panel is
    /// hidden.
    /// </summary>
    void Awake()
    {
        m_Transform = transform;
        m_RectTransform = GetComponent<RectTransform>();
        DontDestroyOnLoad(this);

        m_IsEventsRegistered = false;
        RegisterEvents();

        // This broadcasts the close events at startup and deactivates the panel, which runs
        // OnDisable.
        SetViewVisible(false);
        m_CoupleInfoView.InitShowSystemTipAction(ShowSystemInfoView);
    }


    /// <summary>
    /// After Awake the flag makes this a no-op; it only re-adds listeners if they have been
    /// removed.
    /// </summary>
    void OnEnable()
    {
        RegisterEvents();
    }

    /// <summary>
    /// Clearing InitedResurces makes the next ShowView reload the atlas and makes CreateModels wait
    /// for it.
    /// </summary>
    void OnDisable()
    {
        InitedResurces = false;
        m_ModelView.RemoveModels();
        m_PhotoWallInfoView.ClearData();

        if (m_MedalLoader != null)
        {
            m_MedalLoader.ReleaseAtlas();
            m_MedalLoader = null;
        }
    }

    void RegisterEvents()
    {
        if (!m_IsEventsRegistered)
        {
            m_IsEventsRegistered = true;

            EventManager.AddL2UEventListener<CoupleData>("L2U_Couple_PlayerGetCoupleInfoRsp", HandleGetCoupleInfoRsp);
            EventManager.AddL2UEventListener<List<AchievementItem>>("L2U_AchievementOtherPlayerAchievementListRsp", HandleOtherPlayerAchievementListRsp);
            EventManager.AddL2UEventListener("L2U_Couple_PlayerBreakUpCouple", HandleBreakUpCouple);
            EventManager.AddL2UEventListener("L2U_Couple_DivorceRsp", HandlePlayerDivorceRsp);
            EventManager.AddL2UEventListener("L2U_Couple_DivorceNtf", HandlePlayerDivorceNtf);
            EventManager.AddL2UEventListener("L2U_Couple_PlayerSendCoupleMessageInfoRsp", HandlePlayerSendCoupleMessageInfoRsp);
            EventManager.AddL2UEventListener("L2U_Couple_CancelDivorce", HandlePlayerCancelDivorceRsp);
            EventManager.AddL2UEventListener("L2U_Couple_PlayerChangeOath", HandlePlayerChangeOathRsp);
            EventManager.AddL2UEventListener<int, int, List<CoupleMsgItem>>("L2U_Couple_GetCoupleMessageInfoRsp", HandleGetCoupleMessageInfoRsp);
            EventManager.AddL2UEventListener<ulong, uint>("L2U_Couple_PlayerBlessForCoupleRsp", HandlePlayerBlessForCoupleRsp);
            EventManager.AddL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", HandlePlayerChangeAttrRsp);
            EventManager.AddL2UEventListener<ulong>("L2U_Friend_AddFriendNtf", HandleAddFriendNtf);
			EventManager.AddL2UEventListener<GetPlayerAttrRsp>("L2U_PlayerAttr_GetPlayerAttrRsp", HandleGetPlayerAttrRsp);
            EventManager.AddL2UEventListener<ulong,uint>("L2U_PlayerAttr_PlayerAddPopularityForSomeoneRsp", HandlePlayerAddPopularityRsp);
            EventManager.AddL2UEventListener("L2U_Couple_PlayerBreakingUpMarryNtf", HandlePlayerBreakingUpMarryNtf);

            // The two wish listeners receive the raw Protocol and extract the body themselves.
            EventManager.AddL2UEventListener("L2U_PlayerBuffNtf", HandlePlayerBuffNtf);
            EventManager.AddL2UEventListener<MMInfo>("L2U_OnGetMMPlayerInfo", OnGetMMPlayerInfo);

            EventManager.AddL2UEventListener<Protocol>("L2U_Wish_PlayerRemoveWishRsp", HandleRemoveWishRsp);
            EventManager.AddL2UEventListener<Protocol>("L2U_Wish_PlayerGetWishItemRsp", HandleGetWishItemRsp);
        }
    }

    void UnRegisterEvents()
    {
        if (m_IsEventsRegistered)
        {
            m_IsEventsRegistered = false;

            EventManager.RemoveL2UEventListener<CoupleData>("L2U_Couple_PlayerGetCoupleInfoRsp", HandleGetCoupleInfoRsp);
            EventManager.RemoveL2UEventListener<List<AchievementItem>>("L2U_AchievementOtherPlayerAchievementListRsp", HandleOtherPlayerAchievementListRsp);
            EventManager.RemoveL2UEventListener("L2U_Couple_PlayerBreakUpCouple", HandleBreakUpCouple);
            EventManager.RemoveL2UEventListener("L2U_Couple_DivorceRsp", HandlePlayerDivorceRsp);
            EventManager.RemoveL2UEventListener("L2U_Couple_DivorceNtf", HandlePlayerDivorceNtf);
            EventManager.RemoveL2UEventListener("L2U_Couple_PlayerSendCoupleMessageInfoRsp", HandlePlayerSendCoupleMessageInfoRsp);
            EventManager.RemoveL2UEventListener("L2U_Couple_CancelDivorce", HandlePlayerCancelDivorceRsp);
            EventManager.RemoveL2UEventListener("L2U_Couple_PlayerChangeOath", HandlePlayerChangeOathRsp);
            EventManager.RemoveL2UEventListener<int, int, List<CoupleMsgItem>>("L2U_Couple_GetCoupleMessageInfoRsp", HandleGetCoupleMessageInfoRsp);
            EventManager.RemoveL2UEventListener<ulong, uint>("L2U_Couple_PlayerBlessForCoupleRsp", HandlePlayerBlessForCoupleRsp);
            EventManager.RemoveL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", HandlePlayerChangeAttrRsp);
            EventManager.RemoveL2UEventListener<ulong>("L2U_Friend_AddFriendNtf", HandleAddFriendNtf);
			EventManager.RemoveL2UEventListener<GetPlayerAttrRsp>("L2U_PlayerAttr_GetPlayerAttrRsp", HandleGetPlayerAttrRsp);
            EventManager.RemoveL2UEventListener<ulong,uint>("L2U_PlayerAttr_PlayerAddPopularityForSomeoneRsp", HandlePlayerAddPopularityRsp);
            EventManager.RemoveL2UEventListener("L2U_Couple_PlayerBreakingUpMarryNtf", HandlePlayerBreakingUpMarryNtf);
            EventManager.RemoveL2UEventListener("L2U_PlayerBuffNtf", HandlePlayerBuffNtf);
            EventManager.RemoveL2UEventListener<MMInfo>("L2U_OnGetMMPlayerInfo", OnGetMMPlayerInfo);

            EventManager.RemoveL2UEventListener<Protocol>("L2U_Wish_PlayerRemoveWishRsp", HandleRemoveWishRsp);
            EventManager.RemoveL2UEventListener<Protocol>("L2U_Wish_PlayerGetWishItemRsp", HandleGetWishItemRsp);
        }
    }

    void RefreshFace()
    {
        m_PersonalInfoView.RefreshFace();
    }

    /// <summary>
    /// Takes the response body from the Protocol and removes the wish from the personal view only
    /// on success.
    /// </summary>
    void HandleRemoveWishRsp(Protocol protocol)
    {
        PlayerRemoveWishRsp removeWishRsp = protocol.GetBody() as PlayerRemoveWishRsp;
        if (removeWishRsp.errorCode == Error.ErrorID.Success)
            m_PersonalInfoView.RemoveWishItem(removeWishRsp.wishId);
    }

    /// <summary>
    /// Claiming a wish item also removes that wish from the personal view's list on success.
    /// </summary>
    void HandleGetWishItemRsp(Protocol protocol)
    {
        PlayerGetWishItemRsp getWishItemRsp = protocol.GetBody() as PlayerGetWishItemRsp;
        if (getWishItemRsp.errorCode == Error.ErrorID.Success)
            m_PersonalInfoView.RemoveWishItem(getWishItemRsp.wishId);
    }

    void HandlePlayerBuffNtf()
    {
        if (gameObject.activeSelf)
        {
            if (IsSelf())
            {
                m_PersonalInfoView.RefreshBuff();
            }
        }
    }

    /// <summary>
    /// The button shows only on the MOMO platform when the cached info is a NormalUser. The lock
    /// appears when the board shows another player whose IsPuInfoVisible is false, and clicking the
    /// locked button then shows the MoMo_Lock tip.
    /// </summary>
    void RefreshMMInfoBtn()
    {
        if (PCommonLogic.PlatformID == EPID.MOMO && m_MMInfo != null && m_MMInfo.UserType == EMMUserType.NormalUser)
        {
            m_MomoInfoBtn.gameObject.SetActive(true);
            if (PlayerAttrData != null && PlayerAttrData.RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId && !PlayerAttrData.IsPuInfoVisible)
            {
                m_MMLockImg.gameObject.SetActive(true);
            }
            else
            {
                m_MMLockImg.gameObject.SetActive(false);
            }
        }
        else
        {
            m_MomoInfoBtn.gameObject.SetActive(false);
        }
    }
}
