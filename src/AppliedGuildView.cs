/*
 * Shows the player's pending dance group applications five per page, with an applied/maximum
 * counter. ShowView stores the list and counts, wires the page-scroll callbacks and draws page 1
 * through the CurrentPage setter, which handles every redraw. While the view is active it listens
 * for apply, cancel and reject events. It adjusts the counter and each matching slot's applied
 * flag, and on cancel it also drops the entry from the list and redraws the current page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Protocols;

public class AppliedGuildView : MonoBehaviour
{
    [SerializeField]
    private Text m_CountTxt;
    [SerializeField]
    private AppliedGuildListItem[] m_ItemList;
    [SerializeField]
    private PageScrollRect m_PageScrollRect;

    /// <summary>
    /// Held by reference from ShowView, so the entries the cancel handler removes are also gone
    /// from the caller's list.
    /// </summary>
    private List<DanceGroupInfoApplied> m_AppliedList;
    /// <summary>
    /// Shown as m_AppliedCount/m_MaxApplyCount. The apply handler caps it at m_MaxApplyCount, and
    /// the cancel and reject handlers keep it from going below 0.
    /// </summary>
    private int m_AppliedCount;
    private int m_MaxApplyCount;

    private int m_CurrentPage;
    public int CurrentPage
    {
        get { return m_CurrentPage; }
        // Clamps the requested page into 1..totalPage and redraws the slots. Assigning the current
        // value redraws the same page.
        set
        {
            if (null != m_AppliedList)
            {
                // The page count is the list size divided by five, rounded up. For 12 entries,
                // 12/5 gives 2, plus 1 for the remainder, so 3 pages.
                int totalPage = m_AppliedList.Count / 5;
                if (m_AppliedList.Count % 5 != 0)
                {
                    totalPage++;
                }
                m_CurrentPage = value;
                // The low clamp runs before the high one, so an empty list ends at page 0: 1 is
                // clamped down to totalPage 0. Page 0 falls to the branch that hides every slot.
                if (m_CurrentPage < 1)
                {
                    m_CurrentPage = 1;
                }
                if (m_CurrentPage > totalPage)
                {
                    m_CurrentPage = totalPage;
                }

                if (m_CurrentPage > 0 && m_CurrentPage <= totalPage)
                {
                    // Always fills five slots, so m_ItemList needs at least five entries. On page
                    // 3 of 12 entries, indices 10 and 11 are shown and slots 2 to 4 are hidden.
                    for (int i = 0; i < 5; i++)
                    {
                        int index = (m_CurrentPage - 1) * 5 + i;
                        if (index < m_AppliedList.Count)
                        {
                            m_ItemList[i].InitItem(m_AppliedList[index].danceGroupInfo, OnGuildListItemClick, i, true);
                            m_ItemList[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            m_ItemList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < m_ItemList.Length; i++)
                    {
                        m_ItemList[i].SetViewVisible(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_ItemList.Length; i++)
                {
                    m_ItemList[i].SetViewVisible(false);
                }
            }
        }
    }

    /// <summary>
    /// The byte counts widen to int. CurrentPage = 1 comes after m_AppliedList is stored because
    /// the setter reads that list to build the page.
    /// </summary>
    public void ShowView(List<DanceGroupInfoApplied> appliedList, byte appliedCount, byte availableCount)
    {
        m_AppliedList = appliedList;
        m_AppliedCount = appliedCount;
        m_MaxApplyCount = availableCount;
        m_CountTxt.text = m_AppliedCount + "/" + m_MaxApplyCount;

        m_PageScrollRect.ShowScrollBar = false;
        m_PageScrollRect.OnGoPrePageAction = () => { CurrentPage = CurrentPage + 1; };
        m_PageScrollRect.OnGoNextPageAction = () => { CurrentPage = CurrentPage - 1; };
        CurrentPage = 1;

        SetViewVisible(true);
    }

    public void OnCloseBtnClick()
    {
        SetViewVisible(false);
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Marks only the slot at the clicked index as selected and clears the flag on every other
    /// slot.
    /// </summary>
    private void OnGuildListItemClick(DanceGroupBaseInfo guildInfo, int index)
    {
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            AppliedGuildListItem item = m_ItemList[i];
            item.IsSelected = (i == index);
        }
    }

    /// <summary>
    /// Listeners exist only while the view is active, and OnDisable removes the same three. A
    /// closed view is therefore not updated by these events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.AddL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_ApplyJoinRsp, OnHandleApplyJoinRsp);
        EventManager.AddL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_CancelApplyJoinRsp, OnHandleCancelApplyJoinRsp);
        EventManager.AddL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_RejectJoinDanceGroupApplyNtf, OnHandleRejectApplyJoinGuildNtf);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_ApplyJoinRsp, OnHandleApplyJoinRsp);
        EventManager.RemoveL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_CancelApplyJoinRsp, OnHandleCancelApplyJoinRsp);
        EventManager.RemoveL2UEventListener<uint>(EventManager.EventName.L2U_DanceGroup_RejectJoinDanceGroupApplyNtf, OnHandleRejectApplyJoinGuildNtf);
    }

    private void OnHandleApplyJoinRsp(uint guildId)
    {
        // Capped at the maximum, so a 5/5 counter stays 5/5 after another apply response.
        m_AppliedCount = Mathf.Min(m_AppliedCount + 1, m_MaxApplyCount);
        m_CountTxt.text = m_AppliedCount + "/" + m_MaxApplyCount;
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            // Only the slots of the page being shown are searched for the guild id.
            if(m_ItemList[i].GuildId == guildId)
            {
                m_ItemList[i].HasApplied = true;
            }
        }
    }

    private void OnHandleCancelApplyJoinRsp(uint guildId)
    {
        m_AppliedCount = Mathf.Max(m_AppliedCount - 1, 0);
        m_CountTxt.text = m_AppliedCount + "/" + m_MaxApplyCount;
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            if (m_ItemList[i].GuildId == guildId)
            {
                m_ItemList[i].HasApplied = false;
            }
        }
        // Removes only the first entry with that id and then stops looping.
        for (int i = 0; i < m_AppliedList.Count; i++)
        {
            if (m_AppliedList[i].danceGroupInfo.id == guildId)
            {
                m_AppliedList.Remove(m_AppliedList[i]);
                break;
            }
        }
        // Self-assignment re-runs the setter so the page is redrawn and re-clamped. For example,
        // removing the only entry on page 3 of 11 leaves 10 entries and 2 pages, so the view moves
        // to page 2.
        CurrentPage = CurrentPage;
    }

    private void OnHandleRejectApplyJoinGuildNtf(uint guildId)
    {
        // A reject changes only the counter and the matching slot's flag. The entry stays in the
        // list and the page is not redrawn.
        m_AppliedCount = Mathf.Max(m_AppliedCount - 1, 0);
        m_CountTxt.text = m_AppliedCount + "/" + m_MaxApplyCount;
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            if (m_ItemList[i].GuildId == guildId)
            {
                m_ItemList[i].HasApplied = false;
            }
        }
    }
}
