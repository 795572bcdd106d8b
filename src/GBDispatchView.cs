/*
 * Shows a paged list of guild members who can be sent into the guild battle, together with the
 * guild's auto-enroll setting. ShowView stores the member list and the maximum count from the
 * notification. It then fills the fixed set of GBMemberElem slots with the current page of five
 * members. The CurrentPage and TotalPage setters keep the previous and next buttons enabled only
 * where another page exists. Toggling auto-enroll sends a setting request and waits for
 * DanceGroupWarSettingRsp, which comes back through HandleProtobody. Closing requests the member
 * list again and resets the view to page 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class GBDispatchView : MonoBehaviour
{

    [SerializeField]
    GBMemberElem[] m_MemberElems;
    [SerializeField]
    Button m_NextPageButton;
    [SerializeField]
    Button m_PrePageButton;
    [SerializeField]
    PageScrollRect m_ScrollRect;
    [SerializeField]
    Text m_PageText;

    [SerializeField]
    Text m_AppointMemberCount;
    [SerializeField]
    Text m_Instruction;

    [SerializeField]
    GameObject m_AutoFilledTag;
    [SerializeField]
    Button m_AutoFilledBtn;
    int m_MaxParticipateCount,m_CurParticipateCount;

    /// <summary>
    /// This property is write-only. Setting it updates the flag and the tag's visibility together.
    /// The flag is what OnClickAutoFilledBtn inverts for its request.
    /// </summary>
    bool AutoFilled
    {
        set
        {
            m_AutoFilld = value;
            m_AutoFilledTag.SetActive(m_AutoFilld);
        }
    }
    bool m_AutoFilld = true;

    void Start()
    {
        // Swipe gestures on the scroll rect run the same handlers as the page buttons, so both
        // paths share the bounds checks.
        m_ScrollRect.OnGoNextPageAction = OnClickNextPageBtn;
        m_ScrollRect.OnGoPrePageAction = OnClickPrePageBtn;
    }
    public void OnClickAutoFilledBtn()
    {
        DanceGroupWarSettingReq req = new DanceGroupWarSettingReq();
        req.settingType = DanceGroupWarSettingType.WarAutoEnroll;
        // It asks for the opposite of the current state. The local flag and tag change only when
        // the response arrives in HandleDanceGroupWarSetting.
        req.settting = !m_AutoFilld;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_WarSettingRsp);
    }

    public void OnClickCloseBtn()
    {
        HideView();
    }

    int CurrentPage
    {
        get
        {
            return m_CurPage;
        }
        set
        {
            // Values of 0 or less, or above m_TotalPage, are ignored and leave the page and
            // buttons unchanged. For that reason TotalPage has to be set before CurrentPage can
            // move past the old total.
            if (value <= 0 || value > m_TotalPage)
            {
                return;
            }
            m_CurPage = value;
            if (m_CurPage <= 1)
            {
                m_PrePageButton.interactable = false;
            }
            else
            {
                m_PrePageButton.interactable = true;
            }
            if (m_CurPage >= m_TotalPage)
            {
                m_NextPageButton.interactable = false;
            }
            else
            {
                m_NextPageButton.interactable = true;
            }
        }
    }
    int TotalPage
    {
        get
        {
            return m_TotalPage;
        }
        set
        {
            m_TotalPage = value;
            // Only the next button depends on the total, so the previous button is left as
            // CurrentPage last set it.
            if (m_CurPage >= m_TotalPage)
            {
                m_NextPageButton.interactable = false;
            }
            else
            {
                m_NextPageButton.interactable = true;
            }
        }
    }
    int m_CurPage = 1;
    int m_TotalPage = 1;

    int m_EveryPageCount = 5;

    List<ParticipateMemberInfo> m_MemberList = new List<ParticipateMemberInfo>();

    public void ShowView(DanceGroupWarParticipateMemberListStateNtf ntf)
    {
        // The notification's list is stored as is. The count and the page slices are all computed
        // from it.
        m_MemberList = ntf.participateMembers;
        m_MaxParticipateCount = ntf.maxParticipateCount;
        m_Instruction.text = SystemTips.GetTipsContent("GuildBattle_DispatchView_Intro");
        ReFreshMemberList();
        AutoFilled = ntf.WarAutoEnroll;
        gameObject.SetActive(true);
        // Only the guild leader can toggle auto-enroll.
        m_AutoFilledBtn.interactable = GuildBattleLogic.Instance.Job == EDGJob.Leader;
    }

    public void HideView()
    {
        //code for if player send participate change but not save but close the window .
        ClientNet.SendMessage(new DanceGroupWarParticipateMemberListReq());
        gameObject.SetActive(false);
        // The page is reset after hiding, so the next ShowView starts on the first page. The page
        // text changes only at the next refresh.
        CurrentPage = 1;
    }

    public void HandleProtobody(ProtoBody body)
    {
        if (body.GetType() == typeof(DanceGroupWarSettingRsp))
        {
            HandleDanceGroupWarSetting((DanceGroupWarSettingRsp)body);
        }
    }

    public void RefreshCurPage( List<ParticipateMemberInfo> list)
    {
        // A null list leaves the slots as they are. Entries beyond the number of slots are not
        // shown. Slots beyond the list length are hidden.
        if (list != null)
        {
            for (int index = 0; index < list.Count; index++)
            {
                if (index < m_MemberElems.Length)
                {
                    m_MemberElems[index].ShowView( list[index]);
                }
            }
            if (list.Count < m_MemberElems.Length)
            {
                for (int index = list.Count; index < m_MemberElems.Length; index++)
                {
                    m_MemberElems[index].HideView();
                }
            }
        }       
    }

    public void ReFreshBattleMemberCount()
    {
        int curCount = 0;
        for (int index = 0; index < m_MemberList.Count; index++)
        {
            if (m_MemberList[index].participate)
            {
                curCount++;
            }
        }
        m_CurParticipateCount = curCount;
        m_AppointMemberCount.text = m_CurParticipateCount + "/" + m_MaxParticipateCount;
    }
    public void ReFreshMemberList()
    {
        ReFreshBattleMemberCount();
        // This is ceiling division. 12 members give 12/5 = 2 plus 1 for the remainder, so 3 pages.
        // 10 members give exactly 2 pages. 0 members give 0, which the next check raises to 1.
        TotalPage = m_MemberList.Count / m_EveryPageCount + (m_MemberList.Count % m_EveryPageCount <= 0 ? 0 : 1);
        if (m_TotalPage <= 1)
        {
            TotalPage = 1;
        }
        RefreshPage(CurrentPage,TotalPage);

        List<ParticipateMemberInfo> curList = new List<ParticipateMemberInfo>();
        // A page slice is built only when the current page lies within 1 to m_TotalPage.
        if (m_CurPage >= 1 && m_CurPage <= m_TotalPage)
        {
            int beginIndex = (m_CurPage - 1) * m_EveryPageCount;
            // The end index is capped at the list length. On page 3 of 12 members, beginIndex is
            // 10 and the loop stops at 12.
            int i = beginIndex + m_EveryPageCount >= m_MemberList.Count ? m_MemberList.Count : beginIndex + m_EveryPageCount;
            for (int index = beginIndex; index < i; index++)
            {
                curList.Add(m_MemberList[index]);
            }
            RefreshCurPage(curList);
        }
    }

    void HandleDanceGroupWarSetting(DanceGroupWarSettingRsp rsp)
    {
        if(rsp.settingType == DanceGroupWarSettingType.WarAutoEnroll)
        {
            AutoFilled = rsp.settting;
        }
    }
    void RefreshPage( int curPage, int totalPage)
    {
        m_PageText.text = curPage.ToString() + "/" + totalPage.ToString();
    }
    public void OnClickPrePageBtn()
    {
        if (CurrentPage > 1)
        {
            CurrentPage = CurrentPage - 1;
            ReFreshMemberList();
        }
    }

    public void OnClickNextPageBtn()
    {
        if (CurrentPage < m_TotalPage)
        {
            CurrentPage = CurrentPage + 1;
            ReFreshMemberList();
        }
        
    }
}
