/*
 * Keeps the client-side VIP state for the local player and answers queries about VIP privileges
 * from static configuration. Server messages arrive through the handlers registered in
 * RegistLogicMsg and RegisterLogicEvent. Each handler updates the shared fields (fairy dictionary,
 * reward flags, Momo member maps) and then broadcasts an L2U event so the UI can re-read them. The
 * two send methods start a network wait and push a request; their replies come back through the
 * matching handlers. VipPrivilegeConf and JewelDropConf rows are loaded lazily into list caches
 * the first time a lookup needs them.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using System.Collections;
using UnityEngine;

public class VipLogic : LogicModule
{
    public const int Max_Vip_Level = 20;

    public const int Show_Effect_Vip_Level = 17;

    /// <summary>
    /// Backing field for the lazily created singleton; ClearLogicData resets it to null, so the
    /// next Instance access builds a fresh object with default state.
    /// </summary>
    private static VipLogic s_VipLogic = null;

    public static VipLogic Instance
    {
        get
        {
            if (s_VipLogic == null)
            {
                s_VipLogic = new VipLogic();
            }
            return s_VipLogic;
        }
    }

    public EVipDueTimeState VipDueTimeState { get; private set; }

    public EVipSpecialFairy OldFairy { get; set; }

    /// <summary>
    /// Active special fairies and their DateTime values. The open/close notification and the
    /// freshen reply leave at most one entry after they change it; the get-fairy reply replaces the
    /// whole dictionary.
    /// </summary>
    public Dictionary<EVipSpecialFairy, DateTime> VipFairyDic = new Dictionary<EVipSpecialFairy, DateTime>();

    public bool VipGetDailyReward = false;

    public bool is_close_tip_today = false;

    public int left_chest_crit_times;

    public int m_left_add_discount_times;

    public long m_discount_value;

    /// <summary>
    /// Set by SendPlayerFreshenVipFairyReq and reset by HandlePlayerFreshenVipFairyRsp; while true,
    /// open/close fairy notifications update state without broadcasting to the UI.
    /// </summary>
    public bool isFreshenVipFairy = false;

    /// <summary>
    /// VIP level to whether its upgrade reward is recorded as claimed, filled by the check and
    /// claim replies; levels never reported are absent rather than false.
    /// </summary>
    private Dictionary<int, bool> m_VipUpgradeRewardDic = new Dictionary<int, bool>();

    // State of new Momo VIP:  normal,year.year svip, flagship 
    private Dictionary<EMomoMemberType, bool> m_rewardStateMap = new Dictionary<EMomoMemberType, bool>();

    // Data of every new Momo VIP: normal, year.year svip, flagship 
    private Dictionary<EMomoMemberType, MomoMemberStaticData> m_rewardInfoMap = new Dictionary<EMomoMemberType, MomoMemberStaticData>();


    public Dictionary<int, bool> VipUpgradeRewardDic
    { 
        get { return m_VipUpgradeRewardDic; } 
    }

    // Is the MM VIP data initialized
    public bool IsInitedMMVIPReward { get; set; }

    // State of new Momo VIP: normal,year.year svip, flagship 
    public Dictionary<EMomoMemberType, bool> MMVIPRewardStateMap
    {
        get { return m_rewardStateMap; }
    }

    /// <summary>
    /// Max acts as the default value of this field.
    /// </summary>
    public EVipSpecialFairy ShowFairyType = EVipSpecialFairy.Max;

    public EVipUIActionType ShowAction;

    List<VipPrivilegeConf> m_VipPrivilegeConfList = new List<VipPrivilegeConf>();

    List<JewelDropConf> m_JewelDropConfList = new List<JewelDropConf>();

    private List<VipPrivilegeConf> VipPrivilegeConfList
    {
        get
        {
            // The list is filled only while it is empty, so if the static data yields no rows the
            // enumeration is repeated on every access.
            if (m_VipPrivilegeConfList.Count == 0)
            {
                IEnumerable v_vipPrivilegeConf = StaticDataVisitor.Instance.GetDataEnumerator<VipPrivilegeConf>();
                IEnumerator v_queueToOpenItem = v_vipPrivilegeConf.GetEnumerator();
                while (v_queueToOpenItem.MoveNext())
                {
                    VipPrivilegeConf v_conf = v_queueToOpenItem.Current as VipPrivilegeConf;
                    if (v_conf != null)
                    {
                        // Duplicates are judged by List.Contains; a repeated row is logged and
                        // skipped so each configuration object appears once.
                        if (!m_VipPrivilegeConfList.Contains(v_conf))
                        {
                            m_VipPrivilegeConfList.Add(v_conf);
                        }
                        else
                        {
                            GlobalFunc.LogError("Two VipPrivilegeConf has same id !");
                        }
                    }
                }
            }
            return m_VipPrivilegeConfList;
        }
    }

    private List<JewelDropConf> JewelDropConfList
    {
        get
        {
            // Same lazy fill as VipPrivilegeConfList: refilled only while empty, duplicates by
            // Contains are logged and dropped.
            if (m_JewelDropConfList.Count == 0)
            {
                IEnumerable v_jewelDropConf = StaticDataVisitor.Instance.GetDataEnumerator<JewelDropConf>();
                IEnumerator v_queueToOpenItem = v_jewelDropConf.GetEnumerator();
                while (v_queueToOpenItem.MoveNext())
                {
                    JewelDropConf v_jewelDropConfItem = v_queueToOpenItem.Current as JewelDropConf;
                    if (v_jewelDropConfItem != null)
                    {
                        if (!m_JewelDropConfList.Contains(v_jewelDropConfItem))
                        {
                            m_JewelDropConfList.Add(v_jewelDropConfItem);
                        }
                        else
                        {
                            GlobalFunc.LogError("Two JewelDropConfList has same id !");
                        }
                    }
                }
            }
            return m_JewelDropConfList;
        }
    }

    /// <summary>
    /// Linear scan that returns the ReduceConsumption of the first row whose VipLevel matches; a
    /// level with no row gives 0, so callers cannot tell "no discount" from "level not configured".
    /// </summary>
    public int GetReduceConsumptionByVipLevel(int vipLevel)
    {
        for (int i = 0; i < VipPrivilegeConfList.Count; i++)
        {
            if (VipPrivilegeConfList[i].VipLevel == vipLevel)
            {
                return VipPrivilegeConfList[i].ReduceConsumption;
            }
        }

        return 0;
    }

    /// <summary>
    /// Same first-match scan as GetReduceConsumptionByVipLevel, returning LoveValue, or 0 when no
    /// row has the level.
    /// </summary>
    public int GetLoveValueByVipLevel(int vipLevel)
    {
        for (int i = 0; i < VipPrivilegeConfList.Count; i++)
        {
            if (VipPrivilegeConfList[i].VipLevel == vipLevel)
            {
                return VipPrivilegeConfList[i].LoveValue;
            }
        }

        return 0;
    }

    /// <summary>
    /// Collects every drop row for the item in cache order; an unknown id yields an empty list,
    /// never null.
    /// </summary>
    public List<JewelDropConf> GetJewelDropConfByItemId(int itemId)
    {
        List<JewelDropConf> v_jewelDropConfList = new List<JewelDropConf>();

        for (int i = 0; i < JewelDropConfList.Count; i++)
        {
            if (JewelDropConfList[i].ItemId == itemId)
            {
                v_jewelDropConfList.Add(JewelDropConfList[i]);
            }
        }
        return v_jewelDropConfList;
    }

    /// <summary>
    /// Binds raw protocol IDs to handlers; these carry Protocol bodies that the handlers cast to
    /// the concrete message type.
    /// </summary>
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_SERVER_VIPDUETIME_NTF, HandleServerVipDueTimeNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_GET_MOMO_MEMBER_STATE_RSP, HandleMOMOVIPRewardState);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MOMO_MEMBER_REWARD_RSP, HandleMOMOReward);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_SCENE_TOP_PRIZE_NTF_TO_CLINET, HandleSceneTopPrizeNtf);
    }

    /// <summary>
    /// Binds named logic events to handlers; each handler receives a Protocol and casts its body.
    /// </summary>
    public override void RegisterLogicEvent()
    {
        AttachLogicEventProcesser("N2L_PlayerGetVipUpGradeRewardRsp", HandleVipUpgradeRewardRsp);
        AttachLogicEventProcesser("N2L_PlayerCheckGetRewardRsp", HandleCheckGetRewardRsp);
        AttachLogicEventProcesser("N2L_PlayerGetVipEveryDayRewardRsp", HandleVipEveryDayRewardRsp);
        AttachLogicEventProcesser("N2L_ServerOpenOrCloseSpecialFairyNtf", HandleOpenCloseSpecialFairyNtf);
        AttachLogicEventProcesser("N2L_PlayerGetSpecialFairyRsp", HandleGetSpecialFairyRsp);
        AttachLogicEventProcesser("N2L_PlayerFreshenVipFairyRsp", HandlePlayerFreshenVipFairyRsp);
        AttachLogicEventProcesser("N2L_PlayerCloseFreshenFairyTipsRsp", HandlePlayerCloseFreshenFairyTipsRsp);
    }

    /// <summary>
    /// MOMOVIP奖励请求
    /// </summary>    
    public void MomoMemberRewardReq(EMomoMemberType mmVIPtype)
    {
        MomoMemberRewardReq req = new MomoMemberRewardReq();
        req.memberType = mmVIPtype;
        req.puid = GameMain.maingame.m_UserId;
        // The token is four GameMain.maingame session fields joined by commas in this fixed order.
        req.token = GameMain.maingame.m_AppID + "," +
                    GameMain.maingame.m_AppSecret + "," +
                    GameMain.maingame.m_Vtoken + "," +
                    GameMain.maingame.m_UserId;
        ClientNet.SendMessage(req);

        // The wait is keyed to the reward reply ID, which HandleMOMOReward receives.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_MOMO_MEMBER_REWARD_RSP);
    }

    /// <summary>
    /// 获取MM VIP奖励信息
    /// </summary>    
    public MomoMemberStaticData GetMMVIPRewardData(EMomoMemberType type)
    {
        // Returns null and logs an error when HandleMOMOVIPRewardState has not stored data for the
        // type.
        MomoMemberStaticData data = null;

        if (m_rewardInfoMap.ContainsKey(type))
        {
            data = m_rewardInfoMap[type];
        }
        else
        {
            GlobalFunc.LogError("the EMomoMemberType is not available:" + type);
        }
        return data;
    }

    /// <summary>
    /// MM VIP是否有奖励
    /// </summary>    
    public bool HasMMVIPReward()
    {
        bool hasReward = false;

        // Stops at the first true value; an empty map returns false. Example: Normal false, Annual
        // true gives true after the second entry.
        foreach (var kv in m_rewardStateMap)
        {
            hasReward = kv.Value;
            if (hasReward) break;
        }

        return hasReward;
    }

    /// <summary>
    ///顶级奖励提示消息
    /// </summary>   
    private void HandleSceneTopPrizeNtf(Protocol netMsg)
    {
        PlayerTopPrizeNtfToClient ntfMsg = netMsg.GetBody() as PlayerTopPrizeNtfToClient;
        if (ntfMsg != null)
        {
            // The coroutine runs on GameMain.maingame because this logic class is not a
            // MonoBehaviour; the notification body itself is only checked for null.
            GameMain.maingame.StartCoroutine(ShowTip_Delay());
        }
    }

    /// <summary>
    /// 延迟显示顶级奖励提示消息
    /// </summary> 
    private IEnumerator ShowTip_Delay()
    {
        // Shows the red bubble tip two seconds after the notification arrives.
        yield return new WaitForSeconds(2.0f);

        CommonUI.Instance.BubbleTips.Push("<color=#FF0000>" + SystemTips.GetTipsContent("TopPrizeItemAppear") + "</color>", false);
    }

    /// <summary>
    /// 领取momo VIP会员奖励应答
    /// </summary>
    private void HandleMOMOReward(Protocol netMsg)
    {
        MomoMemberRewardRsp rsp = netMsg.GetBody() as MomoMemberRewardRsp;

        // Only a successful reply updates the map, and only for a member type already present; the
        // broadcast below fires either way so the UI can react to failures.
        if (rsp.errorCode == Error.ErrorID.Success)
        {
            if (m_rewardStateMap.ContainsKey(rsp.req.memberType))
            {
                m_rewardStateMap[rsp.req.memberType] = rsp.isReward;
            }
            else
            {
                GlobalFunc.LogError("the EMomoMemberType is not available:" + rsp.req.memberType);
            }
        }

        // The reply object itself is passed to listeners so they can read errorCode and isReward.
        EventManager.BroadcastL2UEvent<MomoMemberRewardRsp>("L2U_MomoMemberRewardRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// 收到MOMO VIP奖励状态	
    /// </summary>
    private void HandleMOMOVIPRewardState(Protocol netMsg)
    {
        GetMomoMemberStateRsp rsp = netMsg.GetBody() as GetMomoMemberStateRsp;
        // Both maps are rebuilt from scratch on every state reply, so stale types from an earlier
        // reply do not survive.
        m_rewardStateMap.Clear();
        m_rewardInfoMap.Clear();

        #region  state data       
        // All four known types start as true and keep that value unless the server sends them.
        // Example: a reply holding only Annual=false leaves Normal, AnnualSVIP and Flagship true,
        // so HasMMVIPReward returns true.
        m_rewardStateMap.Add(EMomoMemberType.Normal, true);
        m_rewardStateMap.Add(EMomoMemberType.Annual, true);
        m_rewardStateMap.Add(EMomoMemberType.AnnualSVIP, true);
        m_rewardStateMap.Add(EMomoMemberType.Flagship, true);

        foreach (var kv in rsp.m_rewardStateMap)
        {
            if (m_rewardStateMap.ContainsKey(kv.Key))
            {
                m_rewardStateMap[kv.Key] = kv.Value;
                GlobalFunc.Log("the EMomoMemberType:" + kv.Key+"  value:"+kv.Value);
            }
            else
            {
                // Unknown member types are still stored and logged as errors, so the map can grow
                // beyond the four defaults.
                m_rewardStateMap.Add(kv.Key, kv.Value);

                GlobalFunc.LogError("the EMomoMemberType:" + kv.Key + "  not available");
            }
        }
        #endregion

        #region info data
        // The first info entry per member type wins; later duplicates are logged and ignored.
        foreach (var data in rsp.m_rewardInfoList)
        {
            if (!m_rewardInfoMap.ContainsKey((EMomoMemberType)data.MomoMemberType))
            {
                m_rewardInfoMap.Add((EMomoMemberType)data.MomoMemberType, data);
            }
            else
            {
                GlobalFunc.LogError(" have same mmVIPreward  :" + data.MomoMemberType);
            }
        }
        #endregion

        // Set only after both maps are filled, so listeners of the broadcast see complete data.
        IsInitedMMVIPReward = true;
        EventManager.BroadcastL2UEvent("L2U_GetMomoMemberStateRsp", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void HandleServerVipDueTimeNtf(Protocol protocol)
    {
        ServerVipDueTimeNtf netMsg = protocol.GetBody() as ServerVipDueTimeNtf;
        VipDueTimeState = netMsg.dueState;
    }

    private void HandleGetSpecialFairyRsp(Protocol protocol)
    {
        PlayerGetSpecialFairyRsp rsp = protocol.GetBody() as PlayerGetSpecialFairyRsp;
        // A null dictionary in the reply becomes an empty one so later code can read Count and
        // Keys without a null check.
        if (rsp.dict == null)
        {
            VipFairyDic = new Dictionary<EVipSpecialFairy, DateTime>();
        }
        else
        {
            VipFairyDic = rsp.dict;
        }
        is_close_tip_today = rsp.is_close_tip_today;
        left_chest_crit_times = rsp.left_chest_crit_times;
        m_left_add_discount_times = rsp.m_left_add_discount_times;
        Messenger.Broadcast("L2U_Vip_PlayerGetSpecialFairyRsp", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void HandleOpenCloseSpecialFairyNtf(Protocol protocol)
    {
        ServerOpenOrCloseSpecialFairyNtf ntf = protocol.GetBody() as ServerOpenOrCloseSpecialFairyNtf;
        // Notifications for other roles change nothing, but still reach the broadcast check below.
        if (GamePlayer.MainPlayer != null && ntf.roleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            if (ntf.isOpen)
            {
                // With exactly one active fairy, it is remembered in OldFairy before being
                // replaced.
                if (VipFairyDic.Count == 1)
                {
                    List<EVipSpecialFairy> fairys = new List<EVipSpecialFairy>(VipFairyDic.Keys);
                    OldFairy = fairys[0];
                }
                // After clearing, the dictionary holds only the newly opened fairy with the
                // notified date.
                VipFairyDic.Clear();
                if (VipFairyDic.ContainsKey(ntf.specialFairyType))
                {
                    VipFairyDic[ntf.specialFairyType] = ntf.date;
                }
                else
                {
                    VipFairyDic.Add(ntf.specialFairyType, ntf.date);
                }
            }
            else
            {
                // Closing removes just that fairy; an absent type is ignored.
                if (VipFairyDic.ContainsKey(ntf.specialFairyType))
                {
                    VipFairyDic.Remove(ntf.specialFairyType);
                }
            }
        }
        // Suppressed while a freshen request is pending, since the freshen reply sends its own
        // broadcast.
        if (!isFreshenVipFairy)
        {
            Messenger.Broadcast("L2U_Vip_ServerOpenOrCloseSpecialFairyNtf", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void HandleCheckGetRewardRsp(Protocol protocol)
    {
        PlayerCheckGetRewardRsp rsp = protocol.GetBody() as PlayerCheckGetRewardRsp;
        // Day replies set the single daily flag; UpGrade replies record the flag for the level
        // echoed in the request. Any other type only triggers the broadcast.
        if (rsp.req.rewardType == EVipRewardType.Day)
        {
            VipGetDailyReward = rsp.isReward;
        }
        else if (rsp.req.rewardType == EVipRewardType.UpGrade)
        {
            // Upsert so repeated checks for the same level overwrite rather than throw.
            if (m_VipUpgradeRewardDic.ContainsKey(rsp.req.vipLevel))
            {
                m_VipUpgradeRewardDic[rsp.req.vipLevel] = rsp.isReward;
            }
            else
            {
                m_VipUpgradeRewardDic.Add(rsp.req.vipLevel, rsp.isReward);
            }
        }
        Messenger<EVipRewardType>.Broadcast("L2U_Vip_PlayerCheckGetRewardRsp", rsp.req.rewardType, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void HandleVipUpgradeRewardRsp(Protocol protocol)
    {
        PlayerGetVipUpGradeRewardRsp rsp = protocol.GetBody() as PlayerGetVipUpGradeRewardRsp;
        // A successful claim marks that level as claimed; a failure shows the raw error code name
        // as a bubble tip.
        if (rsp.errorCode == Error.ErrorID.Success)
        {
            if (m_VipUpgradeRewardDic.ContainsKey(rsp.req.vipLevel))
            {
                m_VipUpgradeRewardDic[rsp.req.vipLevel] = true;
            }
            else
            {
                m_VipUpgradeRewardDic.Add(rsp.req.vipLevel, true);
            }
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(rsp.errorCode.ToString(), false);
        }
        Messenger.Broadcast("L2U_Vip_PlayerGetVipUpGradeRewardRsp", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void HandleVipEveryDayRewardRsp(Protocol protocol)
    {
        PlayerGetVipEveryDayRewardRsp rsp = protocol.GetBody() as PlayerGetVipEveryDayRewardRsp;
        if (rsp.errorCode == Error.ErrorID.Success)
        {
            VipGetDailyReward = true;
        }
        else
        {
            // Unlike the upgrade reply, the error code name is looked up through SystemTips before
            // display.
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.errorCode.ToString()), false);
        }
        Messenger.Broadcast("L2U_Vip_PlayerGetVipEveryDayRewardRsp", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void HandlePlayerFreshenVipFairyRsp(Protocol protocol)
    {
        // Cleared first so the pending-freshen state ends even when the reply reports an error.
        isFreshenVipFairy = false;
        PlayerFreshenVipFairyRsp rsp = protocol.GetBody() as PlayerFreshenVipFairyRsp;
        if (rsp.error_code == Error.ErrorID.Success)
        {
            // Swaps the single active fairy for the new one while keeping its DateTime. Example:
            // {A: t} with new_fairy B leaves OldFairy A and {B: t}. If B is already present or the
            // count is not 1, the dictionary is left unchanged.
            if (!VipFairyDic.ContainsKey(rsp.new_fairy) && VipFairyDic.Count == 1)
            {
                List<EVipSpecialFairy> fairys = new List<EVipSpecialFairy>(VipFairyDic.Keys);
                OldFairy = fairys[0];
                DateTime dateTime = VipFairyDic[OldFairy];
                VipFairyDic.Remove(OldFairy);
                VipFairyDic.Add(rsp.new_fairy, dateTime);
            }
            // Counters are updated only on success; on error the previous values remain.
            left_chest_crit_times = rsp.left_chest_crit_times;
            m_left_add_discount_times = rsp.m_left_add_discount_times;
            m_discount_value = rsp.m_discount_value;
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.error_code.ToString()), false);
        }
        // Listeners receive a bool that is true only when the freshen succeeded.
        Messenger<bool>.Broadcast("L2U_Vip_PlayerFreshenVipFairyRsp", rsp.error_code == Error.ErrorID.Success, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void HandlePlayerCloseFreshenFairyTipsRsp(Protocol protocol)
    {
        // The reply body is not read; receiving the reply is enough to set the flag.
        is_close_tip_today = true;
    }

    public void SendPlayerFreshenVipFairyReq()
    {
        // The wait and the pending flag are set before sending, so the reply cannot arrive before
        // isFreshenVipFairy is true.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_FRESHEN_VIP_FAIRY_RSP);
        isFreshenVipFairy = true;

        PlayerFreshenVipFairyReq req = new PlayerFreshenVipFairyReq();
        ClientNet.SendMessage(req);
    }


    /// <summary>
    /// Resets the static singleton so Instance builds a new object. The two field writes here touch
    /// the old instance; any reference still holding it keeps its other state.
    /// </summary>
    public override void ClearLogicData()
    {
        IsInitedMMVIPReward = false;
        s_VipLogic = null;
        isFreshenVipFairy = false;
    }
}
