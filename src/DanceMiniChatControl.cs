/*
 * Runs a small, persistent chat panel for the Current channel. While the panel is enabled, each
 * incoming Current chat notification becomes a pooled MiniChatElem row at the top of the scroll
 * list. Voice requests are sent on the Current channel unless the friend window or the half chat
 * panel is open. The panel also installs its voice level check as the shared recorder's
 * JudgeRecordAction. OnExpend switches between a collapsed and an expanded height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DanceMiniChatControl : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_Bg;
    [SerializeField]
    private MiniChatElem m_MiniChatElemPrefab;
    [SerializeField]
    private RectTransform m_Container;
    [SerializeField]
    private RectTransform m_BtnImage;
    [SerializeField]
    private ScrollRect m_ScrollRect;
    [SerializeField]
    private RectTransform m_UnActiveRoot;

    private ChatElemPool m_ChatElemPool;
    private bool m_IsExpend; // false小面板，true展开
    private float m_MinHeight = 50f;
    private float m_MaxHeight = 300f;
    private bool m_HasNewData;
    private bool m_IsEventsRegistered;

    public DanceMiniChatControl()
    {
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
        m_IsEventsRegistered = false;
        gameObject.SetActive(false);

        m_ChatElemPool = new ChatElemPool();
        m_ChatElemPool.UnActiveRoot = m_UnActiveRoot;
    }

    private void Start()
    {
        // Because the flag is set to true first, the first OnExpend call collapses the panel to
        // m_MinHeight and leaves the flag false.
        m_IsExpend = true;
        OnExpend();
    }

    private void OnEnable()
    {
        // Reassigned on every enable, so this panel's check applies each time it becomes active.
        RegisterEvents();
        CommonUI.Instance.CommonRecord.JudgeRecordAction = JudgeRecord;
    }

    private void OnDisable()
    {
        UnRegisterEvents();
    }

    private void RegisterEvents()
    {
        // The flag stops listeners from being added twice and lets UnRegisterEvents skip removal
        // when nothing was added.
        if (!m_IsEventsRegistered)
        {
            m_IsEventsRegistered = true;
            EventManager.AddL2UEventListener<Protocols.PlayerChatNtf>("L2U_Chat_PlayerChatNtf", HandleChatPlayerNtf);
            EventManager.AddU2UEventListener<Protocols.PlayerChatReq>("U2U_Chat_SendVoice", OnSendVoice);
        }
    }

    private void UnRegisterEvents()
    {
        if (m_IsEventsRegistered)
        {
            m_IsEventsRegistered = false;
            EventManager.RemoveL2UEventListener<Protocols.PlayerChatNtf>("L2U_Chat_PlayerChatNtf", HandleChatPlayerNtf);
            EventManager.RemoveU2UEventListener<Protocols.PlayerChatReq>("U2U_Chat_SendVoice", OnSendVoice);
        }
    }

    private bool JudgeRecord()
    {
        return ChatLevelLimit.VoiceChatLevelLimitByChannel(Protocols.EChatChannel.Current, 0ul);
    }

    public void ResetJudgeRecord()
    {
        CommonUI.Instance.CommonRecord.JudgeRecordAction = JudgeRecord;
    }

    private void OnSendVoice(Protocols.PlayerChatReq req)
    {
        if (UIManager.uimanager.IsUIShowing(EWndID.UI_Friend) ||
            CommonUI.Instance.HalfChatControl.gameObject.activeSelf)
            return;

        ChatLogic.Instance.SendPlayerChatReq(Protocols.EChatChannel.Current, true, 0ul, req.message, req.voiceUrl, req.voiceSeconds);
    }

    private void HandleChatPlayerNtf(Protocols.PlayerChatNtf ntf)
    {
        if (ntf.req.channel == Protocols.EChatChannel.Current)
        {
            OnRecvChatNtf(new ChatInfo(ntf, false));
        }
    }

    public void OnShowHalfChat(BaseEventData data)
    {
        CommonUI.Instance.HalfChatControl.ShowUI(null, null, true);
    }

    public void ClearAllChatItems()
    {
        m_ChatElemPool.ClearAllItems();
    }

    private void OnGUI()
    {
        if (m_HasNewData)
        {
            // Scrolls to the top, where new rows are inserted. OnGUI can run several times per
            // frame, and clearing the flag limits this to one scroll per batch of new rows.
            m_ScrollRect.verticalNormalizedPosition = 1;
            m_HasNewData = false;
        }
    }

    private void OnRecvChatNtf(ChatInfo chatNtf)
    {
        GameObject goMiniChatElem = CheckCreateChatItem(chatNtf);
        if (chatNtf.Channel == Protocols.EChatChannel.Current)
        {
            goMiniChatElem.transform.SetParent(m_Container);
            goMiniChatElem.transform.localScale = Vector3.one;
            goMiniChatElem.transform.localPosition = Vector3.zero;
            // Index 0 puts the newest row at the top. Once more than 50 mini rows are active, the
            // first row in the pool's active list is recycled.
            goMiniChatElem.transform.SetSiblingIndex(0);
            List<GameObject> actives = m_ChatElemPool.GetActiveElemsByType(EChatElemType.MiniChatElem);
            if (actives.Count > 50)
            {
                m_ChatElemPool.RecoverChatItem(actives[0]);
            }
            m_HasNewData = true;
        }
    }

    private GameObject CheckCreateChatItem(ChatInfo chatNtf)
    {
        ChatElemBase miniChatElem = m_ChatElemPool.CreateChatElemByType(EChatElemType.MiniChatElem, m_MiniChatElemPrefab.gameObject);
        miniChatElem.RefreshUI(chatNtf, 250f, 0f);
        return miniChatElem.gameObject;
    }

    public void OnExpend()
    {
        m_BtnImage.gameObject.SetActive(false);
        float height;
        // The flag is read before the toggle: true collapses to m_MinHeight and false expands to
        // m_MaxHeight. This component's RectTransform then takes the background's size.
        if (m_IsExpend)
        {
            height = m_MinHeight;
        }
        else
        {
            height = m_MaxHeight;
        }
        
        Vector2 newSize = m_Bg.sizeDelta;
        newSize.y = height;
        m_Bg.sizeDelta = newSize;
        RectTransform rt = this.gameObject.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(m_Bg.sizeDelta.x, m_Bg.sizeDelta.y);

        m_BtnImage.gameObject.SetActive(true);
        m_IsExpend = !m_IsExpend;
        // After the toggle, the arrow is turned 180 degrees when expanded and set back to 0 when
        // collapsed.
        if (m_IsExpend)
        {
            m_BtnImage.localRotation = Quaternion.AngleAxis(180, Vector3.forward);
        }
        else
        {
            m_BtnImage.localRotation = Quaternion.AngleAxis(0, Vector3.forward);
        }
    }
}
