/*
 * Holds one shared client-side copy of the player's dance group state: base info, job names and
 * authorities, members, applicants, activity briefs, sign-in and mission responses, doodle data
 * and mall items. Setter methods store what server responses carry, and getter methods hand it
 * back, usually returning null and logging an error when nothing is stored. SetMyDanceGroup is the
 * only place the base-info object is created, so it must run before any method that dereferences
 * it without a check, such as RefreshGuildName, GetMyDanceGroupBadgeID, GetMyDanceGroupID,
 * UpdateBadge and SetMallItemsInfo. ClearData drops the singleton, so the next access starts from
 * an empty instance.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;

/// <summary>
/// 存放我的舞团信息
/// </summary>
public class MyDanceGroupData
{
    /// <summary>
    /// Backing field for the singleton: s_MyDanceGroupData creates it lazily on first read, and
    /// ClearData sets it back to null.
    /// </summary>
    private static MyDanceGroupData s_Instance = null;
    //舞团基本信息
    private BasicDanceGroup m_DGBaseInfo;
    //舞团成员信息
    public List<DGMemberInfo> m_DGMemberInfoList = new List<DGMemberInfo>();
    //舞团记录信息
    public List<DanceGroupRecordBody> m_DGNoteList = new List<DanceGroupRecordBody>();
    //自己在舞团里面的信息
    private DGMemberInfo m_MemberInfoSelf = null;
    //当前身份下对应的权限
    //舞团职业对应名称
    private Dictionary<EDGJob, string> m_DictJobName;
    //职业
    public List<EDGJobAuthority> DictJobAuthority { get; set; }
    //活跃信息
    public List<DanceGroupActivityBriefBaseBody> m_DGActvityList = new List<DanceGroupActivityBriefBaseBody>();
    /// <summary>
    /// 舞团涂鸦数据信息
    /// </summary>
    /// 
    private DGActivityDoodleInfoBody m_DoodleInfoBody=null;
    /// <summary>
    /// 舞团签到信息
    /// bool IsRoleSignIn 是否签到
    /// short SignInTimes; 当日签到次数
    /// </summary>
    /// 

    private GetDGActivitySignInInfoRsp m_DGSignInInfo = null;
    /// <summary>
    /// Stored by SetDGMissoin only when the response reports success, so a failed response keeps
    /// the earlier one; GetDGMissionInfo logs an error while this is still null.
    /// </summary>
    private GetDGActivityMissionInfoRsp m_DGMissionInfo = null;
    /// <summary>
    /// 舞团笔刷信息
    /// </summary>
    public List<DGActivityDoodleBrushItemConfigBody> DoodleBrushSetting { get; set; }
    /// <summary>
    /// 舞团捐献兑换信息
    /// </summary>
    public List<DanceGroupDonateResourceExchangeItemBody> DonateResourceExchangeItemSet { get; set; }
    /// <summary>
    /// 舞团礼包红包信息
    /// </summary>
    private GuildFortuneEnvelopeData m_EnvelopeData;
    /// <summary>
    /// Built on the first read, so it never returns null; the envelope data lives as long as this
    /// instance and is discarded with it by ClearData.
    /// </summary>
    public GuildFortuneEnvelopeData EnvelopeData
    {
        get
        {
            if (m_EnvelopeData == null)
            {
                m_EnvelopeData = new GuildFortuneEnvelopeData();
            }

            return m_EnvelopeData;
        }
    }
    //舞团繁荣度
    private List<KeyValuePair<GameResourceTypes, int>> m_SignInRewardList = new List<KeyValuePair<GameResourceTypes, int>>();
    /// <summary>
    /// Boom stage rewards keyed by ReachPoints, filled by SetDGActivityConfig; nothing here clears
    /// it, so repeated config calls only add keys not yet present.
    /// </summary>
    public Dictionary<int, DGActivityBoomStageRewardItemConfigBody> m_PorsperousDic = new Dictionary<int, DGActivityBoomStageRewardItemConfigBody>();
    /// <summary>
    /// Static, so it survives ClearData; no method in this class reads or writes it.
    /// </summary>
    public static bool m_DGActvity = false;
    /// <summary>
    /// Holds the last SignIn config seen by SetDGActivityConfig; GetSignInConfig logs an error
    /// while it is null.
    /// </summary>
    private DanceGroupActivityConfigSignInBody m_SignInConfig;
    /// <summary>
    /// 昨日获得的功勋
    /// </summary>
    public int DailyExploit { get; set; }

    /// <summary>
    /// 脱离舞团倒计时
    /// </summary>
    public int DismissCount { get; set; }
    /// <summary>
    /// 计时时间补偿，用于Find On Demand的计时，全消失了总有些像素点不好找因此需要这个来补偿程序的计时误差
    /// </summary>
    public float DismissTimeOffset { get; set; }

    public int RequiredItemId { get; set; }
    /// <summary>
    /// Rebuilt by SetMallItemsInfo; GetMallClothesInfo and GetMallPropsInfo split it by whether the
    /// item type is equipment.
    /// </summary>
    private List<MallItem> m_DGMallItemList = new List<MallItem>();
    /// <summary>
    /// Distinct RequiredGroupLevel values in the order they first appear in the store list, built
    /// only once; GetNextUnlockLevel scans it in that order.
    /// </summary>
    private List<int> m_UnlockLevelList = new List<int>();
    /// <summary>
    /// 我是否在舞团中
    /// </summary>
    public bool m_IsInDanceGroup;
    /// <summary>
    /// 舞团公共设置内容
    /// </summary>
    public DanceGroupCommonConfigInfoNtf CommonConfig { get; set; }
    private bool m_HaveDoodleRedPoint;
    /// <summary>
    /// Every assignment, even of the same value, refreshes the menu bar dance group icon and
    /// broadcasts the red point refresh event.
    /// </summary>
    public bool HaveDoodleRedPoint
    {
        get
        {
            return m_HaveDoodleRedPoint;
        }
        set
        {
            m_HaveDoodleRedPoint = value;
            CommonUI.Instance.MenuBar.RefreshDGIconStatus();
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_MyDanceGroupRedPointRefresh", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }


    /// <summary>
    /// The getter creates an instance on demand; the setter replaces it directly, and assigning
    /// null makes the next read build a fresh one.
    /// </summary>
    public static MyDanceGroupData s_MyDanceGroupData
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new MyDanceGroupData();

            return s_Instance;
        }
        set
        {
            s_Instance = value;
        }
    }
    //刷新礼包界面
    public void ReFreshDgMallData(GetDanceGroupStoreInfoRsp rsp)
    {
        // The item set is passed on unchanged; SetMallItemsInfo copes with a null set.
        SetMallItemsInfo(rsp.ItemSet);
    }


    /// <summary>
    /// 设置我的舞团信息
    /// </summary>
    /// <param name="rsp"></param>
    public void SetMyDanceGroup(GetRoleDanceGroupInfoRsp rsp )
    {
        // A new wrapper on every call replaces any earlier base info; this is the only place the
        // wrapper is created.
        m_DGBaseInfo = new BasicDanceGroup();
        // When the response has no group, empty placeholder objects are built so the assignments
        // below and later field reads do not hit null.
        if (rsp.GroupInfo == null)
        {
            rsp.GroupInfo = new DanceGroupOverallInfoBody();
            rsp.GroupInfo.GroupBaseInfo = new DanceGroupBaseInfo();
            rsp.GroupInfo.JobNameSet = new Dictionary<EDGJob, string>();
        }
        // Keeps a reference to the response's object, so RefreshGuildName and UpdateBadge change
        // that same object.
        m_DGBaseInfo.DanceGroupInfo = rsp.GroupInfo.GroupBaseInfo;
        // The dictionary is stored by reference; UpdateJobName later edits it in place.
        m_DictJobName = rsp.GroupInfo.JobNameSet;//设置身份列表信息
        if (rsp.AuthorityList == null)
        {
            rsp.AuthorityList = new List<EDGJobAuthority>();
        }
        // Substituting an empty list keeps DictJobAuthority non-null after this call.
        DictJobAuthority = rsp.AuthorityList;
    }
    /// <summary>
    /// 刷新舞团名字
    /// </summary>
    /// <param name="name"></param>
    public void RefreshGuildName(string name)
    {
        // Requires SetMyDanceGroup to have run; DanceGroupInfo is not null-checked here.
        m_DGBaseInfo.DanceGroupInfo.name = name;
    }
   
    /// <summary>
    /// 设置我的舞团里面的活跃配置信息
    /// </summary>
    /// <param name="activiyConfigList"></param>
    public void SetDGActivityConfig(List<DanceGroupActivityConfigBaseBody> activiyConfigList)
    {
        // A null list leaves every previously stored config untouched.
        if (activiyConfigList != null)
        {
            DanceGroupActivityConfigBoomBody bd = null;
            DanceGroupActivityConfigDoodleBody dd = null;
            DanceGroupActivityConfigIntroBody id = null;
            // Each entry is dispatched on its Type. For SignIn, Doodle and Intro a later entry of
            // the same type overwrites an earlier one, and for WeeklyBoom only the last entry is
            // kept for the merge below.
            for (int i = 0; i < activiyConfigList.Count; i++)
            {
                if (activiyConfigList[i].Type == EDGActivityTypes.WeeklyBoom)
                {
                    bd = activiyConfigList[i] as DanceGroupActivityConfigBoomBody;
                }
                else if (activiyConfigList[i].Type == EDGActivityTypes.SignIn)
                {
                    m_SignInConfig = activiyConfigList[i] as DanceGroupActivityConfigSignInBody;
                }
                else if (activiyConfigList[i].Type == EDGActivityTypes.Mission)
                {
                }
                else if (activiyConfigList[i].Type == EDGActivityTypes.Doodle)
                {
                    dd = activiyConfigList[i] as DanceGroupActivityConfigDoodleBody;
                    // The doodle config's brush list replaces DoodleBrushSetting.
                    DoodleBrushSetting = dd.DoodleBrushRequiredConditionSet;
                }
                else if (activiyConfigList[i].Type == EDGActivityTypes.Intro)
                {
                    id = activiyConfigList[i] as DanceGroupActivityConfigIntroBody;
                    DonateResourceExchangeItemSet = id.DonateResourceExchangeItemSet;
                    // Etiquette items come from the same Intro config as the donate exchange set.
                    DanceGroupEtiquetteItems = id.DanceGroupEtiquetteItems;
                }

            }
            // Stage rewards are merged after the loop, so only the last WeeklyBoom config found
            // contributes.
            if (bd!=null&&bd.ActivityBoomStageRewardItemSet!=null)
            {
                for (int i = 0; i < bd.ActivityBoomStageRewardItemSet.Count; i++)
                {
                    // Dictionary.Add throws on a duplicate key, so the check keeps the first stage
                    // per ReachPoints; stages at 100, 300 and 100 leave keys 100 (the first) and
                    // 300.
                    if (!m_PorsperousDic.ContainsKey(bd.ActivityBoomStageRewardItemSet[i].ReachPoints))
                    {
                        m_PorsperousDic.Add(bd.ActivityBoomStageRewardItemSet[i].ReachPoints, bd.ActivityBoomStageRewardItemSet[i]);
                    }

                }
            }
           
        }

    }
    /// <summary>
    /// 设置舞团涂鸦数据信息
    /// </summary>
    /// <param name="info"></param>
    public void SetDoodleInfoBody(DGActivityDoodleInfoBody info)
    {
        // A null info is logged and ignored, so the previous doodle data stays.
        if (info != null)
        {
            m_DoodleInfoBody = info;
        }
        else
        {
            GlobalFunc.LogError("DGActivityDoodleInfoBody is Null!");
        }
    }
    /// <summary>
    /// Returns the stored doodle data or null, without logging.
    /// </summary>
    public Protocols.DGActivityDoodleInfoBody GetDoodleInfoBody()
    {
        DGActivityDoodleInfoBody doodleInfoBody = null;
        if (m_DoodleInfoBody != null)
        {
            doodleInfoBody = m_DoodleInfoBody;
        }

        return doodleInfoBody;
    }
    /// <summary>
    /// 获取我的舞团Badge Id
    /// </summary> 
    public int GetMyDanceGroupBadgeID()
    {
        int BadgeId = 0;
        // Dereferences the wrapper without a check; when the inner info is missing the method logs
        // an error and returns 0.
        if (m_DGBaseInfo.DanceGroupInfo != null)
        {
            BadgeId = m_DGBaseInfo.DanceGroupInfo.badgeIndex;
        }
        else
        {
            GlobalFunc.LogError("DanceGroupInfo is null!");
        }
        return BadgeId;
    }
    /// <summary>
    /// 获取我的舞团ID
    /// </summary> 
    /// <returns></returns>
    public uint GetMyDanceGroupID()
    {
        uint DGId = 0;
        // Returns 0 both when the inner info is missing and when its id is 0, so callers can treat
        // 0 as having no group.
        if (m_DGBaseInfo.DanceGroupInfo != null && m_DGBaseInfo.DanceGroupInfo.id != 0)
        {
            DGId = m_DGBaseInfo.DanceGroupInfo.id;
        }
        return DGId;
    }
    /// <summary>
    /// 获取舞团职位名称
    /// </summary>
    public string GetDGJobName(EDGJob job)
    {
        string name=null;
        // Returns null when the job has no name; the dictionary must already have been set by
        // SetMyDanceGroup.
        if (m_DictJobName.TryGetValue(job, out name))
        {
            return name;
        }
        return null;
    }
    /// <summary>
    /// 获取舞团状态1新成员2退休3告假
    /// </summary>
    public string GetDGMyStatusName()
    {
        string StatusName =null;
        // Requires SetMyDGMemberInfo to have stored the player's own record first. A status of 0
        // logs an error and yields null; any other status returns the server-supplied statusName.
        short status = m_MemberInfoSelf.status;
        switch (status)
        {
            case 0:
                GlobalFunc.LogError("My Dance Group Status is Null!");
                break;
            default:  StatusName = m_MemberInfoSelf.statusName;
                break;
        }

        return StatusName;
    }
    /// <summary>
    /// Maps each listed EDGStatus to its localized tip text; any value not listed returns null.
    /// </summary>
    public string GetDGStatusName(EDGStatus status)
    {
        string StatusName = null;
        switch (status)
        {
            case EDGStatus.Tsukkomi:
                StatusName = SystemTips.GetTipsContent("DanceGroup_TsukkomiStatus");
                break;
            case EDGStatus.Warrior:
                StatusName = SystemTips.GetTipsContent("DanceGroup_WarriorStatus");
                break;
            case EDGStatus.Chivalrous:
                StatusName = SystemTips.GetTipsContent("DanceGroup_ChivalrousStatus");
                break;
            case EDGStatus.KnightCommander:
                StatusName = SystemTips.GetTipsContent("DanceGroup_KnightCommanderStatus");
                break;
            case EDGStatus.King:
                StatusName = SystemTips.GetTipsContent("DanceGroup_KingStatus");
                break;
        }

        return StatusName;
    }
    /// <summary>
    /// 获取自身舞团信息
    /// </summary>
    public DGMemberInfo GetMyDGMemberInfo()
    {
        DGMemberInfo memberInfo = null;
        if (m_MemberInfoSelf != null)
        {
            memberInfo = m_MemberInfoSelf;
        }
        return memberInfo;
    }

    /// <summary>
    /// 获取下一等级阶段的奖励  新
    /// </summary>
    /// <param name="reachPoints"></param>
    /// <returns></returns>
    public DGActivityBoomStageRewardItemConfigBody GetProsperousReward(int reachPoints)
    {
        // Looks for a key equal to reachPoints, with no nearest match: with stages at 100 and 300,
        // a value of 200 logs an error and returns null.
        DGActivityBoomStageRewardItemConfigBody dd = null;
        foreach (var item in m_PorsperousDic)
        {
            if (item.Key == reachPoints)
            {
                dd = item.Value;

            }
        }
        if (dd==null)
        {
            GlobalFunc.LogError("Not matching reach points!");
        }
        return dd;
    }
    /// <summary>
    /// 签到的奖励列表
    /// </summary>
    /// <param name="signInReward"></param>
    public void SetSignInRewardList(List<KeyValuePair<GameResourceTypes, int>> signInReward)
    {
        // A null list is logged and ignored, keeping the previous rewards.
        if (signInReward != null)
        {
            m_SignInRewardList = signInReward;
        }
        else
        {
            GlobalFunc.LogError("SignInReward is Null!");
        }
    }
    public List<KeyValuePair<GameResourceTypes, int>> GetSignInRewardList()
    {
        List<KeyValuePair<GameResourceTypes, int>> SignInRewardlist = null;
        // The field starts as an empty list and the setter never stores null, so this normally
        // returns that list.
        if (m_SignInRewardList!=null)
        {
            SignInRewardlist = m_SignInRewardList;
        }
        return SignInRewardlist;
    }
    /// <summary>
    /// 设置舞团成员信息
    /// </summary>
    public void SetMyDGMemberInfo(DGMemberInfo MemberInfoSelf)
    {

        if (MemberInfoSelf != null)
        {
            // Compares the id against the main player's role id. For the player, the record
            // becomes the self record, replaces its entry in the member list and, for a Leader
            // job, updates the group's leader fields. For any other id, only a matching list entry
            // is replaced, and nothing is added when no entry matches.
            if (MemberInfoSelf.id == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                m_MemberInfoSelf = MemberInfoSelf;
                for (int i = 0; i < m_DGMemberInfoList.Count; i++)
                {
                    if (m_DGMemberInfoList[i].id == MemberInfoSelf.id)
                    {
                        // The list entry and m_MemberInfoSelf now point to the same object, so
                        // later edits to one show in the other.
                        m_DGMemberInfoList[i] = MemberInfoSelf;
                    }
                }
                if (MemberInfoSelf.job == EDGJob.Leader)
                {
                    // Requires the wrapper and its inner info to exist.
                    m_DGBaseInfo.DanceGroupInfo.leaderId = MemberInfoSelf.id;
                    m_DGBaseInfo.DanceGroupInfo.leaderName = MemberInfoSelf.name;
                }              
            }
            else
            {
                for (int i = 0; i < m_DGMemberInfoList.Count; i++)
                {
                    if (m_DGMemberInfoList[i].id == MemberInfoSelf.id)
                    {
                        m_DGMemberInfoList[i] = MemberInfoSelf;
                    }
                }
            }
        }
        else
        {
            GlobalFunc.LogError("This Info is NULL or None of Mime Info! ");
        }

    }

    /// <summary>
    /// 获取我的权限
    /// </summary>
    /// <returns></returns>
    public List<EDGJobAuthority> GetMyAuthority()
    {
        // Returns the stored list itself, not a copy, so changes made by a caller alter the stored
        // authorities.
        List<EDGJobAuthority> list = new List<EDGJobAuthority>();
        if (DictJobAuthority != null)
        {
            list = DictJobAuthority;
        }
        return list;
    }
    public BasicDanceGroup GetMyDGInfo()
    {
        // Returns the stored wrapper only when its inner info exists; otherwise it returns a fresh
        // empty wrapper, so the result is never null.
        BasicDanceGroup BD = new BasicDanceGroup();
        if (m_DGBaseInfo!=null&&m_DGBaseInfo.DanceGroupInfo!=null)
        {
            BD = m_DGBaseInfo;
        }

        return BD;
    }

    /// <summary>
    /// 修改舞团职位名称
    /// </summary>
    /// <param name="list"></param>
    public void ModifyJobName(Dictionary<EDGJob, string> list)
    {
        // The stored names are replaced only when both dictionaries have the same count: with 5
        // stored names, a dictionary of 4 is ignored without a log.
        if (list.Count == m_DictJobName.Count)
        {
            m_DictJobName = list;
        }
    }
    /// <summary>
    /// 更新职位名字
    /// </summary>
    /// <param name="dicJobName"></param>
    public void UpdateJobName(Dictionary<EDGJob, string> dicJobName)
    {
        // Inserts or overwrites each given job name; jobs that are absent from dicJobName keep
        // their stored names.
        foreach (var item in dicJobName)
        {
            if (m_DictJobName.ContainsKey(item.Key))
            {
                m_DictJobName.Remove(item.Key);
                m_DictJobName.Add(item.Key, item.Value);
            }
            else
            {
                m_DictJobName.Add(item.Key, item.Value);
            }
        }
    }
    /// <summary>
    /// 变更舞团徽记
    /// </summary>
    /// <param name="badgeId"></param>
    public void UpdateBadge(int badgeId)
    {
        // Ignored when no inner info is stored.
        if (m_DGBaseInfo.DanceGroupInfo != null)
        {
            m_DGBaseInfo.DanceGroupInfo.badgeIndex = badgeId;
        }
    }

    public void UpdateDanceGroupInfo(DanceGroupOverallInfoBody info)
    {
        // Replaces the inner info with the server's base info; the step is skipped when
        // SetMyDanceGroup never ran.
        if (m_DGBaseInfo != null)
        {
            m_DGBaseInfo.DanceGroupInfo = info.GroupBaseInfo;
        }

        GamePlayer mainPlayer = GamePlayer.MainPlayer;
        // For a player whose attributes show no group, this update counts as joining: it shows a
        // success tip, stores the group id on the player and requests the current page of the
        // group list. A player already in a group gets only the data update.
        if (mainPlayer != null && mainPlayer.PlayerAttr != null && !GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("DG_ApplyDGSuccess"), false);
            GamePlayer.MainPlayer.PlayerAttr.AttrData.SetDanceGroupId(info.GroupBaseInfo.id);

            GetDanceGroupListPagingInfoReq req = new GetDanceGroupListPagingInfoReq();
            req.CurPageIndex = (short)DanceGroupPagination.CurrentPage;
            ClientNet.SendMessage(req);
        }
    }
    /// <summary>
    /// 接受个人职位变更通知
    /// </summary>
    public void UpdateMemberInfoSelf(RoleMemberChangedNtf ntf)
    {
        // Fields in the notification act as markers for no change: negative contribution or
        // merits, EDGJob.None and status 0 leave the stored value as it is. The self record must
        // already be set.
        if (ntf.MemberInfo.contribution>=0)
        {
            m_MemberInfoSelf.contribution = ntf.MemberInfo.contribution;
        }
        if (ntf.MemberInfo.job!=EDGJob.None)
        {
            m_MemberInfoSelf.job = ntf.MemberInfo.job;
        }
        if (ntf.MemberInfo.merits>=0)
        {
            m_MemberInfoSelf.merits = ntf.MemberInfo.merits;
        }
        if (ntf.MemberInfo.status!=0)
        {
            m_MemberInfoSelf.status = ntf.MemberInfo.status;
        }
    }

    /// <summary>
    /// 设置舞团成员详细信息列表
    /// </summary>
    public void SetCurMemberInfoList(List<DGMemberInfo> listMembers)
    {
        // A null argument leaves the current member list unchanged; a non-null list is stored by
        // reference, not copied.
        if (listMembers == null)
        {
            listMembers = new List<DGMemberInfo>();
        }
        else
        {
            m_DGMemberInfoList = listMembers;
        }
    }
    public void ReMoveMember(ulong id)
    {
        // Removes the members whose id matches.
        for (int i = 0; i < m_DGMemberInfoList.Count; i++)
        {
            if (m_DGMemberInfoList[i].id == id)
            {
                m_DGMemberInfoList.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// 修改职位
    /// </summary>
    /// <param name="id"></param>
    /// <param name="job"></param>
    public void ModifyMemberJob(ulong id, EDGJob job)
    {
        // Changes only the first member with that id, then stops.
        for (int i = 0; i < m_DGMemberInfoList.Count; i++)
        {
            if (m_DGMemberInfoList[i].id == id)
            {
                m_DGMemberInfoList[i].job = job;
                return;
            }
        }
    }

    /// <summary>
    /// Pending applicants to the group; AddBeAppliedList turns one into a member and
    /// RemoveBeApplied drops one.
    /// </summary>
    public List<JoinDanceGroupApplicantBody> m_ListBeApplyInfo = new List<JoinDanceGroupApplicantBody>();//被邀请的申请列表
    /// <summary>
    /// 接受某人的申请
    /// </summary>
    public void AddBeAppliedList(ulong playerId)
    {
        // A matching applicant becomes a member record with name, id and level copied, zero
        // contribution and merits, status Tsukkomi, job Member, isMale true and isOnline true, and
        // is then removed from the applicants.
        for (int i = 0; i < m_ListBeApplyInfo.Count; i++)
        {
            if (playerId == m_ListBeApplyInfo[i].roleId)
            {
                DGMemberInfo info = new DGMemberInfo();
                info.name = m_ListBeApplyInfo[i].name;
                info.id = m_ListBeApplyInfo[i].roleId;
                info.contribution =0 ;
                info.merits = 0;
                info.status = (short)EDGStatus.Tsukkomi;
                info.job = EDGJob.Member;
                info.isMale = true;
                info.isOnline = true;
                info.level=  m_ListBeApplyInfo[i].level;
                m_DGMemberInfoList.Add(info);
                m_ListBeApplyInfo.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// 拒绝某人的申请
    /// </summary>
    public void RemoveBeApplied(ulong playerId)
    {
        for (int i = 0; i < m_ListBeApplyInfo.Count; i++)
        {
            if (playerId == m_ListBeApplyInfo[i].roleId)
            {
                m_ListBeApplyInfo.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// 获取舞团成员详细信息列表
    /// </summary>
    public List<DGMemberInfo> GetCurMemberInfoList()
    {
        // Returns the stored list itself when present, so callers share it with this instance.
        List<DGMemberInfo> list = new List<DGMemberInfo>();
        if (m_DGMemberInfoList != null)
        {
            list = m_DGMemberInfoList;
        }

        return list;
    }

    /// <summary>
    /// 设置副本活动列表
    /// </summary>
    /// <param name="activityList"></param>
    public void SetActivityListInfo(List<DanceGroupActivityBriefBaseBody> activityList)
    {
        // A null list is replaced by an empty one, so the brief getters below can always loop over
        // m_DGActvityList; this is logged with Log, not LogError.
        if (activityList == null)
        {
            activityList = new List<DanceGroupActivityBriefBaseBody>();
            GlobalFunc.Log("DanceGroupActivityBriefBaseBody is Null!");
        }
        m_DGActvityList = activityList;
    }

    /// <summary>
    /// 获得签到信息
    /// </summary>
    /// <returns></returns>
    public DanceGroupActivityBriefSignInBody GetDGSignInBody()
    {
        DanceGroupActivityBriefSignInBody dd = null;
        // The last SignIn brief wins; the as cast yields null when the entry is not that subclass.
        for (int i = 0; i < m_DGActvityList.Count; i++)
        {
            if (m_DGActvityList[i].Type==EDGActivityTypes.SignIn)
            {
                dd = m_DGActvityList[i] as DanceGroupActivityBriefSignInBody;
            }
        }

        return dd;
    }
    /// <summary>
    /// 更新舞团签到
    /// </summary>
    public void UpdateDGSignInBody()
    {
        // Marks each SignIn brief as signed in locally; no request is sent from here.
        for (int i = 0; i < m_DGActvityList.Count; i++)
        {
            if (m_DGActvityList[i].Type == EDGActivityTypes.SignIn)
            {
                ((DanceGroupActivityBriefSignInBody)m_DGActvityList[i]).IsRoleSignIn = true;
            }
        }
               
        
    }

    /// <summary>
    /// 获得舞团繁荣度
    /// </summary>
    /// <returns></returns>
    public DanceGroupActivityBriefBoomBody GetDGProsperousBody()
    {
        // Same scan as GetDGSignInBody, for the WeeklyBoom brief.
        DanceGroupActivityBriefBoomBody dd = null;
        for (int i = 0; i < m_DGActvityList.Count; i++)
        {
            if (m_DGActvityList[i].Type == EDGActivityTypes.WeeklyBoom)
            {
                dd = m_DGActvityList[i] as DanceGroupActivityBriefBoomBody;
            }
        }

        return dd;
    }

    /// <summary>
    /// 获得舞团任务
    /// </summary>
    /// <returns></returns>
    public DanceGroupActivityBriefMissionBody GetDGMissionBody()
    {
        // Same scan, for the Mission brief; null when none is present.
        DanceGroupActivityBriefMissionBody dd = null;
        for (int i = 0; i < m_DGActvityList.Count; i++)
        {
            if (m_DGActvityList[i].Type == EDGActivityTypes.Mission)
            {
                dd = m_DGActvityList[i] as DanceGroupActivityBriefMissionBody;
            }
        }

        return dd;
    }
    /// <summary>
    /// 获取目标任务
    /// </summary>
    /// <returns></returns>
    public DanceGroupActivityBriefQuestBody GetBriefQuestBody()
    {
        // Same scan, for the Quest brief.
        DanceGroupActivityBriefQuestBody dd = null;
        for (int i = 0; i < m_DGActvityList.Count; i++)
        {
            if (m_DGActvityList[i].Type == EDGActivityTypes.Quest)
            {
                dd = m_DGActvityList[i] as DanceGroupActivityBriefQuestBody;
            }
        }

        return dd;
    }
    /// <summary>
    /// 舞团签到信息
    /// </summary>
    /// <param name="rsp"></param>
    public void SetDGSignInInfo(GetDGActivitySignInInfoRsp rsp)
    {
        // Failed responses are ignored and the previous sign-in info is kept.
        if (rsp.Error == Error.ErrorID.Success)
        {
            m_DGSignInInfo = rsp;
        }
    }
    /// <summary>
    /// 获得签到信息
    /// </summary>
    /// <returns></returns>
    public GetDGActivitySignInInfoRsp GetDGSignInInfo()
    {
        // Logs an error and returns null until SetDGSignInInfo has stored a successful response.
        GetDGActivitySignInInfoRsp dd = null;
        if (m_DGSignInInfo!=null)
        {
            dd = m_DGSignInInfo;
        }
        else
        {
            GlobalFunc.LogError("GetDGActivitySignInInfoRsp is Null!");
        }
        return dd;
    }
    /// <summary>
    /// 舞团任务信息
    /// </summary>
    /// <param name="rsp"></param>
    public void SetDGMissoin(GetDGActivityMissionInfoRsp rsp)
    {
        if (rsp.Error == Error.ErrorID.Success)
        {
            m_DGMissionInfo = rsp;
        }
    }
    public GetDGActivityMissionInfoRsp GetDGMissionInfo()
    {
        GetDGActivityMissionInfoRsp dd = null;
        if (m_DGMissionInfo!=null)
        {
            dd = m_DGMissionInfo;
        }
        else
        {
            GlobalFunc.LogError("GetDGActivityMissionInfoRsp is Null!");
        }
        return dd;
    }

    public DanceGroupActivityConfigSignInBody GetSignInConfig()
    {
        DanceGroupActivityConfigSignInBody dd = null;
        if (m_SignInConfig!=null)
        {
            dd = m_SignInConfig;
        }
        else
        {
            GlobalFunc.LogError("SignInConfig is Null!");
        }

        return dd;
    }
    /// <summary>
    /// 获得舞团涂鸦
    /// </summary>
    /// <returns></returns>
    public DanceGroupActivityBriefDoodleBody GetDoodleBody()
    {
        // Same scan, for the Doodle brief.
        DanceGroupActivityBriefDoodleBody dd = null;
        for (int i = 0; i < m_DGActvityList.Count; i++)
        {
            if (m_DGActvityList[i].Type == EDGActivityTypes.Doodle)
            {
                dd = m_DGActvityList[i] as DanceGroupActivityBriefDoodleBody;
            }
        }

        return dd;
    }

    /// <summary>
    /// 舞团物品Mall
    /// </summary>
    /// <param name="ItemList"></param>
    public void SetMallItemsInfo(List<DanceGroupStoreItemBody> ItemList)
    {
        // Unlock levels are collected only on the first call with a non-null list and reused
        // afterwards; RequiredGroupLevel values 1, 1, 3, 5, 3 give the list 1, 3, 5.
        if (m_UnlockLevelList.Count == 0 && ItemList != null)
        { 
            for(int i = 0; i < ItemList.Count; i++)
            {
                if(!m_UnlockLevelList.Contains(ItemList[i].RequiredGroupLevel))
                {
                    m_UnlockLevelList.Add(ItemList[i].RequiredGroupLevel);
                }
            }
        }
        // Cleared before the rebuild, so a null ItemList leaves the mall empty.
        m_DGMallItemList.Clear();
        List<MallItem> items = new List<MallItem>();
        if (ItemList != null)
        {
            for (int i = 0; i < ItemList.Count; i++)
            {
                // An item is listed when its required level is at most the next unlock level above
                // the group's level. With unlock levels 1, 3, 5 and group level 3, the next level
                // is 5, so items requiring 1, 3 or 5 are listed; at group level 5 no larger value
                // exists and the last one, 5, is returned. Requires the wrapper and its inner info
                // to be set.
                if (GetNextUnlockLevel(m_DGBaseInfo.DanceGroupInfo.level) >= ItemList[i].RequiredGroupLevel)
                {
                    MallItem item = new MallItem();
                    item.m_nId = ItemList[i].GameItemTemplateId;
                    item.RequiredGroupLevel = ItemList[i].RequiredGroupLevel;
                    item.RequiredResourceLevel1 = ItemList[i].RequiredResourceLevel1;
                    item.RequiredResourceLevel2 = ItemList[i].RequiredResourceLevel2;
                    item.RequiredResourceLevel3 = ItemList[i].RequiredResourceLevel3;
                    item.DiscountRatio = ItemList[i].DiscountRatio;

                    items.Add(item);
                }
            }
            m_DGMallItemList = items;
        }
    }

    /// <summary>
    /// 获取我的舞团Mall 衣饰道具
    /// </summary>
    /// <returns></returns>
    public List<MallItem> GetMallClothesInfo()
    {
        List<MallItem> itemlist = new List<MallItem>();
        for (int i = 0; i < m_DGMallItemList.Count; i++)
        {
            // Items with no ItemInfo are skipped and logged. Equipment is kept when its Sex is 0
            // or matches the main player's sex.
            if (m_DGMallItemList[i].ItemInfo != null)
            {
                if( ItemTypeFilter.IsEquip( (StaticData.EItemType)m_DGMallItemList[i].ItemInfo.Type) )
                {
                    if (m_DGMallItemList[i].ItemInfo.Sex == 0 || m_DGMallItemList[i].ItemInfo.Sex == (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex)
                    {
                        itemlist.Add(m_DGMallItemList[i]);
                    }
                }
            }
            if (m_DGMallItemList[i].ItemInfo == null)
            {
                GlobalFunc.LogError("item list do not have this item " + m_DGMallItemList[i].m_nId);
            }
        }
        return itemlist;
    }

    /// <summary>
    /// 获取我的舞团商城 其他道具
    /// </summary>
    /// <returns></returns>
    public List<MallItem> GetMallPropsInfo()
    {
        List<MallItem> itemlist = new List<MallItem>();
        for (int i = 0; i < m_DGMallItemList.Count; i++)
        {
            if (m_DGMallItemList[i].ItemInfo != null)
            {
                // The complement of GetMallClothesInfo: non-equipment items of any sex, with items
                // lacking ItemInfo logged.
                if(!ItemTypeFilter.IsEquip((StaticData.EItemType)m_DGMallItemList[i].ItemInfo.Type) )
                {
                    itemlist.Add(m_DGMallItemList[i]);
                }
            }
            else
            {
                GlobalFunc.LogError("item list do not have this item " + m_DGMallItemList[i].m_nId);
            }
        }
        return itemlist;
    }
    public void ClearData()
    {
        // Drops only the static reference; callers still holding the old instance keep seeing its
        // data, and the static m_DGActvity flag is not reset.
        s_Instance = null;
    }

    /// <summary>
    /// Returns the first stored level greater than level, in list order; when there is none it
    /// returns the last entry. The list must hold at least one level, because with none the final
    /// index is -1 and the access throws.
    /// </summary>
    public int GetNextUnlockLevel(int level)
    {
        for(int i = 0; i < m_UnlockLevelList.Count; i++)
        {
            if(m_UnlockLevelList[i] > level)
            {
                return m_UnlockLevelList[i];
            }
        }
        return m_UnlockLevelList[m_UnlockLevelList.Count - 1];
    }
    /// <summary>
    /// Reads the same flag as HaveDoodleRedPoint, without its refresh side effects.
    /// </summary>
    public bool HaveDrawReward() { return HaveDoodleRedPoint; }
    /// <summary>
    /// 舞团礼仪道具
    /// </summary>
    public List<DanceGroupEtiquetteItem> DanceGroupEtiquetteItems { get; set; }
}
