// Part of the game server's plain stand-in (see Program.cs): the wardrobe: collocations (saved sets of worn clothes),
// the multi-style clothes (nickname, style unlock and use, the modify attributes the cloth manager saves), halos and the
// show-off outfit (the collocations activated with show-off badges, and its two switches).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>
    /// A role's collocations: six, by id (0 the current one, 1 to 5 the saved ones), each a name and
    /// its worn item ids by slot.
    /// </summary>
    public class Wardrobe
    {
        public readonly Dictionary<int, ClothesGroupInfo> Groups = new Dictionary<int, ClothesGroupInfo>();

        public Wardrobe()
        {
            for (int id = 0; id < WardrobeHandlers.GroupNames.Length; id++)
            {
                Groups.Add(id, new ClothesGroupInfo { clothesGroupName = WardrobeHandlers.GroupNames[id] });
            }
        }
    }

    /// <summary>
    /// A role's show-off outfit: its level (the collocations 1 to Level activated), the badges spent on it,
    /// and its switches (dance, scene) closed or not.
    /// </summary>
    public class ShowOff
    {
        public uint Level;
        public uint Exp;
        public bool CloseDance;
        public bool CloseScene;
    }

    public static class WardrobeHandlers
    {
        /// <summary>The show-off badge (ItemBagLogic.m_ShowOffItemId): the show-off levels' price.</summary>
        public const int ShowOffItemId = 5000061;

        /// <summary>The badges each show-off level takes, levels 1 to 5.</summary>
        public static readonly uint[] ShowOffPrices = { 2, 3, 4, 5, 6 };

        /// <summary>The names of a new role's collocations, by id.</summary>
        public static readonly string[] GroupNames = { "Current", "Outfit 1", "Outfit 2", "Outfit 3", "Outfit 4", "Outfit 5" };

        private static StaticDataVisitor s_Data;

        /// <summary>
        /// The game's own tables of the multi-style clothes, the halos' recipes and their gorgeous values.
        /// </summary>
        public static StaticDataVisitor Data
        {
            get
            {
                return s_Data ?? (s_Data = new StaticDataVisitor()
                    .Load("tradequipexconf.bytes", typeof(TradEquipExStaticData))
                    .Load("produceitemconf.bytes", typeof(ProduceItemConf))
                    .Load("halosgorgeousconf.bytes", typeof(HalosGorgeousConf)));
            }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_ITEM_GET_CLOTHES_GROUP_REQ] = GetClothesGroups;
            Handlers.Map[ProtoID.CMD_ITEM_SAVE_CLOTHES_GROUP_REQ] = SaveClothesGroup;
            Handlers.Map[ProtoID.CMD_ITEM_CHANGE_CLOTHES_GROUP_NAME_REQ] = ChangeClothesGroupName;
            Handlers.Map[ProtoID.CMD_ITEM_SAVE_TRAD_EQUIP_MODIFY_ATTR_REQ] = SaveModifyAttr;
            Handlers.Map[ProtoID.CMD_ITEM_TRAD_EQUIP_CHANGE_NICKNAME_REQ] = ChangeNickname;
            Handlers.Map[ProtoID.CMD_ITEM_TRAD_EQUIP_UNLOCK_STYLE_REQ] = UnlockStyle;
            Handlers.Map[ProtoID.CMD_ITEM_TRAD_EQUIP_USE_STYLE_REQ] = UseStyle;
            Handlers.Map[ProtoID.CMD_PRODUCE_HALOS_REQ] = ProduceHalos;
            Handlers.Map[ProtoID.CMD_ITEM_ACTIVATE_SHOW_OFF_GROUP_NEXT_LEVEL_REQ] = ActivateShowOff;
            Handlers.Map[ProtoID.CMD_ITEM_SHOW_OFF_GROUP_SWITCH_SET_REQ] = SetShowOffSwitches;
            Handlers.Map[ProtoID.CMD_ITEM_GET_TARGET_ROLE_ITEM_DETAIL_INFO_REQ] = TargetRoleItemDetail;
        }

        /// <summary>
        /// Another role's cloth as its bag keeps it (nickname, styles), for the cloth's detail; no item
        /// (ItemNotEnough) when that role has none.
        /// </summary>
        private static void TargetRoleItemDetail(Server server, Connection conn, ProtoBody body)
        {
            GetTargetRoleItemDetailInfoReq req = (GetTargetRoleItemDetailInfoReq)body;
            GetTargetRoleItemDetailInfoRsp rsp = new GetTargetRoleItemDetailInfoRsp
            {
                sponsorRoleID = req.sponsorRoleID, targetRoleID = req.targetRoleID, col = req.col, itemId = req.itemId, errorCode = ErrorID.ItemNotEnough,
            };
            World.Role target;
            GridItem grid;
            if (server.World.Roles.TryGetValue(req.targetRoleID, out target) && target.Part<ItemBag>().Items.TryGetValue(req.itemId, out grid))
            {
                rsp.item = grid;
                rsp.errorCode = ErrorID.Success;
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The show-off outfit as the bag sends it at role login: its level, the badges spent, the next level's price
        /// (0 past the last) and the switches.
        /// </summary>
        public static void PutShowOff(World.Role role, ItemListRsp rsp)
        {
            ShowOff showOff = role.Part<ShowOff>();
            rsp.showOffGroupLevel = showOff.Level;
            rsp.showOffGroupExp = showOff.Exp;
            rsp.showOffGroupMaxExp = NextShowOffPrice(showOff);
            rsp.closeDanceShowOff = showOff.CloseDance;
            rsp.closeSceneShowOff = showOff.CloseScene;
        }

        private static uint NextShowOffPrice(ShowOff showOff)
        {
            return showOff.Level < ShowOffPrices.Length ? ShowOffPrices[showOff.Level] : 0;
        }

        /// <summary>
        /// Activates the next show-off level for its price in badges: the level notice, then the answer. Past the
        /// last level it is refused (ItemCannotUse), and with too few badges (ItemNotEnough).
        /// </summary>
        private static void ActivateShowOff(Server server, Connection conn, ProtoBody body)
        {
            ShowOff showOff = conn.Role.Part<ShowOff>();
            ActivateShowOffGroupNextLevelRsp rsp = new ActivateShowOffGroupNextLevelRsp { req = (ActivateShowOffGroupNextLevelReq)body, errorID = ErrorID.Success };
            uint price = NextShowOffPrice(showOff);
            if (price == 0)
            {
                rsp.errorID = ErrorID.ItemCannotUse;
            }
            else if (!ItemBagHandlers.Take(conn.Role, ShowOffItemId, (int)price))
            {
                rsp.errorID = ErrorID.ItemNotEnough;
            }
            else
            {
                ShowOffGroupLevelExpNtf ntf = new ShowOffGroupLevelExpNtf { oldLevel = showOff.Level, oldExp = showOff.Exp };
                showOff.Level++;
                showOff.Exp += price;
                ntf.newLevel = showOff.Level;
                ntf.newExp = showOff.Exp;
                ntf.newMaxExp = NextShowOffPrice(showOff);
                conn.Send(ntf);
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Keeps the show-off switches as asked and answers them.
        /// </summary>
        private static void SetShowOffSwitches(Server server, Connection conn, ProtoBody body)
        {
            ShowOffGroupSwitchSetReq req = (ShowOffGroupSwitchSetReq)body;
            ShowOff showOff = conn.Role.Part<ShowOff>();
            showOff.CloseDance = req.closeDanceShowOff;
            showOff.CloseScene = req.closeSceneShowOff;
            conn.Send(new ShowOffGroupSwitchSetRsp { closeDanceShowOff = showOff.CloseDance, closeSceneShowOff = showOff.CloseScene });
        }

        private static void GetClothesGroups(Server server, Connection conn, ProtoBody body)
        {
            GetClothesGroupRsp rsp = new GetClothesGroupRsp { dictClothesGroup = new Dictionary<int, ClothesGroupInfo>() };
            foreach (KeyValuePair<int, ClothesGroupInfo> group in conn.Role.Part<Wardrobe>().Groups)
            {
                rsp.dictClothesGroup.Add(group.Key, new ClothesGroupInfo { clothesGroupName = group.Value.clothesGroupName, dictClothesGroup = new Dictionary<int, int>(group.Value.dictClothesGroup) });
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Keeps the clothes of a collocation: each must be in the bag, unexpired and of its slot's kind;
        /// the others are left out and named in dictErrors.
        /// </summary>
        private static void SaveClothesGroup(Server server, Connection conn, ProtoBody body)
        {
            SaveClothesGroupReq req = (SaveClothesGroupReq)body;
            SaveClothesGroupRsp rsp = new SaveClothesGroupRsp { req = req, error = ErrorID.Success };
            ClothesGroupInfo group;
            if (!conn.Role.Part<Wardrobe>().Groups.TryGetValue(req.clothesGroupId, out group))
            {
                rsp.error = ErrorID.ItemCannotUse;
                conn.Send(rsp);
                return;
            }
            group.dictClothesGroup.Clear();
            foreach (KeyValuePair<int, int> slot in req.dictClothesGroup ?? new Dictionary<int, int>())
            {
                if (Wearable(conn.Role, slot.Value) && ItemType(slot.Value) == slot.Key)
                {
                    group.dictClothesGroup[slot.Key] = slot.Value;
                }
                else
                {
                    rsp.dictErrors = rsp.dictErrors ?? new Dictionary<int, ErrorID>();
                    rsp.dictErrors[slot.Key] = ErrorID.ItemNotEnough;
                }
            }
            if (!string.IsNullOrEmpty(req.clothesGroupName))
            {
                group.clothesGroupName = req.clothesGroupName;
            }
            conn.Send(rsp);
        }

        private static void ChangeClothesGroupName(Server server, Connection conn, ProtoBody body)
        {
            ChangeClothesGroupNameReq req = (ChangeClothesGroupNameReq)body;
            ChangeClothesGroupNameRsp rsp = new ChangeClothesGroupNameRsp { req = req, errorCode = ErrorID.Success };
            ClothesGroupInfo group;
            if (string.IsNullOrEmpty(req.groupName) || !conn.Role.Part<Wardrobe>().Groups.TryGetValue(req.clothesGroupId, out group))
            {
                rsp.errorCode = ErrorID.ItemCannotUse;
            }
            else
            {
                group.clothesGroupName = req.groupName;
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The cloth manager's choices: by modify type, the multi-style cloth whose modify of that type
        /// the role uses (0: none). The cloth must be worn-able from the bag and have that modify; the
        /// choice is the role's attribute "Modify" + the type's name.
        /// </summary>
        private static void SaveModifyAttr(Server server, Connection conn, ProtoBody body)
        {
            SaveTradEquipModifyAttrReq req = (SaveTradEquipModifyAttrReq)body;
            SaveTradEquipModifyAttrRsp rsp = new SaveTradEquipModifyAttrRsp();
            List<string> changed = new List<string>();
            foreach (KeyValuePair<int, int> modify in req.dictModifyAttr ?? new Dictionary<int, int>())
            {
                TradEquipExStaticData cloth = Data.GetDataById<TradEquipExStaticData>(modify.Value);
                if (modify.Key <= (int)ETradEquipModifyType.None || modify.Key >= (int)ETradEquipModifyType.End
                    || modify.Value != 0 && (cloth == null || !Wearable(conn.Role, modify.Value) || !HasModifyType(cloth, modify.Key)))
                {
                    rsp.dictErrorID = rsp.dictErrorID ?? new Dictionary<int, ErrorID>();
                    rsp.dictErrorID[modify.Key] = ErrorID.ItemNotEnough;
                    continue;
                }
                string attr = "Modify" + ((ETradEquipModifyType)modify.Key).ToString().Replace("_", string.Empty);
                conn.Role.Attrs[attr] = modify.Value;
                changed.Add(attr);
            }
            conn.Send(rsp);
            if (changed.Count > 0)
            {
                conn.Role.SendAttrs(changed.ToArray());
            }
        }

        /// <summary>
        /// Names a multi-style cloth of the bag (up to MAX_NICKNAME_CHAR_COUNT characters); it takes one
        /// nickname card (the server settings' tradEquipRenicknameItemId).
        /// </summary>
        private static void ChangeNickname(Server server, Connection conn, ProtoBody body)
        {
            TradEquipChangeNicknameReq req = (TradEquipChangeNicknameReq)body;
            TradEquipChangeNicknameRsp rsp = new TradEquipChangeNicknameRsp { req = req, errorID = ErrorID.Success };
            GridItem grid = TradEquip(conn.Role, req.itemId);
            if (grid == null || string.IsNullOrEmpty(req.nickname) || req.nickname.Length > TradEquipExStaticData.MAX_NICKNAME_CHAR_COUNT)
            {
                rsp.errorID = ErrorID.ItemCannotUse;
            }
            else if (!ItemBagHandlers.Take(conn.Role, WorldHandlers.Settings().itemSetting.tradEquipRenicknameItemId, 1))
            {
                rsp.errorID = ErrorID.ItemNotEnough;
            }
            else
            {
                grid.TradEquipNickname = req.nickname;
                SendGrid(conn, grid);
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Unlocks the next style of a multi-style cloth by its style's unlock template of the type asked:
        /// 1 the items and the level's full exp, 2 the items alone. The cloth's level is then the count of
        /// its unlocked styles.
        /// </summary>
        private static void UnlockStyle(Server server, Connection conn, ProtoBody body)
        {
            TradEquipUnlockStyleReq req = (TradEquipUnlockStyleReq)body;
            TradEquipUnlockStyleRsp rsp = new TradEquipUnlockStyleRsp { req = req, errorID = ErrorID.Success };
            GridItem grid = TradEquip(conn.Role, req.itemId);
            TradEquipExStaticData cloth = Data.GetDataById<TradEquipExStaticData>(req.itemId);
            TradEquipStyleUnlockTmpl unlock = cloth == null ? null : cloth.GetStyleUnlockTmpl(req.styleIndex, req.unlockType);
            if (grid == null || unlock == null || req.styleIndex != grid.TradEquipMaxUnlockedStyleIndex + 1
                || req.unlockType == 1 && grid.TradEquipExp < cloth.GetLevelMaxExp(grid.TradEquipLevel))
            {
                rsp.errorID = ErrorID.ItemCannotUse;
            }
            else if (!ItemBagHandlers.Take(conn.Role, unlock.itemID, unlock.itemCount))
            {
                rsp.errorID = ErrorID.ItemNotEnough;
            }
            else
            {
                grid.TradEquipMaxUnlockedStyleIndex = req.styleIndex;
                grid.TradEquipLevel = req.styleIndex + 1;
                SendGrid(conn, grid);
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Uses an unlocked style of a multi-style cloth; when the cloth is worn, its slot's style
        /// attribute follows.
        /// </summary>
        private static void UseStyle(Server server, Connection conn, ProtoBody body)
        {
            TradEquipUseStyleReq req = (TradEquipUseStyleReq)body;
            TradEquipUseStyleRsp rsp = new TradEquipUseStyleRsp { req = req, errorID = ErrorID.Success };
            GridItem grid = TradEquip(conn.Role, req.itemId);
            if (grid == null || req.styleIndex < 0 || req.styleIndex > grid.TradEquipMaxUnlockedStyleIndex)
            {
                rsp.errorID = ErrorID.ItemCannotUse;
                conn.Send(rsp);
                return;
            }
            grid.TradEquipUsedStyleIndex = req.styleIndex;
            SendGrid(conn, grid);
            conn.Send(rsp);
            string slot = ((EItemType)ItemType(req.itemId)).ToString();
            if (conn.Role.Long(slot) == req.itemId)
            {
                conn.Role.Attrs[slot + "_Style"] = req.styleIndex;
                conn.Role.SendAttrs(slot + "_Style");
            }
        }

        /// <summary>
        /// Makes the halo of a produce recipe (produceitemconf, by id): it takes the recipe's gems and
        /// the halo of the level below, gives the halo, and raises the role's gorgeous value by the
        /// difference of the two halos' (halosgorgeousconf).
        /// </summary>
        private static void ProduceHalos(Server server, Connection conn, ProtoBody body)
        {
            ProduceHalosReq req = (ProduceHalosReq)body;
            ProduceHalosRsp rsp = new ProduceHalosRsp { id = req.id, error_code = ErrorID.Success };
            World.Role role = conn.Role;
            ProduceItemConf conf = Data.GetDataById<ProduceItemConf>(req.id);
            if (conf == null)
            {
                rsp.error_code = ErrorID.ItemCannotUse;
                conn.Send(rsp);
                return;
            }
            Dictionary<int, int> cost = new Dictionary<int, int>();
            foreach (CostItem item in conf.GetCosteItem().Values)
            {
                cost[item.item_id] = (cost.ContainsKey(item.item_id) ? cost[item.item_id] : 0) + item.item_num;
            }
            if (conf.NeedPreGoodsId > 0)
            {
                cost[conf.NeedPreGoodsId] = (cost.ContainsKey(conf.NeedPreGoodsId) ? cost[conf.NeedPreGoodsId] : 0) + 1;
            }
            foreach (KeyValuePair<int, int> need in cost)
            {
                if (ItemBagHandlers.Count(role, need.Key) < need.Value)
                {
                    rsp.error_code = ErrorID.ItemNotEnough;
                }
            }
            if (rsp.error_code == ErrorID.Success)
            {
                foreach (KeyValuePair<int, int> need in cost)
                {
                    ItemBagHandlers.Take(role, need.Key, need.Value);
                }
                ItemBagHandlers.Give(role, EItemActionSrc.Produce, new List<ItemAddInfo> { new ItemAddInfo { itemId = conf.ItemId, itemCount = 1 } });
                int gorgeous = Gorgeous(conf.ItemId) - Gorgeous(conf.NeedPreGoodsId);
                if (gorgeous > 0)
                {
                    role.Attrs["GorgeousValue"] = (int)role.Long("GorgeousValue") + gorgeous;
                    role.SendAttrs("GorgeousValue");
                }
            }
            conn.Send(rsp);
        }

        private static int Gorgeous(int itemId)
        {
            foreach (object row in Data.GetDataEnumerator<HalosGorgeousConf>())
            {
                HalosGorgeousConf conf = row as HalosGorgeousConf;
                if (conf != null && conf.ItemId == itemId)
                {
                    return conf.Gorgeous;
                }
            }
            return 0;
        }

        /// <summary>
        /// The bag's grid of a multi-style cloth (one with a tradequipexconf row); null when the role
        /// has none.
        /// </summary>
        private static GridItem TradEquip(World.Role role, int itemId)
        {
            GridItem grid;
            return Data.GetDataById<TradEquipExStaticData>(itemId) != null && role.Part<ItemBag>().Items.TryGetValue(itemId, out grid) ? grid : null;
        }

        private static bool HasModifyType(TradEquipExStaticData cloth, int modifyType)
        {
            cloth.OnInit();
            return cloth.HasModifyType(modifyType);
        }

        private static bool Wearable(World.Role role, int itemId)
        {
            GridItem grid;
            return role.Part<ItemBag>().Items.TryGetValue(itemId, out grid) && !grid.isExpired;
        }

        private static int ItemType(int itemId)
        {
            ItemStaticData item = ItemBagHandlers.Data.GetDataById<ItemStaticData>(itemId);
            return item == null ? 0 : item.Type;
        }

        private static void SendGrid(Connection conn, GridItem grid)
        {
            ItemUpdateNtf update = new ItemUpdateNtf { col = ItemBagHandlers.Col };
            update.updateData.Add(grid);
            conn.Send(update);
        }
    }
}
