/*
 * Builds a client-side snapshot of the player's couple relationship, either from the server's
 * couple info reply or from the main player alone, and answers lookups between the two partners.
 * CoupleData copies the reply field by field, turning each message into the local CoupleMsgItem
 * and decoding each partner's attributes. MyCoupleData owns the current CoupleData and changes it
 * in place for break-up, divorce, new messages and oath edits. The partner lookups fall back to an
 * empty string or 0 when the data they need is missing.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;

 
public class CoupleData
{
    /// <summary>
    /// Partner attribute objects are created only when the reply carries them; otherwise they stay
    /// null, and the lookup methods below return their empty results.
    /// </summary>
    public CoupleData(PlayerGetCoupleInfoRsp response)
    {
        CoupleId = response.coupleId;
        TargetPlayerId = response.targetPlayerID;
        CoupleExp = response.coupleExp;
        CoupleLevel = response.coupleLevel;
        BecomeCoupleTime = response.becomeCoupleTime;
        OathMsg = response.oath;
        MsgNumRemaining = response.msgNumRemaining;
        BlessingValue = response.blessingValue;
        DivorceCountDown = response.breakUpMarryCountDown;
        BreakUpMarryOriginator = response.BreakUpMarryOriginator;
        this.CoupleState = (CoupleState)response.coupleState;
        // In any state other than Married or Divorcing, WeddingDate keeps default(DateTime), which
        // is DateTime.MinValue.
        if (this.CoupleState == CoupleState.Married || this.CoupleState == CoupleState.Divorcing)
        {
            this.WeddingDate = response.weddingDate;
        }
		// A missing wish list becomes an empty list, so callers can iterate it without a null
		// check.
		if (response.wishOfItemIdList != null)
         {
            WishOfItemIdList = response.wishOfItemIdList;
        }
        else
        {
            WishOfItemIdList = new List<int>();
        }
        // The list is always created, even with no messages, and reply messages keep their order;
        // AddMessage later inserts new ones in front of them.
        this.CoupleMessageList = new List<CoupleMsgItem>();
        if (response.coupleMessage != null)
        {
            for (int i = 0; i < response.coupleMessage.Count; i++)
            {
                Protocols.CoupleMsgItem coupleMsg = response.coupleMessage[i];
                CoupleMsgItem msgItem = new CoupleMsgItem();
                msgItem.MsgId = coupleMsg.MsgId;
                msgItem.Msg = coupleMsg.Msg;
                msgItem.SendDate = coupleMsg.SendDate;
                msgItem.SenderId = coupleMsg.SenderId;
                msgItem.SenderName = coupleMsg.SenderName;
                msgItem.MsgType = (CoupleMsgType)coupleMsg.MsgType;
                msgItem.ReceivePlayerId = coupleMsg.ReceivePlayerId;
                msgItem.ReceivePlayerName = coupleMsg.ReceivePlayerName;
                this.CoupleMessageList.Add(msgItem);
            }
        }
        if (response.maleAttr != null)
        {
            // Decode is called before AttrsDict is read. The merged attributes then get their role
            // id and name from the reply's own male id and name fields.
            response.maleAttr.Decode();
            MaleAttrData = new PlayerAttrData();
            Dictionary<string, object> dic = response.maleAttr.AttrsDict;
            MaleAttrData.Merge(dic);
            MaleAttrData.SetRoleId(response.maleId);
            MaleAttrData.Name = response.maleName;
        }
        // Same steps for the female partner, using the female id and name fields.
        if (response.feMaleAttr != null)
        {
            response.feMaleAttr.Decode();
            FemaleAttrData = new PlayerAttrData();
            Dictionary<string, object> dic = response.feMaleAttr.AttrsDict;
            FemaleAttrData.Merge(dic);
            FemaleAttrData.SetRoleId(response.femaleId);
            FemaleAttrData.Name = response.femaleName;
        }
    }
    /// <summary>
    /// Builds placeholder data in the InLove state from the main player alone. CoupleId, counters
    /// and countdown are 0, BecomeCoupleTime is the local current time, and both partner slots
    /// point to the same main player attribute object.
    /// </summary>
    public CoupleData(LoverAttr lover)
    {
        CoupleId = 0;
        TargetPlayerId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        CoupleExp = 0;
        CoupleLevel = 0;
        BecomeCoupleTime = DateTime.Now;
        OathMsg = string.Empty;
        MsgNumRemaining = 0;
        BlessingValue = 0;
        DivorceCountDown = 0;
        BreakUpMarryOriginator = 0;
        this.CoupleState = CoupleState.InLove;
        WishOfItemIdList = new List<int>();
        MaleAttrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
        FemaleAttrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
        this.CoupleMessageList = new List<CoupleMsgItem>();
    }

    #region My Property(s)

    public ulong CoupleId { get; set; }
    public ulong TargetPlayerId { get; set; }
    public int CoupleExp { get; set; }
    public int CoupleLevel { get; set; }
    /// <summary>
    /// 情侣留言列表
    /// </summary>
    public List<CoupleMsgItem> CoupleMessageList { get; set; }
    public DateTime BecomeCoupleTime { get; set; }
    /// <summary>
    ///  婚礼日期
    /// </summary>
    public DateTime WeddingDate { get; set; }
    public string OathMsg { get; set; }
    public int MsgNumRemaining { get; set; }
    public uint BlessingValue { get; set; }
    /// <summary>
    /// 离婚剩余、冷静时间（小时）
    /// </summary>
    public uint DivorceCountDown { get; set; }
    public CoupleState CoupleState { get; set; }
    public PlayerAttrData MaleAttrData { get; set; }
    public PlayerAttrData FemaleAttrData { get; set; }
    /// <summary>
    /// 离婚申请人
    /// </summary>
    public ulong BreakUpMarryOriginator { get; set; }

    /// <summary>
    /// 情侣愿望单Id列表
    /// </summary>
    public List<int> WishOfItemIdList { get; set; }

    
    #endregion
    #region My Method(s)

    /// <summary>
    /// Checks the male side first, then the female side. Returns empty when either side is null or
    /// neither RoleId matches.
    /// </summary>
    public string GetPlayerNameById(ulong playerId)
    {
        if (this.MaleAttrData != null && this.FemaleAttrData != null)
        {
            if (this.MaleAttrData.RoleId == playerId)
            {
                return this.MaleAttrData.Name;
            }
            else if (this.FemaleAttrData.RoleId == playerId)
            {
                return this.FemaleAttrData.Name;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Uses string.Equals, so the match is exact and case-sensitive, and name must not be null.
    /// Example: with partners named A and B, GetLoverName("A") returns "B", while an unknown name
    /// gives empty.
    /// </summary>
    public string GetLoverName(string name)
    {
        if (this.MaleAttrData != null && this.FemaleAttrData != null)
        {
            if (name.Equals(this.MaleAttrData.Name))
            {
                return this.FemaleAttrData.Name;
            }
            else if (name.Equals(this.FemaleAttrData.Name))
            {
                return this.MaleAttrData.Name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the other partner's RoleId, or 0 when playerId matches neither side or either
    /// attribute object is null.
    /// </summary>
    public ulong GetLoverId(ulong playerId)
    {
        if (this.MaleAttrData != null && this.FemaleAttrData != null)
        {
            if (playerId == this.MaleAttrData.RoleId)
            {
                return this.FemaleAttrData.RoleId;
            }
            else if (playerId == this.FemaleAttrData.RoleId)
            {
                return this.MaleAttrData.RoleId;
            }
        }
        return 0;
    }

    /// <summary>
    /// Unlike the other lookups, only the requested side has to be present. Any sex other than Male
    /// or Female returns 0.
    /// </summary>
    public ulong GetPlayerIdBySex(ESex sex)
    {
        if (sex == ESex.Female && this.FemaleAttrData != null)
        {
            return this.FemaleAttrData.RoleId;
        }
        else if (sex == ESex.Male && this.MaleAttrData != null)
        {
            return this.MaleAttrData.RoleId;
        }
        return 0;
    }
    #endregion
}

public class CoupleMsgItem
{
    public CoupleMsgItem()
    {
    }

    /// <summary>
    /// A null item leaves every field at its default: ids 0, strings null and SendDate
    /// DateTime.MinValue.
    /// </summary>
    public CoupleMsgItem(Protocols.CoupleMsgItem item)
    {
        if (item != null)
        {
            this.MsgId = item.MsgId;
            this.SenderId = item.SenderId;
            this.SenderName = item.SenderName;
            this.Msg = item.Msg;
            this.SendDate = item.SendDate;
            this.MsgType = (CoupleMsgType)item.MsgType;
            this.ReceivePlayerId = item.ReceivePlayerId;
            this.ReceivePlayerName = item.ReceivePlayerName;
        }
    }

    #region My Property(s)

    public ulong ReceivePlayerId { get; set; }
    public string ReceivePlayerName { get; set; }
    public ulong MsgId { get; set; }
    public ulong SenderId { get; set; }
    public string SenderName { get; set; }
    public string Msg { get; set; }
    public DateTime SendDate { get; set; }
    public CoupleMsgType MsgType { get; set; }

    #endregion
}

/// <summary>
/// Each update method here checks for held data first and does nothing while none is set, including
/// after ClearData. The held object is the caller's own reference, so changes made here show
/// through it.
/// </summary>
public class MyCoupleData
{
    /// <summary>
    /// 自己的情侣信息
    /// </summary>
    private CoupleData m_CoupleData;

    public MyCoupleData()
    {      
    }
    public void UpdateCoupleData(CoupleData coupleData)
    {
        this.m_CoupleData = coupleData;
    }

    public CoupleData GetCoupleData()
    {
        return m_CoupleData;
    }
    /// <summary>
    /// Sets BrokeUp, clears CoupleId to 0 and puts the break-up message at the front of the list
    /// through AddMessage.
    /// </summary>
    public void BreakUp(CoupleMsgItem msgItem)
    {
        if (this.m_CoupleData != null)
        {
            this.m_CoupleData.CoupleState = CoupleState.BrokeUp;
            this.m_CoupleData.CoupleId = 0;
            AddMessage(msgItem);
        }
    }
    /// <summary>
    /// CancelDivorce returns from this state to Married with a zero countdown. Divorce instead
    /// moves to Divorced and clears CoupleId, leaving DivorceCountDown as it was.
    /// </summary>
    public void Divorcing(uint divorceCountDown)
    {
        if (this.m_CoupleData != null)
        {
            this.m_CoupleData.CoupleState = CoupleState.Divorcing;
            this.m_CoupleData.DivorceCountDown = divorceCountDown;
        }
    }
    public void Divorce()
    {
        if (this.m_CoupleData != null)
        {
            this.m_CoupleData.CoupleState = CoupleState.Divorced;
            this.m_CoupleData.CoupleId = 0;
        }
    }
    public void CancelDivorce()
    {
        if (this.m_CoupleData != null)
        {
            this.m_CoupleData.CoupleState = CoupleState.Married;
            this.m_CoupleData.DivorceCountDown = 0;
        }
    }
    /// <summary>
    /// Inserting at index 0 keeps the newest message first. This relies on CoupleMessageList being
    /// non-null, which both CoupleData constructors ensure.
    /// </summary>
    public void AddMessage(CoupleMsgItem msgItem)
    {
        if (this.m_CoupleData != null)
        {
            this.m_CoupleData.CoupleMessageList.Insert(0, msgItem);
        }
    }
    public void UpdateOath(String oath)
    {
        if (this.m_CoupleData != null)
        {
            this.m_CoupleData.OathMsg = oath;
        }
    }
    /// <summary>
    /// After this, GetCoupleData returns null until UpdateCoupleData is called again.
    /// </summary>
    public void ClearData()
    {
        m_CoupleData = null;
    }
}
