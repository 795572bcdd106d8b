/*
 * Shows a small chat panel with two areas: a scrolling list for ordinary and system messages, and
 * a horn strip for loudspeaker channels. OnEnable rebuilds both areas from ChatLogic's stored tag
 * data and subscribes to chat events. Each incoming message goes through OnRecvChatNtf, which
 * takes an element from the shared ChatElemPool via CheckCreateChatItem and parents it to the
 * matching container. A horn message first evicts the oldest shown horn item, then
 * RecaculateHornHeight and the ResetSize coroutine resize the panel a frame later. Clicking opens
 * the half chat view and hides this panel, and the click-mini-chat guide step is triggered, drawn
 * and freed alongside.
 */
using Protocols;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MiniChatControl : MonoBehaviour, IStaticAttachedCommonUI
{
    [SerializeField]
    private RectTransform m_Bg;

    [SerializeField]
    private MiniChatElem m_MiniChatElemPrefab;

    [SerializeField]
    private HornMiniChatElem m_HornMiniChatElemPrefab;

    [SerializeField]
    private RectTransform m_MultipleContainer;

    [SerializeField]
    private RectTransform m_LoudSpeakerContainer;

    [SerializeField]
    private ScrollRect m_MultipleScrollRect;

    [SerializeField]
    private RectTransform m_UnActiveRoot;

    /// <summary>
    /// Pool shared by both areas; horn and plain elements are told apart by EChatElemType, and
    /// inactive ones are parked under m_UnActiveRoot.
    /// </summary>
    private ChatElemPool m_ChatElemPool;

    /// <summary>
    /// Set when a message lands in the scrolling list and consumed by OnGUI, so the list scrolls
    /// once per batch.
    /// </summary>
    private bool m_MultipleHasNewData;

    [SerializeField]
    private RectTransform m_HornRectTransform;

    /// <summary>
    /// Upper bound on visible horn messages; OnEnable trims to it, TweenHideOne evicts against it
    /// and RecaculateHornHeight sums at most this many heights.
    /// </summary>
    private int m_MaxHornNum = 1;

    /// <summary>
    /// Keeps OnEnable from adding the listeners twice and OnDisable from removing ones that were
    /// never added.
    /// </summary>
    private bool m_IsEventsRegistered;

    /// <summary>
    /// Horn items in arrival order, so index 0 is the oldest one, which TweenHideOne recycles.
    /// </summary>
    private List<GameObject> m_CurHornItems = new List<GameObject>();

    private void Awake()
    {
        // Keeps the panel across scene loads; Free moves it back under the common UI root instead
        // of destroying it.
        UnityEngine.Object.DontDestroyOnLoad(this);
        this.m_IsEventsRegistered = false;
        // Starts hidden, so OnEnable and its rebuild first run when ShowUI activates the object.
        base.gameObject.SetActive(false);
        this.m_ChatElemPool = new ChatElemPool();
        this.m_ChatElemPool.UnActiveRoot = this.m_UnActiveRoot;
    }

    private void OnEnable()
    {
        GuideData.Instance.RegisterResponse(EGuideStep.HornChat_ClickMiniChat, new GuideData.GuideDelegate(this.ShowGuide));
        this.RegisterEvents();
        // Returns every pooled element before replaying history, so re-enabling does not duplicate
        // items.
        this.m_ChatElemPool.ClearAllItems();
        List<ChatInfo> chatTagData = ChatLogic.Instance.GetChatTagData(EChatTag.MiniMultiple);
        for (int i = 0; i < chatTagData.Count; i++)
        {
            this.OnRecvChatNtf(chatTagData[i]);
        }
        // Cleared because ClearAllItems above has already recycled the objects this list referred
        // to.
        this.m_CurHornItems.Clear();
        chatTagData = ChatLogic.Instance.GetChatTagData(EChatTag.MiniLoudSpeaker);
        // Keeps only the newest horn entries: with 4 stored and m_MaxHornNum 1, RemoveRange(0, 3)
        // leaves the last one.
        if (chatTagData.Count > this.m_MaxHornNum)
        {
            chatTagData.RemoveRange(0, chatTagData.Count - this.m_MaxHornNum);
        }
        for (int j = 0; j < chatTagData.Count; j++)
        {
            this.OnRecvChatNtf(chatTagData[j]);
        }
        this.RecaculateHornHeight();
        // Hands the voice-record check to the shared recorder each time the panel is shown.
        CommonUI.Instance.CommonRecord.JudgeRecordAction = new CommonRecord.JudgeRecordDelegate(this.JudgeRecord);
    }

    private void OnDisable()
    {
        this.UnRegisterEvents();
    }

    private void RegisterEvents()
    {
        if (!this.m_IsEventsRegistered)
        {
            this.m_IsEventsRegistered = true;
            EventManager.AddL2UEventListener<PlayerChatNtf>("L2U_Chat_PlayerChatNtf", new Callback<PlayerChatNtf>(this.HandleChatPlayerNtf));
            EventManager.AddL2UEventListener<SystemChatNtf>("L2U_Chat_SystemChatNtf", new Callback<SystemChatNtf>(this.HandleChatSystemNtf));
            EventManager.AddU2UEventListener<PlayerChatReq>("U2U_Chat_SendVoice", new Callback<PlayerChatReq>(this.OnSendVoice));
        }
    }

    private void UnRegisterEvents()
    {
        if (this.m_IsEventsRegistered)
        {
            this.m_IsEventsRegistered = false;
            // Removing with a freshly built delegate works because delegates made from the same
            // method and target compare equal.
            EventManager.RemoveL2UEventListener<PlayerChatNtf>("L2U_Chat_PlayerChatNtf", new Callback<PlayerChatNtf>(this.HandleChatPlayerNtf));
            EventManager.RemoveL2UEventListener<SystemChatNtf>("L2U_Chat_SystemChatNtf", new Callback<SystemChatNtf>(this.HandleChatSystemNtf));
            EventManager.RemoveU2UEventListener<PlayerChatReq>("U2U_Chat_SendVoice", new Callback<PlayerChatReq>(this.OnSendVoice));
        }
    }

    private bool JudgeRecord()
    {
        // Recording is allowed only when the level limit for the Current channel passes; the
        // second argument is passed as zero.
        return ChatLevelLimit.VoiceChatLevelLimitByChannel(EChatChannel.Current, 0UL);
    }

    /// <summary>
    /// Reinstalls JudgeRecord as the recorder's check, for callers that switch it back to this
    /// panel.
    /// </summary>
    public void ResetJudgeRecord()
    {
        CommonUI.Instance.CommonRecord.JudgeRecordAction = new CommonRecord.JudgeRecordDelegate(this.JudgeRecord);
    }

    private void OnSendVoice(PlayerChatReq req)
    {
        // Voice recorded while the friend window or the half chat is open is not sent from here;
        // otherwise it goes to the Current channel.
        if (!UIManager.uimanager.IsUIShowing(EWndID.UI_Friend) && !CommonUI.Instance.HalfChatControl.gameObject.activeSelf)
        {
            ChatLogic.Instance.SendPlayerChatReq(EChatChannel.Current, true, 0UL, req.message, req.voiceUrl, req.voiceSeconds);
        }
    }

    private void HandleChatPlayerNtf(PlayerChatNtf ntf)
    {
        // Private messages never appear in the mini panel.
        if (ntf.req.channel != EChatChannel.Private)
        {
            if (ntf.req.channel == EChatChannel.SmallLoudSpeaker || ntf.req.channel == EChatChannel.BigLoudSpeaker || ntf.req.channel == EChatChannel.XinDongSpeaker || ntf.req.channel == EChatChannel.ColorfulLoudSpeaker)
            {
                // Evicts before adding so the horn count stays within m_MaxHornNum, then
                // recomputes the height for the new item.
                this.TweenHideOne();
                this.OnRecvChatNtf(new ChatInfo(ntf, false));
                this.RecaculateHornHeight();
            }
            else
            {
                this.OnRecvChatNtf(new ChatInfo(ntf, false));
            }
        }
    }

    private void HandleChatSystemNtf(SystemChatNtf ntf)
    {
        this.OnRecvChatNtf(new ChatInfo(ntf));
    }

    public void OnShowHalfChat(BaseEventData data)
    {
        // The behaviour report is sent only while that system switch is on and the click-mini-chat
        // guide step is current.
        if (SystemOnOffData.IsOn(Protocols.SystemOnOffType.PlayerBehaviour))
        {
            if (GuideData.Instance.CurrentStep == EGuideStep.HornChat_ClickMiniChat)
            {
                PlayerBehaviourReportReq playerBehaviourReportReq = new PlayerBehaviourReportReq();
                playerBehaviourReportReq.behaviourId = 0x52;
                GlobalFunc.SendPlayerBehavious(playerBehaviourReportReq);
            }
        }
        // Opens the half chat and hides this panel, which also unregisters its events through
        // OnDisable.
        CommonUI.Instance.HalfChatControl.ShowUI(null, null, true);
        base.gameObject.SetActive(false);
    }

    public void OnShowHalfChat_Horn(BaseEventData data)
    {
        if (SystemOnOffData.IsOn(Protocols.SystemOnOffType.PlayerBehaviour))
        {
            if (GuideData.Instance.CurrentStep == EGuideStep.HornChat_ClickMiniChat)
            {
                PlayerBehaviourReportReq playerBehaviourReportReq = new PlayerBehaviourReportReq();
                playerBehaviourReportReq.behaviourId = 0x52;
                GlobalFunc.SendPlayerBehavious(playerBehaviourReportReq);
            }
        }
        // Same as OnShowHalfChat, but passes 1 as the half chat's uiData.
        CommonUI.Instance.HalfChatControl.ShowUI(null, 1, true);
        base.gameObject.SetActive(false);
    }

    private void OnGUI()
    {
        // Scrolling is deferred to OnGUI so it runs after the new item is in place; a normalized
        // position of 1 is the top of the scroll range.
        if (this.m_MultipleHasNewData)
        {
            this.m_MultipleScrollRect.verticalNormalizedPosition = 1f;
            this.m_MultipleHasNewData = false;
        }
    }

    private void OnRecvChatNtf(ChatInfo chatNtf)
    {
        GameObject chatItem = this.CheckCreateChatItem(chatNtf);
        // Loudspeaker channels go to the horn container and are tracked in m_CurHornItems;
        // everything else goes to the scrolling list.
        if ((((chatNtf.Channel == EChatChannel.SmallLoudSpeaker) || (chatNtf.Channel == EChatChannel.BigLoudSpeaker)) || (chatNtf.Channel == EChatChannel.XinDongSpeaker)) || (chatNtf.Channel == EChatChannel.ColorfulLoudSpeaker))
        {
            chatItem.transform.SetParent(this.m_LoudSpeakerContainer);
            chatItem.transform.localScale = Vector3.one;
            chatItem.transform.localPosition = Vector3.zero;
            // Sibling index 0 makes the newest item the first child of its container.
            chatItem.transform.SetSiblingIndex(0);
            this.m_CurHornItems.Add(chatItem);
        }
        else
        {
            chatItem.transform.SetParent(this.m_MultipleContainer);
            chatItem.transform.localScale = Vector3.one;
            chatItem.transform.localPosition = Vector3.zero;
            chatItem.transform.SetSiblingIndex(0);
            List<GameObject> activeElemsByType = this.m_ChatElemPool.GetActiveElemsByType(EChatElemType.MiniChatElem);
            // Caps the list at 50: when the 51st active element arrives, the first element in the
            // pool's active list is recycled.
            if (activeElemsByType.Count > 50)
            {
                this.m_ChatElemPool.RecoverChatItem(activeElemsByType[0]);
            }
            this.m_MultipleHasNewData = true;
        }
    }

    /// <summary>
    /// Picks the horn or plain element type by channel; both are laid out with a 395 line width and
    /// a total width of 0.
    /// </summary>
    private GameObject CheckCreateChatItem(ChatInfo chatNtf)
    {
        ChatElemBase chatElem;
        if ((((chatNtf.Channel == EChatChannel.SmallLoudSpeaker) || (chatNtf.Channel == EChatChannel.BigLoudSpeaker)) || (chatNtf.Channel == EChatChannel.XinDongSpeaker)) || (chatNtf.Channel == EChatChannel.ColorfulLoudSpeaker))
        {
            chatElem = this.m_ChatElemPool.CreateChatElemByType(EChatElemType.HornMiniChatElem, this.m_HornMiniChatElemPrefab.gameObject);
            chatElem.RefreshUI(chatNtf, 395f, 0f);
        }
        else
        {
            chatElem = this.m_ChatElemPool.CreateChatElemByType(EChatElemType.MiniChatElem, this.m_MiniChatElemPrefab.gameObject);
            chatElem.RefreshUI(chatNtf, 395f, 0f);
        }
        return chatElem.gameObject;
    }

    private void RecaculateHornHeight()
    {
        // Sizes the horn strip from the visible horn elements, then resizes the whole panel a
        // frame later through ResetSize.
        float hornHeight = 0f;
        List<GameObject> activeElemsByType = this.m_ChatElemPool.GetActiveElemsByType(EChatElemType.HornMiniChatElem);
        if (activeElemsByType == null)
        {
            hornHeight = 0f;
        }
        else
        {
            int shownCount = Mathf.Min(this.m_MaxHornNum, activeElemsByType.Count);
            // Sums the heights of the last shownCount active horn elements.
            for (int i = activeElemsByType.Count - 1; i >= (activeElemsByType.Count - shownCount); i--)
            {
                hornHeight += activeElemsByType[i].GetComponent<ChatElemBase>().PreferedHeight;
            }
            // Each adjacent pair overlaps by 10. Two items of 60 give 60+60-10 = 110, and one item
            // gives its own height. With no items, shownCount is 0 and the result is +10.
            hornHeight -= (shownCount - 1) * 10;
        }
        this.m_HornRectTransform.sizeDelta = new Vector2(this.m_HornRectTransform.sizeDelta.x, hornHeight);
        base.StartCoroutine(this.ResetSize());
    }

    private void TweenHideOne()
    {
        // Recycles the oldest tracked horn item when the strip is full; with m_MaxHornNum 1, any
        // shown horn item is removed before the next one is added.
        if (this.m_CurHornItems.Count >= this.m_MaxHornNum)
        {
            GameObject t = this.m_CurHornItems[0];
            this.m_CurHornItems.RemoveAt(0);
            this.m_ChatElemPool.RecoverChatItem(t);
        }
    }

    private IEnumerator ResetSize()
    {
        // Waits one frame after the horn strip's height is set before sizing the panel from it.
        yield return null;
        RectTransform panelRect = base.gameObject.GetComponent<RectTransform>();
        // Panel width follows m_Bg and its height reaches the top of the horn strip: an anchored y
        // of 120 plus a height of 60 gives 180.
        panelRect.sizeDelta = new Vector2(this.m_Bg.sizeDelta.x, this.m_HornRectTransform.anchoredPosition.y + this.m_HornRectTransform.sizeDelta.y);
    }

    public void AttachTo(Transform parentTran, bool top = false)
    {
        RectTransform panelRect = base.gameObject.GetComponent<RectTransform>();
        panelRect.SetParent(parentTran);
        if (top)
        {
            panelRect.SetAsLastSibling();
        }
        panelRect.localScale = Vector3.one;
        // Anchors and pivot at zero with a zero offset pin the panel to its parent's lower-left
        // corner.
        panelRect.anchorMax = Vector2.zero;
        panelRect.anchorMin = Vector2.zero;
        panelRect.pivot = Vector2.zero;
        panelRect.anchoredPosition3D = Vector2.zero;
        // Runs on GameMain's behaviour because this object may still be inactive here (ShowUI
        // attaches before activating), and Unity cannot start a coroutine on an inactive object.
        GameMain.maingame.StartCoroutine(this.SetSortingOrder());
    }

    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        // Reparenting goes through AttachTo; without a new parent, top only moves the panel to the
        // end of its current sibling order.
        if (parentTran != null)
        {
            this.AttachTo(parentTran, top);
        }
        else if (top)
        {
            base.transform.SetAsLastSibling();
        }
        base.gameObject.SetActive(true);
        // Runs after SetActive(true), so OnEnable has already registered ShowGuide for this step.
        GuideData.Instance.Trigger(EGuideStep.HornChat_ClickMiniChat);
    }

    public void HideUI()
    {
        base.gameObject.SetActive(false);
        this.HideGuide();
    }

    public void Free()
    {
        Transform rootTran = CommonUI.Instance.GetTransform();
        // Moves the panel back under the common UI root if it was attached elsewhere, then undoes
        // its sorting and hides it.
        if (base.transform.parent != rootTran)
        {
            base.transform.SetParent(rootTran);
        }
        this.ClearSortingOrder();
        this.HideUI();
    }

    private void ClearSortingOrder()
    {
        Canvas canvas = base.gameObject.GetComponent<Canvas>();
        if (canvas != null)
        {
            // Undoes the order copied from ancestor canvases in SetSortingOrder.
            canvas.overrideSorting = false;
            canvas.sortingOrder = 0;
        }
    }

    private IEnumerator SetSortingOrder()
    {
        // Waits a frame after reparenting before reading the ancestor canvases.
        yield return null;
        Canvas canvas = base.gameObject.GetComponent<Canvas>();
        if (((canvas != null) && (base.transform.parent != null)) && (base.transform.parent != null))
        {
            Canvas[] componentsInParent = base.gameObject.GetComponentsInParent<Canvas>();
            for (int i = 0; i < componentsInParent.Length; i++)
            {
                // Each canvas other than its own overwrites the order, so the last such canvas in
                // the GetComponentsInParent array decides it.
                if (componentsInParent[i] != canvas)
                {
                    canvas.sortingOrder = componentsInParent[i].sortingOrder;
                }
            }
        }
    }

    private void ShowGuide()
    {
        // The coroutine needs an active object, so no guide is drawn while the panel is hidden.
        if (base.isActiveAndEnabled)
        {
            base.StartCoroutine(this.DrawGuide());
        }
    }

    private void HideGuide()
    {
        // Frees the shared guide only when it is showing and parented to this panel, so guides
        // shown under other views are left alone.
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf && (CommonUI.Instance.CommonGuide.transform.parent == base.transform))
        {
            CommonUI.Instance.CommonGuide.Free();
        }
    }

    private IEnumerator DrawGuide()
    {
        yield return null;
        // The step is checked again after the frame wait because it may have moved on in the
        // meantime.
        if (GuideData.Instance.CurrentStep == EGuideStep.HornChat_ClickMiniChat)
        {
            RectTransform panelRect = base.gameObject.GetComponent<RectTransform>();
            // Highlights the whole panel using its world position and rect.
            GuidePosData[] guidePosDataArr1 = new GuidePosData[] { new GuidePosData(panelRect.position, panelRect.rect) };
            CommonUI.Instance.CommonGuide.ShowUI(base.transform, guidePosDataArr1, true);
        }
    }
}
