/*
 * Caches leaderboards received from the server, keyed by period and then by board type, and
 * answers lookups from that cache. The response handler registered in RegistLogicMsg either shows
 * an error tip or hands the response to AddRankInfo, which rebuilds the group, sorts it, numbers
 * ranks from 1 and finds the local player's row. Only after that is the response broadcast to the
 * UI. GetRankList and GetRankInfo read whatever was stored last, and ClearLogicData empties the
 * cache.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocols;
using Utility;

/// <summary>
/// 排行榜逻辑类
/// </summary>
public class RankLogic : LogicModule
{
    private static RankLogic s_RankLogic = null;
    /// <summary>
    /// 当前排行榜数据缓存
    /// </summary>
    private Dictionary<RANK_PERIOD_TYPE, Dictionary<RANK_TYPE, RankInfoGroup>> m_CurRankData = new Dictionary<RANK_PERIOD_TYPE, Dictionary<RANK_TYPE, RankInfoGroup>>();
 
    public RankLogic()
    { }

    /// <summary>
    /// Created on first access; later calls return the same object, so the cache is shared by all
    /// callers.
    /// </summary>
    public static RankLogic Instance
    {
        get
        {
            if (s_RankLogic == null)
            {
                s_RankLogic = new RankLogic();
            }

            return s_RankLogic;
        }
    }

    /// <summary>
    /// 这个接口用来注册与服务器交互的消息处理函数
    /// </summary>
    public override void RegistLogicMsg()
    {
        // Without this registration no rank response reaches HandleGetRankRSP and the cache stays
        // empty.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_GET_RANK_RSP, HandleGetRankRSP);
    }

    /// <summary>
    /// 获取指定类型的榜单信息
    /// </summary>
    public RankInfoGroup GetRankList(RANK_PERIOD_TYPE periodType, RANK_TYPE type)
    {
        RankInfoGroup result = null;

        if (m_CurRankData.ContainsKey(periodType) && m_CurRankData[periodType].ContainsKey(type))
        {
            result = m_CurRankData[periodType][type];
        }

        return result;
    }

    /// <summary>
    /// Scans the cached group for the row whose RankID matches. Since AddRankInfo numbers rows from
    /// 1 to the list count, only ids in that range can be found. A missing group or id logs an
    /// error and returns null.
    /// </summary>
    public RankBaseInfo GetRankInfo(RANK_PERIOD_TYPE periodType, RANK_TYPE type, int rankId)
    {
        RankBaseInfo result = null;

        RankInfoGroup rankInfoGroup = GetRankList(periodType, type);
        if (rankInfoGroup != null)
        {
            for (int i = 0; i < rankInfoGroup.m_RankList.Count; i++)
            {
                if (rankId == rankInfoGroup.m_RankList[i].RankID)
                {
                    result = rankInfoGroup.m_RankList[i];
                }
            }
        }

        if (result == null)
        {
            GlobalFunc.LogError("have not the rankinfo:"+periodType+"  "+type+"  "+rankId);
        }
        return result;
    }

    public void AddRankInfo(GetRankListRsp rsp)
    {
        // A fresh group is built on every response and replaces any earlier one for the same
        // period and type. A group returned by GetRankList before that keeps its old rows.
        RankInfoGroup rankInfoGroup = new RankInfoGroup();
        rankInfoGroup.m_RankList = new List<RankBaseInfo>();

        // Period and type come from the request echoed back in the response, not from the rows.
        RANK_PERIOD_TYPE curPeriodType = (RANK_PERIOD_TYPE)rsp.req.period;
        RANK_TYPE curRankType = (RANK_TYPE)rsp.req.type;
        

        if (m_CurRankData.ContainsKey(curPeriodType))
        {
            if (m_CurRankData[curPeriodType].ContainsKey(curRankType))
            {
                m_CurRankData[curPeriodType][curRankType] = rankInfoGroup;
            }
            else
            {
                m_CurRankData[curPeriodType].Add(curRankType, rankInfoGroup);
            }
        }
        else
        {
            Dictionary<RANK_TYPE, RankInfoGroup> type2DataDict = new Dictionary<RANK_TYPE, RankInfoGroup>();
            m_CurRankData.Add(curPeriodType, type2DataDict);
            type2DataDict.Add(curRankType, rankInfoGroup);
        }

        switch (curRankType)
        {

            // Couple boards read coupleList and build RankCoupleInfo rows, while other boards read
            // list. A null list leaves the group empty, but it is still stored.
            case RANK_TYPE.COUPLE:
            case RANK_TYPE.CoupleBlessingValue:
            case RANK_TYPE.WeddingCeremonyBlessingValue:
                if (rsp.coupleList != null)
                {
                    for (int i = 0; i < rsp.coupleList.Count; i++)
                    {
                        RankBaseInfo info = new RankCoupleInfo();
                        info.SerializeData(rsp.coupleList[i]);
                        info.RankType = curRankType;
                        info.RankPeriodType = curPeriodType;
                        rankInfoGroup.m_RankList.Add(info);
                    }
                }
                break;
            default:
                if (rsp.list != null)
                {
                    for (int i = 0; i < rsp.list.Count; i++)
                    {
                        RankBaseInfo info = null;

                        // Contribution boards, and every type whose enum value is at or above
                        // DANCE_GROUP_MIN, also carry a group name, so they get
                        // RankContributeInfo.
                        if (curRankType == RANK_TYPE.CONTRIBUTE || curRankType >= RANK_TYPE.DANCE_GROUP_MIN)
                        {
                            info = new RankContributeInfo();
                        }
                        else
                        {
                            info = new RankBaseInfo();
                        }
                        info.SerializeData(rsp.list[i]);
                        info.RankType = curRankType;
                        info.RankPeriodType = curPeriodType;
                        rankInfoGroup.m_RankList.Add(info);
                    }
                }
                break;
        }
        // Sorting uses RankBaseInfo.CompareTo. For example, values 50, 80 and 80, with the second
        // 80 reached earlier, end up as that 80, then the other 80, then 50.
        rankInfoGroup.m_RankList.Sort();

        // 0 means the local player was not found, and in that case m_SelfValue keeps rsp.value
        // from the server.
        rankInfoGroup.m_SelfRankId = 0;
        rankInfoGroup.m_SelfValue = rsp.value;
        rankInfoGroup.m_MyTrend = rsp.myTrend;
        for (int i = 0; i < rankInfoGroup.m_RankList.Count; i++)
        {
            var curInfo = rankInfoGroup.m_RankList[i];
            // Rank numbers follow the sorted position and start at 1.
            curInfo.RankID = i + 1;
            switch (curRankType)
            {

                case RANK_TYPE.COUPLE:
                case RANK_TYPE.CoupleBlessingValue:
                case RANK_TYPE.WeddingCeremonyBlessingValue:
                    {
                        // Couple boards match the local player by couple id, and only when couple
                        // data is loaded. Otherwise no row is marked as self.
                        if (CoupleLogic.Instance.MyCoupleData != null && 
                            CoupleLogic.Instance.MyCoupleData.GetCoupleData() != null &&
                            (curInfo as RankCoupleInfo).CoupleId == CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleId)
                        {
                            rankInfoGroup.m_SelfRankId = rankInfoGroup.m_RankList[i].RankID;
                            rankInfoGroup.m_SelfValue = rankInfoGroup.m_RankList[i].KeyValue;
                        }
                    }
                    break;
                default:
                    {
                        // Other boards match rows against the main player's role id.
                        if (curInfo.PlayerID == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                        {
                            rankInfoGroup.m_SelfRankId = rankInfoGroup.m_RankList[i].RankID;
                            rankInfoGroup.m_SelfValue = rankInfoGroup.m_RankList[i].KeyValue;
                        }
                    }
                    break;
            }
        }
    }

    private void HandleGetRankRSP(Protocol netMsg)
    {
        // A body of any other type is ignored without a message.
        GetRankListRsp rsp = netMsg.GetBody() as GetRankListRsp;
        if (rsp != null)
        {
            if (rsp.errorCode != Error.ErrorID.ERR_SUCCEED)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString()), string.Empty, null, false), null, false);
            }
            else
            {
                // Storing before broadcasting lets UI listeners read the new data through
                // GetRankList while they handle the event.
                AddRankInfo(rsp);
                EventManager.BroadcastL2UEvent<GetRankListRsp>("L2U_GetRankListRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    public override void ClearLogicData()
    {
        // Drops every cached board, so lookups return null until new responses arrive.
        m_CurRankData.Clear();
    }
}
