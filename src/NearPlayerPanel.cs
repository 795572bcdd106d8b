/*
 * Shows nearby players in pages of six item views, filtered by a selected player type.
 * ShowNearPlayerPanel asks the native platform for nearby players with OS-specific arguments,
 * pre-creates six views and activates the panel, which registers its event listeners in OnEnable.
 * When the platform event arrives, HandleNearPlayersFromThird sends a role-info request for the
 * user IDs FriendLogic holds. The response calls RefreshData, which rebuilds the model list and
 * page count and restarts RefreshView. Only one RefreshView coroutine is kept in m_CurCoroutine,
 * and page-turn callbacks stop it before starting a new one; disabling the panel destroys every
 * view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Protocols;

public class NearPlayerPanel : MonoBehaviour
{
    /// <summary>
    /// Sets both how many players fill one page and how many views ShowNearPlayerPanel pre-creates.
    /// </summary>
    private const int ItemCountPerPage = 6;

    [SerializeField]
    private PageScrollRect m_PageScrollRect;

    [SerializeField]
    private GridLayoutGroup m_PageScrollGrid;

    [SerializeField]
    private GameObject m_NearPlayerItemPreb;

    [SerializeField]
    private Text m_TxtPageNum;
    [SerializeField]
    private ToggleGroup m_ToggleItemGroup;
    [SerializeField]
    private Toggle m_ToggleItemAll;

    private ENearPlayerType m_CurNearPlayerType;

    private Coroutine m_CurCoroutine;

    /// <summary>
    /// The setter ignores values outside 1..m_TotalPage, so with 3 pages a request for page 4 or 0
    /// leaves the current page unchanged.
    /// </summary>
    private int CurrentPage
    {
        get { return m_CurrentPage; }
        set
        {
            if (m_CurrentPage == value)
                return;
            if (value <= 0 || value > m_TotalPage)
                return;
            m_CurrentPage = value;
        }
    }
    private int m_CurrentPage = 0;
    private int m_TotalPage;

    private List<NearPlayerItem> m_ItemList = new List<NearPlayerItem>();
    private List<NearPlayerInfo> m_ModelList = new List<NearPlayerInfo>();

    /// <summary>
    /// While false, toggle changes only record the filter type, so the default toggle set during
    /// ShowNearPlayerPanel does not refresh before any data has arrived.
    /// </summary>
    private bool m_Inited = false;

    public void ShowNearPlayerPanel()
    {
        CommonUI.Instance.LoadingControl.ShowLoading(true);
        m_Inited = false;
        if (PCommonLogic.CurDeviceOS == EDeviceOS.Android)
        {
            PCommonLogic.CallPlatformMethod("getNearbyPlay", new string[] { string.Empty, "120", "100" });
        }
        else if (PCommonLogic.CurDeviceOS == EDeviceOS.IOS)
        {
            PCommonLogic.CallPlatformMethod("getNearbyPlay", new string[] { 2.ToString(), 1.ToString(), "100" });
        }
        // These pooled views are reused slot by slot in RefreshView and stay hidden until a page
        // fills them.
        for (int i = 0; i < ItemCountPerPage; ++i)
        {
            GameObject item = Instantiate(m_NearPlayerItemPreb);
            item.SetActive(false);
            item.transform.SetParent(m_PageScrollGrid.transform);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;

            NearPlayerItem nearPlayerItem = item.GetComponent<NearPlayerItem>();
            m_ItemList.Add(nearPlayerItem);
        }
        // 每次点击一级菜单,默认都恢复选中全部意向
        gameObject.SetActive(true);
        m_ToggleItemGroup.SetAllTogglesOff();
        m_ToggleItemAll.isOn = true;
        m_Inited = true;

    }

    private void HandleNearPlayersFromThird()
    {
        // Hides the loading indicator as soon as the platform reports; if FriendLogic returns no
        // user IDs, no request is sent and RefreshData never runs for this result.
        CommonUI.Instance.LoadingControl.ShowLoading(false);

        NearbyRoleInfoReq roleinfoReq = new NearbyRoleInfoReq();
        List<string> ids = FriendLogic.Instance.GetUserIDs();
        if (ids.Count > 0)
        {
            roleinfoReq.listUser = ids;
            ClientNet.SendMessage(roleinfoReq);
            // Waits on the matching response command ID; the response is then delivered to
            // OnHandleGetNearbyPlayerInfoRSP through the L2U event.
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_NEARBY_ROLEINFO_RSP);
        }
    }

    //附近的玩家的详细信息(标题、头像)
    private void OnHandleGetNearbyPlayerInfoRSP()
    {
        RefreshData();
    }

    public void OnToggleSex(Toggle toggle)
    {
        if (toggle.isOn == true)
        {
            // The toggle's GameObject name must equal an ENearPlayerType member name; any other
            // name is logged and the previous filter is kept.
            if (Enum.IsDefined(typeof(ENearPlayerType), toggle.gameObject.name))
            {

                m_CurNearPlayerType = (ENearPlayerType)Enum.Parse(typeof(ENearPlayerType), toggle.gameObject.name);
                if (m_Inited)
                {
                    RefreshData();
                }
            }
            else
            {
                GlobalFunc.LogError("enum EBagDetailFilterType is not have the :" + toggle.gameObject.name);
            }
        }
    }

    private void RefreshData()
    {
        m_ModelList = FriendLogic.Instance.GetNearPlyers(m_CurNearPlayerType);
        // For example 13 players give ceil(13/6) = 3 pages, while 0 players still give 1 page so
        // that page 1 is valid and the label reads 1/1.
        m_TotalPage = m_ModelList.Count == 0 ? 1 : Mathf.CeilToInt(1.0f * m_ModelList.Count / ItemCountPerPage);
        CurrentPage = 1;
        // Stopping the running coroutine keeps two refreshes from filling the same views at once.
        if (m_CurCoroutine != null)
        {
            StopCoroutine(m_CurCoroutine);
            HideAllItems();
        }
        m_CurCoroutine = StartCoroutine(RefreshView());
    }

    private IEnumerator RefreshView()
    {
        HideAllItems();
        m_TxtPageNum.text = "<<" + CurrentPage + "/" + m_TotalPage + ">>";
        // The page label is updated at once, but the views stay hidden for three frames before
        // they are filled.
        yield return null;
        yield return null;
        yield return null;
        if (m_ItemList == null)
        {
            m_ItemList = new List<NearPlayerItem>();
        }
        // Both callbacks are reassigned on every run, so they replace the previous handlers rather
        // than adding to them.
        m_PageScrollRect.OnGoPrePageAction = () =>
        {
            if (CurrentPage > 1)
            {
                CurrentPage--;
                if (m_CurCoroutine != null)
                {
                    StopCoroutine(m_CurCoroutine);
                    HideAllItems();
                }
                m_CurCoroutine = StartCoroutine(RefreshView());
            }
        };
        m_PageScrollRect.OnGoNextPageAction = () =>
        {
            if (CurrentPage < m_TotalPage)
            {
                CurrentPage++;
                if (m_CurCoroutine != null)
                {
                    StopCoroutine(m_CurCoroutine);
                    HideAllItems();
                }
                m_CurCoroutine = StartCoroutine(RefreshView());
            }
        };
        if (m_ModelList.Count > 0)
        {
            //先根据附近玩家的数量判断是否显示翻页按钮
            m_PageScrollRect.ShowScrollBar = true;
            m_PageScrollRect.ResetScorllBar(CurrentPage, m_TotalPage);

            // showCount is the smaller of the players left and six: with 13 players, page 2 leaves
            // 7, so 6 are shown, and page 3 leaves 1, so 1 is shown.
            int showCount = m_ModelList.Count - (CurrentPage - 1) * ItemCountPerPage < ItemCountPerPage ? m_ModelList.Count - (CurrentPage - 1) * ItemCountPerPage : ItemCountPerPage;
            int startIndex = (CurrentPage - 1) * ItemCountPerPage;
            for (int i = startIndex; i < startIndex + showCount; ++i)
            {
                // A pooled view is reused when one exists for this slot; otherwise a new view is
                // created and added to the pool.
                if (i - startIndex < m_ItemList.Count)
                {
                    NearPlayerItem nearPlayerItem = m_ItemList[i - startIndex];
                    NearPlayerInfo model = m_ModelList[i];
                    nearPlayerItem.InitItem(model);
                }
                else
                {
                    GameObject item = Instantiate(m_NearPlayerItemPreb);
                    item.SetActive(false);
                    item.transform.SetParent(m_PageScrollGrid.transform);
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.zero;

                    NearPlayerItem nearPlayerItem = item.GetComponent<NearPlayerItem>();
                    NearPlayerInfo model = m_ModelList[i];
                    nearPlayerItem.InitItem(model);
                    m_ItemList.Add(nearPlayerItem);
                }
            }
        }
        else
        {
            // With no players the page bar is hidden and every view stays hidden from the
            // HideAllItems call at the start.
            m_PageScrollRect.ShowScrollBar = false;
        }
    }

    private void HideAllItems()
    {
        if (m_ItemList != null)
        {
            for (int i = 0; i < m_ItemList.Count; ++i)
            {
                m_ItemList[i].gameObject.SetActive(false);
            }
        }
    }

    void OnEnable()
    {

        EventManager.AddU2UEventListener("U2U_Third_NearbyPlayers", HandleNearPlayersFromThird);
        EventManager.AddL2UEventListener("L2U_Friend_NearbyRoleInfoRsp", OnHandleGetNearbyPlayerInfoRSP);
    }

    void OnDisable()
    {
        // Removing the listeners here means platform results or responses that arrive while the
        // panel is disabled are not handled.
        EventManager.RemoveU2UEventListener("U2U_Third_NearbyPlayers", HandleNearPlayersFromThird);
        EventManager.RemoveL2UEventListener("L2U_Friend_NearbyRoleInfoRsp", OnHandleGetNearbyPlayerInfoRSP);
        // The views are destroyed here, so the next ShowNearPlayerPanel starts again from an empty
        // pool.
        DestroyAllItems();
    }

    public void OnCloseNearPanel()
    {
        // Clears the type toggles before hiding; ShowNearPlayerPanel selects the all toggle again
        // on the next open.
        m_ToggleItemGroup.SetAllTogglesOff();
        this.gameObject.SetActive(false);
    }

    private void DestroyAllItems()
    {
        if (m_ItemList != null)
        {
            // Destroys every view and then empties the list so that no references to destroyed
            // objects remain.
            for (int i = m_ItemList.Count - 1; i >= 0; --i)
            {
                GameObject.Destroy(m_ItemList[i].gameObject);
            }
            m_ItemList.Clear();
        }
    }
}
