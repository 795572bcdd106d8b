/*
 * Drives the dance-group lobby. It shows a paged list in a fixed set of GuildListItem rows, a
 * detail panel for the selected group, an applied-count label, a search by numeric id, and buttons
 * that depend on whether the player already has a group. InitView wires the paging callbacks and
 * requests page 1. The server's page arrives through RefreshView, which fills rows, hides unused
 * ones and selects one, whose selection callback fills the detail panel. While enabled, it handles
 * apply, cancel, reject, create and has-group events by updating m_AppliedCount and the matching
 * rows' HasApplied.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 舞团界面主界面逻辑
/// </summary>
public class GuildLobbyView : MonoBehaviour
{
    /// <summary>
    /// 已申请数文本框
    /// </summary>
    [SerializeField]
    private Text m_AppliedCountTxt;
    /// <summary>
    /// 当前页文本框
    /// </summary>
    [SerializeField]
    private Text m_PageTxt;
    /// <summary>
    /// 搜索输入框
    /// </summary>
    [SerializeField]
    private InputField m_SearchInput;
    /// <summary>
    /// 要显示的一个舞团的信息
    /// </summary>
    [SerializeField]
    private GameObject m_GuildInfo;
    /// <summary>
    /// 头像
    /// </summary>
    [SerializeField]
    private Image m_GuildAvatar;
    /// <summary>
    /// 舞团名称
    /// </summary>
    [SerializeField]
    private Text m_GuildNameTxt;
    /// <summary>
    /// 舞团id
    /// </summary>
    [SerializeField]
    private Text m_GuildIdTxt;
    /// <summary>
    /// 团长显示
    /// </summary>
    [SerializeField]
    private Text m_LeaderTxt;
    /// <summary>
    /// 创建时间显示
    /// </summary>
    [SerializeField]
    private Text m_CreateTimeTxt;
    /// <summary>
    /// 成员显示
    /// </summary>
    [SerializeField]
    private Text m_MembersTxt;
    /// <summary>
    /// 等级显示
    /// </summary>
    [SerializeField]
    private Text m_LevelTxt;
    /// <summary>
    /// 资源显示
    /// </summary>
    [SerializeField]
    private Text m_ResTxt;
    /// <summary>
    /// 排名显示
    /// </summary>
    [SerializeField]
    private Text m_RankTxt;
    /// <summary>
    /// 活跃度显示
    /// </summary>
    [SerializeField]
    private Text m_ActiveTxt;
    /// <summary>
    /// 宣言显示
    /// </summary>
    [SerializeField]
    private Text m_IntroTxt;

    /// <summary>
    /// Indexed by badgeIndex - 1 in RefreshGuildInfo, so badge indices are treated as starting at
    /// 1.
    /// </summary>
    [SerializeField]
    private Sprite[] m_GuildAvatarArr;

    /// <summary>
    /// 页数界面
    /// </summary>
    [SerializeField]
    private GameObject m_PageObj;

    /// <summary>
    /// Its previous and next page callbacks are assigned in InitView.
    /// </summary>
    [SerializeField]
    private PageScrollRect m_PageScrollRect;

    /// <summary>
    /// 列表对象
    /// </summary>
    [SerializeField]
    private GuildListItem[] m_ItemList;

    /// <summary>
    /// 创建舞团界面预设体
    /// </summary>
    [SerializeField]
    private GameObject m_CreateGuildViewPreb;
    /// <summary>
    /// 创建舞团按钮
    /// </summary>
    [SerializeField]
    private GameObject m_CreateGuildBtn;
    /// <summary>
    /// 我的舞团按钮
    /// </summary>
    [SerializeField]
    private GameObject m_MyGuildBtn;
    /// <summary>
    /// 已申请按钮
    /// </summary>
    [SerializeField]
    private GameObject m_AppliedListBtn;
    /// <summary>
    /// vip图标
    /// </summary>
    [SerializeField]
    private Image m_VipIcon;

    /// <summary>
    /// 礼仪等级图标
    /// </summary>
    [SerializeField]
    private Image m_EtiquetteLevelImag;
    /// <summary>
    /// 礼仪等级图集
    /// </summary>
    [SerializeField]
    private Sprite[] m_EtiquetteLevelSprites;
    /// <summary>
    /// 礼仪文本
    /// </summary>
    [SerializeField]
    private Text m_EtiquetteText;

    /// <summary>
    /// 当前页
    /// </summary>
    private short m_CurrentPage;
    /// <summary>
    /// 总页数
    /// </summary>
    private short m_TotalePage;

    /// <summary>
    /// 已申请舞团数
    /// </summary>
    private int m_AppliedCount;
    /// <summary>
    /// 最大申请数
    /// </summary>
    private int m_MaxApplyCount;
    /// <summary>
    /// 是否已加入DanceGroup
    /// </summary>
    private bool m_HasGuild = false;
    /// <summary>
    /// The setter swaps the buttons: without a group, create and applied-list are shown; with one,
    /// only my-group is shown.
    /// </summary>
    private bool HasGuild
    {
        get { return m_HasGuild; }
        set
        {
            m_CreateGuildBtn.SetActive(!value);
            m_AppliedListBtn.SetActive(!value);
            m_MyGuildBtn.SetActive(value);
            m_HasGuild = value;
        }
    }

    private CreateGuildView m_CreateGuildView = null;
    /// <summary>
    /// Created on first use from the prefab and parented to this view's parent rather than to this
    /// view, then cached.
    /// </summary>
    private CreateGuildView CreateGuildView
    {
        get
        {
            if (m_CreateGuildView == null)
            {
                GameObject obj = Instantiate(m_CreateGuildViewPreb);
                obj.name = "CreateGuildView";
                obj.transform.SetParent(transform.parent);
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                obj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                m_CreateGuildView = obj.GetComponent<CreateGuildView>();
            }
            return m_CreateGuildView;
        }
    }


    /// <summary>
    /// 初始化界面
    /// </summary>
    public void InitView()
    {
        m_PageScrollRect.ShowScrollBar = false;
        // Paging moves only within 1 to m_TotalePage. m_CurrentPage changes before the request is
        // sent, and RefreshView later overwrites it with the page index from the response.
        m_PageScrollRect.OnGoPrePageAction = () =>
        {
            if (m_CurrentPage > 1)
            {
                m_CurrentPage--;
                RequestGuildList(m_CurrentPage);
            }
        };
        m_PageScrollRect.OnGoNextPageAction = () =>
        {
            if (m_CurrentPage < m_TotalePage)
            {
                m_CurrentPage++;
                RequestGuildList(m_CurrentPage);
            }
        };
        // The labels below are reset to 0/0 placeholders, and the detail panel is hidden until a
        // page response reaches RefreshView.
        RequestGuildList(1);
        m_GuildInfo.SetActive(false);
        m_PageTxt.text = "0/0";
        m_AppliedCountTxt.text = "0/0";
        m_SearchInput.text = string.Empty;
        HasGuild = GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup();
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public void RefreshView(GetDanceGroupListPagingInfoRsp rsp)
    {
        // Page bounds and the applied limit are taken from the response. The paging callbacks and
        // the apply or cancel handlers rely on them later.
        m_CurrentPage = rsp.CurPageIndex;
        m_TotalePage = rsp.PageIndexCount;
        m_PageTxt.text = rsp.CurPageIndex + "/" + rsp.PageIndexCount;
        m_AppliedCountTxt.text = rsp.AppliedGroupCount + "/" + rsp.ApplyingGroupAvailableCount;
        m_AppliedCount = rsp.AppliedGroupCount;
        m_MaxApplyCount = rsp.ApplyingGroupAvailableCount;
        // A null group set is treated as an empty page.
        int count = rsp.DanceGroupSet != null ? rsp.DanceGroupSet.Count : 0;
        int highlightIndex = 0;
        if (rsp.DanceGroupSet != null)
        {
            for (int i = 0; i < count; i++)
            {
                // Groups beyond the number of item slots are not displayed and are not chosen as
                // the highlight index.
                if (i < m_ItemList.Length)
                {
                    m_ItemList[i].InitItem(rsp.DanceGroupSet[i], OnGuildListItemClick, i, OnGuildListItemSelectedAction, rsp.HighlightGroupId == rsp.DanceGroupSet[i].GroupBaseInfo.id);
                    // If HighlightGroupId matches no displayed entry, highlightIndex stays 0 and
                    // the first row is selected.
                    if (rsp.HighlightGroupId == rsp.DanceGroupSet[i].GroupBaseInfo.id)
                    {
                        highlightIndex = i;
                    }
                }
            }
        }
        // Rows past the received count are hidden so groups from an earlier page do not stay
        // visible. InitItem re-shows the rows it fills.
        if(count < m_ItemList.Length)
        {
            for(int i=count;i < m_ItemList.Length;i++)
            {
                m_ItemList[i].SetViewVisible(false);
            }
        }
        if (count > 0)
        {
            // A HighlightGroupId of 0 selects row 0. Setting IsSelected to true also runs the
            // row's selection callback, which refreshes the detail panel, so RefreshGuildInfo runs
            // twice for the selected group.
            if (rsp.HighlightGroupId == 0)
            {
                m_ItemList[0].IsSelected = true;
                RefreshGuildInfo(rsp.DanceGroupSet[0].GroupBaseInfo);
            }
            else
            {
                // If the highlighted group lies beyond the item slots, this index stays 0.
                m_ItemList[highlightIndex].IsSelected = true;
                RefreshGuildInfo(rsp.DanceGroupSet[highlightIndex].GroupBaseInfo);
            }
        }
        // The search box is cleared on every refresh, including one caused by a search.
        m_SearchInput.text = string.Empty;
        // The detail panel and paging control are shown only when the page has groups.
        m_GuildInfo.SetActive(count > 0);
        m_PageObj.SetActive(count > 0);
    }

    /// <summary>
    /// 点击创建舞团按钮
    /// </summary>
    public void OnCreateBtnClick()
    {
        CreateGuildView.ShowView();
    }

    /// <summary>
    /// 点击我的舞团按钮
    /// </summary>
    public void OnMyGuildBtnClick()
    {
        // The camera is reset only if the current scene has a WorldScene. The lobby is then
        // hidden, and the menu bar's dance-group action opens the player's group.
        WorldScene scene = MSceneBehaviour.Current.GetComponent<WorldScene>();
        if (scene != null)
        {
            scene.ResetCamera(EWndID.UI_World, false);
        }
        UIManager.HideUI(EWndID.UI_GuildLobby);
        CommonUI.Instance.MenuBar.OnDanceGroupBtnClick();
    }

    /// <summary>
    /// 点击已申请按钮
    /// </summary>
    public void OnAppliedListBtnClick()
    {
        // GuildLobbyControl listens for the applied-list response and shows it in
        // AppliedGuildView.
        PlayerGetDanceGroupInfoAppliedListReq req = new PlayerGetDanceGroupInfoAppliedListReq();
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// 搜索按钮点击
    /// </summary>
    public void OnSearchBtnClick()
    {
        if (m_SearchInput.text.Length > 0)
        {
            uint id;
            // The parse result is used only if every character passes the digit check below.
            uint.TryParse(m_SearchInput.text, out id);
            bool isOnlyNumber = true;
            foreach (char c in m_SearchInput.text)
            {
                short charCode = System.Convert.ToInt16(c);
                // 48 and 57 are the character codes of '0' and '9', so letters, signs and spaces
                // all fail the check.
                if (charCode < 48 || charCode > 57)
                {
                    isOnlyNumber = false;
                    break;
                }
            }
            if(!isOnlyNumber)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_OnlyNumberId"), string.Empty, null, false), null);
                return;
            }
            FindDanceGroupReq req = new FindDanceGroupReq();
            req.GroupId = id;
            ClientNet.SendMessage(req);
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("DG_IdIsEmpty"), false);
        }
    }

    /// <summary>
    /// 舞团列表单个item点击
    /// </summary>
    public void OnGuildListItemClick(DanceGroupBaseInfo guildInfo, int index)
    {
        // Only the clicked row ends up selected, and its setter fires the selection callback that
        // refreshes the detail panel. Every other row is deselected, which re-enables its Button.
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            GuildListItem item = m_ItemList[i];
            item.IsSelected = i == index;
        }
    }

    /// <summary>
    /// 选中action
    /// </summary>
    public void OnGuildListItemSelectedAction(DanceGroupBaseInfo guildInfo)
    {
        RefreshGuildInfo(guildInfo);
    }

    private void RequestGuildList(short page)
    {
        GetDanceGroupListPagingInfoReq req = new GetDanceGroupListPagingInfoReq();
        req.CurPageIndex = page;
        ClientNet.SendMessage(req);
    }
    /// <summary>
    /// 刷新特定舞团信息
    /// </summary>
    private void RefreshGuildInfo(DanceGroupBaseInfo guildInfo)
    {
        // A badgeIndex of 1 maps to the first avatar sprite.
        m_GuildAvatar.sprite = m_GuildAvatarArr[guildInfo.badgeIndex - 1];
        m_GuildNameTxt.text = guildInfo.name;
        // The id is formatted through the All_Number tip template.
        m_GuildIdTxt.text = SystemTips.GetTipsContent("All_Number", guildInfo.id.ToString());
        m_LeaderTxt.text = guildInfo.leaderName;
        m_CreateTimeTxt.text = guildInfo.createTime.ToShortDateString();
        m_MembersTxt.text = guildInfo.memberCount + "/" + guildInfo.MaxMemberCount;
        m_LevelTxt.text = guildInfo.level.ToString();
        m_ResTxt.text = guildInfo.resource.ToString();
        m_RankTxt.text = guildInfo.rank.ToString();
        m_ActiveTxt.text = guildInfo.lastWeekBoom.ToString();
        m_IntroTxt.text = guildInfo.summary;

        // Uses the same clamp as GuildListItem: an out-of-range etiquette level shows the level-1
        // sprite.
        int etiquetteLevel = (guildInfo.etiquetteLevel <= 0 || guildInfo.etiquetteLevel > m_EtiquetteLevelSprites.Length) ? 1 : guildInfo.etiquetteLevel;
        m_EtiquetteLevelImag.sprite = m_EtiquetteLevelSprites[etiquetteLevel - 1];
        m_EtiquetteText.text = guildInfo.etiquette.ToString();

        // The VIP icon appears only when the leader is VIP, with a sprite chosen by VIP level.
        if (guildInfo.leaderIsVip)
        {
            m_VipIcon.sprite = CommonUI.Instance.GetVipBigSprite(guildInfo.leaderIsVip, guildInfo.leaderVipLevel);
            m_VipIcon.gameObject.SetActive(true);
        }
        else
        {
            m_VipIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// These listeners follow this view's own enable cycle, separate from the ones
    /// GuildLobbyControl registers.
    /// </summary>
    private void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_DanceGroup_HasGroupNtf", OnHandleHasGroupNtf);
        EventManager.AddL2UEventListener<uint>("L2U_DanceGroup_ApplyJoinRsp", OnHandleApplyJoinRsp);
        EventManager.AddL2UEventListener<uint>("L2U_DanceGroup_CancelApplyJoinRsp", OnHandleCancelApplyJoinRsp);
        EventManager.AddL2UEventListener<uint>("L2U_DanceGroup_RejectJoinDanceGroupApplyNtf", OnHandleRejectApplyJoinGuildNtf);
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>("L2U_DanceGroup_PlayerCreateDanceGroupRsp", OnPlayerCreateDanceGroupRsp);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_DanceGroup_HasGroupNtf", OnHandleHasGroupNtf);
        EventManager.RemoveL2UEventListener<uint>("L2U_DanceGroup_ApplyJoinRsp", OnHandleApplyJoinRsp);
        EventManager.RemoveL2UEventListener<uint>("L2U_DanceGroup_CancelApplyJoinRsp", OnHandleCancelApplyJoinRsp);
        EventManager.RemoveL2UEventListener<uint>("L2U_DanceGroup_RejectJoinDanceGroupApplyNtf", OnHandleRejectApplyJoinGuildNtf);
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>("L2U_DanceGroup_PlayerCreateDanceGroupRsp", OnPlayerCreateDanceGroupRsp);
    }
    
    private void OnHandleHasGroupNtf()
    {
        HasGuild = GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup();
    }
    
    private void OnHandleApplyJoinRsp(uint guildId)
    {
        // The count is capped at the limit, so 3/3 stays 3/3. Only visible rows for that group
        // switch to the applied state.
        m_AppliedCount = Mathf.Min(m_AppliedCount + 1, m_MaxApplyCount);
        m_AppliedCountTxt.text = m_AppliedCount + "/" + m_MaxApplyCount;
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            // Hidden rows are skipped because their GuildId may still belong to an earlier page.
            if (m_ItemList[i].gameObject.activeSelf && m_ItemList[i].GuildId == guildId)
            {
                m_ItemList[i].HasApplied = true;
            }
        }
    }

    private void OnHandleCancelApplyJoinRsp(uint guildId)
    {
        // The count never drops below 0; for example, 0/3 stays 0/3.
        m_AppliedCount = Mathf.Max(m_AppliedCount - 1, 0);
        m_AppliedCountTxt.text = m_AppliedCount + "/" + m_MaxApplyCount;
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            if (m_ItemList[i].gameObject.activeSelf && m_ItemList[i].GuildId == guildId)
            {
                m_ItemList[i].HasApplied = false;
            }
        }
    }

    private void OnHandleRejectApplyJoinGuildNtf(uint guildId)
    {
        // A rejection is handled the same way as a cancel: the count drops by one, down to 0, and
        // matching visible rows switch back to apply.
        m_AppliedCount = Mathf.Max(m_AppliedCount - 1, 0);
        m_AppliedCountTxt.text = m_AppliedCount + "/" + m_MaxApplyCount;
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            if (m_ItemList[i].gameObject.activeSelf && m_ItemList[i].GuildId == guildId)
            {
                m_ItemList[i].HasApplied = false;
            }
        }
    }
    
    private void OnPlayerCreateDanceGroupRsp(Protocols.Error.ErrorID id)
    {
        if (id == Protocols.Error.ErrorID.Succeed)
        {
            // After a group is created, the applied count resets to 0. Every row, hidden or not,
            // is marked applied, which switches it to the cancel text and sprite.
            m_AppliedCount = 0;
            m_AppliedCountTxt.text = m_AppliedCount + "/" + m_MaxApplyCount;
            for (int i = 0; i < m_ItemList.Length; i++)
            {
                m_ItemList[i].HasApplied = true;
            }
        }
    }
}
