/*
 * Keeps the server's list of game lines in a lazily created singleton. Its one registered handler
 * replaces the list wholesale with each reply and then notifies the UI. ClearLogicData empties the
 * list and drops the singleton.
 */
using Protocols;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldLogic : LogicModule
{
    #region -Property-

    static private WorldLogic s_WorldLogic;
    static public WorldLogic worldLogic
    {
        get
        {
            if (null == s_WorldLogic) s_WorldLogic = new WorldLogic();
            return s_WorldLogic;
        }
    }

    List<GameLineInfo> m_GameLineList = new List<GameLineInfo>();
    public List<GameLineInfo> GameLineList
    {
        get { return m_GameLineList; }
        // The setter swaps the list reference, so later replies fill whichever list was assigned
        // last.
        set { m_GameLineList = value; }
    }

    #endregion

    #region -LogicMsg-

    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_SCENE_PLAYER_GET_LINE_LIST_RSP, OnHandleGetLineListRSP);
    }

    void OnHandleGetLineListRSP(Protocol netMsg)
    {
        PlayerGetLineListRsp netData = netMsg.GetBody() as PlayerGetLineListRsp;
        if (netData != null)
        {
            // Clearing before AddRange makes the list mirror only the latest reply. An empty
            // listLine leaves it empty but still sends both broadcasts.
            m_GameLineList.Clear();
            m_GameLineList.AddRange(netData.listLine);

            EventManager.BroadcastL2UEvent("L2U_World_PlayerGetLineListRsp", MessengerMode.DONT_REQUIRE_LISTENER);
            EventManager.BroadcastU2UEvent("L2U_PlayerAttr_ChangeAttrRsp", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            // A null body is only logged, and the previous list is kept.
            GlobalFunc.LogError("OnHandleGetLineListRSP is null from server");
        }
    }

    #endregion

    public override void ClearLogicData()
    {
        m_GameLineList.Clear();
        s_WorldLogic = null;
    }
}
