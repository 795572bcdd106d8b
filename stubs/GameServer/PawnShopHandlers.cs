// Part of the game server's plain stand-in (see Program.cs): the pawn shop. Its offers are the HockShopConfTable rows of
// the activity tables (Data/Activity.json); an offer takes the role's items for what it gives back.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    public static class PawnShopHandlers
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_ITEM_HOCK_REQ] = Hock;
        }

        /// <summary>
        /// While the pawn shop's activity is open, an offer takes its count of the item from the role's bag and gives
        /// what it returns; with fewer items it takes nothing (ItemNotEnough).
        /// </summary>
        private static void Hock(Server server, Connection conn, ProtoBody body)
        {
            PlayerItemHockReq req = (PlayerItemHockReq)body;
            PlayerItemHockRsp rsp = new PlayerItemHockRsp { req = req, error = ErrorID.StateIsNotValid };
            ActivityStaticData activity = ActivityHandlers.Activity(ACTIVITY_TYPE.ItemHock);
            HockShopConf conf = ActivityHandlers.Tables.HockShopConfTable.Values.FirstOrDefault(c => c.Id == req.hockConfId);
            if (activity != null && conf != null && ActivityHandlers.IsOpen(activity.ActivityId, conn.Role))
            {
                rsp.error = ItemBagHandlers.Take(conn.Role, conf.CostItemId, conf.CostCount) ? ErrorID.Success : ErrorID.ItemNotEnough;
            }
            if (rsp.error == ErrorID.Success)
            {
                ItemBagHandlers.Give(conn.Role, EItemActionSrc.Hock, new List<ItemAddInfo> { new ItemAddInfo { itemId = conf.ReturnItemId, itemCount = conf.ReturnCount } });
            }
            conn.Send(rsp);
        }
    }
}
