/*
 * Shows a ranking board. On show it attaches network handlers and requests the current-week
 * consume ranking. Each rank response that matches the current period and type rebuilds the
 * visible rows from the group cached in RankLogic. Rows come from three pools, one per row kind;
 * each refresh returns them to the pools, and hiding the window destroys them all. Selecting an
 * entry (the top one is selected automatically) requests player attributes, and the reply drives
 * the model view. Toggle handlers only act once ReadyToShow has set m_Inited.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;
public class RankUIControl : UIWindow
{
    #region member variables
    [SerializeField]
    private RankListView m_RankListView;
    [SerializeField]
    private RectTransform m_RankItemParent;
    [SerializeField]
    private GameObject m_PreRankItem;
    [SerializeField]
    private GameObject m_PreRankCoupleItem;
    [SerializeField]
    private GameObject m_PreRankContributeItem;
    [SerializeField]
    private Image m_ImgRankSelfTips;
    [SerializeField]
    private Text m_TxtTips;
    [SerializeField]
    private Text m_TxtValueDes;
    [SerializeField]
    private Sprite[] m_SprRanks;
    [SerializeField]
    private Sprite[] m_SprNums;
    [SerializeField]
    private GameObject m_SelfRankGO;
    [SerializeField]
    private Image[] m_ImgTxtRank;
    [SerializeField]
    private Image m_ImgRankChange;
    [SerializeField]
    private Sprite[] m_RankChangeSprs;
    [SerializeField]
    private Text m_TxtSelfKeyValue;
    [SerializeField]
    private Text m_TxtSelfValueDes;
    [SerializeField]
    private Text m_TxtSelfRankMin;
    [SerializeField]
    private Toggle m_ToggleThisWeek;
    [SerializeField]
    private Toggle m_ToggleLastWeek;
    [SerializeField]
    private Toggle m_ToggleTotal;
    [SerializeField]
    private Toggle m_ToggleConsume;
    [SerializeField]
    private RankModelView m_RankModelView;
    [SerializeField]
    private Image m_ImgRankFirst;
    [SerializeField]
    private GameObject m_BtnShowCloth;
    /// <summary>
    /// Rows currently shown, in the order ShowRankData created them. HideRankItems empties this
    /// list into the pool that matches each row's concrete type.
    /// </summary>
    private List<RankBaseItem> m_RankItemList = new List<RankBaseItem>();
    /// <summary>
    /// Pool for rows of every rank type except couple, blessing and contribute. Items are reused
    /// from the front by CreateRankItem.
    /// </summary>
    private List<RankBaseItem> m_RankItemPool = new List<RankBaseItem>();
    /// <summary>
    /// Pool for rows shared by the COUPLE and CoupleBlessingValue types.
    /// </summary>
    private List<RankCoupleItem> m_RankCoupleItemPool = new List<RankCoupleItem>();
    private List<RankContributeItem> m_RankContributeItemPool = new List<RankContributeItem>();
    [SerializeField]
    private GameObject m_ScreenShotPrefab;
    /// <summary>
    /// Created on the first OnDoEnable and kept for the life of the window.
    /// </summary>
    CaptureScreenShotElem m_CaptureScreenShotToShareElem;
    /// <summary>
    /// Gates every toggle handler. It is true only between the end of ReadyToShow and AlreadyHide,
    /// so toggle changes made while showing send no request.
    /// </summary>
    private bool m_Inited;
    /// <summary>
    /// Ids of the selected entry. HandleGetMultiAttrRSP applies a reply only when its request lists
    /// exactly these ids, so a late reply for an earlier selection is dropped.
    /// </summary>
    private ulong m_CurPlayerId, m_CurFemalePlayerId;
    /// <summary>
    /// Current selection. GetRankListFromServer writes both values, and HandleGetRankRSP compares
    /// each response's echoed request against them.
    /// </summary>
    private RANK_TYPE m_CurRankType = RANK_TYPE.CONSUME;
    private RANK_PERIOD_TYPE m_CurRankTimeType = RANK_PERIOD_TYPE.CURRWEEK;
    #endregion


    /// <summary>
    /// Ranks 1 to 3 map to m_SprRanks[0] to [2]; for example, rank 2 uses index 1. Any value above
    /// 3 is logged and returns null.
    /// </summary>
    public Sprite GetRankSprite(int index)
    {
        if (index <= 3)
        {
            return m_SprRanks[(index - 1)];
        }
        GlobalFunc.LogError("index is not available: " + index);
        return null;
    }

    /// <summary>
    /// A single digit maps directly to its m_SprNums index, so 7 returns m_SprNums[7]. Values of 10
    /// or more are logged and return null.
    /// </summary>
    public Sprite GetRankNumSpr(int index)
    {
        if (index < 10)
        {
            return m_SprNums[index];
        }
        GlobalFunc.LogError("index is not available: " + index);
        return null;
    }

    /// <summary>
    /// Undoes ReadyToShow. It detaches both protocol handlers and the model-view event, and
    /// releases the shared common UI. It clears m_Inited so toggles stop sending requests, then
    /// removes the models and destroys every row.
    /// </summary>
    protected override void AlreadyHide()
    {
        DetachUIMsgProcessor((ushort)ProtoID.CMD_GET_RANK_RSP);
        DetachUIMsgProcessor((ushort)ProtoID.CMD_PLAYER_GET_MULTI_ATTR_RSP);
        EventManager.RemoveU2UEventListener<bool>("U2U_Rank_ChangeModelViewState",
            new Callback<bool>(SetRawImageState));
        //清除角色信息
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(transform);
        CommonUI.Instance.WishView.UnRegisterAttach(transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(transform);
        //清除物品详情信息
        CommonUI.Instance.ItemDetailView.Free();
        //清除预览界面
        CommonUI.Instance.ClothView.Free();
        //清除修改备注名界面
        CommonUI.Instance.ChangeRemarkName.Free();
        m_Inited = false;
        m_RankModelView.RemoveModels();
        ReleaseRankItems();
    }

    /// <summary>
    /// Rows are destroyed here rather than pooled. All four lists end empty, so the next show
    /// instantiates fresh rows from the prefabs.
    /// </summary>
    void ReleaseRankItems()
    {
        // Each list is drained from the front until its count reaches zero.
        while (m_RankItemList.Count > 0)
        {
            RankBaseItem temp = m_RankItemList[0];
            m_RankItemList.RemoveAt(0);
            GameObject.Destroy(temp.gameObject);
        }

        while (m_RankItemPool.Count > 0)
        {
            RankBaseItem temp = m_RankItemPool[0];
            m_RankItemPool.RemoveAt(0);
            GameObject.Destroy(temp.gameObject);
        }

        while (m_RankCoupleItemPool.Count > 0)
        {
            RankBaseItem temp = m_RankCoupleItemPool[0];
            m_RankCoupleItemPool.RemoveAt(0);
            GameObject.Destroy(temp.gameObject);
        }

        while (m_RankContributeItemPool.Count > 0)
        {
            RankBaseItem temp = m_RankContributeItemPool[0];
            m_RankContributeItemPool.RemoveAt(0);
            GameObject.Destroy(temp.gameObject);
        }
    }

    /// <summary>
    /// The handlers are attached before the first request is sent, so its reply can be handled. The
    /// window stays in the Waiting state until HandleGetRankRSP sees a response.
    /// </summary>
    protected override void ReadyToShow(System.Object uiData)
    {
        ChangeUIState(EUIState.Waiting);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_GET_RANK_RSP, HandleGetRankRSP);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_PLAYER_GET_MULTI_ATTR_RSP, HandleGetMultiAttrRSP);
        EventManager.AddU2UEventListener<bool>("U2U_Rank_ChangeModelViewState",
            new Callback<bool>(SetRawImageState));

        CommonUI.Instance.PersonalBoard.RegisterAttach(transform);
        CommonUI.Instance.WishView.RegisterAttach(transform);
        CommonUI.Instance.OperatePanel.RegisterAttach(transform);
        //注册物品详情信息
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.ClothView.AttachTo(UICanvas.transform, false);
        //注册修改备注名界面
        CommonUI.Instance.ChangeRemarkName.AttachTo(UICanvas.transform, false);
        // The self-rank block stays hidden until ShowRankData decides whether a self rank exists.
        m_SelfRankGO.gameObject.SetActive(false);
        // These toggles are set while m_Inited is still false, so their handlers send nothing. The
        // explicit call below is the only request.
        m_ToggleThisWeek.isOn = true;
        m_ToggleConsume.isOn = true;
        GetRankListFromServer(RANK_PERIOD_TYPE.CURRWEEK, RANK_TYPE.CONSUME);

        m_Inited = true;
    }

    /// <summary>
    /// Handles the attribute reply. useType 1 is a single player model and useType 2 is a couple.
    /// The reply is applied only when its request id list matches m_CurPlayerId (and
    /// m_CurFemalePlayerId for couples) in the same order.
    /// </summary>
    private void HandleGetMultiAttrRSP(Protocols.Protocol netMsg)
    {
        GetMultiPlayerAttrRsp rsp = netMsg.GetBody() as GetMultiPlayerAttrRsp;
        if (rsp == null)
        {
            return;
        }
        if (rsp.errorCode == Error.ErrorID.Success)
        {
            if (rsp.req.useType == 1)
            {
                if (rsp.req.listPlayerId != null && rsp.req.listPlayerId.Count == 1 && rsp.req.listPlayerId[0] == m_CurPlayerId)
                {
                    PlayerAttrData data = new PlayerAttrData();
                    PlayerAttrClientNtf ntf = null;
                    // If the reply has no entry for the player, nothing is shown. The model view
                    // stays empty because OnClickShowModelView removed the models before
                    // requesting.
                    if (rsp.dictPlayerAttr.TryGetValue(m_CurPlayerId, out ntf))
                    {
                        // Decode runs before AttrsDict is read, and the merged data is tagged with
                        // the role id the model view needs.
                        ntf.Decode();
                        data.Merge(ntf.AttrsDict);
                        data.SetRoleId(m_CurPlayerId);
                        m_RankModelView.ShowModels(data, null);
                    }
                }
            }
            else if (rsp.req.useType == 2)
            {
                if (rsp.req.listPlayerId != null && rsp.req.listPlayerId.Count == 2 &&
                    rsp.req.listPlayerId[0] == m_CurPlayerId && rsp.req.listPlayerId[1] == m_CurFemalePlayerId)
                {

                    PlayerAttrData maleData = new PlayerAttrData();
                    PlayerAttrData femaleData = new PlayerAttrData();
                    PlayerAttrClientNtf maleNtf = null;
                    if (rsp.dictPlayerAttr.TryGetValue(m_CurPlayerId, out maleNtf))
                    {
                        maleNtf.Decode();
                        maleData.Merge(maleNtf.AttrsDict);
                        maleData.SetRoleId(m_CurPlayerId);
                    }
                    PlayerAttrClientNtf femaleNtf = null;
                    if (rsp.dictPlayerAttr.TryGetValue(m_CurFemalePlayerId, out femaleNtf))
                    {
                        femaleNtf.Decode();
                        femaleData.Merge(femaleNtf.AttrsDict);
                        femaleData.SetRoleId(m_CurFemalePlayerId);
                    }
                    // The models, the Qiubite view and the couple-info request happen only when
                    // both partners were found in the reply.
                    if (maleNtf != null && femaleNtf != null)
                    {
                        m_RankModelView.ShowModels(maleData, femaleData);
                        m_RankModelView.ShowQiubiteView(maleData,femaleData, 0);
                        CoupleLogic.Instance.SendGetCoupleInfoReq(maleData.RoleId, false);
                    }
                }
            }
        }
        else
        {
            // The tip text is looked up by the error code's enum name.
            string str = SystemTips.GetTipsContent((rsp.errorCode).ToString());
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(str, string.Empty, null, false), null, false);
        }

    }

    /// <summary>
    /// Any non-null reply moves the window to Ready, including error replies. A successful reply
    /// only redraws when its period and type equal the current selection, so after a quick switch a
    /// reply to an older toggle is ignored.
    /// </summary>
    private void HandleGetRankRSP(Protocols.Protocol netMsg)
    {
        GetRankListRsp rsp = netMsg.GetBody() as GetRankListRsp;
        if (rsp != null)
        {            
            if (UIState != EUIState.Ready)
            {
                ChangeUIState(EUIState.Ready);
            }
            
            if (rsp.errorCode != Error.ErrorID.Success)
            {
                string str = SystemTips.GetTipsContent((rsp.errorCode).ToString());
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(str, string.Empty, null, false), null, false);
            }
            else if ((int)m_CurRankTimeType == rsp.req.period && m_CurRankType == (RANK_TYPE)rsp.req.type)
            {
                // ShowRankData reads the list from RankLogic.Instance; only the error code and the
                // echoed request of this reply are used here.
                ShowRankData(m_CurRankTimeType, m_CurRankType);
            }
        }
    }

    private void SetRawImageState(bool isActive)
    {
        m_RankModelView.SetRawImageState(isActive);
    }

    /// <summary>
    /// 向服务器获取
    /// </summary>
    /// <param name="periodType">排行榜时间类型，实时、昨日等</param>
    /// <param name="type">排名数据类型（消费，好友度等等）</param>
    public void GetRankListFromServer(RANK_PERIOD_TYPE periodType, RANK_TYPE type)
    {
        m_CurRankType = type;
        m_CurRankTimeType = periodType;
        GetRankListReq req = new GetRankListReq();
        req.type = (int)type;
        req.period = (int)periodType;
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// 重新显示新数据
    /// </summary>
    private void ShowRankData(RANK_PERIOD_TYPE timeType, RANK_TYPE rankType)
    {
        m_CurRankType = rankType;
        m_CurRankTimeType = timeType;
        HideRankItems();
        m_RankModelView.RemoveModels();
        RankInfoGroup group = RankLogic.Instance.GetRankList(timeType, rankType);
        if (group != null)
        {
            List<RankBaseItem> tempRankItemList = new List<RankBaseItem>();
            // With 50 entries and an ItemMaxCount of 20, 20 rows are created. RefreshData receives
            // the full entry list together with only these rows.
            for (int i = 0; i < group.m_RankList.Count && i < m_RankListView.ItemMaxCount; i++)
            {
                RankBaseItem item = CreateRankItem(rankType);
                m_RankItemList.Add(item);
                tempRankItemList.Add(item);
            }
            m_RankListView.RefreshData(group.m_RankList, tempRankItemList);

            // With an empty list, the first-place badge and the show-cloth button are hidden and
            // no model is requested.
            if (group.m_RankList.Count == 0)
            {
                m_ImgRankFirst.gameObject.SetActive(false);
                m_BtnShowCloth.gameObject.SetActive(false);
            }
            else
            {
                // Selecting the top entry sends the attribute request and marks the selection on
                // the rows.
                OnClickShowModelView(group.m_RankList[0]);
                m_BtnShowCloth.gameObject.SetActive(true);
            }
            m_TxtSelfRankMin.gameObject.SetActive(false);
            // Only the tens and ones digits are drawn. Rank 37 shows 3 and 7, while rank 5 hides
            // the tens image and shows 5.
            if (group.m_SelfRankId > 0)
            {
                int tenm = (group.m_SelfRankId / 10) % 10;
                m_ImgTxtRank[0].gameObject.SetActive(tenm != 0);
                m_ImgTxtRank[0].sprite = GetRankNumSpr(tenm);
                int onem = (group.m_SelfRankId) % 10;
                m_ImgTxtRank[1].gameObject.SetActive(true);
                m_ImgTxtRank[1].sprite = GetRankNumSpr(onem);
                // A positive trend uses sprite 2 and a negative trend uses sprite 0, both white at
                // 18x21. No change uses sprite 1, tinted grey and drawn as an 18x5 filled bar.
                if (group.m_MyTrend > 0)
                {
                    m_ImgRankChange.sprite = m_RankChangeSprs[2];
                    m_ImgRankChange.color = Color.white;
                    m_ImgRankChange.type = Image.Type.Simple;
                    m_ImgRankChange.GetComponent<LayoutElement>().preferredWidth = 18;
                    m_ImgRankChange.GetComponent<LayoutElement>().preferredHeight = 21;
                }
                else if (group.m_MyTrend < 0)
                {
                    m_ImgRankChange.sprite = m_RankChangeSprs[0];
                    m_ImgRankChange.color = Color.white;
                    m_ImgRankChange.type = Image.Type.Simple;
                    m_ImgRankChange.GetComponent<LayoutElement>().preferredWidth = 18;
                    m_ImgRankChange.GetComponent<LayoutElement>().preferredHeight = 21;
                }
                else
                {
                    m_ImgRankChange.sprite = m_RankChangeSprs[1];
                    m_ImgRankChange.color = new Color(201 / 255f, 201 / 255f, 201 / 255f);
                    m_ImgRankChange.type = Image.Type.Filled;
                    m_ImgRankChange.GetComponent<LayoutElement>().preferredWidth = 18;
                    m_ImgRankChange.GetComponent<LayoutElement>().preferredHeight = 5;
                }
                m_TxtSelfKeyValue.text = group.m_SelfValue.ToString();
                m_ImgRankSelfTips.gameObject.SetActive(group.m_SelfRankId <= 0);
                m_SelfRankGO.gameObject.SetActive(true);
            }
            else
            {
                m_SelfRankGO.gameObject.SetActive(false);
                m_ImgRankSelfTips.gameObject.SetActive(true);
            }
        }
        else
        {
            m_SelfRankGO.gameObject.SetActive(false);
            m_ImgRankSelfTips.gameObject.SetActive(false);
        }
        // The description key is built from the rank type's enum name. The value label uses the
        // same text with its last character removed.
        string str = SystemTips.GetTipsContent("Rank_SlefDes_" + rankType.ToString());
        m_TxtSelfValueDes.text = str;
        m_TxtValueDes.text = str.Substring(0, str.Length - 1);
        // The tips text and the trend arrow only apply to the current week.
        m_TxtTips.gameObject.SetActive(timeType == RANK_PERIOD_TYPE.CURRWEEK);
        m_ImgRankChange.gameObject.SetActive(timeType == RANK_PERIOD_TYPE.CURRWEEK);
    }

    /// <summary>
    /// Moves every shown row into a pool. RankCoupleItem and RankContributeItem are tested before
    /// the default branch because both are also RankBaseItem. A null entry is removed without being
    /// pooled.
    /// </summary>
    private void HideRankItems()
    {
        while (m_RankItemList.Count > 0)
        {
            RankBaseItem item = m_RankItemList[0];
            m_RankItemList.RemoveAt(0);
            if (item != null)
            {
                if (item is RankCoupleItem)
                {
                    m_RankCoupleItemPool.Add(item as RankCoupleItem);
                }
                else if (item is RankContributeItem)
                {
                    m_RankContributeItemPool.Add(item as RankContributeItem);
                }
                else
                {
                    m_RankItemPool.Add(item);
                }
                item.HideSelf();
            }
        }
    }

    /// <summary>
    /// COUPLE and CoupleBlessingValue share the couple prefab, CONTRIBUTE has its own prefab, and
    /// all other types use the base prefab. A pooled item is reused from the front of its pool.
    /// Otherwise a new one is instantiated, and only new items get InitTemplate with the row parent
    /// and this window.
    /// </summary>
    private RankBaseItem CreateRankItem(RANK_TYPE type)
    {
        RankBaseItem item = null;
        if (type == RANK_TYPE.COUPLE || type == RANK_TYPE.CoupleBlessingValue)
        {
            if (m_RankCoupleItemPool.Count > 0)
            {
                item = m_RankCoupleItemPool[0];
                m_RankCoupleItemPool.RemoveAt(0);
            }
            else
            {
                GameObject tempGo = GameObject.Instantiate(m_PreRankCoupleItem);
                item = tempGo.GetComponent<RankCoupleItem>();
                item.InitTemplate(m_RankItemParent, this);
            }
        }
        else if (type == RANK_TYPE.CONTRIBUTE)
        {
            if (m_RankContributeItemPool.Count > 0)
            {
                item = m_RankContributeItemPool[0];
                m_RankContributeItemPool.RemoveAt(0);
            }
            else
            {
                GameObject tempGo = GameObject.Instantiate(m_PreRankContributeItem);
                item = tempGo.GetComponent<RankContributeItem>();
                item.InitTemplate(m_RankItemParent, this);
            }
        }
        else
        {
            if (m_RankItemPool.Count > 0)
            {
                item = m_RankItemPool[0];
                m_RankItemPool.RemoveAt(0);
            }
            else
            {
                GameObject tempGo = GameObject.Instantiate(m_PreRankItem);
                item = tempGo.GetComponent<RankBaseItem>();
                item.InitTemplate(m_RankItemParent, this);
            }
        }

        return item;
    }

    /// <summary>
    /// The share element is stretched to fill this window by its zero offsets. Its visibility is
    /// rechecked against the share switch on every enable.
    /// </summary>
    protected override void OnDoEnable()
    {
        if (m_CaptureScreenShotToShareElem == null)
        {
            GameObject go = Instantiate(m_ScreenShotPrefab);
            m_CaptureScreenShotToShareElem = go.GetComponent<CaptureScreenShotElem>();
            RectTransform goRect = m_CaptureScreenShotToShareElem.GetComponent<RectTransform>();
            goRect.transform.SetParent(transform);
            goRect.localScale = Vector3.one;
            goRect.anchoredPosition3D = Vector3.zero;
            goRect.offsetMin = Vector2.zero;
            goRect.offsetMax = Vector2.zero;
        }
        
        m_CaptureScreenShotToShareElem.gameObject.SetActive(SystemOnOffData.IsOn(SystemOnOffType.Share));
        m_CaptureScreenShotToShareElem.InitType(EPlayerShareType.Rank);
    }

    /// <summary>
    /// Models are cleared whenever the window is disabled, not only when it is hidden.
    /// </summary>
    protected override void OnDoDisable()
    {
        m_RankModelView.RemoveModels();
    }

    /// <summary>
    /// 显示人物形象
    /// </summary>
    /// <param name="info"></param>
    public void OnClickShowModelView(RankBaseInfo info)
    {
        if (info.RankType == RANK_TYPE.COUPLE || info.RankType == RANK_TYPE.CoupleBlessingValue)
        {//情侣或祝福排行
            // Couple and blessing entries are read as RankCoupleInfo to get the second player id.
            RankCoupleInfo coupleIfo = info as RankCoupleInfo;
            m_RankModelView.RemoveModels();
            // The ids are stored before sending so that the reply's id check matches this
            // selection.
            m_CurFemalePlayerId = coupleIfo.FemalePlayerID;
            m_CurPlayerId = coupleIfo.PlayerID;
            GetMultiPlayerAttrReq req = new GetMultiPlayerAttrReq();
            List<ulong> list = new List<ulong>();
            list.Add(coupleIfo.PlayerID);
            list.Add(coupleIfo.FemalePlayerID);
            req.listPlayerId = list;
            req.useType = 2;
            ClientNet.SendMessage(req);
        }
        else
        {
            m_RankModelView.RemoveModels();
            m_CurPlayerId = info.PlayerID;
            // When the entry is the local player, the model is built from the player's own
            // attribute data and no request is sent.
            if (info.PlayerID == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                m_RankModelView.ShowModels(GamePlayer.MainPlayer.PlayerAttr.AttrData, null);
            }
            else
            {
                GetMultiPlayerAttrReq req = new GetMultiPlayerAttrReq();
                List<ulong> list = new List<ulong>();
                list.Add(info.PlayerID);
                req.listPlayerId = list;
                req.useType = 1;
                ClientNet.SendMessage(req);
            }
        }
        // The selection is also written to the cached entries in RankLogic, so it stays in the
        // data and not only in the rows shown.
        RankInfoGroup group = RankLogic.Instance.GetRankList(info.RankPeriodType, info.RankType);
        if (group != null)
        {
            for (int i = 0; i < group.m_RankList.Count; i++)
            {
                group.m_RankList[i].HasSelected = (info.RankID == group.m_RankList[i].RankID);
            }
        }
        
        // Rows are matched by RankId: exactly the matching row shows its select image, and every
        // other row clears it.
        for (int i = 0; i < this.m_RankItemList.Count; i++)
        {
            if (info.RankID == m_RankItemList[i].RankId)
            {
                m_RankItemList[i].ChangeSelectImgState(true);
            }
            else
            {
                m_RankItemList[i].ChangeSelectImgState(false);
            }
        }
        // The first-place badge is visible only while the rank-1 entry is selected.
        m_ImgRankFirst.gameObject.SetActive(info.RankID == 1);
    }

    /// <summary>
    /// 关闭排行榜界面
    /// </summary>
    public void OnCloseRank()
    {
        WorldScene world = MSceneBehaviour.Current.GetComponent<WorldScene>();
        if (world != null)
        {
            world.ResetCamera(EWndID.UI_World, true);
        }
        UIManager.HideUI(EWndID.UI_Rank);
    }

    #region 各个排行点击事件
    // 本周
    public void OnToggleThisWeek(bool isOn)
    {
        // Period toggles change only the period and keep the current rank type. The type toggles
        // below keep the current period.
        if (isOn && m_Inited)
        {
            m_CurRankTimeType = RANK_PERIOD_TYPE.CURRWEEK;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }

    }
    // 上周
    public void OnToggleLastWeek(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankTimeType = RANK_PERIOD_TYPE.LASTWEEK;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }

    }
    // 全部
    public void OnToggleTotal(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankTimeType = RANK_PERIOD_TYPE.TOTAL;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }

    }
    // 消费排行
    public void OnToggleConsume(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankType = RANK_TYPE.CONSUME;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }

    }
    // 情侣经验排行
    public void OnToggleCoupleExp(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankType = RANK_TYPE.COUPLE;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }

    }
    // 喇叭消费
    public void OnToggleHornConsume(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankType = RANK_TYPE.HORN;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }
    }
    // 人气值排行
    public void OnTogglePopularity(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankType = RANK_TYPE.POPULARITY;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }
    }
    // 奉献值排行
    public void OnToggleContribution(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankType = RANK_TYPE.CONTRIBUTE;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }
    }
    // 财富等级排行
    public void OnToggleLevel(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankType = RANK_TYPE.EXP;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }
    }
    // 红包排行
    public void OnToggleEnvelope(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankType = RANK_TYPE.ENVELOPE;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }
    }
    // 祝福值排行
    public void OnToggleBlessValue(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankType = RANK_TYPE.CoupleBlessingValue;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }
    }
    // 华丽等级排行
    public void OnToggleGorgeous(bool isOn)
    {
        // Gorgeous is requested only with the Total period. Total is turned on and OnToggleTotal
        // is called directly, so a request is sent even if Total was already on. The weekly
        // toggles are hidden while Gorgeous is on and shown again when it is turned off; this
        // happens even before m_Inited is set.
        if (isOn && m_Inited)
        {
            m_CurRankType = RANK_TYPE.Gorgeous;
            m_ToggleTotal.isOn = true;
            OnToggleTotal(true);
        }
        m_ToggleThisWeek.gameObject.SetActive(!isOn);
        m_ToggleLastWeek.gameObject.SetActive(!isOn);
    }
    // 社交等级排行
    public void OnToggleSocial(bool isOn)
    {
        if (isOn && m_Inited)
        {
            m_CurRankType = RANK_TYPE.SocialExp;
            GetRankListFromServer(m_CurRankTimeType, m_CurRankType);
        }
    }
    #endregion 
}
