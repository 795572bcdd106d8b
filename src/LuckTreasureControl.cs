/*
 * Drives the lucky-treasure activity window. It keeps a dictionary of treasure entries from the
 * server, splits them by type across two tabs, and shows them as one recommended card plus a pool
 * of reusable cards. Network handlers attached in OnDoEnable route list, item, buy, close and
 * reward messages to those cards by entry id. Update redraws the start or end countdown each frame
 * and, through JudgeTime, replays stored buy notices about once a minute. RefreshUI builds cards
 * only from the stored dictionary, so PrepareToShow must receive a list notification before the
 * tabs have data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class LuckTreasureControl : UIWindow
{
    [SerializeField] private Toggle[] m_Toggles;
    [SerializeField] private GameObject m_OneToggleImg;
    [SerializeField] private GameObject m_TenToggleImg;
    [SerializeField] private Image m_AdImgs;
    [SerializeField] private Sprite[] m_AdSprites;
    [SerializeField] private Text m_ActivityOpenTime;
    [SerializeField] private GameObject m_ActivityClose;
    [SerializeField] private RectTransform m_ItemLayout;
    [SerializeField] private GameObject m_TreasureItem;
    [SerializeField] private TreasureItem m_RecommendItem;
    [SerializeField] private InvolvedPlayersView m_InvolvedPlayerView;
    [SerializeField] private BuyCodeView m_BuyViewView;
    [SerializeField] private RewardMessageView m_RewardMsgView;
    [SerializeField] private GameObject m_GetRewardPreb;
    [SerializeField] private SystemIntro m_SystemDescriptionPre;

    /// <summary>
    /// Paired with m_RewDueTime: CountDownTime returns their difference, and its setter resets this
    /// to zero.
    /// </summary>
    private float m_CurTime;
    private float m_RewDueTime;
    private SystemIntro m_SystemIntro;
    /// <summary>
    /// Reusable cards for non-recommended entries, since recommended entries go to m_RecommendItem
    /// instead. Cards past the filled count are kept but hidden.
    /// </summary>
    private List<TreasureItem> m_Elems = new List<TreasureItem>();
    /// <summary>
    /// Entries keyed by entry id. List notifications replace the whole dictionary, and item updates
    /// change one entry at a time.
    /// </summary>
    private Dictionary<int, IndianaItem> m_ItemDic = new Dictionary<int, IndianaItem>();
    /// <summary>
    /// Currently shown tab. RefreshUI sets it, and the routing code uses it to decide which notices
    /// reach the cards.
    /// </summary>
    private EIndianaType m_Type;
    private StaticData.ActivityStaticData m_Data;
    /// <summary>
    /// Reference time for the one-minute replay in JudgeTime. It starts at MinValue, so the first
    /// check passes unless a stored notice time replaces it first.
    /// </summary>
    private DateTime m_NoMsgTime = DateTime.MinValue;
    /// <summary>
    /// Set by the first replay. From then on JudgeTime stops copying the newest notice time into
    /// m_NoMsgTime.
    /// </summary>
    private bool hasReset = false;
    private IndianaRewardBox m_GetRewardBox;


    /// <summary>
    /// Creates the reward box from its prefab on first read, parents it to this window with zero
    /// offset and size delta, and leaves it inactive until ShowBox is called. The field is assigned
    /// before the nested property read, so that read returns the new box rather than instantiating
    /// again.
    /// </summary>
    private IndianaRewardBox GetRewardBox
    {
        get
        {
            if (m_GetRewardBox == null)
            {
                GameObject box = GameObject.Instantiate(m_GetRewardPreb);
                box.transform.SetParent(this.transform);
                box.transform.localPosition = Vector3.zero;
                box.transform.localScale = Vector3.one;
                RectTransform rt = box.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                rt.sizeDelta = Vector2.zero;
                m_GetRewardBox = box.GetComponent<IndianaRewardBox>();
                GetRewardBox.gameObject.SetActive(false);
            }
            return m_GetRewardBox;
        }
    }
    
    /// <summary>
    /// Creates the help panel lazily, the same way as GetRewardBox, but leaves the instance in
    /// whatever active state the prefab has.
    /// </summary>
    private SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                GameObject descriptionObj = GameObject.Instantiate(m_SystemDescriptionPre.gameObject);
                descriptionObj.transform.SetParent(this.transform);
                descriptionObj.transform.localPosition = Vector3.zero;
                descriptionObj.transform.localScale = Vector3.one;
                RectTransform rt = descriptionObj.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                rt.sizeDelta = Vector2.zero;
                m_SystemIntro = descriptionObj.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    /// <summary>
    /// Sets the countdown once from server time. Before the start it holds the seconds until the
    /// start; while the activity is active it holds the seconds until the end. With no activity
    /// data, or after the end, CountDownTime stays at zero.
    /// </summary>
    void Start()
    {
        m_Data = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataByType(StaticData.ACTIVITY_TYPE.Indiana);
        if (m_Data != null && m_Data.GetBeginTime() > ServerTime.Instance.CurServerTime)
        {
            // Example: a start 90 minutes away gives 5400 seconds.
            CountDownTime = (float)(m_Data.GetBeginTime() - ServerTime.Instance.CurServerTime).TotalSeconds;
        }
        else if (m_Data != null && m_Data.CheckActivate(ServerTime.Instance.CurServerTime)
            && m_Data.GetEndTime() > ServerTime.Instance.CurServerTime)
        {
            CountDownTime = (float)(m_Data.GetEndTime() - ServerTime.Instance.CurServerTime).TotalSeconds;
        }
    }

    /// <summary>
    /// Rewrites the label from the current server time every frame, so the text keeps counting.
    /// CountDownTime only decides whether the label is visible.
    /// </summary>
    void Update()
    {
        if (m_Data.GetBeginTime() > ServerTime.Instance.CurServerTime)
        {
            DateTime time = m_Data.GetBeginTime() ;
            TimeSpan ts = time.Subtract(ServerTime.Instance.CurServerTime);
            m_ActivityOpenTime.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_TimeToStart) + CalOnlineTime(ts);
        }
        if (m_Data.CheckActivate(ServerTime.Instance.CurServerTime)
            && m_Data.GetEndTime() > ServerTime.Instance.CurServerTime)
        {
            TimeSpan ts = m_Data.GetEndTime().Subtract(ServerTime.Instance.CurServerTime);
            m_ActivityOpenTime.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_TimeToEnd) + CalOnlineTime(ts);
        }
        // Once CountDownTime reaches zero the label is hidden, and its last text is left in place.
        m_ActivityOpenTime.gameObject.SetActive(CountDownTime > 0);
        // Buy notices are only replayed while the closed overlay is hidden.
        if (!m_ActivityClose.activeSelf)
        {
            JudgeTime();
        }
    }

    /// <summary>
    /// When more than a minute has passed since m_NoMsgTime, replays stored buy notices onto the
    /// cards, so each card keeps showing a purchase message without a new one arriving.
    /// </summary>
    private void JudgeTime()
    {
         var codeBuys = ActivityLogic.Instance.m_CodeBuyNtf;
        if (codeBuys.Count > 0)
        {
            foreach (var codeBuy in codeBuys)
            {
                // Until the first replay, m_NoMsgTime follows the last key of the last entry
                // iterated, so the first replay waits a minute after that notice time.
                if (!hasReset)
                {
                    m_NoMsgTime = codeBuy.Value.Keys.Last();
                }
            }
        }
        var dictionary = ActivityLogic.Instance.m_CodeBuyNtf;
        if (dictionary.Count > 0)
        {
            // Example: if m_NoMsgTime is 65 seconds old, the gap is 1.08 minutes, so the replay
            // runs and the clock restarts from now. At 50 seconds nothing happens.
            if ((ServerTime.Instance.CurServerTime - m_NoMsgTime).TotalMinutes > 1)
            {
                hasReset = true;
                m_NoMsgTime = ServerTime.Instance.CurServerTime;
                foreach (var codeBuy in dictionary)
                {
                    StaticData.IndianaItemEntry activityInfo = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(codeBuy.Key);
                    if (activityInfo != null)
                    {
                        // Each entry shows only its first stored notice, and only on cards of the
                        // current tab's type.
                        if (activityInfo.IsRecommend == 1 && activityInfo.Type == (int)m_Type)
                        {
                            m_RecommendItem.ShowMsg(codeBuy.Value.Values.First());
                        }
                        else
                        {
                            for (int index = 0; index < m_Elems.Count; index++)
                            {
                                if ((codeBuy.Key == m_Elems[index].GetIndinaId()) && activityInfo.Type == (int)m_Type)
                                { m_Elems[index].ShowMsg(codeBuy.Value.Values.First()); }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Remaining seconds, never negative. The getter subtracts m_CurTime from m_RewDueTime and
    /// clamps the result at zero; the setter stores the new total and resets m_CurTime.
    /// </summary>
    public float CountDownTime { get
        {
            float delta = m_RewDueTime - m_CurTime;
            if (delta <= 0) delta = 0;
            return delta;
        }
        set
        {
            m_RewDueTime = value;
            m_CurTime = 0;
        }
    }

    /// <summary>
    /// Splits a span into whole hours, minutes and seconds for the All_HHMMSS tip, dropping
    /// fractions, and returns null for zero or negative spans. Example: 3725.9 seconds truncates to
    /// 3725, giving 1 hour, 2 minutes and 5 seconds. Hours are not capped, so 90000 seconds gives
    /// 25.
    /// </summary>
    private string CalOnlineTime(TimeSpan timeSpan)
    {
        string timeSpanString = null;
        double totalSeconds = timeSpan.TotalSeconds;
        if (totalSeconds > 0)
        {
            int hour = ((int)totalSeconds) / 3600;
            int minute = (((int)totalSeconds) - (hour * 3600)) / 60;
            int second = ((int)totalSeconds) - (hour * 3600) - (minute * 60);
            timeSpanString = SystemTips.GetTipsContent("All_HHMMSS", hour.ToString(), minute.ToString(),second.ToString());
        }
        return timeSpanString;
    }

    /// <summary>
    /// Hooks the shared item detail, operate, personal board and wish panels onto this window
    /// before it appears; AlreadyHide detaches them.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {
        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);
        CommonUI.Instance.OperatePanel.RegisterAttach(this.transform);
        CommonUI.Instance.PersonalBoard.RegisterAttach(this.transform);
        CommonUI.Instance.WishView.RegisterAttach(this.UICanvas.transform);
    }

    /// <summary>
    /// First shows any rewards collected while the window was closed, then sets up tab one from the
    /// list notification passed as uiData.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        if (ActivityLogic.Instance.m_LuckTreasureRewardList != null && ActivityLogic.Instance.m_LuckTreasureRewardList.Count != 0)
        {
            GetRewardBox.ShowBox(ActivityLogic.Instance.m_LuckTreasureRewardList);
            // Replaced with an empty list so the same rewards are not shown again on the next
            // open.
            ActivityLogic.Instance.m_LuckTreasureRewardList = new List<ItemAddInfo>();
        }
        PlayerIndianaListNtf data = uiData as PlayerIndianaListNtf;
        if (data != null)
        {
            m_ActivityClose.SetActive(data.IsClosed);
            m_ItemDic = data.IndianaList;

            // Resets to the first tab, with the same ad sprite and toggle images that
            // OnClickOneIndiana sets.
            m_Toggles[0].isOn = true;
            m_Toggles[1].isOn = false;
            m_AdImgs.sprite = m_AdSprites[0];
            m_OneToggleImg.SetActive(false);
            m_TenToggleImg.SetActive(true);
            RefreshUI(EIndianaType.OneIndiana);
        }
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.OperatePanel.UnRegisterAttach(this.UICanvas.transform);
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(this.UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(this.UICanvas.transform);
    }

    /// <summary>
    /// Must mirror OnDoEnable handler for handler, so no message reaches this window while it is
    /// disabled.
    /// </summary>
    protected override void OnDoDisable()
    {
        DetachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_ITEM_UPDATE);
        DetachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_RESULT_QUERY_RSP);
        DetachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_RESULT_RECORD_RSP);
        DetachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_CLOSE_NTF);
        DetachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_LIST_NTF);
        DetachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_OPEN_REWARD_NTF);
        DetachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_ACTIVITY_LIST_STATE_NTF);
        DetachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_CODE_BUY_NTF);
        EventManager.RemoveU2UEventListener<bool>("U2U_ItemTipsEnabled", HandleItemTipsEnabled);
    }

    protected override void OnDoEnable()
    {
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_ITEM_UPDATE, OnHandleItemUpdate);
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_RESULT_QUERY_RSP, OnHandleIndianaResultQueryRsp);
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_RESULT_RECORD_RSP, OnHandleIndianaRecordRsp);
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_CLOSE_NTF, OnHandleIndianaCloseNtf);
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_LIST_NTF, OnHandleIndianaListNtf);
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_OPEN_REWARD_NTF, OnHandleOpenRewardNtf);
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_ACTIVITY_LIST_STATE_NTF, OnHandleRefreshStatusNtf);
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_INDIANA_CODE_BUY_NTF, OnHandleIndianaCodeBuyNtf);
        EventManager.AddU2UEventListener<bool>("U2U_ItemTipsEnabled", HandleItemTipsEnabled);
    }

    /// <summary>
    /// Hides the reward box effect while item tips are shown. Reading GetRewardBox here creates the
    /// box if it does not exist yet.
    /// </summary>
    private void HandleItemTipsEnabled(bool tipsEnabled)
    {
        GetRewardBox.SetEffect(!tipsEnabled);
    }

    /// <summary>
    /// Routes a live purchase notice to the recommended card when the entry is recommended and of
    /// the current type. Otherwise it goes to the card with the same id, whatever its type.
    /// </summary>
    private void OnHandleIndianaCodeBuyNtf(Protocol netmsg)
    {
        IndianaCodeBuyNtf indianaCodeBuyNtf = netmsg.GetBody() as IndianaCodeBuyNtf;
        if (indianaCodeBuyNtf != null)
        {
            StaticData.IndianaItemEntry activityInfo = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(indianaCodeBuyNtf.EntryId);
            if (activityInfo != null)
            {
                if (activityInfo.IsRecommend == 1 && activityInfo.Type == (int)m_Type)
                {
                    m_RecommendItem.ShowMsg(indianaCodeBuyNtf);
                }
                else
                {
                    for (int index = 0; index < m_Elems.Count; index++)
                    {
                        if (m_Elems[index].GetIndinaId() == activityInfo.Id)
                        { m_Elems[index].ShowMsg(indianaCodeBuyNtf); }
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the activity state changes, every card, the recommended one included, recomputes its
    /// buttons.
    /// </summary>
    private void OnHandleRefreshStatusNtf(Protocol netmsg)
    {
        m_RecommendItem.RefreshBtnStatus();
        for (int index = 0; index < m_Elems.Count; index++)
        {
            m_Elems[index].RefreshBtnStatus();
        }
    }

    /// <summary>
    /// Opens the reward box only if it is not already visible. The rewards shown come from
    /// ActivityLogic's stored list, not from the message body.
    /// </summary>
    private void OnHandleOpenRewardNtf(Protocol netmsg)
    {
        IndianaOpenRewardNtf openRewardNtf = netmsg.GetBody() as IndianaOpenRewardNtf;
        if (openRewardNtf != null)
        {
            if (!GetRewardBox.gameObject.activeSelf)
            { OnOpenReward(); }
        }
    }

    private void OnOpenReward()
    {
        GetRewardBox.ShowBox(ActivityLogic.Instance.m_LuckTreasureRewardList);
    }

    /// <summary>
    /// Only replaces the dictionary. The cards are rebuilt from it on the next RefreshUI, such as a
    /// tab switch.
    /// </summary>
    private void OnHandleIndianaListNtf(Protocol netmsg)
    {
        PlayerIndianaListNtf listNtf = netmsg.GetBody() as PlayerIndianaListNtf;
        if (listNtf != null)
        {
            m_ItemDic = listNtf.IndianaList;
        }
    }

    /// <summary>
    /// Shows the closed overlay, which also stops JudgeTime in Update, and lets every card update
    /// its close button.
    /// </summary>
    private void OnHandleIndianaCloseNtf(Protocol netmsg)
    {
        m_ActivityClose.SetActive(true);
        m_RecommendItem.RefreshCloseBtn();
        for (int index = 0; index < m_Elems.Count; index++)
        {
            m_Elems[index].RefreshCloseBtn();
        }
    }

    /// <summary>
    /// Handles the reply to the request sent by OnClickOpenRewardMsg, and shows it only when
    /// errorId is OK.
    /// </summary>
    private void OnHandleIndianaRecordRsp(Protocol netmsg)
    {
        PlayerMyIndianaRecordRsp rsp = netmsg.GetBody() as PlayerMyIndianaRecordRsp;
        if (rsp != null)
        {
            if (rsp.errorId == (uint)ErrorCodes.OK)
            {
                m_RewardMsgView.ShowView(rsp);
            }
        }
    }

    /// <summary>
    /// Uses the same routing as for buy notices: recommended entries of the current type go to
    /// m_RecommendItem, and others go to each card with a matching id.
    /// </summary>
    private void RefreshItem(IndianaItem item)
    {
        StaticData.IndianaItemEntry activityInfo = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(item.entryId);
        if (activityInfo.IsRecommend == 1 && activityInfo.Type == (int)m_Type)
        { m_RecommendItem.RefreshItem(item); }
        else
        {
            for (int index = 0; index < m_Elems.Count; index++)
            {
                if (m_Elems[index].GetIndinaId() == item.entryId)
                { m_Elems[index].RefreshItem(item); }
            }
        }
    }

    /// <summary>
    /// Switches the visible tab. It re-inits the recommended card from a recommended entry of the
    /// type (the last one found if there are several), refills the card pool from all entries, then
    /// hides cards of other types.
    /// </summary>
    private void RefreshUI(EIndianaType type)
    {
        m_Type = type;
        foreach (var item in m_ItemDic)
        {
            StaticData.IndianaItemEntry activityInfo = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(item.Value.entryId);
            if (activityInfo != null)
            {
                if (activityInfo.Type == (int)type && activityInfo.IsRecommend == 1)
                { m_RecommendItem.Init(item.Value, this); }
            }
        }
        CheckCreateRewardItems(m_ItemDic);
        for (int index = 0; index < m_Elems.Count; index++)
        {
            // Cards already hidden by CheckCreateRewardItems stay hidden; visible ones stay
            // visible only if their type matches.
            m_Elems[index].gameObject.SetActive(m_Elems[index].gameObject.activeSelf && m_Elems[index].GetIndianaType() == type);
        }
    }

    /// <summary>
    /// Fills the involved-players view for one entry. When there is a winner, the player list is
    /// rebuilt with the winner added before all other players.
    /// </summary>
    private void OnHandleIndianaResultQueryRsp(Protocol netmsg)
    {
        PlayerIndianaResultQueryRsp rsp = netmsg.GetBody() as PlayerIndianaResultQueryRsp;
        if (rsp != null)
        {
            if (rsp.errorId == (uint)ErrorCodes.OK)
            {
                if (rsp.RewardRoleId != 0)
                {
                    Dictionary<ulong, IndianaPlayer> dictionary = new Dictionary<ulong, IndianaPlayer>();
                    // Throws KeyNotFoundException if the winner is missing from playerList.
                    // Removing the winner next stops the loop from adding it twice, and this
                    // changes the message's own dictionary.
                    dictionary.Add(rsp.RewardRoleId, rsp.playerList[rsp.RewardRoleId]);
                    rsp.playerList.Remove(rsp.RewardRoleId);
                    foreach (var player in rsp.playerList)
                    {
                        dictionary.Add(player.Key, player.Value);
                    }
                    // The m_ItemDic lookup also throws if rsp.entryId is not stored.
                    m_InvolvedPlayerView.ShowView(m_ItemDic[rsp.entryId], dictionary, this, true, rsp.RewardCode, rsp.Turn);
                }
                else
                {
                    m_InvolvedPlayerView.ShowView(m_ItemDic[rsp.entryId], rsp.playerList, this, false, rsp.RewardCode, rsp.Turn);
                }
            }
        }
    }

    /// <summary>
    /// Stores the updated entry, adding it if new, then refreshes only the card that shows it.
    /// </summary>
    private void OnHandleItemUpdate(Protocol netmsg)
    {
        IndianaItemUpdate indianaItem = netmsg.GetBody() as IndianaItemUpdate;
        if (indianaItem != null)
        {
            m_ItemDic[indianaItem.item.entryId] = indianaItem.item;
            RefreshItem(indianaItem.item);
        }
    }

    /// <summary>
    /// Keeps one card per dictionary entry by reusing or instantiating cards, then fills them in
    /// order while skipping recommended entries. Unfilled trailing cards are hidden, and RefreshUI
    /// hides the ones whose type does not match.
    /// </summary>
    private void CheckCreateRewardItems(Dictionary<int, IndianaItem> dic)
    {
        // Example: with 6 cards and 4 entries, cards 4 and 5 are hidden. With 3 cards and 5
        // entries, the 3 are shown and 2 more are instantiated.
        if (m_Elems.Count > dic.Count)
        {
            for (int i = dic.Count; i < m_Elems.Count; i++)
            {
                m_Elems[i].gameObject.SetActive(false);
            }
        }
        else
        {
            int count = m_Elems.Count;
            for (int i = 0; i < dic.Count; i++)
            {
                if (i < count)
                {
                    m_Elems[i].gameObject.SetActive(true);
                    continue;
                }
                GameObject tagObj = GameObject.Instantiate(m_TreasureItem);
                m_Elems.Add(tagObj.GetComponent<TreasureItem>());
                Transform tf = tagObj.gameObject.transform;
                tf.SetParent(m_ItemLayout);
                tf.localPosition = Vector3.zero;
                tf.localScale = Vector3.one;
            }
        }
        // index advances only for non-recommended entries that have config. So 5 entries with 1
        // recommended fill cards 0 to 3, and the loop below hides card 4.
        int index = 0;
        foreach (var item in dic)
        {
            StaticData.IndianaItemEntry activityInfo = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(item.Value.entryId);
            if (activityInfo != null)
            {
                if (activityInfo.IsRecommend != 1)
                {
                    TreasureItem current = m_Elems[index++];
                    current.Init(item.Value, this);
                    current.gameObject.SetActive(true);
                }
            }
        }
        for (int i = index; i < m_Elems.Count; i++)
        {
            m_Elems[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each scroll change starts a new coroutine to recheck the highlight position.
    /// </summary>
    public void OnScrollContentValueChanged(Vector2 vec)
    {
        StartCoroutine(CheckHighlightEffect());
    }
    /// <summary>
    /// Clears the selection on every card, then selects the recommended card if the entry is
    /// recommended, otherwise each card with that id.
    /// </summary>
    public void OnSelectedItem(int entryId)
    {
        m_RecommendItem.OnSelected(false);
        for (int index = 0; index < m_Elems.Count; index++)
        {
            m_Elems[index].OnSelected(false);
        }
        PlayerActivityStatus activityStatus = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.Indiana);
        StaticData.IndianaItemEntry treasureInfo = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(entryId);
        if (treasureInfo != null)
        {
            if (treasureInfo.IsRecommend == 1)
            {
                m_RecommendItem.OnSelected(true);
            }
            else
            {
                for (int index = 0; index < m_Elems.Count; index++)
                {
                    if (m_Elems[index].GetIndinaId() == entryId)
                    { m_Elems[index].OnSelected(true); }
                }
            }
        }
    }

    IEnumerator CheckHighlightEffect()
    {
        // Waits one frame so the layout has moved before positions are read.
        yield return null;
        if (m_Elems != null && SignInData.Instance.SignInRecords.Count < m_Elems.Count)
        {
            // Indexes the cards by the count of sign-in records; skipped when that count is not
            // smaller than m_Elems.Count.
            GameObject Mesh = m_Elems[SignInData.Instance.SignInRecords.Count].AttachHighlight();
            float maskTopY = -m_ItemLayout.rect.yMin;
            // Top of the effect's grandparent in the layout parent's local space. The highlight is
            // hidden when this value plus 42 exceeds maskTopY, and shown otherwise.
            float effectTopY = m_ItemLayout.parent.worldToLocalMatrix.MultiplyPoint(Mesh.transform.parent.parent.position).y;
            if (maskTopY < effectTopY + 42f)
            {
                Mesh.SetActive(false);
            }
            else
            {
                Mesh.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Scrolls the list back to the top by zeroing the layout's anchored y while keeping x.
    /// </summary>
    private void BackToTop()
    {
        RectTransform m_Rect = m_ItemLayout.GetComponent<RectTransform>();
        m_Rect.anchoredPosition3D = new Vector3(m_Rect.anchoredPosition3D.x, 0, 0);
    }
    /// <summary>
    /// Toggle callback that acts only when the toggle turns on and the window is active, so the off
    /// event fired when switching away is ignored.
    /// </summary>
    public void OnClickOneIndiana(Toggle toggle)
    {
        if (toggle.isOn && gameObject.activeSelf)
        {
            m_AdImgs.sprite = m_AdSprites[0];
            m_OneToggleImg.SetActive(false);
            m_TenToggleImg.SetActive(true);
            RefreshUI(EIndianaType.OneIndiana);
            BackToTop();
        }
    }
    /// <summary>
    /// Mirror of OnClickOneIndiana for the ten tab, using the second ad sprite and the opposite
    /// toggle images.
    /// </summary>
    public void OnClickTenIndiana(Toggle toggle)
    {
        if (toggle.isOn && gameObject.activeSelf)
        {
            m_AdImgs.sprite = m_AdSprites[1];
            m_OneToggleImg.SetActive(true);
            m_TenToggleImg.SetActive(false);
            RefreshUI(EIndianaType.TenIndiana);
            BackToTop();
        }
    }

    /// <summary>
    /// Clears every card's selection before opening the buy view for the entry.
    /// </summary>
    public void OnClickBuyBtn(int entryId)
    {
        m_RecommendItem.OnSelected(false);
        for (int index = 0; index < m_Elems.Count; index++)
        {
            m_Elems[index].OnSelected(false);
        }
        m_BuyViewView.ShowView(entryId);
    }

    /// <summary>
    /// The reply arrives as CMD_PLAYER_INDIANA_RESULT_RECORD_RSP and is handled by
    /// OnHandleIndianaRecordRsp; the wait indicator is keyed to that message.
    /// </summary>
    public void OnClickOpenRewardMsg()
    {
        PlayerMyIndianaRecordReq req = new PlayerMyIndianaRecordReq();
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_INDIANA_RESULT_RECORD_RSP);
    }
    public void OnClickDescTip()
    {
        SystemIntro.ShowView(SystemTips.GetIntroContent("LuckTreasure_PlayTips"));
    }

    /// <summary>
    /// Tells the server the window closed, switches back to the world window, then closes the buy
    /// view.
    /// </summary>
    public void OnExit()
    {
        IndianaClientCloseUI closeUI = new IndianaClientCloseUI();
        ClientNet.SendMessage(closeUI);
        UIManager.ShowUISync(EWndID.UI_World, null, WndID);
        m_BuyViewView.OnClickCloseBtn();
    }

}
