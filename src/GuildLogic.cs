/*
 * Client-side handling for dance group (guild) traffic. A callback is registered per dance-group
 * response or notification protocol ID. Each callback unpacks the message body, updates shared
 * client state in MyDanceGroupData or the main player's attributes, and rebroadcasts the outcome
 * to the UI as a named event. Most failures go through ShowError, though a few handlers build
 * their own tips box or show nothing. A few members send requests themselves:
 * OnApplicationViewClick starts a chain in which the enter-group response sends a role-info
 * request, and that response stores the group and opens the guild window. RegistLogicMsg must run
 * before any handler can fire, and ClearLogicData wipes the two shared group data stores.
 */
using UnityEngine;
using System.Collections;
using Protocols;
using Protocols.Error;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Singleton logic module; its only instance is reached through Instance, since the constructor is
/// private.
/// </summary>
public class GuildLogic : LogicModule
{
    /// <summary>
    /// Stays null until Instance is first read, which then creates the one object and keeps it for
    /// later reads.
    /// </summary>
    private static GuildLogic s_Instance;

    public static GuildLogic Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new GuildLogic();
            }
            return s_Instance;
        }
    }

    private GuildLogic()
    {
    }

    /// <summary>
    /// Sends the invite for the group stored in the player's DanceGroupId attribute, then hides the
    /// operate panel at once without waiting for the reply. The reply is handled by
    /// OnHandleCanceInviteJoinDgRsp, which shows a bubble tip on success.
    /// </summary>
    public void InviteJoinDanceGroup(ulong roleId)
    {
        InviteFriendJoinDanceGroupReq req = new InviteFriendJoinDanceGroupReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        req.FriendRoleId = roleId;
        ClientNet.SendMessage(req);
        CommonUI.Instance.OperatePanel.SetViewVisible(false);
    }

    /// <summary>
    /// Set to true by OnApplicationViewClick and never cleared in this class; OpenMyGuild passes it
    /// as the bool payload of its broadcast.
    /// </summary>
    bool m_OpenApplicationView = false;
    /// <summary>
    /// Used as the check action of the apply-join notification built in OnHandleApplyJoinDGNtf, so
    /// tapping that tip runs this chain. The enter request's reply sends a role-info request, and
    /// that reply stores the group and opens the guild window.
    /// </summary>
    public void OnApplicationViewClick()
    {
        EnterRoleDanceGroupReq req = new EnterRoleDanceGroupReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(req);
        m_OpenApplicationView = true;
        // The wait targets the role-info response, not the enter response, because the enter
        // response only triggers the role-info request. The role-info reply is the real end of the
        // chain.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_GETROLEDANCEGROUPINFO_RSP);

        // Runs the polling coroutine on the GameMain.maingame host, so it advances once per frame
        // alongside the network chain started above.
        GameMain.maingame.StartCoroutine(OpenMyGuild());
    }
    /// <summary>
    /// Polls once per frame until MyDanceGroupData reports the player is in a dance group, then
    /// sends a single broadcast. The flag is not set anywhere in this class, so if it never turns
    /// true the coroutine keeps waiting.
    /// </summary>
    IEnumerator OpenMyGuild()
    {
        while (MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup == false)
        {
            yield return null;
        }

        // This event name uses an N2L prefix, unlike the L2U names used by the handlers, and
        // listeners must subscribe to this exact string.
        EventManager.BroadcastL2UEvent<bool>("N2L_GetRoleDanceGroupInfoRsp",
            m_OpenApplicationView, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Runs the base clear first, then empties both the player's own group data and the lobby data,
    /// so no stale group state survives into the next session.
    /// </summary>
    public override void ClearLogicData()
    {
        base.ClearLogicData();

        MyDanceGroupData.s_MyDanceGroupData.ClearData();

        DanceGroupLobbyData.dancegGroupLobbyData.ClearData();
    }

    /// <summary>
    /// Maps each protocol ID, cast to ushort, to its handler. A handler only runs for messages
    /// whose ID was attached here, so a new message type needs both a handler and a line in this
    /// list.
    /// </summary>
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETGROUPLISTPAGINGINFO_RSP, OnHandlGetGuildListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_APPLYJOINDANCEGROUP_RSP, OnHandleGuildApplyJoinRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_CANCELAPPLYJOINDANCEGROUP_RSP, OnHandleCancelApplyJoinGuildRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETDANCEGROUPINFOAPPLIEDLIST_RSP, OnHandleAppliedListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_CREATEDANCEGROUP_RSP, OnHandleCreateGuildRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_INVITEFRIENDJOIN_RSP, OnHandleCanceInviteJoinDgRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_CONFIRMFRIENDJOIN_RSP, OnHandleCanceConfirmJoinRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_CONFIRMFRIENDJOIN_NTF, OnHandleCanceConfirmJoinNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_REJECTJOINDANCEGROUPAPPLY_NTF, OnHandleRejectJoinDGNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETROLEDANCEGROUPINFO_RSP, OnHandleGetRoleDGInfoRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_ENTERROLEDANCEGROUP_RSP, OnHandleEnterDanceGroupRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_PLAYER_RENAME_DG_JOB_NAME_RSP, OnHandleRenameDGJobRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_PLAYER_CHANGE_DG_BADGE_RSP, OnHandleChangeDGBadgeRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_PLAYER_CHANGE_DG_MEMBER_JOB_RSP, OnHandleChangeMemberJobRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_PLAYER_KICK_DG_MEMBER_RSP, OnHandleKickDGMemberRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_PLAYER_DONATE_DG_RES_RSP, OnHandleDGDonateResRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_DonateEtiquetteRsp, OnHandleDGDonateEtiquetteRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETROLEDANCEGROUPMEMBERPAGINGINFO_RSP, OnHandleDGMemberListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_UPDATEDANCEGROUPINFO_NTF, OnHandleUpdateDGInfoNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETACTIVITYINFO_RSP, OnHandleGetActivityInfoRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETACTIVITYSIGNININFO_RSP, OnHandleDGSignInMemberInfoRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_SIGNINACTIVITYSIGNIN_RSP, OnHandleGetSginInRewardRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_ACTIVITYCONFIG_NTF, OnHandleDGActivityConfigNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_PLAYER_LEAVE_DG_RSP, OnHandleExitDGRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETACTIVITYMISSIONINFO_RSP, OnHandleGetMissionInfoRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_PLAYER_KICK_DG_MEMBER_NTF, OnHandleKickDGMemberNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETACTIVITYDOODLEINFO_RSP, OnHandleGetDoodleInfoRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_DOODLEACTIVITYDOODLE_RSP, OnHandleDrawDoodleRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_DRAWACTIVITYDOODLEFINISHREWARD_RSP, OnHandleGetDoodleRewardRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_ROLEMEMBERCHANGE_NTF, OnHandleChangeMemberInfoNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETSTOREINFO_RSP, OnHandleDGMallInfoRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_SUBMITSTOREPURCHASE_RSP, OnHandleDGBuyItemRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETJOINDANCEGROUPAPPLICANTLIST_RSP, OnHandleGetJoinDanceGroupApplicantListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_PLAYER_GET_DG_RECORD_LIST_RSP, OnHandlePlayerGetDanceGroupRecordListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_DISMISSDANCEGROUP_RSP, OnHandlePlayerDismissDanceGroupRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_CANCELDISMISSDANCEGROUP_RSP, OnHandlePlayerCancelDismissDanceGroupRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_EDITSUMMARY_RSP, OnHandleEditSummaryRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_EDITANNOUNCEMENT_RSP, OnHandleEditAnnouncementRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GETACTIVITYBOOMINFO_RSP, OnHandleGetActivityBoomInfoRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_DRAWACTIVITYMISSIONREWARD_RSP, OnHandleDrawActivityMissionRewardRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_DRAWACTIVITYBOOMREWARD_RSP, OnHandleDrawActivityBoomRewardRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_DISMISSDANCEGROUPCOUNTDOWN_NTF, OnHandleDGDismissCountNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_CANCELDISMISSDANCEGROUPCOUNTDOWN_NTF, OnHandleCancelDismissDanceGroupNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_DANCEGROUPDISMISSED_NTF, OnHandleDanceGroupDismissedNtf);

        // Notifications about incoming join applications, shared group configuration and job
        // authority changes.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_APPLYJOINDANCEGROUP_NTF, OnHandleApplyJoinDGNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_COMMONCONFIG_NTF, OnHandleCommonConfigNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_MEMBERAUTHORITYCHANGED_NTF, OnHandleMemberAuthorityChanged);

        // Guild rename uses a protocol ID outside the CMD_DANCEGROUP family but is handled here as
        // well.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_RENAME_GUILD_RSP, OnHandleRenameGuildRsp);

        // Red envelope list changes, opening and creation.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_RedEnvelopeListNtf, OnHandleRedEnvelopeListNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_OpenRedEnvelopeRsp, OnHandleOpenRedEnvelopeRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_CreateRedEnvelopeRsp, OnHandleGreateRedEnvelopeRsp);

        // Replies to the leader's approve and reject actions on join applications.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_APPROVEJOINDANCEGROUPAPPLY_RSP, OnHandleApproveApplyRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_REJECTJOINDANCEGROUPAPPLY_RSP, OnHandleRejectApplyRsp);
    }

    /// <summary>
    /// On success, shows a bubble tip and refreshes the local name from the request echoed back in
    /// msg.req. On failure, shows a tips box keyed by the error code's name. The body is used
    /// without a null check.
    /// </summary>
    void OnHandleRenameGuildRsp(Protocol netmsg)
    {
        RenameGuildRsp msg = netmsg.GetBody() as RenameGuildRsp;
        if (msg.error_code == ErrorID.Success)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Guild_RenameSuccess"), false);
            MyDanceGroupData.s_MyDanceGroupData.RefreshGuildName(msg.req.name);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.error_code.ToString()), string.Empty), null);
        }
    }

    /// <summary>
    /// Forwards the whole paging message to the UI on success. A null body is dropped silently,
    /// with no event and no error shown.
    /// </summary>
    void OnHandlGetGuildListRsp(Protocol protocl)
    {
        GetDanceGroupListPagingInfoRsp msg = protocl.GetBody() as GetDanceGroupListPagingInfoRsp;
        if (msg != null && msg.Error == ErrorID.Success)
        { 
            // dispatch event
            EventManager.BroadcastL2UEvent<GetDanceGroupListPagingInfoRsp>("L2U_DanceGroup_GetGroupListPagingInfoRsp",
                msg, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else if (msg != null)
        {
            ShowError(msg.Error);
        }
    }

    /// <summary>
    /// Passes the applied-group list along with two byte counts taken from the response: how many
    /// groups have been applied to, and how many more applications are available.
    /// </summary>
    void OnHandleAppliedListRsp(Protocol protocl)
    {
        PlayerGetDanceGroupInfoAppliedListRsp msg = protocl.GetBody() as PlayerGetDanceGroupInfoAppliedListRsp;
        if (msg != null && msg.error == ErrorID.Success)
        {
            EventManager.BroadcastL2UEvent<List<DanceGroupInfoApplied>, byte, byte>("L2U_DanceGroup_GetAppliedListRsp",
                     msg.listDGApplied, msg.AppliedGroupCount, msg.ApplyingGroupAvailableCount, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else if (msg != null)
        {
            ShowError(msg.error);
        }
    }

    /// <summary>
    /// The group id is broadcast before the error is checked, so listeners receive it on both
    /// success and failure. A failure additionally shows the error box.
    /// </summary>
    void OnHandleGuildApplyJoinRsp(Protocol protocl)
    {
        PlayerApplyJoinDanceGroupRsp msg = protocl.GetBody() as PlayerApplyJoinDanceGroupRsp;
        if (msg != null)
        {
            EventManager.BroadcastL2UEvent<uint>("L2U_DanceGroup_ApplyJoinRsp", msg.id,
                MessengerMode.DONT_REQUIRE_LISTENER);

            if (msg.error != ErrorID.Success)
            {
                ShowError(msg.error);
            }
        }
    }

    /// <summary>
    /// Only a successful cancel reaches the UI, carrying the id of the group whose application was
    /// withdrawn.
    /// </summary>
    void OnHandleCancelApplyJoinGuildRsp(Protocol protocl)
    {
        PlayerCancelApplyJoinDanceGroupRsp msg = protocl.GetBody() as PlayerCancelApplyJoinDanceGroupRsp;
        if (msg != null && msg.error == ErrorID.Success)
        {
            EventManager.BroadcastL2UEvent<uint>("L2U_DanceGroup_CancelApplyJoinRsp", 
                msg.id, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else if (msg != null)
        {
            ShowError(msg.error);
        }
    }

    /// <summary>
    /// Reply to InviteJoinDanceGroup; a successful send only produces a bubble tip and changes no
    /// stored state.
    /// </summary>
    void OnHandleCanceInviteJoinDgRsp(Protocol protocl)
    {
        InviteFriendJoinDanceGroupRsp rsp = protocl.GetBody() as InviteFriendJoinDanceGroupRsp;
        if (rsp.Error == ErrorID.Success)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("InviteSceneSendSuccess"), false);
        }
        else
        {
            ShowError(rsp.Error);
        }
    }
    /// <summary>
    /// Success leaves this handler with nothing to do; only a failure produces visible output,
    /// through ShowError.
    /// </summary>
    void OnHandleCanceConfirmJoinRsp(Protocol protocl)
    {
        ConfirmFriendJoinDanceGroupInvitingRsp rsp = protocl.GetBody() as ConfirmFriendJoinDanceGroupInvitingRsp;
        if (rsp.Error == ErrorID.Success)
        {

        }
        else
        {
            ShowError(rsp.Error);
        }
    }
    /// <summary>
    /// Turns a received group invitation into an entry in the invite prompt queue.
    /// </summary>
    void OnHandleCanceConfirmJoinNtf(Protocol protocl)
    {
        ConfirmFriendJoinDanceGroupInvitingNtf ntf = protocl.GetBody() as ConfirmFriendJoinDanceGroupInvitingNtf;
        // A null body is replaced with a default-constructed one, so an invite entry is still
        // pushed, holding default field values.
        if (ntf == null)
        {
            ntf = new ConfirmFriendJoinDanceGroupInvitingNtf();
        }
        // The group level is converted to a string here because InviteInfor stores DGLevel as
        // text.
        InviteInfor inviteInfo = new InviteInfor() {
            FromRoleName = ntf.InvitorName,
            JoinDGId = ntf.JoiningDanceGroupId,
            JoinDGName = ntf.JoiningDanceGroupName,
            BradgeIndex = ntf.DanceGrpupBadge,
            DGLevel = ntf.DanceGroupLevel.ToString(),
            InviterId = ntf.InviterId,
        };
        CommonUI.Instance.DGInviteControl.Push(inviteInfo);
    }

    /// <summary>
    /// Ignored when the body is null or the group id is 0. Otherwise the group id is inserted into
    /// the tip text and broadcast.
    /// </summary>
    void OnHandleRejectJoinDGNtf(Protocol protocl)
    {
        RejectJoinDanceGroupApplyNtf ntf = protocl.GetBody() as RejectJoinDanceGroupApplyNtf;
        if (ntf != null && ntf.GroupId != 0)
        {
            CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("Guild_BeRejectJoinTip", ntf.GroupId.ToString()));

            EventManager.BroadcastL2UEvent<uint>(
                "L2U_DanceGroup_RejectJoinDanceGroupApplyNtf",
                ntf.GroupId, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// On success, the new group id is written into the player's attributes by merging a one-entry
    /// dictionary keyed "DanceGroupId". The not-enough-item error is kept out of the generic error
    /// box. Whatever the outcome, listeners receive the error code, so they see that case too.
    /// </summary>
    void OnHandleCreateGuildRsp(Protocol protocl)
    {
        PlayerCreateDanceGroupRsp msg = protocl.GetBody() as PlayerCreateDanceGroupRsp;
        MyDanceGroupData.s_MyDanceGroupData.RequiredItemId = msg.RequiredItemId;
        if (msg != null)
        {
            if (msg.error == ErrorID.Success)
            {
                // update attr
                Dictionary<string, object> dict =
                    new Dictionary<string, object>();
                dict.Add("DanceGroupId",
                    msg.GroupId);

                GamePlayer.MainPlayer.PlayerAttr.AttrData.Merge(dict);
            }
            else if (msg.error != ErrorID.DG_CreatingGroupNotEnoughItem)
            {
                ShowError(msg.error);
            }

            EventManager.BroadcastL2UEvent<ErrorID>("L2U_DanceGroup_PlayerCreateDanceGroupRsp",
                msg.error, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Second step of the OnApplicationViewClick chain: a successful enter sends a role-info
    /// request for the group id held in the player's attributes.
    /// </summary>
    void OnHandleEnterDanceGroupRsp(Protocol protocol)
    {
        EnterRoleDanceGroupRsp msg = protocol.GetBody() as EnterRoleDanceGroupRsp;
        if (msg.ErrorCode == ErrorID.Success)
        {
            // request role guild info
            GetRoleDanceGroupInfoReq req = new GetRoleDanceGroupInfoReq();
            req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            ClientNet.SendMessage(req);
        }
        else
        {
            ShowError(msg.ErrorCode);
        }
    }

    /// <summary>
    /// Final step of the chain. The group data is stored before the guild window's async open
    /// begins, and own member info is set right after.
    /// </summary>
    void OnHandleGetRoleDGInfoRsp(Protocol protocol)
    {
        GetRoleDanceGroupInfoRsp msg = protocol.GetBody() as GetRoleDanceGroupInfoRsp;
        if (msg.ErrorCode == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.SetMyDanceGroup(msg);
            // Opens UI_MyGuild on top of whichever window the current scene reports, using
            // GameMain.maingame to run the async load.
            GameMain.maingame.StartCoroutine(UIManager.ShowUIAsync<object>(EWndID.UI_MyGuild, null, GlobalFunc.GetCurSceneWndID()));

            MyDanceGroupData.s_MyDanceGroupData.SetMyDGMemberInfo(msg.RoleMemberInfo);
        }
        else
        {
            ShowError(msg.ErrorCode);
        }
    }
    void OnHandleDGNotesInfoRsp(Protocol protocol)
    {
        PlayerGetDanceGroupRecordListRsp prp = protocol.GetBody() as PlayerGetDanceGroupRecordListRsp;
        if (prp.error == ErrorID.Success)
        {

        }
        else
        {
            ShowError(prp.error);
        }
    }

    /// <summary>
    /// On success, updates job names from the echoed request and subtracts a fixed 1000 from the
    /// locally cached resource value without waiting for a server update. For example, a cached
    /// 5000 becomes 4000. Failures are not shown here; only the error code reaches listeners, which
    /// are notified in both cases.
    /// </summary>
    void OnHandleRenameDGJobRsp(Protocol protocol)
    {
        PlayerRenameDGJobNameRsp msg = protocol.GetBody() as PlayerRenameDGJobNameRsp;
        if (msg.error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.UpdateJobName(msg.req.dictJobName);
            MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.resource -= 1000;
        }

        EventManager.BroadcastL2UEvent<ErrorID>("L2U_DanceGroup_PlayerRenameJobNameRsp"
            , msg.error, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// The new badge comes from the request echoed in the response, not from a separate field.
    /// </summary>
    void OnHandleChangeDGBadgeRsp(Protocol protocol)
    {
        PlayerChangeDGBadgeRsp msg = protocol.GetBody() as PlayerChangeDGBadgeRsp;
        if (msg.error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.UpdateBadge(msg.req.newBadge);
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_PlayerChangeDGBadgeRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.error);
        }
    }

    /// <summary>
    /// Applies the member id and new job from the echoed request to the local member data before
    /// telling the UI to refresh.
    /// </summary>
    void OnHandleChangeMemberJobRsp(Protocol protocol)
    {
        PlayerChangeMemberJobRsp msg = protocol.GetBody() as PlayerChangeMemberJobRsp;
        if (msg.error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.ModifyMemberJob(msg.req.id, msg.req.job);
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_PlayerChangeMemberJobRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.error);
        }
    }

    /// <summary>
    /// Refreshes the cached overall group info, notifies the UI, then updates the menu bar's dance
    /// group icon. The body is used without a null check.
    /// </summary>
    void OnHandleUpdateDGInfoNtf(Protocol protocol)
    {
        UpdateDanceGroupInfoNtf msg = protocol.GetBody() as UpdateDanceGroupInfoNtf;
        MyDanceGroupData.s_MyDanceGroupData.UpdateDanceGroupInfo(msg.OverallInfo);

        EventManager.BroadcastL2UEvent("L2U_DanceGroup_UpdateDanceGroupInfoNtf",
            MessengerMode.DONT_REQUIRE_LISTENER);

        CommonUI.Instance.MenuBar.RefreshDGIconStatus();
    }

    void OnHandleDGMemberUpdateNtf(Protocol protocol)
    {
        RoleMemberChangedNtf ntf = protocol.GetBody() as RoleMemberChangedNtf;
        MyDanceGroupData.s_MyDanceGroupData.UpdateMemberInfoSelf(ntf);
    }

    /// <summary>
    /// On success, forwards the resources actually added, keyed by resource type, so the UI can
    /// show the amounts.
    /// </summary>
    void OnHandleDGDonateResRsp(Protocol protocol)
    {
        PlayerDonateDGResourceRsp msg = protocol.GetBody() as PlayerDonateDGResourceRsp;
        if (msg.error == ErrorID.Success)
        {
            EventManager.BroadcastL2UEvent<Dictionary<GameResourceTypes, int>>("L2U_DanceGroup_PlayerDonateDGResourceRsp",
                msg.addedResources, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.error);
        }
    }

    /// <summary>
    /// On success, forwards the etiquette change amount as an int.
    /// </summary>
    void OnHandleDGDonateEtiquetteRsp(Protocol protocol)
    {
        DanceGroupDonateEtiquetteRsp msg = protocol.GetBody() as DanceGroupDonateEtiquetteRsp;
        if (msg.errCode== ErrorID.Success)
        {
            EventManager.BroadcastL2UEvent<int>("L2U_DanceGroup_PlayerDonateDGEtiquetteRsp",
                msg.etiquetteChanged, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.errCode);
        }
    }

    /// <summary>
    /// Passes the approved role id to AddBeAppliedList before notifying the UI.
    /// </summary>
    void OnHandleApproveApplyRsp(Protocol protocol)
    {
        ApproveJoinDanceGroupApplyRsp msg = protocol.GetBody() as ApproveJoinDanceGroupApplyRsp;
        if (msg.error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.AddBeAppliedList(msg.RoleId);
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_ApproveJoinApplyRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.error);
        }
    }

    /// <summary>
    /// Caches the current page of members first, then broadcasts the list together with the total
    /// page count and the page number.
    /// </summary>
    void OnHandleDGMemberListRsp(Protocol protocol)
    {
        GetRoleDanceGroupMemberPagingInfoRsp msg = protocol.GetBody() as GetRoleDanceGroupMemberPagingInfoRsp;
        if (msg.error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.SetCurMemberInfoList(msg.listMembers);
            EventManager.BroadcastL2UEvent<List<DGMemberInfo>, int, int>("L2U_DanceGroup_GetRoleMemberPagingInfoRsp",
                msg.listMembers, msg.totalPageCount, msg.page, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.error);
        }
    }

    /// <summary>
    /// Removes the rejected role id from the local applicant data before notifying the UI.
    /// </summary>
    void OnHandleRejectApplyRsp(Protocol protocol)
    {
        RejectJoinDanceGroupApplyRsp msg = protocol.GetBody() as RejectJoinDanceGroupApplyRsp;

        if (msg.error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.RemoveBeApplied(msg.RoleId);
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_RejectJoinDanceGroup",
                MessengerMode.DONT_REQUIRE_LISTENER);

        }
        else
        {
            ShowError(msg.error);
        }
    }

    /// <summary>
    /// Removes the kicked member, named by the echoed request's id, from local data before
    /// notifying the UI.
    /// </summary>
    void OnHandleKickDGMemberRsp(Protocol protocol)
    {
        PlayerKickDanceGroupMemberRsp msg = protocol.GetBody() as PlayerKickDanceGroupMemberRsp;
        if (msg.error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.ReMoveMember(msg.req.id);
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_PlayerKickMemberRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.error);
        }
    }

    /// <summary>
    /// A successful response with an empty activity set is treated as bad data: an error is logged,
    /// nothing is stored and no event fires. Otherwise the activity list, own member info and daily
    /// value are all stored before the broadcast, so listeners read fresh data.
    /// </summary>
    void OnHandleGetActivityInfoRsp(Protocol protocol)
    {
        GetDanceGroupActivityInfoRsp msg = protocol.GetBody() as GetDanceGroupActivityInfoRsp;
        if (msg.Error == ErrorID.Success)
        {
            if (msg.ActivitySet.Count >= 1)
            {
                MyDanceGroupData.s_MyDanceGroupData.SetActivityListInfo(msg.ActivitySet);

                MyDanceGroupData.s_MyDanceGroupData.SetMyDGMemberInfo(msg.RoleMemberInfo);

                // 每日的展示
                MyDanceGroupData.s_MyDanceGroupData.DailyExploit = msg.DailyExploit;

                EventManager.BroadcastL2UEvent("L2U_DanceGroup_GetActivityInfoRsp",
                    MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                GlobalFunc.LogError("Not enough dance group activity data!");
            }
        }
        else
        {
            ShowError(msg.Error);
        }
    }

    /// <summary>
    /// Data is stored and broadcast only when the call succeeds and the member set has at least one
    /// entry. A successful but empty or null set does nothing, with no event and no error box.
    /// </summary>
    void OnHandleDGSignInMemberInfoRsp(Protocol protocol)
    {
        GetDGActivitySignInInfoRsp msg = protocol.GetBody() as GetDGActivitySignInInfoRsp;
        if (msg.Error == ErrorID.Success && msg.SignInMemberSet != null && msg.SignInMemberSet.Count > 0)
        {
            MyDanceGroupData.s_MyDanceGroupData.SetDGSignInInfo(msg);
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_GetActivitySignInInfoRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else if (msg.Error != ErrorID.Success)
        {
            ShowError(msg.Error);
        }
    }

    /// <summary>
    /// Stores the reward list, then refreshes the sign-in body, then notifies the UI, so listeners
    /// see both updates.
    /// </summary>
    void OnHandleGetSginInRewardRsp(Protocol protocol)
    {
        SignInDGActivityRsp msg = protocol.GetBody() as SignInDGActivityRsp;
        if (msg.Error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.SetSignInRewardList(msg.ResourceSet);
            MyDanceGroupData.s_MyDanceGroupData.UpdateDGSignInBody();
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_SignInActivityRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.Error);
        }
    }

    /// <summary>
    /// A null config set drops the whole message, including its announcement. Otherwise the config
    /// is stored and the group announcement is injected into the system dance group chat channel as
    /// a system message.
    /// </summary>
    void OnHandleDGActivityConfigNtf(Protocol protocol)
    {
        DanceGroupActivityConfigNtf msg = protocol.GetBody() as DanceGroupActivityConfigNtf;
        if (msg.ActivityConfigSet != null)
        {
            MyDanceGroupData.s_MyDanceGroupData.SetDGActivityConfig(msg.ActivityConfigSet);

            // chat to chat
            SystemChatNtf chatMsg = new SystemChatNtf();
            chatMsg.channel = EChatChannel.System_DanceGroup;
            chatMsg.message = msg.GroupAnnouncement;
            ChatLogic.Instance.ProcessSystemChatNtf(chatMsg);
        }
    }

    void OnHandleExitDGRsp(Protocol protocol)
    {
        // A null body is replaced with a default-constructed response, so the error check below
        // always has an object to read.
        PlayerLeaveDanceGroupRsp rsp = protocol.GetBody() as PlayerLeaveDanceGroupRsp ?? new PlayerLeaveDanceGroupRsp();
        if (rsp.error == ErrorID.Success)
        {
            // Leaving is recorded locally by setting the player's dance group id to 0.
            GamePlayer.MainPlayer.PlayerAttr.AttrData.SetDanceGroupId(0);
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_PlayerLeaveRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(rsp.error);
        }
    }

    /// <summary>
    /// Does nothing when there is no main player. Otherwise it resets the player's group id to 0
    /// and pushes a notification-type tip with no check or ignore action.
    /// </summary>
    void OnHandleKickDGMemberNtf(Protocol protocol)
    {
        if (GamePlayer.MainPlayer != null)
        {
            GamePlayer.MainPlayer.PlayerAttr.AttrData.SetDanceGroupId(0);
            string tipContent = SystemTips.GetTipsContent("DG_BeKick");
            CommonUI.Instance.TieshiTips.Push(tipContent, new MsgBoxItemModel
            {
                IconType = EMsgBoxItemIconType.DanceGroup,
                MsgText = tipContent,
                MsgType = EMsgBoxItemMsgType.Notification,
                OnCheckAction = null,
                OnIgnoreAction = null,
                ReceivedTime = System.DateTime.Now,
            });

            EventManager.BroadcastL2UEvent("L2U_DanceGroup_PlayerKickMemberNtf",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Stores the doodle state and tells the UI to redraw.
    /// </summary>
    void OnHandleGetDoodleInfoRsp(Protocol protocol)
    {
        GetDGActivityDoodlenInfoRsp msg = protocol.GetBody() as GetDGActivityDoodlenInfoRsp;
        if (msg.Error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.SetDoodleInfoBody(msg.DoodleInfo);
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_GetActivityDoodleInfoRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.Error);
        }
    }

    /// <summary>
    /// Stores the updated doodle state and broadcasts which brush type was used.
    /// </summary>
    void OnHandleDrawDoodleRsp(Protocol protocol)
    {
        DoodleDGActivityDoodleRsp msg = protocol.GetBody() as DoodleDGActivityDoodleRsp;
        if (msg.Error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.SetDoodleInfoBody(msg.DoodleInfo);
            EventManager.BroadcastL2UEvent<EDGActivityDoodleBrushTypes>("L2U_DanceGroup_DoodleActivityDoodleRsp", 
                msg.PaintBrushType, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.Error);
        }
    }

    /// <summary>
    /// On success, clears the doodle red point flag. The event name has no L2U prefix, so listeners
    /// must use this exact string.
    /// </summary>
    void OnHandleGetDoodleRewardRsp(Protocol protoclo)
    {
        DrawDGActivityDoodleFinishRewardRsp msg = protoclo.GetBody() as DrawDGActivityDoodleFinishRewardRsp;
        if (msg.Error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.HaveDoodleRedPoint = false;
            EventManager.BroadcastL2UEvent("DrawDGActivityDoodleFinishRewardRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            ShowError(msg.Error);
        }
    }

    /// <summary>
    /// Overwrites the cached own member info from the notification and tells the UI. The body is
    /// used without a null check.
    /// </summary>
    void OnHandleChangeMemberInfoNtf(Protocol protocol)
    {
        RoleMemberChangedNtf msg = protocol.GetBody() as RoleMemberChangedNtf;
        MyDanceGroupData.s_MyDanceGroupData.SetMyDGMemberInfo(msg.MemberInfo);

        EventManager.BroadcastL2UEvent("L2U_DanceGroup_RoleMemberChangeNtf",
                MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// The event is broadcast after both success and failure, so listeners hear back either way;
    /// only success refreshes the cached store data.
    /// </summary>
    void OnHandleDGMallInfoRsp(Protocol protocol)
    {          
        GetDanceGroupStoreInfoRsp msg = protocol.GetBody() as GetDanceGroupStoreInfoRsp;
        if (msg.Error == ErrorID.Success)
        {
            MyDanceGroupData.s_MyDanceGroupData.ReFreshDgMallData(msg);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.Error.ToString()), string.Empty), null);
        }
        // dispatch event
        EventManager.BroadcastL2UEvent("L2U_DanceGroup_GetStoreInfoRsp", 
            MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Forwards the message with no error or null check, leaving both to listeners.
    /// </summary>
    void OnHandleGetMissionInfoRsp(Protocol protocol)
    {
        GetDGActivityMissionInfoRsp msg = protocol.GetBody() as GetDGActivityMissionInfoRsp;
        EventManager.BroadcastL2UEvent<GetDGActivityMissionInfoRsp>("L2U_DanceGroup_GetActivityMissionInfoRsp",
            msg, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// On success, broadcasts the applicant list and total page count; a null body is ignored.
    /// </summary>
    void OnHandleGetJoinDanceGroupApplicantListRsp(Protocol protocol)
    {
        GetJoinDanceGroupApplicantListRsp msg = protocol.GetBody() as GetJoinDanceGroupApplicantListRsp;
        if (msg != null)
        {
            if (msg.error == ErrorID.Success)
            {
                EventManager.BroadcastL2UEvent<List<JoinDanceGroupApplicantBody>, int>(
                    "L2U_DanceGroup_GetJoinApplicantListRsp", msg.listBeApplyInfo, msg.totalPageCount,
                    MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(msg.error);
            }
        }
    }

    /// <summary>
    /// On success, broadcasts the group record list; a null body is ignored.
    /// </summary>
    void OnHandlePlayerGetDanceGroupRecordListRsp(Protocol protocol)
    {
        PlayerGetDanceGroupRecordListRsp msg = protocol.GetBody() as PlayerGetDanceGroupRecordListRsp;
        if (msg != null)
        {
            if (msg.error == ErrorID.Success)
            {
                EventManager.BroadcastL2UEvent<List<DanceGroupRecordBody>>("L2U_DanceGroup_PlayerGetRecordListRsp",
                    msg.listRecords, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(msg.error);
            }
        }
    }

    /// <summary>
    /// On success, broadcasts the time left before the group is dismissed.
    /// </summary>
    void OnHandlePlayerDismissDanceGroupRsp(Protocol protocol)
    {
        PlayerDismissDanceGroupRsp msg = protocol.GetBody() as PlayerDismissDanceGroupRsp;
        if (msg != null)
        {
            if (msg.error == ErrorID.Success)
            {
                EventManager.BroadcastL2UEvent<int>("L2U_DanceGroup_PlayerDismissDanceGroupRsp",
                    msg.leftTime, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(msg.error);
            }
        }
    }

    /// <summary>
    /// The local dismiss countdown is reset to 0 before the body is checked, so it is cleared even
    /// when the body is null or the call failed.
    /// </summary>
    void OnHandlePlayerCancelDismissDanceGroupRsp(Protocol protocol)
    {
        PlayerCancelDismissDanceGroupRsp msg = protocol.GetBody() as PlayerCancelDismissDanceGroupRsp;
        MyDanceGroupData.s_MyDanceGroupData.DismissCount = 0;
        if (msg != null)
        {
            if (msg.error == ErrorID.Success)
            {
                EventManager.BroadcastL2UEvent("L2U_DanceGroup_PlayerCancelDismissDanceGroupRsp",
                    MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(msg.error);
            }
        }
    }

    /// <summary>
    /// On success, writes the new summary from the echoed request into the cached group info, then
    /// broadcasts the same text.
    /// </summary>
    void OnHandleEditSummaryRsp(Protocol protocol)
    {
        EditDanceGroupSummaryRsp rsp = protocol.GetBody() as EditDanceGroupSummaryRsp;
        if (rsp != null)
        {
            if (rsp.Error == ErrorID.Success)
            {
                MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.summary = rsp.Req.NewContents;

               EventManager.BroadcastL2UEvent<string>("L2U_DanceGroup_EditSummaryRsp", 
                rsp.Req.NewContents, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(rsp.Error);
            }
        }
    }

    /// <summary>
    /// Same pattern as the summary edit, applied to the announcement field.
    /// </summary>
    void OnHandleEditAnnouncementRsp(Protocol protocol)
    {
        EditDanceGroupAnnouncementRsp rsp = protocol.GetBody() as EditDanceGroupAnnouncementRsp;
        if (rsp != null)
        {
            if (rsp.Error == ErrorID.Success)
            {
                MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.announcement = rsp.Req.NewContents;

                EventManager.BroadcastL2UEvent<string>("L2U_DanceGroup_EditAnnouncementRsp",
                rsp.Req.NewContents, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(rsp.Error);
            }
        }
    }

    /// <summary>
    /// On success, forwards the stage reward list for the boom activity.
    /// </summary>
    void OnHandleGetActivityBoomInfoRsp(Protocol protocol)
    {
        GetDGActivityBoomInfoRsp rsp = protocol.GetBody() as GetDGActivityBoomInfoRsp;
        if (rsp != null)
        {
            if (rsp.Error == ErrorID.Success)
            {
                EventManager.BroadcastL2UEvent<List<DGActivityBoomStageRewardItemBody>>("L2U_DanceGroup_GetActivityBoomInfoRsp",
                rsp.StageRewardItemSet, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(rsp.Error);
            }
        }
    }

    /// <summary>
    /// On success, sends a bare event with no payload.
    /// </summary>
    void OnHandleDrawActivityMissionRewardRsp(Protocol protocol)
    {
        DrawDGActivityMissionRewardRsp msg = protocol.GetBody() as DrawDGActivityMissionRewardRsp;
        if (msg != null)
        {
            if (msg.Error == ErrorID.Success)
            {
                EventManager.BroadcastL2UEvent("L2U_DanceGroup_DrawActivityMissionRewardRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(msg.Error);
            }
        }
    }

    /// <summary>
    /// Shows a purchase-success box or the error box, then always broadcasts the error code and the
    /// item template id so listeners can react either way.
    /// </summary>
    void OnHandleDGBuyItemRsp(Protocol protocol)
    {
        SubmitDanceGroupStorePurchaseRsp msg = protocol.GetBody() as SubmitDanceGroupStorePurchaseRsp;
        if (msg.Error == ErrorID.Success)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_BuySuccess"), string.Empty), null);
        }
        else
        {
            ShowError(msg.Error);
        }

        EventManager.BroadcastL2UEvent<ErrorID, int>("L2U_DanceGroup_SubmitStorePurchaseRsp",
            msg.Error, msg.GameItemTemplateId, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Failures show the same tips box ShowError would build, written out in place.
    /// </summary>
    void OnHandleDrawActivityBoomRewardRsp(Protocol protocol)
    {
        DrawDGActivityBoomRewardRsp msg = protocol.GetBody() as DrawDGActivityBoomRewardRsp;
        if (msg != null)
        {
            if (msg.Error == ErrorID.Success)
            {
                EventManager.BroadcastL2UEvent("L2U_DanceGroup_DrawActivityBoomRewardRsp",
                MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.Error.ToString()), string.Empty), null);
            }
        }
    }

    /// <summary>
    /// Only a positive time left is stored. The value is saved together with
    /// Time.realtimeSinceStartup at receipt; for example, 3600 received at 120.5 stores both
    /// numbers. A zero or negative value is ignored entirely.
    /// </summary>
    void OnHandleDGDismissCountNtf(Protocol protocol)
    {
        DismissDanceGroupCountDownNtf msg = protocol.GetBody() as DismissDanceGroupCountDownNtf;
        if (msg.leftTime > 0)
        {
            MyDanceGroupData.s_MyDanceGroupData.DismissCount = msg.leftTime;
            MyDanceGroupData.s_MyDanceGroupData.DismissTimeOffset = Time.realtimeSinceStartup;
       
            EventManager.BroadcastL2UEvent<int>("L2U_DanceGroup_DismissDanceGroupCountDownNtf",
                msg.leftTime, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Clears the local countdown. The event name uses a lowercase "L2u" prefix, so subscribers
    /// must match that spelling exactly.
    /// </summary>
    void OnHandleCancelDismissDanceGroupNtf(Protocol protocol)
    {
        MyDanceGroupData.s_MyDanceGroupData.DismissCount = 0;

        EventManager.BroadcastL2UEvent("L2u_DanceGroup_CancelDismissDanceGroupNtf",
            MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Only clears the countdown and notifies listeners; the player's dance group id is not changed
    /// in this handler.
    /// </summary>
    void OnHandleDanceGroupDismissedNtf(Protocol protocol)
    {
        MyDanceGroupData.s_MyDanceGroupData.DismissCount = 0;

        EventManager.BroadcastL2UEvent("L2U_DanceGroup_DanceGroupDismissedNtf",
            MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Pushes a tip naming the applicant. Its check action is OnApplicationViewClick, so acting on
    /// the tip runs the enter and role-info chain that opens the guild window.
    /// </summary>
    void OnHandleApplyJoinDGNtf(Protocol protocol)
    {
        PlayerApplyJoinDanceGroupNtf msg = protocol.GetBody() as PlayerApplyJoinDanceGroupNtf;
        if (msg != null)
        {
            string tipContent = SystemTips.GetTipsContent("DG_SomeoneApplyJoin", msg.roleName);
            CommonUI.Instance.TieshiTips.Push(tipContent, new MsgBoxItemModel
            {
                IconType = EMsgBoxItemIconType.DanceGroup,
                MsgText = tipContent,
                MsgType = EMsgBoxItemMsgType.MissingInfo,
                OnCheckAction = OnApplicationViewClick,
                OnIgnoreAction = null,
                ReceivedTime = System.DateTime.Now,
            });

            EventManager.BroadcastL2UEvent("L2U_DanceGroup_NewPlayerWantJoinNtf",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// A null body is replaced with a default config, so CommonConfig is never set to null by this
    /// handler.
    /// </summary>
    void OnHandleCommonConfigNtf(Protocol protocol)
    {
        DanceGroupCommonConfigInfoNtf msg = protocol.GetBody() as DanceGroupCommonConfigInfoNtf;
        if (msg == null)
        {
            MyDanceGroupData.s_MyDanceGroupData.CommonConfig = new DanceGroupCommonConfigInfoNtf();
        }
        else
        {
            MyDanceGroupData.s_MyDanceGroupData.CommonConfig = msg;
        }
    }

    /// <summary>
    /// Replaces the whole job authority table with the received list, then notifies listeners.
    /// </summary>
    void OnHandleMemberAuthorityChanged(Protocol protocol)
    {
        MemberAuthorityChangedNtf msg = protocol.GetBody() as MemberAuthorityChangedNtf;
        if (msg != null)
        {
            MyDanceGroupData.s_MyDanceGroupData.DictJobAuthority = msg.AuthorityList;
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_MemberAuthorityChangedNtf",
                MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Applies a list change chosen by opType and reports that op type to listeners.
    /// </summary>
    void OnHandleRedEnvelopeListNtf(Protocol protocol)
    {
        DanceGroupRedEnvelopListNtf msg = protocol.GetBody() as DanceGroupRedEnvelopListNtf;
        GuildFortuneEnvelopeData redData = MyDanceGroupData.s_MyDanceGroupData.EnvelopeData;
        if (msg != null)
        {
            // Init, Set and Del each apply to the local envelope data and broadcast their own op
            // type. Any other value changes no list and sends no event, but the one-time setup
            // below still runs.
            if (msg.opType == EnvelopeOpType.Init)
            {
                redData.Init(msg.redEnvelopeList);

                EventManager.BroadcastL2UEvent<EnvelopeOpType>("L2U_DanceGroup_DanceGroupRedEnvelopListNtf",
                    EnvelopeOpType.Init, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else if (msg.opType == EnvelopeOpType.Set)
            {
                redData.SetEnvelope(msg.redEnvelopeList);

                EventManager.BroadcastL2UEvent<EnvelopeOpType>("L2U_DanceGroup_DanceGroupRedEnvelopListNtf",
                EnvelopeOpType.Set, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else if (msg.opType == EnvelopeOpType.Del)
            {
                redData.DeleteEnvelope(msg.redEnvelopeList);

                EventManager.BroadcastL2UEvent<EnvelopeOpType>("L2U_DanceGroup_DanceGroupRedEnvelopListNtf",
                EnvelopeOpType.Del, MessengerMode.DONT_REQUIRE_LISTENER);
            }

            // The advanced, normal and small setup runs only while IsInitMbAndCount is false,
            // which after this block means the first non-null message that arrives. Later messages
            // skip it until something else resets the flag.
            if (!redData.IsInitMbAndCount)
            {
                redData.InitAdvanced(msg.redenvelope_advanced);
                redData.InitNormal(msg.redenvelope_normal);
                redData.InitSmall(msg.redenvelope_small);
                redData.IsInitMbAndCount = true;
            }
        }
    }

    /// <summary>
    /// On success, broadcasts the id of the opened envelope.
    /// </summary>
    void OnHandleOpenRedEnvelopeRsp(Protocol protocol)
    {
        DanceGroupOpenRedEnvelopeRsp msg = protocol.GetBody() as DanceGroupOpenRedEnvelopeRsp;
        if (msg != null)
        {
            if (msg.errCode == ErrorID.Success)
            {
                EventManager.BroadcastL2UEvent<int>("L2U_DanceGroup_DanceGroupOpenRedEnvelopeRsp",
                    msg.redEnvelopeId, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.errCode.ToString()), string.Empty), null);
            }  
        }
    }

    /// <summary>
    /// Only a failed create produces output; success relies on other traffic, such as the envelope
    /// list notification, for updates.
    /// </summary>
    void OnHandleGreateRedEnvelopeRsp(Protocol protocol)
    {
        DanceGroupCreateRedEnvelopeRsp msg = protocol.GetBody() as DanceGroupCreateRedEnvelopeRsp;
        if (msg != null)
        {
            if (msg.errCode != ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.errCode.ToString()), string.Empty), null);
            }
        }
    }

    /// <summary>
    /// Looks up the tip text using the enum member's name; for example,
    /// ErrorID.DG_CreatingGroupNotEnoughItem becomes the key "DG_CreatingGroupNotEnoughItem". The
    /// result is shown in an OK box with an empty second field and no callback.
    /// </summary>
    void ShowError(ErrorID error)
    {
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(error.ToString()), string.Empty), null);
    }
}
