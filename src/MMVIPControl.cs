/*
 * Shows a window of MOMO member reward groups, one per member type, and keeps each group's claim
 * button in step with reward state held by VipLogic. On show, the groups are filled once from
 * static reward data and refreshed if VipLogic already has state; otherwise the window waits for a
 * member-state response. Listeners are registered in ReadyToShow and removed in AlreadyHide. A
 * claim response, a member-state response, a resumed game on the MOMO platform or new player info
 * each lead to a refresh.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

public class MMVIPControl : UIWindow
{
    /// <summary>
    /// Set in the inspector and matched to data and state by each entry's memberType;
    /// RefreshRewardState stops at the first match, so only the first of two groups with the same
    /// type would receive state.
    /// </summary>
    [SerializeField]
    private MMVIPRewardGroup[] m_MMVIPRewardGroups;
    /// <summary>
    /// Guards InitVipRewards so reward views are built once per window instance, even though both
    /// PrepareToShow and the member-state response call it.
    /// </summary>
    private bool m_InitedReward;

    private void HandleGameResume(bool params1)
    {
        // Only on the MOMO platform does resuming the game request the player's own info again.
        if (PCommonLogic.PlatformID == EPID.MOMO)
        {
            PCommonLogic.GetSelfMMInfo();
        }
    }

    private void HandleGetRewards()
    {
        // The member-state response may be the first moment VipLogic has reward data, so groups
        // are initialized here when PrepareToShow had to skip them.
        this.InitVipRewards();
        this.RefreshRewardState();
    }

    private void HandleMOMOReward(MomoMemberRewardRsp rsp)
    {
        if (rsp.errorCode != Error.ErrorID.Success)
        {
            // An error still falls through to the refresh below, so the group shows whatever
            // isReward the response carries.
            string content = SystemTips.GetTipsContent(rsp.errorCode.ToString());
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content, string.Empty, null, false), null, false);
        }
        // Only the group whose type was in the request is updated, not the whole state map.
        this.RefreshRewardState(rsp.req.memberType, rsp.isReward);
    }

    protected override void AlreadyHide()
    {
        EventManager.RemoveL2UEventListener<MomoMemberRewardRsp>("L2U_MomoMemberRewardRsp", new Callback<MomoMemberRewardRsp>(this.HandleMOMOReward));
        EventManager.RemoveL2UEventListener("L2U_GetMomoMemberStateRsp", new Callback(this.HandleGetRewards));
        EventManager.RemoveP2UEventListener<bool>("P2U_GameResume", new Callback<bool>(this.HandleGameResume));
        EventManager.RemoveP2UEventListener<MMInfo>("L2U_OnGetMMPlayerInfo", new Callback<MMInfo>(this.OnHandleGetMMPlayerInfo));
    }

    private void InitVipRewards()
    {
        if (!this.m_InitedReward)
        {
            if ((this.m_MMVIPRewardGroups != null) && (this.m_MMVIPRewardGroups.Length > 0))
            {
                for (int i = 0; i < this.m_MMVIPRewardGroups.Length; i++)
                {
                    // A group with no static data is left unfilled but still counts toward the
                    // done flag.
                    MomoMemberStaticData mMVIPRewardData = VipLogic.Instance.GetMMVIPRewardData(this.m_MMVIPRewardGroups[i].memberType);
                    if (mMVIPRewardData != null)
                    {
                        this.m_MMVIPRewardGroups[i].InitUI(mMVIPRewardData);
                    }
                }
            }
            // Set even when the array is null or empty, so a later call never retries.
            this.m_InitedReward = true;
        }
    }

    public void OnClickClose()
    {
        UIManager.HideUI(WndID);
    }

    private void OnHandleGetMMPlayerInfo(MMInfo info)
    {
        this.RefreshRewardState();
    }

    public void OnShowMMVIP()
    {
        PCommonLogic.CallPlatformMethod("showMMVIPPage", new string[0]);
    }

    protected override void PrepareToShow(object uiData)
    {
        // Without reward data in VipLogic both steps are deferred to HandleGetRewards.
        if (VipLogic.Instance.IsInitedMMVIPReward)
        {
            this.InitVipRewards();
            this.RefreshRewardState();
        }
    }

    protected override void ReadyToShow(object uiData)
    {
        EventManager.AddU2UEventListener<MomoMemberRewardRsp>("L2U_MomoMemberRewardRsp", new Callback<MomoMemberRewardRsp>(this.HandleMOMOReward));
        EventManager.AddU2UEventListener("L2U_GetMomoMemberStateRsp", new Callback(this.HandleGetRewards));
        EventManager.AddP2UEventListener<bool>("P2U_GameResume", new Callback<bool>(this.HandleGameResume));
        EventManager.AddP2UEventListener<MMInfo>("L2U_OnGetMMPlayerInfo", new Callback<MMInfo>(this.OnHandleGetMMPlayerInfo));
    }

    private void RefreshRewardState()
    {
        if (VipLogic.Instance.IsInitedMMVIPReward)
        {
            // Each map entry is routed to the group of the same type; a type with no group is
            // logged as an error instead.
            foreach (KeyValuePair<EMomoMemberType, bool> pair in VipLogic.Instance.MMVIPRewardStateMap)
            {
                this.RefreshRewardState(pair.Key, pair.Value);
            }
        }
    }

    private void RefreshRewardState(EMomoMemberType type, bool hasReward)
    {
        // Linear search over the inspector array; the first group whose memberType matches wins.
        MMVIPRewardGroup group = null;
        if ((this.m_MMVIPRewardGroups != null) && (this.m_MMVIPRewardGroups.Length > 0))
        {
            for (int i = 0; i < this.m_MMVIPRewardGroups.Length; i++)
            {
                if (this.m_MMVIPRewardGroups[i].memberType == type)
                {
                    group = this.m_MMVIPRewardGroups[i];
                    break;
                }
            }
        }
        if (group != null)
        {
            group.RefreshRewardState(hasReward);
        }
        else
        {
            GlobalFunc.LogError("have not get the MMVIPRewardGroup:" + type);
        }
    }
}
