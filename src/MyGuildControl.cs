/*
 * Drives the window for the player's own dance group. It shows the guild header, switches between
 * the member, activity, notes and application tabs, and opens popup boxes for badges, jobs,
 * donations, missions, doodles, sign-in, mall, battles and envelopes. Most button handlers only
 * send a request through ClientNet. The reply arrives later through an EventManager listener
 * registered in OnDoEnable, and that handler sets TabType or fills the matching box. Each tab view
 * and popup is built from its prefab the first time its property is read and kept in a backing
 * field, so handlers that use the field directly rely on an earlier property read. ReadyToShow and
 * AlreadyHide attach and release shared CommonUI panels and set or clear MyDanceGroupData's
 * in-group flag, while OnDoEnable and OnDoDisable add and remove listeners in matching pairs.
 */
using Protocols;
using Protocols.Error;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//页面
//pageUI  main  page  canvas UI
public class MyGuildControl : UIWindow
{
    #region 预制
    /// <summary>
    /// Popup prefabs. Each one is instantiated at most once, by its lazy property further down, and
    /// the copy is parented to this window's own transform.
    /// </summary>
    [SerializeField]
    private GameObject m_ModifyBadgeBoxPreb;
    [SerializeField]
    private GameObject m_DGMemberSelectPreb;
    [SerializeField]
    private GameObject m_AppointJobBoxPreb;
    [SerializeField]
    private GameObject m_ModifyJobNameBoxPreb;
    [SerializeField]
    private GameObject m_WeekProsperousBoxPreb;
    [SerializeField]
    private GameObject m_DGMissionBoxPreb;
    [SerializeField]
    private GameObject m_DanceGroupDoodleBoxPreb;
    [SerializeField]
    private GameObject m_DGPayForItemBoxPreb;
    [SerializeField]
    private GameObject m_PlayerDGDonateResBoxPreb;
    #endregion

    #region 可点击/显示对象
    /// <summary>
    /// Header view placed in the scene. TabType keeps it active in every tab, and InitGuildInfo
    /// refreshes it after badge, rename, authority, job-name and guild-info replies.
    /// </summary>
    [SerializeField]
    private MyGuildInfoView m_MyGuildInfoView;
    /// <summary>
    /// Dismissal countdown banner. ReadyToShow, the dismiss reply and the countdown notification
    /// show it with a value. The cancel reply, the cancel notification and the dismissed
    /// notification hide it.
    /// </summary>
    [SerializeField]
    private DisMissDGNotify m_DismissDGNotify;
    /// <summary>
    /// Tab buttons. TabType makes the current tab's button non-interactable and the other three
    /// interactable, so the open tab cannot be clicked again.
    /// </summary>
    [SerializeField]
    private Button m_MembersBtn;//成员按钮
    [SerializeField]
    private Button m_ActivityBtn;//活动按钮
    [SerializeField]
    private Button m_NotesBtn;//动态按钮
    [SerializeField]
    private Button m_ApplicationBtn;//申请按钮
    [SerializeField]
    private GameObject m_ContentGroup;//父节点
    /// <summary>
    /// Tab content prefabs. Their copies go under m_TableUIParent, not under the window root.
    /// </summary>
    [SerializeField]
    private GameObject m_GuildMemberPreb;//成员信息预制
    [SerializeField]
    private GameObject m_DGNotesInfoPreb;//动态信息预制
    [SerializeField]
    private GameObject m_DGAppliedInfoPreb;//申请列表预制
    [SerializeField]
    private GameObject m_MyGuildMallViewPreb;//商城预制
    [SerializeField]
    private GameObject m_GuildActivityViewPreb;
    [SerializeField]
    private GameObject m_DanceGroupSignInBoxPreb;//舞团签到
    [SerializeField]
    private GameObject m_DGSignInRewardBoxPreb;//签到奖励
    [SerializeField]
    private GameObject m_SystemDescriptionBigPre;//大系统描述
    [SerializeField]
    private GameObject m_SystemDescriptionSmallPre;//小系统描述
    [SerializeField]
    private GameObject m_GuildEnvelopePreb;//福袋预制
    [SerializeField]
    private GameObject m_GBBoxPreb;

    [SerializeField]
    private Transform m_ItemTipsAttachedPoint;
    /// <summary>
    /// Parent for the four tab content views (members, notes, applications, activity). Popups are
    /// parented to the window itself.
    /// </summary>
    [SerializeField]
    private Transform m_TableUIParent;
    /// <summary>
    /// Objects that OnHandleGetDGMallInfoRsp deactivates while the mall is open and
    /// OnGuildMallClose reactivates.
    /// </summary>
    [SerializeField]
    private GameObject[] m_NotMallObjects;
    [SerializeField]
    private GameObject m_GBossBoxPreb;
    /// <summary>
    /// Red-point marker for the activity tab. It is active while HaveDrawReward returns true, and
    /// it is refreshed on enable and on the red-point refresh event.
    /// </summary>
    [SerializeField]
    private GameObject m_ActivityNew;
    [SerializeField]
    private GameObject m_ChangeGuildNameBox;
    #endregion

    /// <summary>
    /// Member last picked in the list by OnMemberClick. The appoint and kick callbacks act on it,
    /// so a click on another member has to come first.
    /// </summary>
    private Protocols.DGMemberInfo m_MemberInfo = null;//操作对象

    /// <summary>
    /// Filled only as a side effect of the DGAppliedInfo getter, which finds the component among
    /// the prefab copy's children. It stays null until that getter has run.
    /// </summary>
    private DGAppliedPagination m_AppliedPagination;//申请列表分页接口
    /// <summary>
    /// Filled only as a side effect of the DGNotesInfo getter. It stays null until that getter has
    /// run.
    /// </summary>
    private DGNotesPagination m_NotesPagination;//动态列表分页接口

    /// <summary>
    /// Starts as None, and the setter changes no UI for None.
    /// </summary>
    private EMyGuildTabType m_TabType = EMyGuildTabType.None;//选项卡枚举
    /// <summary>
    /// Setting a tab decides which content view is visible and which tab button can be clicked.
    /// Every case reads all five lazy view properties. So the first assignment of any tab other
    /// than None instantiates all of them, and both pagination fields get filled. Assigning None
    /// only stores the value.
    /// </summary>
    private EMyGuildTabType TabType
    {
        get
        {
            return m_TabType;
        }
        set
        {
            m_TabType = value;

            // A value with no case, such as None, falls through without touching any view or
            // button.
            switch (value)
            {
                // Members tab: only the member list is visible among the four content views.
                case EMyGuildTabType.MemberInfo:
                    m_MembersBtn.interactable = false;
                    m_ActivityBtn.interactable = true;
                    m_NotesBtn.interactable = true;
                    m_ApplicationBtn.interactable = true;

                    DGAppliedInfo.SetActive(false);
                    GuildMemberView.gameObject.SetActive(true);
                    DGNotesInfo.SetActive(false);
                    // DGMemberSelect is hidden in every case, so any tab switch closes it.
                    DGMemberSelect.gameObject.SetActive(false);
                    GuildActivityView.gameObject.SetActive(false);
                    m_MyGuildInfoView.gameObject.SetActive(true);

                    break;
                // Activity tab: only the activity view is shown, and the header stays visible.
                case EMyGuildTabType.Activity:
                    m_MembersBtn.interactable = true;
                    m_ActivityBtn.interactable = false;
                    m_NotesBtn.interactable = true;
                    m_ApplicationBtn.interactable = true;

                    DGAppliedInfo.SetActive(false);
                    GuildMemberView.gameObject.SetActive(false);
                    DGNotesInfo.SetActive(false);
                    GuildActivityView.gameObject.SetActive(true);
                    DGMemberSelect.gameObject.SetActive(false);
                    m_MyGuildInfoView.gameObject.SetActive(true);
                    break;
                // Notes tab: only the notes list is shown.
                case EMyGuildTabType.NotesInfo:
                    m_MembersBtn.interactable = true;
                    m_ActivityBtn.interactable = true;
                    m_NotesBtn.interactable = false;
                    m_ApplicationBtn.interactable = true;

                    DGAppliedInfo.SetActive(false);
                    GuildMemberView.gameObject.SetActive(false);
                    DGNotesInfo.SetActive(true);
                    GuildActivityView.gameObject.SetActive(false);
                    DGMemberSelect.gameObject.SetActive(false);
                    m_MyGuildInfoView.gameObject.SetActive(true);
                    break;
                // Applications tab: only the applicant list is shown.
                case EMyGuildTabType.AppliedInfo:
                    m_MembersBtn.interactable = true;
                    m_ActivityBtn.interactable = true;
                    m_NotesBtn.interactable = true;
                    m_ApplicationBtn.interactable = false;

                    DGAppliedInfo.SetActive(true);
                    GuildMemberView.gameObject.SetActive(false);
                    DGNotesInfo.SetActive(false);
                    DGMemberSelect.gameObject.SetActive(false);
                    GuildActivityView.gameObject.SetActive(false);
                    m_MyGuildInfoView.gameObject.SetActive(true);
                    break;
            }
        }
    }

    #region 系统描述

