/*
 * Runs the wish feature on the client through a lazily created singleton that owns the local
 * player's WishData. It registers handlers for nine server messages and turns each reply into data
 * updates, tip bubbles and UI broadcasts. Replies about the local role are merged into the owned
 * WishData. A get-wish reply for any other role builds a separate WishData and opens the wish view
 * instead. ClearLogicData resets the load flag and drops the singleton, so the next access builds
 * a new instance with empty data.
 */
using Protocols;

public class WishLogic : LogicModule
{
    
    private static WishLogic s_WishLogic;
    /// <summary>
    /// Created on first access. ClearLogicData sets it back to null.
    /// </summary>
    public static WishLogic wishLogic
    {
        get
        {
            if (s_WishLogic == null)
            {
                s_WishLogic = new WishLogic();
            }
            return s_WishLogic;
        }
    }

    WishData m_OwnWishData = new WishData();
    public WishData OwnWishData
    {
        get { return m_OwnWishData; }
    }
    /// <summary>
    /// Becomes true only when a get-wish reply for the local role arrives, and ClearLogicData
    /// resets it. It separates data loaded from the server from the empty default WishData.
    /// </summary>
    public bool HasInitOwnWishData
    {
        get;
        private set;
    }
    
    /// <summary>
    /// Each protocol ID maps to one handler. Each handler casts the body with "as", relying on the
    /// body type matching the ID.
    /// </summary>
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_ADD_WISH_RSP, HandleAddWishRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_REMOVE_WISH_RSP, HandleRemoveWishRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_GET_WISH_RSP, HandleGetWishRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_GET_WISH_NTF, HandleGetWishNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_UPDATE_WISHSTAR_NTF, HandleUpdateWishStarhNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_GET_WISHSTAR_RECORD_RSP, HandleGetWishStarRecordRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_GET_WISHSTAR_RANKINGLIST_RSP, HandleGetWishStarRankingListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_USE_WISHSTAR_RSP, HandleUseWishStarRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_GET_WISHITEM_RSP, HandleGetWishItemRsp);
    }

    /// <summary>
    /// Only sends the request. The reply goes to HandleGetWishRsp, which routes on targetId.
    /// </summary>
    public void RequestOwnWishData(ulong roleId)
    {
        PlayerGetWishReq wishReq = new PlayerGetWishReq();
        wishReq.targetId = roleId;
        ClientNet.SendMessage(wishReq);
    }
    
    void HandleAddWishRsp(Protocol protocol)
    {
        PlayerAddWishRsp rsp = protocol.GetBody() as PlayerAddWishRsp;
        // On success the data is updated before the broadcast, so listeners read the new state. On
        // failure the error code's enum name is used as the tip key.
        if (rsp.errorCode == EWishErrorCode.EWishErrorCode_None)
        {
            m_OwnWishData.HandleAddWishRsp(rsp);
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Wish_AddWishSuccess"), false);
            Messenger<PlayerAddWishRsp>.Broadcast("L2U_PlayerAddWishRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.errorCode.ToString()), false);
        }
    }
    
    void HandleRemoveWishRsp(Protocol protocol)
    {
        PlayerRemoveWishRsp rsp = protocol.GetBody() as PlayerRemoveWishRsp;
        if (rsp.errorCode == EWishErrorCode.EWishErrorCode_None)
        {
            m_OwnWishData.HandleRemoveWishRsp(rsp);
            // Unlike the add reply, this broadcast passes the whole Protocol, so listeners cast
            // the body themselves.
            Messenger<Protocol>.Broadcast("L2U_Wish_PlayerRemoveWishRsp", protocol, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.errorCode.ToString()), false);
        }
    }
    
    void HandleGetWishRsp(Protocol protocol)
    {
        PlayerGetWishRsp rsp = protocol.GetBody() as PlayerGetWishRsp;
        // Compares against the main player's role ID. A match updates the owned data and sets the
        // load flag.
        if (rsp.targetId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_OwnWishData.HandleGetWishRsp(rsp);
            HasInitOwnWishData = true;
        }
        else
        {
            // A throwaway WishData for another role. It is handed to the view and never stored
            // here.
            WishData wishData = new WishData();
            wishData.HandleGetWishRsp(rsp);
            CommonUI.Instance.WishView.ShowView(wishData, rsp.targetId);
        }
        // Sent after both branches, so listeners cannot tell from the event alone whose wishes
        // were loaded.
        EventManager.BroadcastL2UEvent("L2U_PlayerGetWishRsp", MessengerMode.DONT_REQUIRE_LISTENER);
    }
    
    void HandleGetWishNtf(Protocol protocol)
    {
        PlayerGetWishNtf ntf = protocol.GetBody() as PlayerGetWishNtf;
        // Looks the wish up in the owned data by ID, then resolves a display name. It tries the
        // regular item table first and falls back to the special-item table's Res field.
        WishItem wishItem = OwnWishData.GetItemById(ntf.wishId);
        string itemName = string.Empty;
        StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(wishItem.itemId);
        if (itemData != null)
            itemName = itemData.Name;
        else
        {
            StaticData.SpecialItemResStaticData specialItem = GlobalFunc.GetStaticDataById<StaticData.SpecialItemResStaticData>(wishItem.itemId);
            itemName = specialItem.Res;
        }
        CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("Wish_BeLit"), new MsgBoxItemModel
        {
            IconType = EMsgBoxItemIconType.Default,
            MsgText = SystemTips.GetTipsContent("Wish_GetItemTips", new string[] { itemName }),
            MsgType = EMsgBoxItemMsgType.Notification,
            ReceivedTime = System.DateTime.Now
        });
    }
    
    void HandleUpdateWishStarhNtf(Protocol protocol)
    {
        PlayerUpdateWishStarNtf ntf = protocol.GetBody() as PlayerUpdateWishStarNtf;
        m_OwnWishData.HandleUpdateWishStarhNtf(ntf);
        // After applying the star update, it re-requests the full wish list. That reply passes
        // through HandleGetWishRsp again.
        RequestOwnWishData(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
    }
    
    void HandleGetWishStarRecordRsp(Protocol protocol)
    {
        PlayerGetWishStarRecordRsp rsp = protocol.GetBody() as PlayerGetWishStarRecordRsp;
        // Records for other roles are dropped without any broadcast.
        if (rsp.targetId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_OwnWishData.HandleGetWishStarRecordRsp(rsp);
            EventManager.BroadcastL2UEvent("L2U_Wish_GetWishStarRecordRsp", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    
    void HandleGetWishStarRankingListRsp(Protocol protocol)
    {
        PlayerGetWishStarRankingListRsp rsp = protocol.GetBody() as PlayerGetWishStarRankingListRsp;
        if (rsp.targetId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_OwnWishData.HandleGetWishStarRankingListRsp(rsp);
            EventManager.BroadcastL2UEvent("L2U_Wish_GetWishStarRankingListRsp", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    
    void HandleUseWishStarRsp(Protocol protocol)
    {
        PlayerUseWishStarRsp rsp = protocol.GetBody() as PlayerUseWishStarRsp;
        if (rsp.errorCode == EWishErrorCode.EWishErrorCode_None)
        {
            // Success changes nothing in OwnWishData here; it only forwards the protocol to
            // listeners.
            Messenger<Protocol>.Broadcast("L2U_Wish_UseWishStarRsp", protocol, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.errorCode.ToString()), false);
        }
    }

    void HandleGetWishItemRsp(Protocol protocol)
    {
        PlayerGetWishItemRsp rsp = protocol.GetBody() as PlayerGetWishItemRsp;
        if (rsp.errorCode == EWishErrorCode.EWishErrorCode_None)
        {
            // The owned data is updated first, then the full protocol is broadcast.
            m_OwnWishData.HandleGetWishItemRsp(rsp);
            Messenger<Protocol>.Broadcast("L2U_Wish_PlayerGetWishItemRsp", protocol, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.errorCode.ToString()), false);
        }
    }

    public override void ClearLogicData()
    {
        HasInitOwnWishData = false;
        // Only the flag and the singleton are reset. The old instance's WishData goes away with it
        // rather than being cleared in place.
        s_WishLogic = null;
    }
}
