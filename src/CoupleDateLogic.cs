/*
 * Keeps couple-date state in a singleton created on first access. It holds a list of role ids
 * already invited, which IsInvited checks and which is emptied both when the couple window
 * refreshes and when logic data is cleared. It also checks the main player's couple id. No
 * messages are registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protocols;
using StaticData;
using UnityEngine;

///<summary>
///情侣日常活动逻辑
///</summary>
public class CoupleDateLogic : LogicModule
{
    private static CoupleDateLogic s_Instance;

    private CoupleDateLogic() { }

    public static CoupleDateLogic Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new CoupleDateLogic();
            }
            return s_Instance;
        }
    }

    //策划说 邀请受限;
    public List<UInt64> m_InvitedElems = new List<UInt64>(); 

    public void ClearInvitedElems()
    {
        m_InvitedElems.Clear();
    }

    public bool IsInvited(UInt64 roleId)
    {
        return m_InvitedElems.Contains(roleId);
    }

    public bool HasCouple()
    {
        // A couple id of 0 means no partner, and a missing main player also counts as having no
        // couple.
        if (GamePlayer.MainPlayer != null && GamePlayer.MainPlayer.PlayerAttr.AttrData.CoupleId != 0)
            return true;

        return false;
    }

    #region 继承自 LogicModule

    public override void RegistLogicMsg(){ }

    public override void ClearLogicData()
    {
        base.ClearLogicData();

        ClearInvitedElems();
    }

    #endregion 继承自 LogicModule
}