    /// <summary>
    /// Large help panel. It is built on first read and used by OnClickGuildManual through
    /// ShowBigSystemInfoView.
    /// </summary>
    private SystemIntro m_SystemIntroBig;
    private SystemIntro SystemIntroBig
    {
        get
        {
            if (m_SystemIntroBig == null)
            {
                GameObject obj = Instantiate(m_SystemDescriptionBigPre);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                // Zeroing anchoredPosition3D and sizeDelta after parenting makes the panel's
                // position and size come only from its anchors relative to this window.
                RectTransform rectTransObj = obj.GetComponent<RectTransform>();
                rectTransObj.anchoredPosition3D = Vector3.zero;
                rectTransObj.sizeDelta = Vector2.zero;


                m_SystemIntroBig = obj.GetComponent<SystemIntro>();
            }
            return m_SystemIntroBig;
        }
    }
    /// <summary>
    /// Small help panel. The tip buttons and the activity view's intro callback show text in it.
    /// </summary>
    private SystemIntro m_SystemIntroSmall;
    private SystemIntro SystemIntroSmall
    {
        get
        {
            if (m_SystemIntroSmall == null)
            {
                GameObject obj = Instantiate(m_SystemDescriptionSmallPre);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rectTransObj = obj.GetComponent<RectTransform>();
                rectTransObj.anchoredPosition3D = Vector3.zero;
                rectTransObj.sizeDelta = Vector2.zero;

                m_SystemIntroSmall = obj.GetComponent<SystemIntro>();
            }
            return m_SystemIntroSmall;
        }
    }
    #endregion

    #region 舞团战
    /// <summary>
    /// Guild battle box. It is built on first read; ShowGBWar opens it, both from the activity view
    /// callback and after the envelope box is hidden.
    /// </summary>
    GBBox m_GuildBattleBox = null;
    GBBox GuildBattleBox
    {
        get
        {
            if (m_GuildBattleBox == null)
            {
                GameObject guildBattleBoxObj = Instantiate(m_GBBoxPreb);
                guildBattleBoxObj.transform.SetParent(transform);
                guildBattleBoxObj.transform.localPosition = Vector3.zero;
                guildBattleBoxObj.transform.localScale = Vector3.one;

                RectTransform rectTransObj = guildBattleBoxObj.GetComponent<RectTransform>();
                rectTransObj.anchoredPosition3D = Vector3.zero;
                rectTransObj.sizeDelta = Vector2.zero;

                m_GuildBattleBox = guildBattleBoxObj.GetComponent<GBBox>();
            }
            return m_GuildBattleBox;
        }
    }
    #endregion

    #region 舞团BOSS
    /// <summary>
    /// Guild boss box. It is built on first read and opened by ShowGBoss through the activity view
    /// callback.
    /// </summary>
    GBossBox m_GuildBossBox = null;
    GBossBox GuildBossBox
    {
        get
        {
            if (m_GuildBossBox == null)
            {
                GameObject guildBossBoxObj = Instantiate(m_GBossBoxPreb);
                guildBossBoxObj.transform.SetParent(transform);
                guildBossBoxObj.transform.localPosition = Vector3.zero;
                guildBossBoxObj.transform.localScale = Vector3.one;

                RectTransform rectTransObj = guildBossBoxObj.GetComponent<RectTransform>();
                rectTransObj.anchoredPosition3D = Vector3.zero;
                rectTransObj.sizeDelta = Vector2.zero;

                m_GuildBossBox = guildBossBoxObj.GetComponent<GBossBox>();
            }
            return m_GuildBossBox;
        }
    }
    #endregion

    #region 任命职位
    /// <summary>
    /// Job appointment box. It is laid out with offsetMin (0,0) and offsetMax (1,1) relative to its
    /// anchors and deactivated right after creation. It stays hidden until OnAppintJobButton
    /// activates it.
    /// </summary>
    private AppointJobBox m_AppointJobBox = null;
    private AppointJobBox AppointJobBox
    {
        get
        {
            if (m_AppointJobBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_AppointJobBoxPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rectobj = obj.GetComponent<RectTransform>();

                rectobj.offsetMin = new Vector2(0, 0);
                rectobj.offsetMax = new Vector2(1, 1);

                m_AppointJobBox = obj.GetComponent<AppointJobBox>();
                obj.SetActive(false);
            }
            return m_AppointJobBox;
        }
    }
    #endregion

    #region 改变舞团徽章
    /// <summary>
    /// Badge editing box. Same layout and hidden start as the appointment box; OnButtonModifyBadge
    /// activates it.
    /// </summary>
    private ModifyBadgeBox m_ModifyBadgeBox = null;
    private ModifyBadgeBox ModifyBadgeBox
    {
        get
        {
            if (m_ModifyBadgeBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_ModifyBadgeBoxPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rectobj = obj.GetComponent<RectTransform>();

                rectobj.offsetMin = new Vector2(0, 0);
                rectobj.offsetMax = new Vector2(1, 1);

                m_ModifyBadgeBox = obj.GetComponent<ModifyBadgeBox>();
                obj.gameObject.SetActive(false);
            }
            return m_ModifyBadgeBox;
        }
    }
    #endregion

