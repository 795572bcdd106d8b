/*
 * Drives a shared chat popup with three tabs: paged emotions, a list of recently sent lines, and
 * paged canned chat phrases. Start wires the two PageScrollRect page callbacks, derives page
 * counts from the static data tables and opens tab 0; RefreshPopupTab then shows one panel and
 * rebuilds its contents. Each list reuses a pool of item objects seeded with its serialized
 * template and grows by cloning it, hiding surplus items rather than destroying them. Page
 * refreshes broadcast the page index, which OnGotoPage receives to highlight one of the shared
 * page buttons, so that listener is registered while the popup is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class EmotionPopupControl : MonoBehaviour, IStaticAttachedCommonUI
{
    [SerializeField]
	private RectTransform m_EmotionMask;
    /// <summary>
    /// Pool of emotion items; after Start, element 0 is the m_Emotion template itself and later
    /// elements are clones parented under m_EmotionPage.
    /// </summary>
    private List<EmotionControl> m_Emotions = new List<EmotionControl>();
    [SerializeField]
	private RectTransform m_NearestChatPanel;
    [SerializeField]
    private RectTransform m_NormalChatMask;
	[SerializeField]
	private RectTransform m_EmotionPage;
	[SerializeField]
	private EmotionControl m_Emotion;
	[SerializeField]
	private RectTransform[] m_PageBtns;
    private List<NormalChatControl> m_NormalChats = new List<NormalChatControl>();
	[SerializeField]
	private RectTransform m_NormalChatPage;
	[SerializeField]
	private NormalChatControl m_NormalChat;
    /// <summary>
    /// Pool of nearest-chat rows, seeded with m_NearestChat by PrepareNearestChat;
    /// OnRefreshNearestChat shows at most 8 of them.
    /// </summary>
    private List<RectTransform> m_NearestChatList = new List<RectTransform>();
	[SerializeField]
	private RectTransform m_NearestChat;
	[SerializeField]
	private PageScrollRect m_EmotionScrollRect;
	[SerializeField]
	private PageScrollRect m_NormalChatScrollRect;
    [SerializeField]
    private List<Toggle> m_TabToggles;


	/// <summary>
	/// -1 means no tab has been built yet, which makes ShowUI skip its refresh until Start has
	/// opened tab 0.
	/// </summary>
	private int m_CurPopupTab = -1;
	/// <summary>
	/// With 60 emotions, CeilToInt(60 / 28f) gives 3 pages, the last holding indices 56 to 59.
	/// </summary>
	private int m_EmotionNumPerPage = 28;
	private int m_TotalEmotionPage;
	private int m_CurEmotionPageIdx;

	/// <summary>
	/// With 20 canned lines and 8 per page there are 3 pages; page 2 covers indices 16 to 19.
	/// </summary>
	private int m_NormalChatNumPerPage = 8;
	private int m_TotalNormalChatPage;
	private int m_CurNormalChatPageIdx;

    private bool m_IsEventsRegistered;


    #region MonoCallbacks

	/// <summary>
	/// Keeps the popup across scene loads and hides it at once, so Start is deferred until the
	/// object is first activated.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this);

		this.gameObject.SetActive(false);
	}

    void OnEnable()
    {
        RegisterEvents();
    }

    void OnDisable()
    {
        UnRegisterEvents();
    }

    /// <summary>
    /// The flag keeps registration idempotent, so a repeated enable never adds the page listener
    /// twice; UnRegisterEvents mirrors it.
    /// </summary>
    void RegisterEvents()
    {
        if (!this.m_IsEventsRegistered)
        {
            m_IsEventsRegistered = true;

            EventManager.AddU2UEventListener<int>("U2U_Chat_GotoPage", OnGotoPage);
        }
    }

    void UnRegisterEvents()
    {
        if (m_IsEventsRegistered)
        {
            m_IsEventsRegistered = false;

            EventManager.RemoveU2UEventListener<int>("U2U_Chat_GotoPage", OnGotoPage);
        }
    }


    #endregion


	void Start()
	{
		//initial emotion
        this.m_EmotionScrollRect.OnGoPrePageAction = this.OnPreEmotionPage;
        this.m_EmotionScrollRect.OnGoNextPageAction = this.OnNextEmotionPage;
		// Page count rounds up so a partial last page still counts; zero rows give zero pages, and
		// then page refreshes do nothing and the pooled template keeps its current state.
		int emotionCount = StaticData.StaticDataVisitor.Instance.GetCount(typeof(StaticData.ChatEmotionStaticData));
        m_TotalEmotionPage = Mathf.CeilToInt(emotionCount / (float)m_EmotionNumPerPage);
        // The template becomes the first pooled item, so it is filled with page data instead of
        // sitting beside the clones.
        m_Emotions.Add(m_Emotion);

		//initial normal chat
        this.m_NormalChatScrollRect.OnGoPrePageAction = this.OnPreNormalChatPage;
        this.m_NormalChatScrollRect.OnGoNextPageAction = this.OnNextNormalChatPage;
		int normalChatCount = StaticData.StaticDataVisitor.Instance.GetCount(typeof(StaticData.NormalChatStaticData));
        m_TotalNormalChatPage = Mathf.CeilToInt(normalChatCount / (float)m_NormalChatNumPerPage);
        m_NormalChats.Add(m_NormalChat);

        //initial nearest chat
        PrepareNearestChat();


		// Turns on the first tab and builds it directly; if the toggle's change already reached
		// OnClickPopupTab, the index check there skips a second rebuild.
		m_TabToggles[0].isOn = true;
		OnClickPopupTab(m_TabToggles[0]);
	}



    /// <summary>
    /// Bound to the scroll rect's page callbacks in Start; each handler moves the index only within
    /// 0 to total-1, so swiping past either end leaves the current page unchanged.
    /// </summary>
    void OnPreEmotionPage()
    {
        if (m_CurEmotionPageIdx > 0)
        {
            RefreshEmotionByPage(--m_CurEmotionPageIdx);
        }
    }

    void OnNextEmotionPage()
    {
        if (m_CurEmotionPageIdx < m_TotalEmotionPage - 1)
        {
            RefreshEmotionByPage(++m_CurEmotionPageIdx);
        }
    }

    void OnPreNormalChatPage()
    {
        if (m_CurNormalChatPageIdx > 0)
        {
            RefreshNormalChatByPage(--m_CurNormalChatPageIdx);
        }
    }

    void OnNextNormalChatPage()
    {
        if (m_CurNormalChatPageIdx < m_TotalNormalChatPage - 1)
        {
            RefreshNormalChatByPage(++m_CurNormalChatPageIdx);
        }
    }

	/// <summary>
	/// Shows the first entries of ChatLogic's nearest chat list, at most 8: rows past that count
	/// are hidden, existing rows are reused, missing ones are cloned, then each row's text is set
	/// from the matching entry. With 3 entries and 5 pooled rows, rows 3 and 4 are hidden and rows
	/// 0 to 2 are refreshed.
	/// </summary>
	void OnRefreshNearestChat()
	{
		int currCount = Mathf.Min(ChatLogic.Instance.NearestChatList.Count, 8);
		if (m_NearestChatList.Count > currCount)
		{
			for (int i = currCount; i < m_NearestChatList.Count; i++)
			{
				m_NearestChatList [i].gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < currCount; i++)
		{
			RectTransform rtf;
			if (i < m_NearestChatList.Count)
			{
				rtf = m_NearestChatList [i];
			} else
			{
				rtf = AddNearestChat();
			}
			rtf.gameObject.SetActive(true);

			NearestChatControl ctrl = rtf.GetComponent<NearestChatControl>();
			ctrl.Text = ChatLogic.Instance.NearestChatList [i];
		}
	}

	/// <summary>
	/// Receives the page index broadcast by both refresh methods and turns on only the matching
	/// button; an index at or beyond m_PageBtns.Length leaves every button off.
	/// </summary>
	void OnGotoPage(int page)
	{
		for (int i = 0; i < m_PageBtns.Length; i++)
		{
			if (i != page)
			{
				m_PageBtns [i].GetComponent<PageBtnControl>().IsOn = false;
			} else
			{
				m_PageBtns [i].GetComponent<PageBtnControl>().IsOn = true;
			}
		}
	}




	void PrepareNearestChat()
	{
		m_NearestChatList.Add(m_NearestChat);
	}

    /// <summary>
    /// Reads one page by index range from the static table; an out-of-range page gives an empty
    /// list. Page 1 with 8 per page and 12 rows reads indices 8 to 11, since endIdx is clamped to
    /// the row count.
    /// </summary>
    private List<StaticData.NormalChatStaticData> GetNormalChatDataByPage(int pageIdx)
	{
		List<StaticData.NormalChatStaticData> ret = new List<StaticData.NormalChatStaticData>();
        if (pageIdx >= 0 && pageIdx < m_TotalNormalChatPage)
		{
			int normalChatCount = StaticData.StaticDataVisitor.Instance.GetCount(typeof(StaticData.NormalChatStaticData));
            int startIdx = pageIdx * m_NormalChatNumPerPage;
            int endIdx = Mathf.Min((pageIdx + 1) * m_NormalChatNumPerPage, normalChatCount);
            for (int i = startIdx; i < endIdx; i++)
			{
                ret.Add(StaticData.StaticDataVisitor.Instance.GetDataByIndex<StaticData.NormalChatStaticData>(i));
			}
		}
		return ret;
	}

    /// <summary>
    /// Rebuilds the visible normal chat items for a page and announces the page; an out-of-range
    /// index is ignored entirely, with no broadcast.
    /// </summary>
    private void RefreshNormalChatByPage(int pageIdx)
	{
        if (pageIdx >= 0 && pageIdx < m_TotalNormalChatPage)
		{
            List<StaticData.NormalChatStaticData> normalChatDatas = GetNormalChatDataByPage(pageIdx);

            // Hides pooled items the page does not need; a last page of 4 rows with 8 pooled items
            // hides items 4 to 7.
            for (int i = normalChatDatas.Count; i < m_NormalChats.Count; i++)
			{
				m_NormalChats [i].gameObject.SetActive(false);
			}
            for (int i = 0; i < normalChatDatas.Count; i++)
			{
				if (i < m_NormalChats.Count)
				{
                    m_NormalChats[i].RefreshData(normalChatDatas[i]);
				} else
				{
					// AddNormalChat appends to m_NormalChats, so index i exists by the time it is
					// activated below.
					NormalChatControl control = AddNormalChat();
					control.RefreshData(normalChatDatas[i]);
				}
				m_NormalChats [i].gameObject.SetActive(true);
			}

            EventManager.BroadcastU2UEvent<int>("U2U_Chat_GotoPage", pageIdx, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private List<StaticData.ChatEmotionStaticData> GetEmotionDataByPage(int pageIdx)
    {
		List<StaticData.ChatEmotionStaticData> ret = new List<StaticData.ChatEmotionStaticData>();
        if (pageIdx >= 0 && pageIdx < m_TotalEmotionPage)
		{
			int emotionCount = StaticData.StaticDataVisitor.Instance.GetCount(typeof(StaticData.ChatEmotionStaticData));
            int startIdx = pageIdx * m_EmotionNumPerPage;
            int endIdx = Mathf.Min((pageIdx + 1) * m_EmotionNumPerPage, emotionCount);
            for (int i = startIdx; i < endIdx; i++)
			{
                ret.Add(StaticData.StaticDataVisitor.Instance.GetDataByIndex<StaticData.ChatEmotionStaticData>(i));
			}
		}
		return ret;
	}

    /// <summary>
    /// Same pool pattern as RefreshNormalChatByPage, applied to the emotion pool and page size.
    /// </summary>
    private void RefreshEmotionByPage(int pageIdx)
    {
        if (pageIdx >= 0 && pageIdx < m_TotalEmotionPage)
        {
            List<StaticData.ChatEmotionStaticData> emotionDatas = GetEmotionDataByPage(pageIdx);

            for (int i = emotionDatas.Count; i < m_Emotions.Count; i++)
            {
                m_Emotions[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < emotionDatas.Count; i++)
            {
                if (i < m_Emotions.Count)
                {
                    m_Emotions[i].RefreshData(emotionDatas[i]);
                }
                else
                {
                    // AddEmotion appends to m_Emotions, so m_Emotions[i] below is the new clone.
                    EmotionControl control = AddEmotion();
                    control.RefreshData(emotionDatas[i]);
                }
                m_Emotions[i].gameObject.SetActive(true);
            }

            EventManager.BroadcastU2UEvent<int>("U2U_Chat_GotoPage", pageIdx, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    private EmotionControl AddEmotion()
    {
        GameObject newObj = GameObject.Instantiate(m_Emotion.gameObject);
        newObj.transform.SetParent(m_EmotionPage);
        // SetParent keeps the world transform by default, so local scale and position are reset to
        // line the clone up with the other items; the clone starts as a copy of the template until
        // RefreshData fills it.
        newObj.transform.localScale = Vector3.one;
        newObj.transform.localPosition = Vector3.zero;
        EmotionControl control = newObj.GetComponent<EmotionControl>();
        m_Emotions.Add(control);
        return control;
    }

    private RectTransform AddNearestChat()
    {
		// Rows are cloned from the template and laid out the same way as the emotion and normal
		// chat items.
		RectTransform rtf = GameObject.Instantiate(m_NearestChat.gameObject).GetComponent<RectTransform>();
		rtf.SetParent(m_NearestChatPanel);
		rtf.localScale = Vector3.one;
		rtf.localPosition = Vector3.zero;
		m_NearestChatList.Add(rtf);
		return rtf;
    }

    private NormalChatControl AddNormalChat()
    {
        GameObject go = GameObject.Instantiate(m_NormalChat.gameObject);
        go.transform.SetParent(m_NormalChatPage);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        NormalChatControl control = go.GetComponent<NormalChatControl>();
        m_NormalChats.Add(control);
        return control;
    }

    public void OnHidePopupPanel()
    {
        this.gameObject.SetActive(false);
    }

	/// <summary>
	/// Toggle callbacks fire on both on and off; only the toggle turning on acts, and reselecting
	/// the current tab does nothing. A toggle not in m_TabToggles gives -1, which sets the current
	/// tab to -1 and matches no case.
	/// </summary>
	public void OnClickPopupTab(Toggle toggle)
	{
		if (toggle.isOn)
		{
			int index = m_TabToggles.IndexOf(toggle);
			if (index != m_CurPopupTab)
			{
				RefreshPopupTab(index);
			}
		}
	}

	/// <summary>
	/// Overload taking BaseEventData so it fits event callbacks with that signature; it only hides.
	/// </summary>
	public void OnHidePopupPanel(UnityEngine.EventSystems.BaseEventData data)
	{
		OnHidePopupPanel();
	}

    /// <summary>
    /// Stores the tab first so ShowUI can rebuild it later, then shows only that tab's panel. The
    /// paged tabs restart at page 0 and show one page button per page, up to the button count; the
    /// nearest-chat tab hides all page buttons.
    /// </summary>
    private void RefreshPopupTab(int index)
    {
		this.m_CurPopupTab = index;

        switch (index)
        {
			case 0:
				m_EmotionMask.gameObject.SetActive(true);
				m_NearestChatPanel.gameObject.SetActive(false);
				m_NormalChatMask.gameObject.SetActive(false);

				m_CurEmotionPageIdx = 0;
				RefreshEmotionByPage(m_CurEmotionPageIdx);
				for (int i = 0; i < m_PageBtns.Length; i++)
				{
					if (i < m_TotalEmotionPage)
					{
						m_PageBtns [i].gameObject.SetActive(true);
					} else
					{
						m_PageBtns [i].gameObject.SetActive(false);
					}
				}
				break;
			case 1: 
                m_EmotionMask.gameObject.SetActive(false);
                m_NearestChatPanel.gameObject.SetActive(true);
                m_NormalChatMask.gameObject.SetActive(false);

				this.OnRefreshNearestChat();
				for (int i = 0; i < m_PageBtns.Length; i++)
				{
					m_PageBtns [i].gameObject.SetActive(false);
				}
				break;
			case 2:
                m_EmotionMask.gameObject.SetActive(false);
                m_NearestChatPanel.gameObject.SetActive(false);
                m_NormalChatMask.gameObject.SetActive(true);

				m_CurNormalChatPageIdx = 0;
                RefreshNormalChatByPage(m_CurNormalChatPageIdx);
				for (int i = 0; i < m_PageBtns.Length; i++)
				{
					if (i < m_TotalNormalChatPage)
					{
						m_PageBtns [i].gameObject.SetActive(true);
					} else
					{
						m_PageBtns [i].gameObject.SetActive(false);
					}
				}
                break;
        }
    }

    #region IStaticAttachedCommonUI

    /// <summary>
    /// Reparents into the given container and, when top is set, makes it the last sibling so it
    /// draws above the others. Zero sizeDelta makes the rect's size equal to the area between its
    /// anchors.
    /// </summary>
    public void AttachTo(Transform parentTran, bool top = false)
    {
        this.transform.SetParent(parentTran);
        if (top)
        {
            this.transform.SetAsLastSibling();
        }
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;

        this.gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        this.gameObject.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
    }

    /// <summary>
    /// Without a parent the popup stays where it is attached, optionally brought to front.
    /// Rerunning RefreshPopupTab picks up content that changed while hidden, such as new nearest
    /// chat lines, and sends the paged tabs back to their first page.
    /// </summary>
    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        else if (top)
        {
            this.transform.SetAsLastSibling();
        }

		if (m_CurPopupTab != -1)
		{
			this.RefreshPopupTab(m_CurPopupTab);
		}

        this.gameObject.SetActive(true);
    }

    public void HideUI()
    {
        this.gameObject.SetActive(false);
    }

    public void Free()
    {
        // Moves the popup back under the CommonUI recycle transform before hiding it, skipping
        // SetParent when it is already there.
        Transform recycleTran = CommonUI.Instance.GetTransform();
        if (this.transform.parent != recycleTran)
        {
            this.transform.SetParent(recycleTran);
        }
        this.gameObject.SetActive(false);
    }

    #endregion
}
