/*
 * Shows a chat history as a recycled window of at most ItemMaxCount pooled elements over the full
 * message list m_AllChatNtfs. The newest message sits at sibling 0, at the top of the vertical
 * layout, and a container anchored y of 0 means the view shows the newest messages. A
 * RefreshChatNtf overload that takes a list, or the coroutine, must run first to create that list;
 * HandleChatNtf then appends each incoming message. Scroll and drag events call RefreshContent,
 * which slides the window one element at a time and shifts the container by each element's height
 * so the visible content stays put.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HalfChatLayout : MonoBehaviour
{
    public int ItemMaxCount { get; set; }
    public bool IsPrivateChat { get; set; }

    [SerializeField] private RectTransform m_ChatContainer;
    [SerializeField] private SystemChatElem m_SystemChatElemPrefab;
    [SerializeField] private HalfChatElem m_HalfChatElemSelfPrefab;
    [SerializeField] private HalfChatElem m_HalfChatElemOtherPrefab;
    [SerializeField] private RectTransform m_UnActiveRoot;
    [SerializeField] private RectTransform m_GotoTop;
    [SerializeField] private VerticalLayoutGroup m_VerticalLayoutGroup;
    
    /// <summary>
    /// Runs oldest to newest, so index 0 pairs with m_BottomIndex and the last entry pairs with
    /// m_TopIndex.
    /// </summary>
    private List<GameObject> m_AllItems = new List<GameObject>();
    // Made with the layout: its owner may refresh it before the layout itself has woken.
    private ChatElemPool m_ChatElemPool = new ChatElemPool();
    /// <summary>
    /// Container y below which RefreshContent pulls newer messages back in, and above which, after
    /// subtracting the top element's height, it trades elements for older ones.
    /// </summary>
    private float m_TopLine = 100f;
    /// <summary>
    /// Inclusive range m_BottomIndex..m_TopIndex of m_AllChatNtfs that currently has elements.
    /// </summary>
    private int m_TopIndex = 0;
    private int m_BottomIndex = 0;
    private List<ChatInfo> m_AllChatNtfs;
    private bool m_InDrag;

    void Awake()
    {
        m_GotoTop.gameObject.SetActive(false);
        m_ChatElemPool.UnActiveRoot = m_UnActiveRoot;
    }

    void Update()
    {
        if (m_ChatContainer.anchoredPosition.y < 10f)
        {
            m_GotoTop.gameObject.SetActive(false);
        }
    }

    public void HandleChatNtf(ChatInfo ntf)
    {
        m_AllChatNtfs.Add(ntf);
        // At the top: add the message directly while there is room, otherwise slide the window up
        // by one without moving the container, because the view is already near y 0.
        if (m_ChatContainer.anchoredPosition.y < 10f)
        {
            if (m_AllItems.Count < ItemMaxCount)
            {
                OnRecvChatNtf(m_AllChatNtfs[m_AllChatNtfs.Count - 1]);
                m_TopIndex = m_AllChatNtfs.Count - 1;
            }
            else
            {
                MoveBottomItemTop(false);
            }
        }
        else
        {
            m_GotoTop.gameObject.SetActive(true);

            if (m_AllItems.Count < ItemMaxCount)
            {
                OnRecvChatNtf(m_AllChatNtfs[m_AllChatNtfs.Count - 1]);
                m_TopIndex = m_AllChatNtfs.Count - 1;

                // The new element goes above the visible ones, so the container is raised by its
                // height plus spacing to keep the view from jumping.
                float height = m_VerticalLayoutGroup.spacing + GetItemHeight(m_AllItems.Count - 1);
                Vector2 v = m_ChatContainer.anchoredPosition;
                v.y += height;
                m_ChatContainer.anchoredPosition = v;
            }
            else
            {
                // Only the first message past the limit triggers a full rebuild, which also
                // returns the view to the top; later ones stay off-screen until scrolling reaches
                // them.
                if (m_AllChatNtfs.Count == ItemMaxCount + 1)
                {
                    RefreshChatNtf();
                }     
            }
        }
    }

    public void OnClickGotoTop()
    {
        RefreshChatNtf();
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
        m_InDrag = true;
    }

    public void OnEndDrag(BaseEventData eventData)
    {
        m_InDrag = false;
        RefreshContent();
    }

    public void OnScrollContentValueChanged(Vector2 vec)
    {
        if (vec.sqrMagnitude > 0f)
        {
            RefreshContent();
        }
    }

    private float GetItemHeight(int index)
    {
        GameObject go = m_AllItems[index];
        // Every element needs a LayoutElement whose preferred height has been set by its
        // RefreshUI.
        return go.GetComponent<LayoutElement>().preferredHeight;
    }

    private void RefreshContent()
    {
        // Nothing is recycled during a drag or while every message already fits; OnEndDrag calls
        // this again when the drag ends.
        if (!m_InDrag && m_AllChatNtfs.Count > ItemMaxCount)
        {
            // While the container stays above m_TopLine even after removing the newest element's
            // height, trade that element for the next older message, stopping at message 0.
            while (true)
            {
                Vector2 containerPos = m_ChatContainer.anchoredPosition;
                if (containerPos.y - m_VerticalLayoutGroup.spacing - GetItemHeight(m_AllItems.Count - 1) <= m_TopLine || m_BottomIndex <= 0)
                {
                    break;
                }

                MoveTopItemBottom();
            }

            // Pull newer messages back until the container reaches m_TopLine or the newest message
            // is shown.
            while (m_ChatContainer.anchoredPosition.y < m_TopLine && m_TopIndex < m_AllChatNtfs.Count - 1)
            {
                MoveBottomItemTop(true);
            }
        }
    }

    private void MoveTopItemBottom()
    {
        // Height is read before the element is pooled and removed, because GetItemHeight indexes
        // the last entry of m_AllItems.
        float height = m_VerticalLayoutGroup.spacing + GetItemHeight(m_AllItems.Count - 1);
        m_ChatElemPool.RecoverChatItem(m_AllChatNtfs[m_TopIndex], m_AllItems[m_AllItems.Count - 1]);
        m_AllItems.RemoveAt(m_AllItems.Count - 1);
        m_TopIndex -= 1;
        m_BottomIndex -= 1;
        Vector2 v = m_ChatContainer.anchoredPosition;
        v.y -= height;
        m_ChatContainer.anchoredPosition = v;
        // The older message becomes the last sibling, at the bottom of the layout, and
        // m_AllItems[0], which keeps the list ordered oldest to newest.
        GameObject go = CheckCreateChatItem(m_AllChatNtfs[m_BottomIndex]);
        go.transform.SetParent(m_ChatContainer);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.SetAsLastSibling();
        m_AllItems.Insert(0, go);
    }

    private void MoveBottomItemTop(bool resetPos)
    {
        m_ChatElemPool.RecoverChatItem(m_AllChatNtfs[m_BottomIndex], m_AllItems[0]);
        m_AllItems.RemoveAt(0);
        m_TopIndex += 1;
        m_BottomIndex += 1;

        GameObject go = CheckCreateChatItem(m_AllChatNtfs[m_TopIndex]);
        go.transform.SetParent(m_ChatContainer);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.SetSiblingIndex(0);
        m_AllItems.Add(go);

        if (resetPos)
        {
            float height = m_VerticalLayoutGroup.spacing + GetItemHeight(m_AllItems.Count - 1);
            Vector2 v = m_ChatContainer.anchoredPosition;
            v.y += height;
            m_ChatContainer.anchoredPosition = v;
        }
    }

    public void RefreshChatNtf()
    {
        m_ChatElemPool.ClearAllItems();
        m_AllItems.Clear();
        m_ChatContainer.anchoredPosition = new Vector2(m_ChatContainer.anchoredPosition.x, 0f);

        m_TopIndex = m_AllChatNtfs.Count - 1;
        // With 25 messages and ItemMaxCount 10 this gives top 24 and bottom 15, so ten elements
        // are built; with 7 messages bottom is 0 and all seven are built, oldest first, leaving
        // the newest at sibling 0.
        m_BottomIndex = m_AllChatNtfs.Count <= ItemMaxCount ? 0 : m_TopIndex - ItemMaxCount + 1;
        for (int i = m_BottomIndex; i <= m_TopIndex; i++)
        {
            OnRecvChatNtf(m_AllChatNtfs[i]);
        }
    }

    public void RefreshChatNtf(List<ChatInfo> ntfs)
    {
        m_ChatElemPool.ClearAllItems();
        m_AllItems.Clear();
        m_ChatContainer.anchoredPosition = new Vector2(m_ChatContainer.anchoredPosition.x, 0f);

        // The caller's list is copied, and HandleChatNtf appends to this copy.
        m_AllChatNtfs = new List<ChatInfo>(ntfs);
        m_TopIndex = m_AllChatNtfs.Count - 1;
        m_BottomIndex = m_AllChatNtfs.Count <= ItemMaxCount ? 0 : m_TopIndex - ItemMaxCount + 1;
        for (int i = m_BottomIndex; i <= m_TopIndex; i++)
        {
            OnRecvChatNtf(m_AllChatNtfs[i]);
        }
    }

    public IEnumerator RefreshChatNtf_Async(List<ChatInfo> ntfs)
    {
        m_ChatElemPool.ClearAllItems();
        m_AllItems.Clear();
        m_ChatContainer.anchoredPosition = new Vector2(m_ChatContainer.anchoredPosition.x, 0f);
        
        m_AllChatNtfs = new List<ChatInfo>(ntfs);
        m_TopIndex = m_AllChatNtfs.Count - 1;
        m_BottomIndex = m_AllChatNtfs.Count <= ItemMaxCount ? 0 : m_TopIndex - ItemMaxCount + 1;

        int builtThisFrame = 0;
        for (int i = m_BottomIndex; i <= m_TopIndex; i++)
        {
            OnRecvChatNtf(m_AllChatNtfs[i]);

            // Builds four elements per frame and then yields, so it must run as a coroutine.
            if(++builtThisFrame >= 4)
            {
                builtThisFrame = 0;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Picks the pooled type from IsSystem, then IsMe. System lines get the container width as line
    /// width; player lines get 275, and own messages also get the container width as total width.
    /// </summary>
    public GameObject CheckCreateChatItem(ChatInfo chatNtf)
    {
        ChatElemBase chatItem = null;
        if (chatNtf.IsSystem)
        {
            chatItem = m_ChatElemPool.CreateChatElemByType(EChatElemType.SystemChatElem, m_SystemChatElemPrefab.gameObject);
            chatItem.RefreshUI(chatNtf, m_ChatContainer.rect.width, 0f);
        }
        else
        {
            if (chatNtf.IsMe)
            {
                chatItem = m_ChatElemPool.CreateChatElemByType(EChatElemType.HalfChatElemSelf, m_HalfChatElemSelfPrefab.gameObject);
                chatItem.RefreshUI(chatNtf, 275f, m_ChatContainer.rect.width);
                (chatItem as HalfChatElem).IsPrivateChat = IsPrivateChat;
            }
            else
            {
                chatItem = m_ChatElemPool.CreateChatElemByType(EChatElemType.HalfChatElemOther, m_HalfChatElemOtherPrefab.gameObject);
                chatItem.RefreshUI(chatNtf, 275f, 0f);
                (chatItem as HalfChatElem).IsPrivateChat = IsPrivateChat;
            }
        }
        return chatItem.gameObject;
    }

    private void OnRecvChatNtf(ChatInfo chatNtf)
    {
        GameObject go = CheckCreateChatItem(chatNtf);
        m_AllItems.Add(go);
        go.transform.SetParent(m_ChatContainer);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.SetSiblingIndex(0);
    }
}