    #region 选择舞团成员
    /// <summary>
    /// Member-select popup. Only its transform position and scale are set, not its RectTransform
    /// offsets. It is deactivated at creation, and TabType and the appoint and kick callbacks hide
    /// it again.
    /// </summary>
    private AutoBoundary m_DGMemberSelect = null;
    private AutoBoundary DGMemberSelect
    {
        get
        {
            if (m_DGMemberSelect == null)
            {
                GameObject obj = GameObject.Instantiate(m_DGMemberSelectPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                m_DGMemberSelect = obj.GetComponent<AutoBoundary>();
                obj.SetActive(false);
            }
            return m_DGMemberSelect;
        }
    }
    #endregion

    #region 改变舞团职位名称
    /// <summary>
    /// Job-name editing box. OnShowModifyJobName opens it, and OnHandleRenameDGJobRsp closes it
    /// through the field when the rename fails.
    /// </summary>
    private ModifyJobNameBox m_ModifyJobNameBox = null;
    private ModifyJobNameBox ModifyJobNameBox
    {
        get
        {
            if (m_ModifyJobNameBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_ModifyJobNameBoxPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rectobj = obj.GetComponent<RectTransform>();

                rectobj.offsetMin = new Vector2(0, 0);
                rectobj.offsetMax = new Vector2(1, 1);


                m_ModifyJobNameBox = obj.GetComponent<ModifyJobNameBox>();
                obj.gameObject.SetActive(false);
            }
            return m_ModifyJobNameBox;
        }
    }
    #endregion

    #region 舞团昨日繁荣度
    /// <summary>
    /// Prosperity reward box. OnHandleWeekProsperousInfoRsp shows it only when the reward list has
    /// more than two entries.
    /// </summary>
    private DGWeekProsperous m_WeekProsperousBox = null;
    private  DGWeekProsperous WeekProsperousBox
    {
        get
        {
            if (m_WeekProsperousBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_WeekProsperousBoxPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rectobj = obj.GetComponent<RectTransform>();

                rectobj.offsetMin = new Vector2(0, 0);
                rectobj.offsetMax = new Vector2(1, 1);

                m_WeekProsperousBox = obj.GetComponent<DGWeekProsperous>();
                obj.SetActive(false);
            }
            return m_WeekProsperousBox;
        }
    }
    #endregion

    #region 舞团任务奖励
    /// <summary>
    /// Mission reward box. It is opened and refilled by each successful mission info reply.
    /// </summary>
    private DanceGroupMissionBox m_DGMissionBox = null;
    private DanceGroupMissionBox DGMissionBox
    {
        get
        {
            if (m_DGMissionBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_DGMissionBoxPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rectobj = obj.GetComponent<RectTransform>();

                rectobj.offsetMin = new Vector2(0, 0);
                rectobj.offsetMax = new Vector2(1, 1);


                m_DGMissionBox = obj.GetComponent<DanceGroupMissionBox>();
                obj.SetActive(false);
            }
            return m_DGMissionBox;
        }
    }
    #endregion

    #region 舞团众筹
    /// <summary>
    /// Doodle box. It is opened by the doodle info reply and refreshed after each drawing reply.
    /// </summary>
    private DanceGroupDoodle m_DanceGroupDoodleBox = null;
    private DanceGroupDoodle DanceGroupDoodleBox
    {
        get
        {
            if (m_DanceGroupDoodleBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_DanceGroupDoodleBoxPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rectobj = obj.GetComponent<RectTransform>();

                rectobj.offsetMin = new Vector2(0, 0);
                rectobj.offsetMax = new Vector2(1, 1);

                m_DanceGroupDoodleBox = obj.GetComponent<DanceGroupDoodle>();
                obj.SetActive(false);
            }
            return m_DanceGroupDoodleBox;
        }
    }
    #endregion

    #region 购买确认框
    /// <summary>
    /// Purchase confirmation box. It is built here but handed to the mall view through
    /// SetPayDGMallItemBox, and a successful purchase reply hides it.
    /// </summary>
    private PayDGMallItemBox m_DGPayForItemBox = null;
    private PayDGMallItemBox DGPayForItemBox
    {
        get
        {
            if (m_DGPayForItemBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_DGPayForItemBoxPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rectobj = obj.GetComponent<RectTransform>();

                rectobj.offsetMin = new Vector2(0, 0);
                rectobj.offsetMax = new Vector2(1, 1);

                m_DGPayForItemBox = obj.GetComponent<PayDGMallItemBox>();
                obj.SetActive(false);
            }
            return m_DGPayForItemBox;
        }
    }
    #endregion

    #region 个人捐赠资源
    /// <summary>
    /// Donation box for resources or etiquette, opened and closed only through
    /// SetDonateBoxViewVisible.
    /// </summary>
    private PlayerDGDonateResBox m_PlayerDGDonateResBox = null;
    private PlayerDGDonateResBox PlayerDGDonateResBox
    {
        get
        {
            if (m_PlayerDGDonateResBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_PlayerDGDonateResBoxPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rectobj = obj.GetComponent<RectTransform>();

                rectobj.offsetMin = new Vector2(0, 0);
                rectobj.offsetMax = new Vector2(1, 1);

                m_PlayerDGDonateResBox = obj.GetComponent<PlayerDGDonateResBox>();
                obj.SetActive(false);
            }
            return m_PlayerDGDonateResBox;
        }
    }
    #endregion

    #region 成员信息
    /// <summary>
    /// Member list tab view. SetParent(this) hands it this window. Several member handlers use
    /// m_GuildMemberView directly, which works once this getter or the TabType setter has created
    /// it.
    /// </summary>
    private MyGuildMemberView m_GuildMemberView = null;
    private MyGuildMemberView GuildMemberView
    {
        get
        {
            if (m_GuildMemberView == null)
            {
                GameObject obj = GameObject.Instantiate(m_GuildMemberPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(m_TableUIParent);
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.anchoredPosition3D = new Vector3(0, 0, 0);
                obj.transform.localScale = Vector3.one;
                m_GuildMemberView = obj.GetComponent<MyGuildMemberView>();
                m_GuildMemberView.SetParent(this);
                obj.SetActive(false);
            }
            return m_GuildMemberView;
        }
    }
    #endregion

    #region 动态信息
    /// <summary>
    /// Notes tab. It is kept as a GameObject, and reading it also caches its DGNotesPagination in
    /// m_NotesPagination.
    /// </summary>
    private GameObject m_DGNotesInfo = null;
    private GameObject DGNotesInfo
    {
        get
        {
            if (m_DGNotesInfo == null)
            {
                m_DGNotesInfo = GameObject.Instantiate(m_DGNotesInfoPreb, Vector3.zero, Quaternion.identity);
                m_DGNotesInfo.transform.SetParent(m_TableUIParent.transform);
                m_DGNotesInfo.transform.localScale = Vector3.one;

                RectTransform rectTrans = m_DGNotesInfo.GetComponent<RectTransform>();
                rectTrans.anchoredPosition3D = new Vector3(0, 0, 0);

                rectTrans.sizeDelta = new Vector2(0, 0);
                // GetComponentInChildren searches the whole instance, so the pagination component
                // may sit on any child of the prefab.
                m_NotesPagination = m_DGNotesInfo.GetComponentInChildren<DGNotesPagination>();
                m_DGNotesInfo.SetActive(false);

            }
            return m_DGNotesInfo;
        }
    }
    #endregion

    #region 申请信息 
    /// <summary>
    /// Applications tab. Reading it also caches its DGAppliedPagination in m_AppliedPagination.
    /// </summary>
    private GameObject m_DGAppliedInfo = null;
    private GameObject DGAppliedInfo
    {
        get
        {
            if (m_DGAppliedInfo == null)
            {
                m_DGAppliedInfo = GameObject.Instantiate(m_DGAppliedInfoPreb, Vector3.zero, Quaternion.identity);
                m_DGAppliedInfo.transform.SetParent(m_TableUIParent.transform);
                m_DGAppliedInfo.transform.localScale = Vector3.one;

                RectTransform rectTrans = m_DGAppliedInfo.GetComponent<RectTransform>();
                rectTrans.anchoredPosition3D = new Vector3(0, 0, 0);
                rectTrans.sizeDelta = new Vector2(0, 0);
                m_AppliedPagination = m_DGAppliedInfo.GetComponentInChildren<DGAppliedPagination>();
                m_DGAppliedInfo.SetActive(false);
            }
            return m_DGAppliedInfo;
        }
    }
    #endregion

    #region 公会商城
    /// <summary>
    /// Mall view. It is parented to the window rather than the tab parent and starts hidden through
    /// SetViewVisible(false) instead of SetActive. AlreadyHide and the member-change notification
    /// read this property, so they create the mall view if it was never opened.
    /// </summary>
    private MyGuildMallView m_MyGuildMallView = null;
    private MyGuildMallView MyGuildMallView
    {
        get
        {
            if (m_MyGuildMallView == null)
            {
                GameObject obj = GameObject.Instantiate(m_MyGuildMallViewPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;
                RectTransform rectTrans = obj.GetComponent<RectTransform>();
                rectTrans.anchoredPosition3D = new Vector3(0, 0, 0);
                rectTrans.sizeDelta = new Vector2(0, 0);
                m_MyGuildMallView = obj.GetComponent<MyGuildMallView>();
                m_MyGuildMallView.SetViewVisible(false);
            }
            return m_MyGuildMallView;
        }
    }
    #endregion

    #region 公会活动
    /// <summary>
    /// Activity tab view. On creation it receives callbacks into this window.
    /// </summary>
    private MyGuildActivityView m_GuildActivityView = null;
    private MyGuildActivityView GuildActivityView
    {
        get
        {
            if (m_GuildActivityView == null)
            {
                GameObject obj = GameObject.Instantiate(m_GuildActivityViewPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(m_TableUIParent);
                obj.transform.localScale = Vector3.one;

                obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                m_GuildActivityView = obj.GetComponent<MyGuildActivityView>();
                // Through these callbacks the view opens or closes the donation box, shows text in
                // the small help panel, and opens the battle and boss boxes.
                m_GuildActivityView.SetDonateAction(SetDonateBoxViewVisible);
                m_GuildActivityView.SetIntroAction(ShowSmallSystemInfoView);
                m_GuildActivityView.SetGBWarAction(ShowGBWar);
                m_GuildActivityView.SetGBossAction(ShowGBoss);
                obj.SetActive(false);
            }
            return m_GuildActivityView;
        }
    }
    #endregion

    #region 公会签到
    /// <summary>
    /// Sign-in member box. OnHandleDGSignInMemberInfoRsp shows it, and OnHandleGetSginInRewardRsp
    /// reads its CurrentPage.
    /// </summary>
    private DanceGroupSignInBox m_DanceGroupSignInBox = null;
    private DanceGroupSignInBox DanceGroupSignInBox
    {
        get
        {
            if (m_DanceGroupSignInBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_DanceGroupSignInBoxPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;
                RectTransform rectTrans = obj.GetComponent<RectTransform>();
                // It uses an x offset of 3 and a sizeDelta x of -3, where the other boxes use
                // zero.
                rectTrans.anchoredPosition3D = new Vector3(3, 0, 0);
                rectTrans.sizeDelta = new Vector2(-3, 0);
                m_DanceGroupSignInBox = obj.GetComponent<DanceGroupSignInBox>();
                obj.SetActive(false);
            }
            return m_DanceGroupSignInBox;
        }
    }
    #endregion

    #region 公会签到奖励
    /// <summary>
    /// Sign-in reward box, shown by the sign-in reply.
    /// </summary>
    private DGSignInRewardBox m_DGSignInRewardBox = null;
    private DGSignInRewardBox DGSignInRewardBox
    {
        get
        {
            if (m_DGSignInRewardBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_DGSignInRewardBoxPreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;
                RectTransform rectTrans = obj.GetComponent<RectTransform>();
                rectTrans.anchoredPosition3D = new Vector3(0, 0, 0);
                rectTrans.sizeDelta = new Vector2(0, 0);
                m_DGSignInRewardBox = obj.GetComponent<DGSignInRewardBox>();
                obj.SetActive(false);
            }
            return m_DGSignInRewardBox;
        }
    }
    #endregion

    #region 福袋

    /// <summary>
    /// Envelope box. It is opened through the U2U envelope event and hidden before the battle box
    /// opens.
    /// </summary>
    private MyGuildFortuneEnvelope m_EnvelopeBox = null;
    private MyGuildFortuneEnvelope EnvelopeBox
    {
        get
        {
            if (m_EnvelopeBox == null)
            {
                GameObject obj = GameObject.Instantiate(m_GuildEnvelopePreb, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;
                RectTransform rectTrans = obj.GetComponent<RectTransform>();
                rectTrans.anchoredPosition3D = new Vector3(0, 0, 0);
                rectTrans.sizeDelta = new Vector2(0, 0);
                m_EnvelopeBox = obj.GetComponent<MyGuildFortuneEnvelope>();
                obj.SetActive(false);
            }
            return m_EnvelopeBox;
        }
    }
    #endregion

    #region 修改舞团名字

    /// <summary>
    /// Guild rename box. Only OnClickGuildChangeName opens it, and only for the leader.
    /// </summary>
    private ChangeGuildName m_ChangeGuildName = null;
    private ChangeGuildName ChangeGuildName
    {
        get
        {
            if (m_ChangeGuildName == null)
            {
                GameObject obj = GameObject.Instantiate(m_ChangeGuildNameBox, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform recobj = obj.GetComponent<RectTransform>();
                recobj.offsetMin = new Vector2(0, 0);
                recobj.offsetMax = new Vector2(1, 1);
                m_ChangeGuildName = obj.GetComponent<ChangeGuildName>();
                obj.gameObject.SetActive(false);
            }
            return m_ChangeGuildName;
        }
    }

    #endregion


    /// <summary>
    /// Runs each time the window is shown. It refreshes the header, sets the dismiss banner,
    /// attaches the shared CommonUI panels and marks the player as in the group. Then it selects
    /// the members tab and requests member page 1; that reply sets the tab again and fills the
    /// list.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {
        m_MyGuildInfoView.InitGuildInfo();


        // A DismissCount of zero or less hides the banner. A positive count is passed to
        // InitDismissNotify, the same call the countdown handlers make with leftTime.
        if (MyDanceGroupData.s_MyDanceGroupData.DismissCount > 0)
        {
            m_DismissDGNotify.gameObject.SetActive(true);
            m_DismissDGNotify.InitDismissNotify(MyDanceGroupData.s_MyDanceGroupData.DismissCount);
        }
        else
        {
            m_DismissDGNotify.gameObject.SetActive(false);
        }

        // OperatePanel, PersonalBoard and WishView are registered on the canvas, and AlreadyHide
        // unregisters the first three of these. The others use AttachTo, some on this window's
        // transform and some on the canvas, and AlreadyHide calls Free on each. Any panel added
        // here needs its matching release there.
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.QuickBuyControl.AttachTo(transform, true);
        CommonUI.Instance.EmotionPopupControl.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.CommonRecord.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.ClothView.AttachTo(UICanvas.transform, false);
        CommonUI.Instance.ChangeRemarkName.AttachTo(UICanvas.transform, false);

        MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup = true;
        // The tab is set before the request. This instantiates every tab view, so
        // m_GuildMemberView and both pagination fields exist before any reply handler uses them.
        TabType = EMyGuildTabType.MemberInfo;
        OnMembersBtnClick();
        // These reads also create both help panels on the first show; HideView keeps them closed
        // until a tip button is pressed.
        SystemIntroBig.HideView();
        SystemIntroSmall.HideView();

    }

    /// <summary>
    /// Undoes ReadyToShow when the window hides. It resets the tab layout to members, releases the
    /// shared panels, clears the in-group flag and clears the player models held by the mall view.
    /// </summary>
    protected override void AlreadyHide()
    {
        TabType = EMyGuildTabType.MemberInfo;
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);
        MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup = false;
        // This goes through the lazy property, so hiding the window creates the mall view if it
        // did not exist yet.
        MyGuildMallView.ClearGamePlayerModels();
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.QuickBuyControl.Free();
        CommonUI.Instance.EmotionPopupControl.Free();
        CommonUI.Instance.CommonRecord.Free();
        CommonUI.Instance.ClothView.Free();
        CommonUI.Instance.ChangeRemarkName.Free();
    }

    #region 回调
    // 添加消息事件监听
    protected override void OnDoEnable()
    {
        // Each listener added here has a matching removal in OnDoDisable with the same event key,
        // generic arguments and handler. A listener added without its removal would stay
        // registered after the window is disabled.
        EventManager.AddL2UEventListener<ErrorID>(EventL2UType.L2U_DanceGroup_PlayerRenameJobNameRsp, OnHandleRenameDGJobRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerChangeDGBadgeRsp, OnHandleChageDGBadgeRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerChangeMemberJobRsp, OnHandleChangeMemberJobRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerKickMemberRsp, OnHandleKickDGMemberRsp);
        // The member page reply carries the list, the total page count and the current page, in
        // that order, matching OnHandleDGMemberListRsp.
        EventManager.AddL2UEventListener<List<DGMemberInfo>, int, int>(EventL2UType.L2U_DanceGroup_GetRoleMemberPagingInfoRsp, OnHandleDGMemberListRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_UpdateDanceGroupInfoNtf, OnHandleUpdateDGInfoNtf);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_GetActivityInfoRsp, OnHandleGetActivityInfoRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_SignInActivityRsp, OnHandleGetSginInRewardRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerLeaveRsp, OnHandleExitDGRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerKickMemberNtf, OnHandleKickDGMemberNtf);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_GetActivityDoodleInfoRsp, OnHandleGetDoodleInfoRsp);
        EventManager.AddL2UEventListener<EDGActivityDoodleBrushTypes>(EventL2UType.L2U_DanceGroup_DoodleActivityDoodleRsp, OnHandleDrawDoodleRsp);
        // This event and a few others are keyed by a string instead of an EventL2UType value, so
        // the removal must use the identical string.
        EventManager.AddL2UEventListener("DrawDGActivityDoodleFinishRewardRsp", OnHandleGetDoodleRewardRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_RoleMemberChangeNtf, OnHandleChangeMemberInfoNtf);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_ApproveJoinApplyRsp, OnHandleAnswerApplyRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_RejectJoinDanceGroup, OnHandleRejectJoinDanceGroupRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_GetActivitySignInInfoRsp, OnHandleDGSignInMemberInfoRsp);
        EventManager.AddL2UEventListener<GetDGActivityMissionInfoRsp>(EventL2UType.L2U_DanceGroup_GetActivityMissionInfoRsp, OnHandleGetMissionInfoRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_GetStoreInfoRsp, OnHandleGetDGMallInfoRsp);
        EventManager.AddL2UEventListener<List<JoinDanceGroupApplicantBody>, int>(EventL2UType.L2U_DanceGroup_GetJoinApplicantListRsp, OnHandleAppliedDGListRsp);
        EventManager.AddL2UEventListener<List<DanceGroupRecordBody>>(EventL2UType.L2U_DanceGroup_PlayerGetRecordListRsp, OnHandeNotesListRsp);
        EventManager.AddL2UEventListener<int>(EventL2UType.L2U_DanceGroup_PlayerDismissDanceGroupRsp, OnHandleDismissDGRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerCancelDismissDanceGroupRsp, OnHandleCanleDismissDGRsp);
        EventManager.AddL2UEventListener<string>(EventL2UType.L2U_DanceGroup_EditSummaryRsp, OnHandleModifySummaryRsp);
        EventManager.AddL2UEventListener<string>(EventL2UType.L2U_DanceGroup_EditAnnouncementRsp, OnHandleModifyAnnouncememntRsp);
        EventManager.AddL2UEventListener<List<DGActivityBoomStageRewardItemBody>>(EventL2UType.L2U_DanceGroup_GetActivityBoomInfoRsp, OnHandleWeekProsperousInfoRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_DrawActivityMissionRewardRsp, OnHandleDrawDGMissionRsp);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_DrawActivityBoomRewardRsp, OnHandleDrawProsperousRsp);
        EventManager.AddL2UEventListener<ErrorID, int>(EventL2UType.L2U_DanceGroup_SubmitStorePurchaseRsp, OnHandleDGBuyItemRsp);
        EventManager.AddL2UEventListener<Dictionary<GameResourceTypes, int>>(EventL2UType.L2U_DanceGroup_PlayerDonateDGResourceRsp, OnHandleDGDonateRsp);
        EventManager.AddL2UEventListener<int>(EventL2UType.L2U_DanceGroup_PlayerDonateDGEtiquetteRsp, OnHandleDgDonateEtiquetteRsp);//个人捐赠礼仪
        EventManager.AddL2UEventListener<int>(EventL2UType.L2U_DanceGroup_DismissDanceGroupCountDownNtf, OnHandleDismissDanceGroupCountDownNtf);//解散倒计时
        EventManager.AddL2UEventListener("L2u_DanceGroup_CancelDismissDanceGroupNtf", OnHandleCancelDismissDanceGroupNtf);//取消解散
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_DanceGroupDismissedNtf, OnHandleDanceGroupDismissedNtf);//解散
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_MemberAuthorityChangedNtf, OnHandleMemberAuthorityChangedNtf);//改变职位
        EventManager.AddL2UEventListener(EventL2UType.L2U_System_PlayerExpandStaticDataNtf, OnHandleSystemOnOff);//系统开关监听
        // U2U events come from other UI code rather than from network replies. Here they open the
        // donation box or the battle box after the activity box.
        EventManager.AddU2UEventListener(EventU2U.U2U_DanceGroup_OpenDonateAfterActivtyBox, OnHandleOpenDonateAfterActivity);
        EventManager.AddU2UEventListener(EventU2U.U2U_DanceGroup_OpenGBBoxAfterActivityBox, OnHandleOpenGuildBattleAfterActivity);
        EventManager.AddU2UEventListener<bool,int>(EventU2U.U2U_Guild_OnShowEnveopeView, OnShowEnvelopeView);
        // A true payload opens the applicant list through OnApplicationBtnClick, including its job
        // check.
        EventManager.AddL2UEventListener<bool>("N2L_GetRoleDanceGroupInfoRsp", OpenApplicationView);
        EventManager.AddL2UEventListener(EventL2UType.L2U_DanceGroup_MyDanceGroupRedPointRefresh, OnHandleMyDanceGroupRedPointRefresh);//红点刷新监听
        // The guild rename reply is handled as a raw protocol message keyed by protocol ID, unlike
        // the event-based replies above, and DetachUIMsgProcessor removes it by the same ID.
        AttachUIMsgProcessor((ushort)ProtoID.CMD_RENAME_GUILD_RSP, OnHandleRenameGuildRsp);//改名
        // The activity red point is set on every enable, not only when the refresh event fires.
        m_ActivityNew.SetActive(MyDanceGroupData.s_MyDanceGroupData.HaveDrawReward());
    }


    protected override void OnDoDisable()
    {
        // 移除消息事件监听

        EventManager.RemoveL2UEventListener<ErrorID>(EventL2UType.L2U_DanceGroup_PlayerRenameJobNameRsp, OnHandleRenameDGJobRsp);
        // Mirrors OnDoEnable entry for entry; keep both lists in the same shape when adding or
        // removing an event.
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerChangeDGBadgeRsp, OnHandleChageDGBadgeRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerChangeMemberJobRsp, OnHandleChangeMemberJobRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerKickMemberRsp, OnHandleKickDGMemberRsp);
        EventManager.RemoveL2UEventListener<List<DGMemberInfo>, int, int>(EventL2UType.L2U_DanceGroup_GetRoleMemberPagingInfoRsp, OnHandleDGMemberListRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_UpdateDanceGroupInfoNtf, OnHandleUpdateDGInfoNtf);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_GetActivityInfoRsp, OnHandleGetActivityInfoRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_SignInActivityRsp, OnHandleGetSginInRewardRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerLeaveRsp, OnHandleExitDGRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerKickMemberNtf, OnHandleKickDGMemberNtf);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_GetActivityDoodleInfoRsp, OnHandleGetDoodleInfoRsp);
        EventManager.RemoveL2UEventListener<EDGActivityDoodleBrushTypes>(EventL2UType.L2U_DanceGroup_DoodleActivityDoodleRsp, OnHandleDrawDoodleRsp);
        EventManager.RemoveL2UEventListener("DrawDGActivityDoodleFinishRewardRsp", OnHandleGetDoodleRewardRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_RoleMemberChangeNtf, OnHandleChangeMemberInfoNtf);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_ApproveJoinApplyRsp, OnHandleAnswerApplyRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_RejectJoinDanceGroup, OnHandleRejectJoinDanceGroupRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_GetActivitySignInInfoRsp, OnHandleDGSignInMemberInfoRsp);
        EventManager.RemoveL2UEventListener<GetDGActivityMissionInfoRsp>(EventL2UType.L2U_DanceGroup_GetActivityMissionInfoRsp, OnHandleGetMissionInfoRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_GetStoreInfoRsp, OnHandleGetDGMallInfoRsp);
        EventManager.RemoveL2UEventListener<List<JoinDanceGroupApplicantBody>, int>(EventL2UType.L2U_DanceGroup_GetJoinApplicantListRsp, OnHandleAppliedDGListRsp);
        EventManager.RemoveL2UEventListener<List<DanceGroupRecordBody>>(EventL2UType.L2U_DanceGroup_PlayerGetRecordListRsp, OnHandeNotesListRsp);
        EventManager.RemoveL2UEventListener<int>(EventL2UType.L2U_DanceGroup_PlayerDismissDanceGroupRsp, OnHandleDismissDGRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_PlayerCancelDismissDanceGroupRsp, OnHandleCanleDismissDGRsp);
        EventManager.RemoveL2UEventListener<string>(EventL2UType.L2U_DanceGroup_EditSummaryRsp, OnHandleModifySummaryRsp);
        EventManager.RemoveL2UEventListener<string>(EventL2UType.L2U_DanceGroup_EditAnnouncementRsp, OnHandleModifyAnnouncememntRsp);
        EventManager.RemoveL2UEventListener<List<DGActivityBoomStageRewardItemBody>>(EventL2UType.L2U_DanceGroup_GetActivityBoomInfoRsp, OnHandleWeekProsperousInfoRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_DrawActivityMissionRewardRsp, OnHandleDrawDGMissionRsp);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_DrawActivityBoomRewardRsp, OnHandleDrawProsperousRsp);
        EventManager.RemoveL2UEventListener<ErrorID, int>(EventL2UType.L2U_DanceGroup_SubmitStorePurchaseRsp, OnHandleDGBuyItemRsp);
        EventManager.RemoveL2UEventListener<Dictionary<GameResourceTypes, int>>(EventL2UType.L2U_DanceGroup_PlayerDonateDGResourceRsp, OnHandleDGDonateRsp);
        EventManager.RemoveL2UEventListener<int>(EventL2UType.L2U_DanceGroup_PlayerDonateDGEtiquetteRsp, OnHandleDgDonateEtiquetteRsp);
        EventManager.RemoveL2UEventListener<int>(EventL2UType.L2U_DanceGroup_DismissDanceGroupCountDownNtf, OnHandleDismissDanceGroupCountDownNtf);
        EventManager.RemoveL2UEventListener("L2u_DanceGroup_CancelDismissDanceGroupNtf", OnHandleCancelDismissDanceGroupNtf);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_DanceGroupDismissedNtf, OnHandleDanceGroupDismissedNtf);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_MemberAuthorityChangedNtf, OnHandleMemberAuthorityChangedNtf);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_System_PlayerExpandStaticDataNtf, OnHandleSystemOnOff);
        EventManager.RemoveU2UEventListener(EventU2U.U2U_DanceGroup_OpenDonateAfterActivtyBox, OnHandleOpenDonateAfterActivity);
        EventManager.RemoveU2UEventListener(EventU2U.U2U_DanceGroup_OpenGBBoxAfterActivityBox, OnHandleOpenGuildBattleAfterActivity);
        EventManager.RemoveU2UEventListener<bool, int>(EventU2U.U2U_Guild_OnShowEnveopeView, OnShowEnvelopeView);
        EventManager.RemoveL2UEventListener<bool>("N2L_GetRoleDanceGroupInfoRsp", OpenApplicationView);
        EventManager.RemoveL2UEventListener(EventL2UType.L2U_DanceGroup_MyDanceGroupRedPointRefresh, OnHandleMyDanceGroupRedPointRefresh);
        DetachUIMsgProcessor((ushort)ProtoID.CMD_RENAME_GUILD_RSP);
    }

    /// <summary>
    /// Refreshes the header only when the body casts to RenameGuildRsp. The reply is not checked
    /// for an error code here.
    /// </summary>
    void OnHandleRenameGuildRsp(Protocol netmsg)
    {
        RenameGuildRsp renameRsp = netmsg.GetBody() as RenameGuildRsp;
        if (renameRsp != null)
        {
            m_MyGuildInfoView.InitGuildInfo();
        }
    }

    /// <summary>
    /// The badge box is activated before OnShowModifyBadgeBox runs, and reading the property builds
    /// it on the first click.
    /// </summary>
    public void OnButtonModifyBadge()
    {
        ModifyBadgeBox.gameObject.SetActive(true);
        ModifyBadgeBox.OnShowModifyBadgeBox();
    }

    /// <summary>
    /// 点击公会商城按钮
    /// </summary>
    public void OnClickGuildMallButton()
    {
        // Sends the same store request as OnMallBtnClick but skips the GuildMall switch check. The
        // store reply then opens the mall in OnHandleGetDGMallInfoRsp.
        GetDanceGroupStoreInfoReq sendMsg = new GetDanceGroupStoreInfoReq { GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId };
        ClientNet.SendMessage(sendMsg);
    }

    /// <summary>
    /// Reactivates every object hidden when the mall opened; the mall view itself is not hidden
    /// here.
    /// </summary>
    public void OnGuildMallClose()
    {
        for (int i = 0; i < m_NotMallObjects.Length; i++)
        {
            m_NotMallObjects[i].SetActive(true);
        }
    }

    /// <summary>
    /// Builds the operate menu for a clicked member from the player's authority set and job. It
    /// also stores that member for the appoint and kick callbacks.
    /// </summary>
    public void OnMemberClick(MyGuildMemberItem memberElem)
    {    
        // Clicking the player's own entry does nothing, and m_MemberInfo keeps its previous value.
        if (memberElem.MemberInfo.id != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_MemberInfo = memberElem.MemberInfo;

            var listBtns = new System.Collections.Generic.List<EOperateBtnId>();
            // Kicking needs a non-leader target and the KickMember authority in the player's own
            // authority set.
            if (m_MemberInfo.job != Protocols.EDGJob.Leader && MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(EDGJobAuthority.KickMember))
            {
                DGMemberInfo myInfo = MyDanceGroupData.s_MyDanceGroupData.GetMyDGMemberInfo();
                // Jobs are compared by their numeric enum value. Kick is offered only when the
                // player's own value is smaller than the target's: for example, 1 against 2 shows
                // it, but 2 against 2 does not. A missing own record hides it.
                if (myInfo != null && myInfo.job < m_MemberInfo.job)
                {
                    listBtns.Add(EOperateBtnId.KickDG);
                    CommonUI.Instance.OperatePanel.OnKickMemberAction = OnKickMemberButton;
                }
            }
            // Appointing needs a non-leader target and the MangerJobName authority. It does not
            // depend on the job comparison used for kicking.
            if (m_MemberInfo.job != Protocols.EDGJob.Leader && MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(EDGJobAuthority.MangerJobName))
            {
                listBtns.Add(EOperateBtnId.AppintJob);
                CommonUI.Instance.OperatePanel.OnAppiontJobAction = OnAppintJobButton;
            }

            // The panel opens even when neither button was added, with an empty button list.
            CommonUI.Instance.OperatePanel.InitView(EOperateFromType.MyDanceGroup, listBtns, m_MemberInfo.id);
        }
    }

    public void OnClickGuildManual()
    {
        // The TabType enum name becomes part of the key. For example, the members tab looks up
        // "Guild_MemberInfo" and the activity tab looks up "Guild_Activity".
        ShowBigSystemInfoView(SystemTips.GetIntroContent("Guild_" + TabType));
    }
    public void OnClickGuildLevel()
    {
        // Each tip button looks up one fixed intro key and shows it in the small help panel.
        ShowSmallSystemInfoView(SystemTips.GetIntroContent("Guild_Level"));
    }
    public void OnClickGuildHonor()
    {
        ShowSmallSystemInfoView(SystemTips.GetIntroContent("Guild_Honor"));
    }
    public void OnClickGuildActivityTip()
    {
        ShowSmallSystemInfoView(SystemTips.GetIntroContent("Guild_Lively"));
    }
    public void OnClickGuildPeerage()
    {
        ShowSmallSystemInfoView(SystemTips.GetIntroContent("Guild_Peerage"));
    }
    public void OnClickGuildExploit()
    {
        ShowSmallSystemInfoView(SystemTips.GetIntroContent("Guild_Exploit"));
    }
    public void OnClickGuildEtiquette()
    {
        ShowSmallSystemInfoView(SystemTips.GetIntroContent("Guild_Etiquette"));
    }
    public void OnClickGuildContribution()
    {
        ShowSmallSystemInfoView(SystemTips.GetIntroContent("Guild_Contribution"));
    }

    public void OnClickGuildEnvelope()
    {
        ShowSmallSystemInfoView(SystemTips.GetIntroContent("Guild_Envelope"));
    }

    public void OnClickGuildChangeName()
    {
        // The leader check reads the job from the player's attribute data, not from
        // MyDanceGroupData. Any other job gets the no-permission tip.
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupJobPosition == Protocols.EDGJob.Leader)
        {
            // The box is prefilled with the current guild name from the cached group info.
            ChangeGuildName.ShowView(MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.name);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(ETipsCode.Guild_NoPermissions), string.Empty, null, false));
        }
    }

    public void ShowBigSystemInfoView(string content)
    {
        SystemIntroBig.ShowView(content);
    }
    public void ShowSmallSystemInfoView(string content)
    {
        SystemIntroSmall.ShowView(content);
    }

    public void OnClickResDonateBtn()
    {
        // When the GuildDonateRes switch is off, the generic not-available tip is shown and the
        // box stays closed.
        if (!SystemOnOffData.IsOn(Protocols.SystemOnOffType.GuildDonateRes))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }
        SetDonateBoxViewVisible(true);
    }
    public void OnClickEtiquetteDonateBtn()
    {
        if (!SystemOnOffData.IsOn(Protocols.SystemOnOffType.GuildDonateEtiquette))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }
        // Etiquette is passed explicitly; the resource button relies on the default
        // EDonateType.Resource.
        SetDonateBoxViewVisible(true, EDonateType.Etiquette);
    }

    public void ShowGBWar()
    {
        GuildBattleBox.ShowView();
    }
    public void ShowGBoss()
    {
        GuildBossBox.ShowView();
    }
    #endregion

    #region 操作接口

    /// <summary>
    /// 成员选择菜单任命职位回调
    /// </summary>
    public void OnAppintJobButton()
    {
        // Acts on the member stored by OnMemberClick. A leader target gets a tip instead of the
        // appointment box.
        if (m_MemberInfo.job != Protocols.EDGJob.Leader)//非舞团长方可请求
        {
            //打开任命职位界面
            AppointJobBox.gameObject.SetActive(true);
            // The member-select popup is hidden before the appointment box is filled.
            DGMemberSelect.gameObject.SetActive(false);
            AppointJobBox.InitAppointJobBox(m_MemberInfo);
        }
        else//是团长时提示“不能修改舞团长的职位”
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_CantChangeHeadsPositon"), string.Empty, null, false));
        }
    }

    public void OnKickMemberButton()
    {
        if (m_MemberInfo.job != Protocols.EDGJob.Leader)
        {
            // The confirm lambda reads m_MemberInfo when the player confirms, so it sends
            // whichever member is stored at that moment. Only the yes answer sends the kick
            // request.
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_KickMemberConfirmTip", new string[] { m_MemberInfo.name }), string.Empty, null, false), () =>
            {
                //踢出舞团请求
                PlayerKickDanceGroupMemberReq kickDGMemberMessageRequest = new PlayerKickDanceGroupMemberReq();
                kickDGMemberMessageRequest.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
                kickDGMemberMessageRequest.id = m_MemberInfo.id;
                ClientNet.SendMessage(kickDGMemberMessageRequest);
            });//踢出成员


            // The member-select popup is hidden as soon as the confirm dialog opens, before the
            // player answers.
            DGMemberSelect.gameObject.SetActive(false);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_CannotDoThisToLeader"), string.Empty, null, false));
        }

    }

    /// <summary>
    /// 显示修改职位名称按钮
    /// </summary>
    public void OnShowModifyJobName()
    {
        ModifyJobNameBox.gameObject.SetActive(true);
        ModifyJobNameBox.SetModifyJobBox();
    }

    /// <summary>
    /// 按下关闭按钮回字首页
    /// </summary>
    public void OnCloseMyDanceGroupWnd()
    {
        // Leaves this window by showing the current scene's window through UIManager, with
        // EWndID.UI_MyGuild as the third argument. The exit reply, the kick notification and the
        // dismissed notification do the same.
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_MyGuild);
    }

    /// <summary>
    /// 调整至动态菜单
    /// </summary>
    public void OnNotesBtnClick()
    {
        // Only requests the record list. The switch to the notes tab happens in
        // OnHandeNotesListRsp.
        PlayerGetDanceGroupRecordListReq sendMessage = new PlayerGetDanceGroupRecordListReq { GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId };

        ClientNet.SendMessage(sendMessage);
    }

    /// <summary>
    /// 调到成员菜单
    /// </summary>
    public void OnMembersBtnClick()
    {
        // Always asks for page 1. The reply switches TabType to members and fills the list.
        GetRoleDanceGroupMemberPagingInfoReq rolegetDGMembers = new GetRoleDanceGroupMemberPagingInfoReq { GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId, page = 1 };
        ClientNet.SendMessage(rolegetDGMembers);

    }
    /// <summary>
    /// 至申请菜单
    /// </summary>
    public void OnApplicationBtnClick()
    {
        DGMemberInfo info = MyDanceGroupData.s_MyDanceGroupData.GetMyDGMemberInfo();
        // Only a job value of 3 or lower may request the list. Any higher value, or a missing own
        // record, gets the tip instead.
        if (info != null && (int)info.job <= 3)
        {
            GetJoinDanceGroupApplicantListReq applyMessageRequest = new GetJoinDanceGroupApplicantListReq();
            applyMessageRequest.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            applyMessageRequest.page = 1;
            ClientNet.SendMessage(applyMessageRequest);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DanceGroup_OnlyManagerSeeApplyTable"), string.Empty, null, false));
        }
    }

    /// <summary>
    /// 至舞团商城菜单
    /// </summary>
    public void OnMallBtnClick()
    {
        // Unlike OnClickGuildMallButton, this checks the GuildMall switch before requesting store
        // data.
        if (!SystemOnOffData.IsOn(Protocols.SystemOnOffType.GuildMall))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }
        GetDanceGroupStoreInfoReq sendMsg = new GetDanceGroupStoreInfoReq { GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId };
        ClientNet.SendMessage(sendMsg);
    }

    /// <summary>
    /// 至舞团活动菜单
    /// </summary>
    public void OnActivityBtnClick()
    {
        // The activity info reply sets TabType to Activity and refreshes the activity view.
        GetDanceGroupActivityInfoReq sendMsg = new GetDanceGroupActivityInfoReq { GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId };
        ClientNet.SendMessage(sendMsg);
    }

    /// <summary>
    /// 设置捐赠窗口可见性
    /// </summary>
    public void SetDonateBoxViewVisible(bool visible, EDonateType type = EDonateType.Resource)
    {
        // Showing activates the box and then passes the type to ShowDonateBox. Hiding only
        // deactivates it and ignores the type.
        if (visible)
        {
            PlayerDGDonateResBox.gameObject.SetActive(true);
            PlayerDGDonateResBox.ShowDonateBox(type);
        }
        else
        {
            PlayerDGDonateResBox.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// 解散按钮；
    /// </summary>
    public void OnDismissDGButton()
    {
        // Dismiss, exit and cancel-dismiss each send their request only from the yes branch of a
        // confirm dialog. Their replies update the banner or leave the window.
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_DismissGuildConfirmTip"), string.Empty, null, false), () =>
        {
            PlayerDismissDanceGroupReq dismissDGMessage = new PlayerDismissDanceGroupReq();
            dismissDGMessage.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            ClientNet.SendMessage((dismissDGMessage));
        });

    }
    /// <summary>
    /// 退出按钮；
    /// </summary>
    public void OnExitDGButton()
    {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_ExitGuildConfirmTip"), string.Empty, null, false), () =>
        {
            PlayerLeaveDanceGroupReq exitDGMessage = new PlayerLeaveDanceGroupReq();
            exitDGMessage.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            ClientNet.SendMessage(exitDGMessage);
        });

    }
    /// <summary>
    /// 取消解散舞团；
    /// </summary>
    public void OnCancelDismissDGButton()
    {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_CancelDismissGuildConfirmTip"), string.Empty, null, false), () =>
        {
            PlayerCancelDismissDanceGroupReq cancelDismissDGMessage = new PlayerCancelDismissDanceGroupReq();
            cancelDismissDGMessage.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            ClientNet.SendMessage(cancelDismissDGMessage);
        });

    }
    /// <summary>
    /// 捐赠按钮；
    /// </summary>
    public void OnDonateClick()
    {
        // Sends a fixed donation map with one entry, key 1 and count 20, whatever the player has
        // chosen.
        PlayerDonateDGResourceReq donateMessage = new PlayerDonateDGResourceReq();
        donateMessage.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        donateMessage.dictItemCount = new Dictionary<int, int>();
        donateMessage.dictItemCount.Add(1, 20);
        ClientNet.SendMessage(donateMessage);
    }

    /// <summary>
    /// Handles a member page reply: switches to the members tab and passes the page data to the
    /// member view.
    /// </summary>
    private void OnHandleDGMemberListRsp(List<DGMemberInfo> memberList, int totalPageCount, int currentPage)
    {
        // The tab switch comes first, so the member view exists before TotalPage and SetPagination
        // are used.
        TabType = EMyGuildTabType.MemberInfo;
        // A null list becomes an empty one, so the view still gets a list to show.
        if (memberList == null)
        {
            memberList = new List<DGMemberInfo>();
        }
        // TotalPage is set before SetPagination, so paging uses this reply's page count.
        GuildMemberView.TotalPage = totalPageCount;
        GuildMemberView.SetPagination(memberList, currentPage);
    }

    /// <summary>
    /// Handles an applicant list reply; setting the tab first guarantees m_AppliedPagination has
    /// been filled by the DGAppliedInfo getter.
    /// </summary>
    private void OnHandleAppliedDGListRsp(List<JoinDanceGroupApplicantBody> applyList, int totalPageCount)
    {
        TabType = EMyGuildTabType.AppliedInfo;
        if (applyList == null)
        {
            applyList = new List<JoinDanceGroupApplicantBody>();
        }
        m_AppliedPagination.SetPagination(totalPageCount, applyList);
        // Passes the received applicants to the message box's RemoveAllDGJoinMsg.
        CommonUI.Instance.MsgBox.RemoveAllDGJoinMsg(applyList);
    }

    /// <summary>
    /// Handles a record list reply. Setting the tab first ensures m_NotesPagination exists, and a
    /// null list becomes an empty one.
    /// </summary>
    private void OnHandeNotesListRsp(List<DanceGroupRecordBody> recordList)
    {
        TabType = EMyGuildTabType.NotesInfo;
        if (recordList == null)
        {
            recordList = new List<DanceGroupRecordBody>();
        }
        m_NotesPagination.SetPagination(recordList);
    }

    /// <summary>
    /// A badge change reply only needs the header redrawn.
    /// </summary>
    private void OnHandleChageDGBadgeRsp()
    {
        m_MyGuildInfoView.InitGuildInfo();
    }

    /// <summary>
    /// A false payload is ignored.
    /// </summary>
    void OpenApplicationView(bool openApplicationview)
    {
        if (openApplicationview)
        {
            OnApplicationBtnClick();
        }
    }

    /// <summary>
    /// After approving an applicant the list is requested again from page 1. This path does not
    /// repeat the job check in OnApplicationBtnClick.
    /// </summary>
    void OnHandleAnswerApplyRsp()
    {
        GetJoinDanceGroupApplicantListReq applyMessageRequest = new GetJoinDanceGroupApplicantListReq();
        applyMessageRequest.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        applyMessageRequest.page = 1;
        ClientNet.SendMessage(applyMessageRequest);
    }

    /// <summary>
    /// Rejecting an applicant reloads the list from page 1 in the same way.
    /// </summary>
    void OnHandleRejectJoinDanceGroupRsp()
    {
        GetJoinDanceGroupApplicantListReq applyMessageRequest = new GetJoinDanceGroupApplicantListReq();
        applyMessageRequest.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        applyMessageRequest.page = 1;
        ClientNet.SendMessage(applyMessageRequest);
    }

    /// <summary>
    /// 踢人回调
    /// </summary>
    void OnHandleKickDGMemberRsp()
    {
        // Requests the member view's current page again, so the list stays on the same page after
        // a kick.
        GetRoleDanceGroupMemberPagingInfoReq rolegetDGMembers = new GetRoleDanceGroupMemberPagingInfoReq();
        rolegetDGMembers.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        rolegetDGMembers.page = m_GuildMemberView.CurrentPage;
        ClientNet.SendMessage(rolegetDGMembers);
    }

    /// <summary>
    /// 修改职位回调
    /// </summary>
    void OnHandleChangeMemberJobRsp()
    {
        // Rebuilds the member list from the cached list in MyDanceGroupData without a new request,
        // passing -1 as the page argument, as the other cached refreshes do.
        List<DGMemberInfo> memberList = MyDanceGroupData.s_MyDanceGroupData.GetCurMemberInfoList();
        m_GuildMemberView.SetPagination(memberList, -1);
    }

    #region 活动通知

    /// <summary>
    /// The donation box opens only after the activity view becomes active, which the coroutine
    /// waits for.
    /// </summary>
    void OnHandleOpenDonateAfterActivity()
    {
        StartCoroutine(OpenDonateBox());
    }

    void OnHandleOpenGuildBattleAfterActivity()
    {
        // The envelope box is hidden before the battle box opens. Reading EnvelopeBox creates it
        // if needed.
        EnvelopeBox.SetViewVisible(false);
        ShowGBWar();
    }

    /// <summary>
    /// Waits one frame at a time until the activity view's GameObject is active, then opens the
    /// resource donation box. The coroutine keeps waiting as long as that never happens, and Unity
    /// stops it if this window's GameObject is deactivated.
    /// </summary>
    IEnumerator OpenDonateBox()
    {
        while (!GuildActivityView.gameObject.activeSelf)
        {
            yield return null;
        }
        SetDonateBoxViewVisible(true);
    }

    /// <summary>
    /// Passes the U2U event's flag and id straight to the envelope box.
    /// </summary>
    void OnShowEnvelopeView(bool isOpenEnvelope,int id)
    {
        EnvelopeBox.ShowView(isOpenEnvelope,id);
    }
    #endregion

    /// <summary>
    /// 重命名回调
    /// </summary>
    void OnHandleRenameDGJobRsp(ErrorID error)
    {
        // On failure it shows the error's tip text and closes the job-name box through its field.
        // On success it redraws the header.
        if (error != ErrorID.SUCCESS)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(error.ToString()), string.Empty, null, false));
            m_ModifyJobNameBox.gameObject.SetActive(false);
        }
        else
        {
            m_MyGuildInfoView.InitGuildInfo();
        }
        // On both outcomes, if the members tab is open, the cached list is redrawn.
        if (TabType == EMyGuildTabType.MemberInfo)
        {
            List<DGMemberInfo> memberList = MyDanceGroupData.s_MyDanceGroupData.GetCurMemberInfoList();
            m_GuildMemberView.SetPagination(memberList, -1);
        }
    }

    /// <summary>
    /// Dismissal started: swaps the header's button state and starts the banner with the time left
    /// from the reply.
    /// </summary>
    void OnHandleDismissDGRsp(int leftTime)
    {
        m_MyGuildInfoView.SetDismissDGButton();
        m_DismissDGNotify.gameObject.SetActive(true);
        m_DismissDGNotify.InitDismissNotify(leftTime);
    }

    /// <summary>
    /// Dismissal cancelled: restores the header button and hides the banner.
    /// </summary>
    void OnHandleCanleDismissDGRsp()
    {
        m_MyGuildInfoView.SetCanleDismissDGButton();
        m_DismissDGNotify.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaving the group closes this window the same way as the close button.
    /// </summary>
    void OnHandleExitDGRsp()
    {
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_MyGuild);
    }

    /// <summary>
    /// Summary and announcement edits reply with the new text, which goes straight into the header.
    /// </summary>
    void OnHandleModifySummaryRsp(string newContents)
    {
        m_MyGuildInfoView.SetDGSummary(newContents);
    }

    void OnHandleModifyAnnouncememntRsp(string newContents)
    {
        m_MyGuildInfoView.SetAnnouncement(newContents);
    }

    /// <summary>
    /// Any group info update redraws the header. When the notes tab is open it also refetches the
    /// record list, and that reply sets the tab again.
    /// </summary>
    void OnHandleUpdateDGInfoNtf()
    {
        m_MyGuildInfoView.InitGuildInfo();
        if (TabType == EMyGuildTabType.NotesInfo)
        {
            PlayerGetDanceGroupRecordListReq sendMessage = new PlayerGetDanceGroupRecordListReq();
            sendMessage.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            ClientNet.SendMessage(sendMessage);
        }
    }

    /// <summary>
    /// The tab switch comes before SetGuildActivity, so the activity view is active when it is
    /// filled.
    /// </summary>
    void OnHandleGetActivityInfoRsp()
    {
        TabType = EMyGuildTabType.Activity;
        GuildActivityView.SetGuildActivity();
    }

    void OnHandleGetMallInfoRsp(Protocol protocol)
    {

    }

    /// <summary>
    /// After signing in it shows the reward box and refreshes the activity view. It then asks for
    /// the sign-in member page and the activity info again; the second reply sets TabType to
    /// Activity.
    /// </summary>
    void OnHandleGetSginInRewardRsp()
    {
        DGSignInRewardBox.gameObject.SetActive(true);
        DGSignInRewardBox.OnShowSignInRewardBox();
        GuildActivityView.SetGuildActivity();
        GetDGActivitySignInInfoReq requestMessage = new GetDGActivitySignInInfoReq();
        requestMessage.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;//舞团ID
        // Reading DanceGroupSignInBox creates the box if it does not exist, so CurrentPage then
        // comes from a fresh instance.
        requestMessage.PageIndex = DanceGroupSignInBox.CurrentPage;//页数
        ClientNet.SendMessage(requestMessage);
        GetDanceGroupActivityInfoReq getActivitysMessage = new GetDanceGroupActivityInfoReq();
        getActivitysMessage.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;//舞团ID
        ClientNet.SendMessage(getActivitysMessage);
    }

    /// <summary>
    /// Reads the sign-in data cached in MyDanceGroupData rather than an event argument, and always
    /// activates the sign-in box.
    /// </summary>
    void OnHandleDGSignInMemberInfoRsp()
    {
        
        GetDGActivitySignInInfoRsp signInMemberInfo = MyDanceGroupData.s_MyDanceGroupData.GetDGSignInInfo();
        DanceGroupSignInBox.gameObject.SetActive(true);
        // With a null member set the box is shown without being filled. An empty set is still
        // passed to SetPagination and then logged as an error.
        if (signInMemberInfo.SignInMemberSet != null)
        {
            DanceGroupSignInBox.SetPagination(signInMemberInfo);
            if (signInMemberInfo.SignInMemberSet.Count < 1)
            {
                GlobalFunc.LogError("SignInMemberInfo is Empty!");
            }
        }
    }

    void OnHandleWeekProsperousInfoRsp(List<DGActivityBoomStageRewardItemBody> rewardSet)
    {
        // The box opens only with more than two reward entries: three entries show it, two or
        // fewer leave it closed.
        if (rewardSet.Count > 2)
        {
            WeekProsperousBox.gameObject.SetActive(true);
            WeekProsperousBox.SetDGWeekProsperous(rewardSet);
        }
    }

    /// <summary>
    /// After drawing a mission reward, mission info is requested again. That reply reopens and
    /// refills the mission box.
    /// </summary>
    void OnHandleDrawDGMissionRsp()
    {
        GetDGActivityMissionInfoReq request = new GetDGActivityMissionInfoReq();
        request.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(request);
    }

    /// <summary>
    /// Being kicked closes this window.
    /// </summary>
    void OnHandleKickDGMemberNtf()
    {
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_MyGuild);
    }

    /// <summary>
    /// A successful reply opens and fills the mission box. Any other error code shows that error's
    /// tip text.
    /// </summary>
    void OnHandleGetMissionInfoRsp(GetDGActivityMissionInfoRsp rsp)
    {
        if (rsp.Error == ErrorID.SUCCESS)
        {
            DGMissionBox.gameObject.SetActive(true);
            DGMissionBox.SetDanceGroupMission(rsp);
        }
        else if (rsp.Error != ErrorID.SUCCESS)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.Error.ToString()), string.Empty, null, false));
        }
    }

    /// <summary>
    /// Activates the doodle box before initialising it.
    /// </summary>
    void OnHandleGetDoodleInfoRsp()
    {
        DanceGroupDoodleBox.gameObject.SetActive(true);
        DanceGroupDoodleBox.InitDanceGroupDoodleBox();
    }

    /// <summary>
    /// After a drawing reply the box is reinitialised, told which brush type finished, and the
    /// activity info is requested again. That reply also switches TabType to Activity.
    /// </summary>
    void OnHandleDrawDoodleRsp(EDGActivityDoodleBrushTypes type)
    {
        DanceGroupDoodleBox.InitDanceGroupDoodleBox();
        DanceGroupDoodleBox.FinishDrawDoodle(type);
        GetDanceGroupActivityInfoReq getActivitysMessage = new GetDanceGroupActivityInfoReq();
        getActivitysMessage.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;//舞团ID
        ClientNet.SendMessage(getActivitysMessage);
    }

    /// <summary>
    /// A doodle reward reply is passed to the box only.
    /// </summary>
    void OnHandleGetDoodleRewardRsp()
    {
        DanceGroupDoodleBox.OnGetDoodleRewardSuccess();
    }

    /// <summary>
    /// After drawing a prosperity reward, the reward list is requested again. That reply reopens
    /// the box when the list has more than two entries.
    /// </summary>
    void OnHandleDrawProsperousRsp()
    {
        GetDGActivityBoomInfoReq getWeekProsperousInfo = new GetDGActivityBoomInfoReq();
        getWeekProsperousInfo.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(getWeekProsperousInfo);
    }

    /// <summary>
    /// The store reply hides the non-mall objects before the mall is filled; OnGuildMallClose
    /// brings them back.
    /// </summary>
    void OnHandleGetDGMallInfoRsp()
    {
        for (int i = 0; i < m_NotMallObjects.Length; i++)
        {
            m_NotMallObjects[i].SetActive(false);
        }
        // The purchase box is handed over before InitDanceGroupMall, so the mall has it during
        // init.
        MyGuildMallView.SetPayDGMallItemBox(DGPayForItemBox);
        MyGuildMallView.InitDanceGroupMall(this);
    }

    /// <summary>
    /// Member data changed: the member list is redrawn from the cache through the m_GuildMemberView
    /// field, and the activity and mall views are updated only if active.
    /// </summary>
    void OnHandleChangeMemberInfoNtf()
    {
        List<DGMemberInfo> memberList = MyDanceGroupData.s_MyDanceGroupData.GetCurMemberInfoList();
        m_GuildMemberView.SetPagination(memberList, -1);
        if (GuildActivityView.gameObject.activeSelf)
        {
            GuildActivityView.OnSetGuildSelfInfo();
        }
        // Reading MyGuildMallView here creates the mall view if it does not exist, hidden, so
        // ResetMerit is skipped in that case.
        if (MyGuildMallView.gameObject.activeSelf)
        {
            MyGuildMallView.ResetMerit();
        }
    }

    /// <summary>
    /// A failed purchase does nothing here; the confirmation box stays open.
    /// </summary>
    void OnHandleDGBuyItemRsp(ErrorID error, int itemId)
    {
        if (error == ErrorID.SUCCESS)
        {
            DGPayForItemBox.gameObject.SetActive(false);
            // Passes the bought item id to SendSaveEquipMessage only while the mall view is
            // active.
            if (m_MyGuildMallView.gameObject.activeSelf)
            {
                m_MyGuildMallView.SendSaveEquipMessage(itemId);
            }
        }
    }

    /// <summary>
    /// Closes the donation box and shows a tip with the coin and Eqp amounts from the reply.
    /// </summary>
    void OnHandleDGDonateRsp(Dictionary<GameResourceTypes, int> list)
    {
        SetDonateBoxViewVisible(false);
        // Both amounts start at 0, so a null map or a missing type shows 0. For example, a map
        // holding only Coin 100 yields "100" and "0".
        int eqp = 0, money = 0;
        if (list != null)
        {
            if (list.ContainsKey(GameResourceTypes.Coin)) 
                list.TryGetValue(GameResourceTypes.Coin, out money);
            if (list.ContainsKey(GameResourceTypes.Eqp))
                list.TryGetValue(GameResourceTypes.Eqp, out eqp);
        }
        // The tip arguments are coin first, then Eqp.
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_DonateSuccess", new string[] { money.ToString(), eqp.ToString() }), string.Empty, null, false));
    }

    /// <summary>
    /// Closes the donation box and shows the etiquette amount from the reply.
    /// </summary>
    void OnHandleDgDonateEtiquetteRsp(int etiquette)
    {
        SetDonateBoxViewVisible(false);
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_DonateEtiquetteSuccess", new string[] { etiquette.ToString() }), string.Empty, null, false));
    }

    /// <summary>
    /// The countdown notification shows the banner even when ReadyToShow had hidden it.
    /// </summary>
    void OnHandleDismissDanceGroupCountDownNtf(int leftTime)
    {
        m_DismissDGNotify.gameObject.SetActive(true);
        m_DismissDGNotify.InitDismissNotify(leftTime);
    }

    void OnHandleCancelDismissDanceGroupNtf()
    {
        m_DismissDGNotify.gameObject.SetActive(false);
    }

    /// <summary>
    /// Once the group is dismissed the banner is hidden and the window is closed.
    /// </summary>
    void OnHandleDanceGroupDismissedNtf()
    {
        m_DismissDGNotify.gameObject.SetActive(false);
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_MyGuild);
    }

    /// <summary>
    /// Only the header is redrawn.
    /// </summary>
    void OnHandleMemberAuthorityChangedNtf()
    {
        m_MyGuildInfoView.InitGuildInfo();
    }

    /// <summary>
    /// Passes the switch change to the activity view and the header.
    /// </summary>
    void OnHandleSystemOnOff()
    {
         // The field is checked instead of the property, so a switch change does not create the
         // activity view.
         if (m_GuildActivityView != null)
            m_GuildActivityView.SetSystemOnOff();
         m_MyGuildInfoView.SetSystemOnOff();
    }

    /// <summary>
    /// Updates the tab red point and, only if the activity view exists, its doodle red point.
    /// </summary>
    void OnHandleMyDanceGroupRedPointRefresh()
    {
        m_ActivityNew.SetActive(MyDanceGroupData.s_MyDanceGroupData.HaveDrawReward());
        if (m_GuildActivityView != null)
            m_GuildActivityView.RefreshDoodleRedPoint();
    }
    #endregion

    #region 枚举
    /// <summary>
    /// 公会窗口选项卡类型
    /// </summary>
    private enum EMyGuildTabType
    {
        /// <summary>
        /// Initial value; the TabType setter does nothing for it.
        /// </summary>
        None,

        /// <summary>
        /// The member names form part of the help key in OnClickGuildManual, so renaming one
        /// changes the key looked up.
        /// </summary>
        Activity,
        MemberInfo,
        AppliedInfo,
        NotesInfo,
    }
    #endregion
}
