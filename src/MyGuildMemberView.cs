/*
 * Shows one server-sized page of guild members and handles invites to the guild. Paging first
 * moves CurrentPage locally and then requests that page from the server; the member rows are
 * filled when SetPagination is called with the result. TotalPage must be set by the caller, since
 * the CurrentPage setter rejects pages above it. The invitation view is built lazily from a
 * template under the guild control. So SetParent has to run before rows are filled or any invite
 * action is used.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyGuildMemberView : MonoBehaviour
{
    [SerializeField]
    private PageScrollRect m_ScrollRect;
    [SerializeField]
    private MyGuildMemberItem[] m_MemberItemList;
    [SerializeField]
    private Button m_PreBtn;
    [SerializeField]
    private Button m_NextBtn;
    [SerializeField]
    private Text m_PaginationText;
    [SerializeField]
    private InputField m_SearchInputField;
    [SerializeField]
    private GuildInvitationView m_GuildInvitation;
    private int m_CurrentPage = 1;
    private int m_TotalPage = 1;
    private MyGuildControl m_GuildControl;
    private GuildInvitationView m_GuildInvitationView;

    private void Awake()
    {
        this.m_ScrollRect.OnGoPrePageAction = new Action(this.PrePage);
        this.m_ScrollRect.OnGoNextPageAction = new Action(this.NextPage);
        this.m_CurrentPage = 1;
    }

    public int CurrentPage
    {
        get
        {
            return this.m_CurrentPage;
        }
        set
        {
            // An out-of-range value, or a total of zero or less, disables both buttons and leaves
            // the page and its text unchanged.
            if ((value < 1) || ((value > this.m_TotalPage) || (this.m_TotalPage <= 0)))
            {
                this.SetBtnStatus(this.m_PreBtn, false);
                this.SetBtnStatus(this.m_NextBtn, false);
            }
            else
            {
                this.m_CurrentPage = value;
                // With 5 pages: page 1 gives previous off and next on; page 3 gives both on; page
                // 5 gives previous on and next off. With 1 page, both are off.
                if ((this.m_CurrentPage > 1) && (this.m_CurrentPage < this.m_TotalPage))
                {
                    this.SetBtnStatus(this.m_PreBtn, true);
                    this.SetBtnStatus(this.m_NextBtn, true);
                }
                else if ((this.m_CurrentPage == this.m_TotalPage) && (this.m_TotalPage == 1))
                {
                    this.SetBtnStatus(this.m_PreBtn, false);
                    this.SetBtnStatus(this.m_NextBtn, false);
                }
                else if (this.m_CurrentPage <= 1)
                {
                    this.SetBtnStatus(this.m_PreBtn, false);
                    this.SetBtnStatus(this.m_NextBtn, true);
                }
                else if (this.m_CurrentPage >= this.m_TotalPage)
                {
                    this.SetBtnStatus(this.m_PreBtn, true);
                    this.SetBtnStatus(this.m_NextBtn, false);
                }
                this.m_PaginationText.text = this.m_CurrentPage + "/" + this.m_TotalPage;
            }
        }
    }

    public int TotalPage
    {
        get
        {
            return this.m_TotalPage;
        }
        set
        {
            this.m_TotalPage = value;
        }
    }

    public void NextPage()
    {
        if (this.CurrentPage < this.m_TotalPage)
        {
            // The page label changes before the requested data arrives.
            this.CurrentPage++;
            GetRoleDanceGroupMemberPagingInfoReq req = new GetRoleDanceGroupMemberPagingInfoReq();
            req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            req.page = this.CurrentPage;
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_GETROLEDANCEGROUPMEMBERPAGINGINFO_RSP);
        }
    }

    public void PrePage()
    {
        if (this.CurrentPage > 1)
        {
            this.CurrentPage--;
            GetRoleDanceGroupMemberPagingInfoReq req = new GetRoleDanceGroupMemberPagingInfoReq();
            req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            req.page = this.CurrentPage;
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_GETROLEDANCEGROUPMEMBERPAGINGINFO_RSP);
        }
    }

    public void OnClickInviteBtn()
    {
        string text = this.m_SearchInputField.text;
        // Empty input does nothing. Non-numeric input shows the numbers-only tip. A player that
        // CanInvite rejects shows the time-limit tip.
        if ((text != null) && (text.Length > 0))
        {
            ulong playerId;
            if (ulong.TryParse(text, out playerId))
            {
                if (this.GuildInvitationView.CanInvite(playerId))
                {
                    // The player is marked before the invite is sent, and the field is cleared
                    // only on success.
                    this.GuildInvitationView.MarkPlayerInvited(playerId);
                    GuildLogic.Instance.InviteJoinDanceGroup(playerId);
                    this.m_SearchInputField.text = string.Empty;
                }
                else
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("InviteSceneTimeLimit"), false);
                }
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("DG_OnlyNumberId"), false);
            }
        }
    }

    public void OnClickInviteFriendBtn()
    {
        this.GuildInvitationView.ShowView();
    }

    public void SetParent(MyGuildControl control)
    {
        this.m_GuildControl = control;
    }

    public void SetPagination(List<DGMemberInfo> infoList, int currentPage)
    {
        // A page of zero or less keeps the current page and its buttons.
        if (currentPage > 0)
        {
            this.CurrentPage = currentPage;
        }
        for (int i = 0; i < this.m_MemberItemList.Length; i++)
        {
            this.m_MemberItemList[i].gameObject.SetActive(false);
        }
        // infoList must have no more entries than m_MemberItemList has rows. Rows past its count
        // stay hidden.
        for (int j = 0; j < infoList.Count; j++)
        {
            this.m_MemberItemList[j].gameObject.SetActive(true);
            this.m_MemberItemList[j].InitMemberInfoElem(infoList[j], this.m_GuildControl);
        }
    }

    private void SetBtnStatus(Button targetBtn, bool status)
    {
        // The image is resized to its sprite's native size only when the state actually changes.
        if (targetBtn.interactable != status)
        {
            targetBtn.interactable = status;
            targetBtn.image.SetNativeSize();
        }
    }

    private GuildInvitationView GuildInvitationView
    {
        get
        {
            // Built once on first use, parented under the guild control, and left inactive until
            // ShowView is called.
            if (this.m_GuildInvitationView == null)
            {
                GameObject viewObj = UnityEngine.Object.Instantiate(this.m_GuildInvitation.gameObject);
                this.m_GuildInvitationView = viewObj.GetComponent<GuildInvitationView>();
                Transform viewTran = this.m_GuildInvitationView.transform;
                viewTran.SetParent(this.m_GuildControl.transform);
                viewTran.localPosition = Vector3.zero;
                viewTran.localScale = Vector3.one;
                // A zero sizeDelta makes the rect exactly the area spanned by its anchors.
                this.m_GuildInvitationView.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                this.m_GuildInvitationView.gameObject.SetActive(false);
            }
            return this.m_GuildInvitationView;
        }
    }
}
