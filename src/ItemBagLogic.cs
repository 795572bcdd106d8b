/*
 * Keeps the client's copy of the player's bag and outfit state, filled and kept current by server
 * messages whose handlers are bound in RegistLogicMsg. A full item list replaces m_BagItemInfo,
 * while update notifications patch it one grid at a time. Every stored item is split into
 * bag-sized stack entries by GetItemStackList, and CheckHalos then prunes lower-level halos. Saved
 * outfits (collocations), default clothes per sex, show-off group progress and the list of newest
 * item ids sit alongside the bag, and the lookup, count, filter and style methods read them for
 * the UI. Each handler updates state first and then broadcasts an L2U event, so listeners always
 * read the new data.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using ProtoBuf;
using Protocols;
using System.Linq;
using Protocols.Error;
/// <summary>
/// Singleton logic module: all state is instance data held through s_Instance, and the only way to
/// get an object is the Instance property.
/// </summary>
public class ItemBagLogic : LogicModule
{
    #region fields
    /// <summary>
    /// Default item id for each equipment slot of male characters, filled by InitDefaultEquip;
    /// GetDefaultClothEquip answers -1 when a slot has no entry.
    /// </summary>
    private readonly Dictionary<StaticData.EItemType, int> m_DefaultMaleEquip = new Dictionary<StaticData.EItemType, int>();
    /// <summary>
    /// Female counterpart of m_DefaultMaleEquip, filled and read the same way.
    /// </summary>
    private readonly Dictionary<StaticData.EItemType, int> m_DefaultFemaleEquip = new Dictionary<StaticData.EItemType, int>();
    /// <summary>
    /// Bag contents grouped by item type. Each list holds stack entries, not distinct items: one
    /// item id can appear several times when its count exceeds the bag stack limit. This is why the
    /// counting methods sum every matching entry and RemoveItem deletes all of them.
    /// </summary>
    private readonly Dictionary<StaticData.EItemType, List<BasicItem>> m_BagItemInfo = new Dictionary<StaticData.EItemType, List<BasicItem>>();
    /// <summary>
    /// Ids of recently gained items, added by AddItem and UpdateItemGrid and consumed by the UI
    /// through GetAllNewestItems and RemoveNewestItem. An id can appear more than once, because
    /// AddItem adds without checking.
    /// </summary>
    private readonly List<int> m_TheNewestList = new List<int>();
    /// <summary>
    /// Saved outfits keyed by group id; InitCollocations fills it only when the server sends
    /// exactly six groups.
    /// </summary>
    private readonly Dictionary<int, Collocation> m_CollocationDict = new Dictionary<int, Collocation>();
    /// <summary>
    /// Item whose bag count HasNewestCollocation compares with m_ShowOffGroupMaxExp to decide
    /// whether the next show-off level can be activated.
    /// </summary>
    public const int m_ShowOffItemId = 5000061; //搭配ID

    private static ItemBagLogic s_Instance;
    public bool m_OnClickItem; //是否点击物品
    public bool m_DetailInfo; //点击详细状态
    public bool m_UseItem; //是否点击使用物品
    /// <summary>
    /// Show-off group progress, set together by the item list response and by the level/exp
    /// notification; m_ShowOffGroupLevel gates both CanChangeCloth and HasNewestCollocation.
    /// </summary>
    public uint m_ShowOffGroupExp;
    public uint m_ShowOffGroupLevel;
    public uint m_ShowOffGroupMaxExp;
    /// <summary>
    /// Per-scene switches that disable outfit changes in dance and in scenes even when a show-off
    /// level is unlocked; only server responses write them.
    /// </summary>
    public bool m_CloseDanceShowOff;
    public bool m_CloseSceneShowOff;
    /// <summary>
    /// Set once the new-collocation prompt has been shown, so HasNewestCollocation stops reporting;
    /// reset after a successful next-level activation.
    /// </summary>
    public bool m_CollocationNewShowed;
    private static TipsBoxControl.CallBKNoData qc;
    #endregion

    #region simulate chest
    /// <summary>
    /// Items granted by the latest chest or gift package, read by the chest window that
    /// OnHandleItemAddNtf opens.
    /// </summary>
    private List<ItemAddInfo> m_ChestList = new List<ItemAddInfo>();

    public List<ItemAddInfo> ChestList
    {
        get { return m_ChestList; }
        // Clears the current list before replacing it, so assigning null leaves an empty list
        // rather than a null reference. A non-null value is stored by reference, not copied.
        set
        {
            m_ChestList.Clear();
            if (value != null)
            {
                m_ChestList = value;
            }
        }
    }
    #endregion
    #region Constructor
    /// <summary>
    /// Private, so the only instance is the one created through Instance.
    /// </summary>
    private ItemBagLogic()
    {

    }
    #endregion
    #region Properties

    public static ItemBagLogic Instance
    {
        get
        {
            // Created lazily on first access. ClearLogicData nulls s_Instance, so the next access
            // builds a fresh, empty object.
            return s_Instance ?? (s_Instance = new ItemBagLogic());
        }
    }

    #endregion

    #region Override Methods

    /// <summary>
    /// Binds each server response or notification id to its handler. Every handler casts the
    /// protocol body to its expected type and does nothing when the cast gives null.
    /// </summary>
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_LIST_RSP, OnHandleItemListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_UPDATE_NTF, OnHandleItemUpdateNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_GET_CLOTHES_GROUP_RSP, OnHandleGetAllClothGroupRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_SAVE_CLOTHES_GROUP_RSP, OnHandleSaveClothGroupRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_USE_RSP, OnHandleItemUseRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_ADD_NTF, OnHandleItemAddNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_EQUIP_MULTI_RSP, OnHandleEquipMultiRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_GIFT_REWARD_RSP, OnHandlePlayerGiftRewardRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_CHANGE_CLOTHES_GROUP_NAME_RSP, OnHandleChangeClothesGroupNameRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_TRAD_EQUIP_CHANGE_NICKNAME_RSP, OnHandleTradEquipChangeNickNameRsp); 
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_TRAD_EQUIP_UNLOCK_STYLE_RSP, OnHandleTradEquipUnlockStyleRsp); 
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_TRAD_EQUIP_USE_STYLE_RSP, OnHandleTradEquipUseStyleRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_SHOW_OFF_GROUP_LEVEL_EXP_NTF, OnHandleShowOffGroupLevelExpNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_GET_TARGET_ROLE_ITEM_DETAIL_INFO_RSP, OnHandleGetTargetRoleItemDetailInfoRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_SHOW_OFF_GROUP_SWITCH_SET_RSP, OnHandleItemShowOffGroupSwitchSetRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_ACTIVATE_SHOW_OFF_GROUP_NEXT_LEVEL_RSP, OnHandleItemActivateShowOffGroupNextLevelRsp);
    }

    /// <summary>
    /// Empties the cached bag, default equipment, newest list and outfits, then drops the
    /// singleton. The show-off and switch fields are not reset here, but the object that holds them
    /// is discarded along with s_Instance.
    /// </summary>
    public override void ClearLogicData()
    {
        base.ClearLogicData();
        m_DefaultMaleEquip.Clear();
        m_DefaultFemaleEquip.Clear();
        m_TheNewestList.Clear();
        m_BagItemInfo.Clear();
        m_CollocationDict.Clear();
        s_Instance = null;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// 初始化默认装备
    /// </summary>
    /// <param name="maleCloth"></param>
    /// <param name="femaleCloth"></param>
    public void InitDefaultEquip(Dictionary<int, int> maleCloth, Dictionary<int, int> femaleCloth)
    {
        // Male defaults are loaded first, then female. Each call merges into the existing
        // dictionaries, so entries from an earlier call remain unless the same slot is
        // overwritten.
        UpdateDefaultEquip(ESex.Male, maleCloth);
        UpdateDefaultEquip(ESex.Female, femaleCloth);
    }
    /// <summary>
    /// 获取默认的装备信息
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="sex"></param>
    /// <returns></returns>
    public int GetDefaultClothEquip(StaticData.EItemType itemType, ESex sex)
    {
        // Any value other than Male or Female logs an invalid-sex error and then falls through to
        // the shared not-found path, so it also returns -1.
        if (sex == ESex.Male)
        {
            if (m_DefaultMaleEquip != null && m_DefaultMaleEquip.ContainsKey(itemType))
            {
                return m_DefaultMaleEquip[itemType];
            }
        }
        else if (sex == ESex.Female)
        {
            if (m_DefaultFemaleEquip != null && m_DefaultFemaleEquip.ContainsKey(itemType))
            {
                return m_DefaultFemaleEquip[itemType];
            }
        }
        else
        {
            GlobalFunc.LogError("Invalid sex!!");
        }

        // Reached whenever the slot has no default, so callers must treat -1 as meaning no default
        // item.
        GlobalFunc.LogError("have not get the default cloth, the part is :" + itemType);
        return -1;
    }
    /// <summary>
    /// 获取当前所有默认的装备信息
    /// </summary>
    /// <param name="sex"></param>
    /// <returns></returns>
    public Dictionary<StaticData.EItemType, int> GetAllDefaultClothEquips(ESex sex)
    {
        if (sex == ESex.Male)
        {
            // Returns a copy, so callers can change the result without touching the stored
            // defaults; an unknown sex gets an empty dictionary.
            return new Dictionary<StaticData.EItemType, int>(m_DefaultMaleEquip);
        }
        else if (sex == ESex.Female)
        {
            return new Dictionary<StaticData.EItemType, int>(m_DefaultFemaleEquip);
        }
        return new Dictionary<StaticData.EItemType, int>();
    }
    /// <summary>
    /// 获取物品
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public BasicItem GetItem(int itemId)
    {
        // Scans every type list and returns the first stack entry with that id, or null. When an
        // item is split into several stacks only one entry comes back, so its m_nCount is not the
        // total; GetItemCount gives the total.
        foreach (KeyValuePair<StaticData.EItemType, List<BasicItem>> pair in m_BagItemInfo)
        {
            for (int i = 0; i < pair.Value.Count; i++)
            {
                if (pair.Value[i].m_nId == itemId)
                {
                    return pair.Value[i];
                }
            }
        }
        return null;
    }

    public BasicItem GetItem(StaticData.EItemType itemType, int itemId)
    {
        List<BasicItem> itemList;
        // Looks only in the list for the given type, so a wrong type yields null even when the id
        // is in the bag.
        if (m_BagItemInfo.TryGetValue(itemType, out itemList))
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].m_nId == itemId)
                {
                    return itemList[i];
                }
            }
        }
        return null;
    }

    public BasicItem GetItem(StaticData.EItemType type, string moduleName)
    {
        List<BasicItem> itemList;
        if (m_BagItemInfo.TryGetValue(type, out itemList))
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                // Compares the static module name and returns the first matching entry of that
                // type.
                if (itemList[i].ItemInfo.ModuleName == moduleName)
                {
                    return itemList[i];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 获取物品数量（不包括拥有的形象卡里的物品数量）
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public int GetItemCount(int itemId)
    {
        int count = 0;
        // Resolves the item's type from static data so that only one type list is scanned; an id
        // missing from static data counts as 0.
        StaticData.ItemStaticData itemInfo =
            GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(itemId);

        if (itemInfo != null)
        {
            StaticData.EItemType type = (StaticData.EItemType)itemInfo.Type;
            List<BasicItem> itemList;
            if (m_BagItemInfo.TryGetValue(type, out itemList))
            {
                // Sums every stack entry of the id. For example, 25 units with a stack limit of 10
                // are stored as entries of 10, 10 and 5, and the loop returns 25.
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (itemList[i].m_nId == itemId)
                    {
                        count = count + itemList[i].m_nCount;
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// 获取消费货币
    /// </summary>
    /// <param name="payType"></param>
    /// <returns></returns>
    public Protocols.GameResourceTypes GetMoneyTypeByPayType(Protocols.EPayType payType)
    {
        Protocols.GameResourceTypes resType = Protocols.GameResourceTypes.None;
        // CouponOrCurrencyM and PriorBlindCurrencyM both map to Coupon; any pay type not listed
        // returns None.
        switch (payType)
        {
            case Protocols.EPayType.CouponOrCurrencyM:
            case Protocols.EPayType.PriorBlindCurrencyM:
                    resType = Protocols.GameResourceTypes.Coupon;
                break;
            case Protocols.EPayType.CurrencyG:
                resType = Protocols.GameResourceTypes.CurrencyG;
                break;
            case Protocols.EPayType.CurrencyM:
            case Protocols.EPayType.OnlyCurrencyM:
                resType = Protocols.GameResourceTypes.CurrencyM;
                break;
        }
        return resType;
    }

    public long GetResCount(int resId)
    {
        // The id is narrowed to short before the enum check and the conversion; an undefined id
        // logs an error and returns 0.
        short id = (short)resId;
        if (Enum.IsDefined(typeof(GameResourceTypes), id))
        {
            GameResourceTypes resType = (GameResourceTypes)(short)Enum.ToObject(typeof(GameResourceTypes), id);
            // Only the three currencies are read from the main player's attributes; any other
            // defined resource reports 0.
            switch (resType)
            {
                case GameResourceTypes.CurrencyG:
                    return GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG;
                case GameResourceTypes.CurrencyM:
                    return GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
                case GameResourceTypes.Coupon:
                    return GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon;
                default:
                    return 0;
            }
        }
        else
        {
            GlobalFunc.LogError("error resource id");
        }
        return 0;
    }

    /// <summary>
    /// 获取物品数量（不包括拥有的形象卡里的物品数量）
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public int GetItemCount(StaticData.EItemType itemType, int itemId)
    {
        int count = 0;
        List<BasicItem> itemList;
        // Same summing as the id-only overload, but the caller supplies the type, so no static
        // data lookup is needed.
        if (m_BagItemInfo.TryGetValue(itemType, out itemList))
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].m_nId == itemId)
                {
                    count = count + itemList[i].m_nCount;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// 获取最新物品
    /// </summary>
    /// <returns></returns>
    public List<int> GetAllNewestItems()
    {
        // Returns a copy, so the caller can iterate over it while RemoveNewestItem changes the
        // stored list.
        return new List<int>(m_TheNewestList);
    }
    /// <summary>
    /// 清除最新的列表
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public bool RemoveNewestItem(int itemId)
    {
        // List.Remove drops only the first occurrence, so an id that was added twice stays listed
        // after one call.
        if (m_TheNewestList.Contains(itemId))
        {
            m_TheNewestList.Remove(itemId);
            return true;
        }
        return false;
    }

    public void ClearNewestItem()
    {
        m_TheNewestList.Clear();
    }

    /// <summary>
    /// 过滤物品
    /// </summary>
    /// <returns></returns>
    public List<BasicItem> FilterItem(EBagFilterType filterType, EItemBagRightToggleType detailFilterType)
    {
        // Collects matches from all type lists in dictionary order. JudgeDetailType decides for
        // each item, and items without static data are left out.
        List<BasicItem> itemList = new List<BasicItem>();
        foreach (KeyValuePair<StaticData.EItemType, List<BasicItem>> pair in m_BagItemInfo)
        {
            foreach (BasicItem item in pair.Value)
            {
                if (JudgeDetailType(filterType, detailFilterType, item))
                {
                    itemList.Add(item);
                }
            }
        }
        return itemList;
    }
    /// <summary>
    /// 获取搭配信息
    /// </summary>
    /// <param name="cId"></param>
    /// <returns></returns>
    public Collocation GetCollocationById(int cId)
    {
        // Returns null for an unknown id.
        if (m_CollocationDict.ContainsKey(cId))
        {
            return m_CollocationDict[cId];
        }
        return null;
    }
    /// <summary>
    /// 获取多个搭配信息
    /// </summary>
    /// <returns></returns>
    public List<Collocation> GetAllCollocations()
    {
        // A new list each call rather than a live view; the Collocation objects inside are the
        // same references as the cached ones.
        return new List<Collocation>(m_CollocationDict.Values);
    }
    /// <summary>
    /// 获取所有搭配的搭配id
    /// </summary>
    /// <returns></returns>
    public List<int> GetAllCollocationIds()
    {
        return new List<int>(m_CollocationDict.Keys);
    }
    /// <summary>
    /// 判断物品是否在搭配中有穿戴过
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public bool IsItemInAnyCollocations(int itemId)
    {
        // Matches against the values of each outfit's ClothDict, which hold item ids; the keys are
        // never compared.
        foreach (var kv in m_CollocationDict)
        {
            foreach (KeyValuePair<int, int> clothPair in kv.Value.ClothDict)
            {
                if (itemId == clothPair.Value)
                {
                    return true;
                }
            }

        }
        return false;
    }

    /// <summary>
    /// 获取物品当前使用的款式索引
    /// </summary>
    /// <param name="item"></param>
    /// <param name="playerAttrData"></param>
    /// <returns></returns>
    public int GetStyleIdx(StaticData.ItemStaticData item, PlayerAttrData playerAttrData)
    {
        // Style index 0 is the default. A stored style is returned only when this exact item is
        // the one worn in its slot. For example, a coat that is not currently worn returns 0 even
        // if a style was unlocked for it.
        int styleIdx = 0;
        // Types without a case here, including Jewelry_Halos and every prop, keep 0.
        switch ((StaticData.EItemType)item.Type)
        {
            case StaticData.EItemType.None:
                break;
            case StaticData.EItemType.Cloth_Hair:
                if (item.Id == playerAttrData.ClothHair)
                {
                    styleIdx = playerAttrData.Cloth_Hair_Style;
                }
                break;

            case StaticData.EItemType.Cloth_Coat:
                if (item.Id == playerAttrData.ClothCoat)
                {
                    styleIdx = playerAttrData.Cloth_Coat_Style;
                }
                break;
            case StaticData.EItemType.Cloth_Pant:
                if (item.Id == playerAttrData.ClothPant)
                {
                    styleIdx = playerAttrData.Cloth_Pant_Style;
                }
                break;
            case StaticData.EItemType.Cloth_Shoes:
                if (item.Id == playerAttrData.ClothShoes)
                {
                    styleIdx = playerAttrData.Cloth_Shoes_Style;
                }
                break;
            case StaticData.EItemType.Cloth_Suit:
                if (item.Id == playerAttrData.ClothSuit)
                {
                    styleIdx = playerAttrData.Cloth_Suit_Style;
                }
                break;
            case StaticData.EItemType.Cloth_Hand:
                if (item.Id == playerAttrData.ClothHand)
                {
                    styleIdx = playerAttrData.Cloth_Hand_Style;
                }
                break;

            case StaticData.EItemType.Cloth_Head:
                if (item.Id == playerAttrData.ClothHead)
                {
                    styleIdx = playerAttrData.Cloth_Head_Style;
                }
                break;

            case StaticData.EItemType.Surface_Shirt:
                if (item.Id == playerAttrData.SurfaceShirt)
                {
                    styleIdx = playerAttrData.Surface_Shirt_Style;
                }
                break;
            case StaticData.EItemType.Surface_Sock:
                if (item.Id == playerAttrData.SurfaceSock)
                {
                    styleIdx = playerAttrData.Surface_Sock_Style;
                }
                break;

            case StaticData.EItemType.Accessory_Hat:
                if (item.Id == playerAttrData.AccessoryHat)
                {
                    styleIdx = playerAttrData.Accessory_Hat_Style;
                }
                break;

            case StaticData.EItemType.Accessory_Face:
                if (item.Id == playerAttrData.AccessoryFace)
                {
                    styleIdx = playerAttrData.Accessory_Face_Style;
                }
                break;
                            
            case StaticData.EItemType.Accessory_Wing:
                if (item.Id == playerAttrData.AccessoryWing)
                {
                    styleIdx = playerAttrData.Accessory_Wing_Style;
                }
                break;

            case StaticData.EItemType.Accessory_LeftCane:
                if (item.Id == playerAttrData.AccessoryLeftCane)
                {
                    styleIdx = playerAttrData.Accessory_LeftCane_Style;
                }
                break;

            case StaticData.EItemType.Accessory_RightCane:
                if (item.Id == playerAttrData.AccessoryRightCane)
                {
                    styleIdx = playerAttrData.Accessory_RightCane_Style;
                }
                break;

            case StaticData.EItemType.Accessory_Shoulder:
                if (item.Id == playerAttrData.AccessoryShoulder)
                {
                    styleIdx = playerAttrData.Accessory_Shoulder_Style;
                }
                break;

            case StaticData.EItemType.Accessory_Wrist:
                if (item.Id == playerAttrData.AccessoryWrist)
                {
                    styleIdx = playerAttrData.Accessory_Wrist_Style;
                }
                break;
            case StaticData.EItemType.Accessory_Hip:
                if (item.Id == playerAttrData.AccessoryHip)
                {
                    styleIdx = playerAttrData.Accessory_Hip_Style;
                }
                break;

            case StaticData.EItemType.Accessory_Arm:
                if (item.Id == playerAttrData.AccessoryArm)
                {
                    styleIdx = playerAttrData.Accessory_Arm_Style;
                }
                break;
            case StaticData.EItemType.Accessory_Leg:
                if (item.Id == playerAttrData.AccessoryLeg)
                {
                    styleIdx = playerAttrData.Accessory_Leg_Style;
                }
                break;

            case StaticData.EItemType.Jewelry_Neck:
                if (item.Id == playerAttrData.JewelryNeck)
                {
                    styleIdx = playerAttrData.Jewelry_Neck_Style;
                }
                break;
            case StaticData.EItemType.Jewelry_Ear:
                if (item.Id == playerAttrData.JewelryEar)
                {
                    styleIdx = playerAttrData.Jewelry_Ear_Style;
                }
                break;

            case StaticData.EItemType.Jewelry_LeftFinger:
                if (item.Id == playerAttrData.JewelryLeftFinger)
                {
                    styleIdx = playerAttrData.Jewelry_LeftFinger_Style;
                }
                break;

            case StaticData.EItemType.Jewelry_RightFinger:
                if (item.Id == playerAttrData.JewelryRightFinger)
                {
                    styleIdx = playerAttrData.Jewelry_RightFinger_Style;
                }
                break;
        }

        return styleIdx;
    }
    //获取物品的icon信息
    public string[] GetItemIconInfo(StaticData.ItemStaticData item, int style)
    {
        // Only items with a trad-equip entry get icon info; for all others the result is null.
        StaticData.TradEquipExStaticData tradEquipEx = ClothManagerLogic.Instance.GetTradEquipByClothId(item.Id);
        string[] infos = null;
        if (tradEquipEx != null)
        {
            infos = new string[2];
            // Style indexes start at 0 while the data fields are numbered from 1: style 0 reads
            // Style1, 1 reads Style2 and 2 reads Style3. Any other index returns a two-element
            // array with both slots null.
            switch (style)
            {
                case 0:
                    infos[0] = tradEquipEx.Style1IconPath;
                    infos[1] = tradEquipEx.Style1Icon;
                    break;
                case 1:
                    infos[0] = tradEquipEx.Style2IconPath;
                    infos[1] = tradEquipEx.Style2Icon;
                    break;
                case 2:
                    infos[0] = tradEquipEx.Style3IconPath;
                    infos[1] = tradEquipEx.Style3Icon;
                    break;
                default:
                    break;
            }
        }
        return infos;
    }
    //获取物品的模型信息
    public string GetModuleName(ClothData cloth)
    {
        // Style 0 always uses the item's own module name and never consults trad-equip data.
        string moduleName = cloth.ItemStaticData.ModuleName;

        if (cloth.Style == 0)
        {
            return moduleName;
        }

        StaticData.TradEquipExStaticData tradEquipEx = ClothManagerLogic.Instance.GetTradEquipByClothId(cloth.ItemStaticData.Id);
        if (tradEquipEx == null)
        {
            return moduleName;
        }
        // Style 1 maps to Style2ModuleName and style 2 to Style3ModuleName. Any other style, or a
        // missing trad-equip entry, falls back to the base module name.
        if (cloth.Style == 1)
        {
            moduleName = tradEquipEx.Style2ModuleName;
        }
        else if (cloth.Style == 2)
        {
            moduleName = tradEquipEx.Style3ModuleName;
        }
        return moduleName;
    }
    //获取物品的特效信息
    public string GetEffectInfo(ClothData cloth)
    {
        // Same style mapping as GetModuleName, applied to the effect string.
        string effectInfo = cloth.ItemStaticData.EffectInfo;

        if (cloth.Style == 0)
        {
            return effectInfo;
        }

        StaticData.TradEquipExStaticData tradEquipEx = ClothManagerLogic.Instance.GetTradEquipByClothId(cloth.ItemStaticData.Id);
        if (tradEquipEx == null)
        {
            return effectInfo;
        }
        if (cloth.Style == 1)
        {
            effectInfo = tradEquipEx.Style2Effect;
        }
        else if (cloth.Style == 2)
        {
            effectInfo = tradEquipEx.Style3Effect;
        }
        return effectInfo;
    }

    /// <summary>
    /// 是否可以以套装的形式换装
    /// </summary>
    /// <returns></returns>
    public bool CanChangeCloth(EChangeSceneType changeSceneType)
    {
        // Dance and scene each require an unlocked level and their own switch left on. Any other
        // scene type only requires a non-zero level and ignores both switches.
        if (changeSceneType == EChangeSceneType.dance)
        {
            return m_ShowOffGroupLevel > 0 && !m_CloseDanceShowOff;
        }
        else if (changeSceneType == EChangeSceneType.scene)
        {
            return m_ShowOffGroupLevel > 0 && !m_CloseSceneShowOff;
        }
        else
        {
            return m_ShowOffGroupLevel != 0;
        }
    }
    /// <summary>
    /// 是否有新的搭配可以激活
    /// </summary>
    /// <returns></returns>
    public bool HasNewestCollocation()
    {
        // Level 5 is treated as the last level, so nothing more can be activated once it is
        // reached.
        if (m_ShowOffGroupLevel == 5) return false;
        BasicItem basicItem = GetItem(m_ShowOffItemId);
        // Progress is the bag count of m_ShowOffItemId; a missing item counts as 0 and the method
        // returns false.
        int itemCount = basicItem != null ? basicItem.m_nCount : 0;
        if (itemCount == 0) return false;
        // For example, 3 owned with m_ShowOffGroupMaxExp of 3 returns true until
        // m_CollocationNewShowed is set.
        return itemCount >= m_ShowOffGroupMaxExp && !m_CollocationNewShowed;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// 处理套装昵称改变的返回消息
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleTradEquipChangeNickNameRsp(Protocol protocol)
    {
        // On success, shows the edit-success box and tells the UI to refresh. On failure, the
        // error id's name is used as the tips key. No cached item data is changed by this handler.
        TradEquipChangeNicknameRsp body = protocol.GetBody() as TradEquipChangeNicknameRsp;
        if (body != null)
        {
            if (body.errorID == ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent("ClothDetail_NickEditSuccess"), "", null)
                    , null);
                EventManager.BroadcastL2UEvent("L2U_ItemBag_TradEquipChangeNickNameRsp");
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent(body.errorID.ToString()), "", null)
                    , null);
            }
        }
    }
    private void OnHandleTradEquipUnlockStyleRsp(Protocol protocol)
    {
        // Success shows the unlock box with the style's name; failure only pushes a bubble tip.
        // Neither path changes cached item data.
        TradEquipUnlockStyleRsp body = protocol.GetBody() as TradEquipUnlockStyleRsp;
        if (body != null)
        {
            if (body.errorID == ErrorID.Success)
            {
                // The label numbers styles from 1, so styleIndex 1 is shown as the second style.
                string styleName = "款式" + (body.req.styleIndex + 1).ToString();
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent("ClothStyleUnlockSuccess",new string[] {styleName}), "", null)
                    , null);
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(body.errorID.ToString()), false);
            }
        }
    }
    private void OnHandleTradEquipUseStyleRsp(Protocol protocol)
    {
        TradEquipUseStyleRsp body = protocol.GetBody() as TradEquipUseStyleRsp;
        if (body != null)
        {
            if (body.errorID == ErrorID.Success)
            {
                // Passes the original request to listeners, which apply the chosen style; only
                // failures are handled in this method.
                EventManager.BroadcastL2UEvent<TradEquipUseStyleReq>("L2U_ItemBag_TradEquipUseStyleRsp", body.req);
                //请求成功的话，在回调函数内处理，失败的话，在此处理。
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent(body.errorID.ToString()), "", null)
                    , null);
            }
        }
    }
    /// <summary>
    /// 处理展示衣物成长的通知
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleShowOffGroupLevelExpNtf(Protocol protocol)
    {
        // This notification is the only place besides the full item list that moves show-off
        // progress.
        ShowOffGroupLevelExpNtf body = protocol.GetBody() as ShowOffGroupLevelExpNtf;
        if (body != null)
        {
            // All three values are replaced together before the UI is notified.
            m_ShowOffGroupExp = body.newExp;
            m_ShowOffGroupLevel = body.newLevel;
            m_ShowOffGroupMaxExp = body.newMaxExp;
            EventManager.BroadcastL2UEvent("L2U_ItemBag_ShowOffGroupLevelExpNtf");
        }
    }

    /// <summary>
    /// 处理其他玩家物品信息的返回
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleGetTargetRoleItemDetailInfoRsp(Protocol protocol)
    {
        GetTargetRoleItemDetailInfoRsp body = protocol.GetBody() as GetTargetRoleItemDetailInfoRsp;
        if (body != null)
        {
            // Forwards the body unchanged; other players' items are not stored in this class.
            EventManager.BroadcastL2UEvent<GetTargetRoleItemDetailInfoRsp>("L2U_ItemBag_GetTargetRoleItemDetailInfoRsp", body);
        }
    }

    /// <summary>
    /// 处理设置搭配换装设置的返回
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleItemShowOffGroupSwitchSetRsp(Protocol protocol)
    {
        ShowOffGroupSwitchSetRsp body = protocol.GetBody() as ShowOffGroupSwitchSetRsp;
        if (body != null)
        {
            // Stores the switch values echoed by the server; CanChangeCloth reads them.
            m_CloseDanceShowOff = body.closeDanceShowOff;
            m_CloseSceneShowOff = body.closeSceneShowOff;
            EventManager.BroadcastL2UEvent("L2U_ItemBag_ShowOffGroupSwitchSetRsp");
        }
    }

    /// <summary>
    /// 处理激活新搭配的返回
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleItemActivateShowOffGroupNextLevelRsp(Protocol protocol)
    {
        ActivateShowOffGroupNextLevelRsp body = protocol.GetBody() as ActivateShowOffGroupNextLevelRsp;
        if (body != null)
        {
            if (body.errorID == ErrorID.Success)
            {
                // Clears the shown flag so HasNewestCollocation can report again once enough items
                // are collected for the following level.
                m_CollocationNewShowed = false;
                // The level label key is built from the stored level: for example, level 3 gives
                // ItemBag_ShowOffLevel3. The value used is whatever the latest item list or level
                // notification set.
                string showOffLevelLabel = SystemTips.GetTipsContent("ItemBag_ShowOffLevel" + m_ShowOffGroupLevel);
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent("ItemBag_ShowOffActiveSuccess", new string[] { showOffLevelLabel }), "", null)
                    , null);
                
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(body.errorID.ToString()), false);
            } 
        }
    }

    /// <summary>
    /// 处理修改搭配名称的返回
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleChangeClothesGroupNameRsp(Protocol protocol)
    {
        ChangeClothesGroupNameRsp body = protocol.GetBody() as ChangeClothesGroupNameRsp;
        if (body != null)
        {
            if (body.errorCode == ErrorID.Success)
            {
                // Only the name changes; the outfit's cloth dictionary is kept because this
                // overload passes null for it.
                UpdateCollocation(body.req.clothesGroupId, body.req.groupName);
                EventManager.BroadcastL2UEvent("L2U_ItemBag_ChangeClothesGroupNameRsp",body.req.clothesGroupId, body.req.groupName);
            }
             else
             {
                 CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                         SystemTips.GetTipsContent(body.errorCode.ToString()), "", null)
                     , null);
             }
        }
    }

    /// <summary>
    /// 获得搭配保存信息的处理
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleSaveClothGroupRsp(Protocol protocol)
    {
        SaveClothesGroupRsp body = protocol.GetBody() as SaveClothesGroupRsp;
        if (body != null)
        {
            // Starts from the dictionary the client sent in the request, because the response only
            // lists the slots that failed.
            Dictionary<int, int> tmpDict = body.req.dictClothesGroup;
            if (tmpDict != null)
            {
                if (body.dictErrors != null) //如果有错误插入，将错误的格子中的数据去掉
                {
                    // Each failing slot key is removed from the request dictionary before it is
                    // stored, so the cached outfit holds only slots the server accepted. One
                    // failure tip is shown for all of them.
                    foreach (var key in body.dictErrors.Keys)
                    {
                        tmpDict.Remove(key);
                        GlobalFunc.LogError("OnHandleSaveClothGroupRsp  error:" + body.dictErrors[key]);
                    }

                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent("ClothSaveFail"), "", null), null);
                }
                // Replaces the outfit's items with the filtered dictionary and its name with the
                // request's name; a group id that is not already cached is only logged.
                UpdateCollocation(body.req.clothesGroupId, tmpDict, body.req.clothesGroupName);
                //搭配保存消息处理
            }
            // Broadcast even when the request carried no dictionary and nothing was updated.
            EventManager.BroadcastL2UEvent("L2U_ItemBag_SaveClothesGroupRsp", body.req.clothesGroupId,body.req.clothesGroupName);
        }
    }

    /// <summary>
    /// 获取所有搭配信息的消息处理
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleGetAllClothGroupRsp(Protocol protocol)
    {
        GetClothesGroupRsp body = protocol.GetBody() as GetClothesGroupRsp;
        if (body != null)
        {
            //整理数据
            InitCollocations(body.dictClothesGroup);
            // Sent after InitCollocations even when it rejected the data and left the outfit
            // dictionary empty.
            EventManager.BroadcastL2UEvent("L2U_ItemBag_GetClothesGroupRsp");
        }
    }

    /// <summary>
    /// 获得物品表的数据处理方法
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleItemListRsp(Protocol protocol)
    {
        ItemListRsp body = protocol.GetBody() as ItemListRsp;
        if (body != null)
        {
            // Both caches are cleared before the error check, so a failed response leaves an empty
            // bag, while the show-off fields keep their old values.
            m_BagItemInfo.Clear();
            m_TheNewestList.Clear();
            if (body.errCode == Protocols.Error.ErrorID.Success)
            {
                if (body.itemDatas != null)
                {
                    // itemDatas is a Base64 string handled by the string overload of Deserialize.
                    Deserialize(body.itemDatas);
                }

                m_ShowOffGroupExp = body.showOffGroupExp;
                m_ShowOffGroupLevel = body.showOffGroupLevel;
                m_ShowOffGroupMaxExp = body.showOffGroupMaxExp;
                m_CloseDanceShowOff = body.closeDanceShowOff;
                m_CloseSceneShowOff = body.closeSceneShowOff;
            }
            // Runs after every list load, successful or not, to drop lower-level duplicate halos.
            CheckHalos();
            EventManager.BroadcastL2UEvent("L2U_ItemBag_GetItemListRsp");
        }
    }

    /// <summary>
    /// 更新物品表的数据处理
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleItemUpdateNtf(Protocol protocol)
    {
        ItemUpdateNtf notify = protocol.GetBody() as ItemUpdateNtf;
        if (notify != null)
        {
            List<GridItem> data = notify.updateData;
            // Applies each grid change in order, with CheckHalos running after each one, then
            // sends the raw update list to the UI.
            for (int i = 0; i < data.Count; i++)
            {
                UpdateItemGrid(data[i]);
            }
            EventManager.BroadcastL2UEvent("L2U_ItemBag_ItemUpdateNtf", data);
        }
    }

    private void OnHandleItemAddNtf(Protocol protocol)
    {
        ItemAddNtf body = protocol.GetBody() as ItemAddNtf;
        if (body != null)
        {
            var items = body.listItems;

            // Receipt tips and automatic try-on are skipped for these sources, and also when the
            // main player or its attributes are not loaded.
            if (body.actionSrc != EItemActionSrc.Roulette && body.actionSrc != EItemActionSrc.StarDance
                && body.actionSrc != EItemActionSrc.DailyActivity && body.actionSrc != EItemActionSrc.ScrapeLottery && body.actionSrc != EItemActionSrc.Chest
                && items != null && GamePlayer.MainPlayer != null && GamePlayer.MainPlayer.PlayerAttr != null)
            {
                // Converts the added items into reward entries for the player's sex before the
                // tips are built.
                var rewardItems = RewardItem.CreateAndFill(items.Cast<ICommonGameItem>().ToList()).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);

                if (rewardItems != null)
                {
                    List<ClothData> tryOn = new List<ClothData>();

                    for (int i = 0; i < rewardItems.Count; i++)
                    {
                        if (rewardItems[i].catalog == EItemCatalogues.Normal)
                        {
                            var item = (GameNormalItem)rewardItems[i];
                            var temp = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(item.itemId);
                            if (temp != null)
                            {
                                // Props report a quantity. Clothes, accessories and jewelry report
                                // a duration and are queued for try-on.
                                if (temp.IsProps())
                                {
                                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_ReceiveItems1", new string[]{temp.Name, item.quantity.ToString()}), false);
                                }
                                else if (temp.IsCloth() || temp.IsAccessory() || temp.IsJewelry())
                                {
                                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_ReceiveItems2", new string[]{temp.Name, GlobalFunc.GetItemDurationStr(item.duration)}), false);

                                    tryOn.Add(new ClothData(temp));
                                }
                            }
                        }
                        else if (rewardItems[i].catalog == EItemCatalogues.Resource)
                        {
                            var item = (GameResourceItem)rewardItems[i];
                            // Resource rewards with a count of 0 or less produce no tip.
                            if (item.ItemCount > 0)
                            {
                                var temp = GlobalFunc.GetStaticDataById<StaticData.SpecialItemResStaticData>(item.ItemId);
                                if (temp != null)
                                {
                                    CommonUI.Instance.BubbleTips.Push(
                                        SystemTips.GetTipsContent("Item_ReceiveItems1", new string[] { temp.Res, item.ItemCount.ToString() }), false);

                                }
                            }
                        }
                    }
                    // Try-on starts only when the server asks for it and at least one wearable
                    // item was received; it runs as a coroutine on the main game object.
                    if (body.needDressNow && tryOn.Count > 0)
                    {
                        GameMain.maingame.StartCoroutine(TryOnClothes(tryOn.ToArray()));
                    }
                }
            }
            // Chest and gift package rewards replace ChestList before the chest window opens, so
            // the window reads the new list.
            if (body.actionSrc == EItemActionSrc.Chest || body.actionSrc == Protocols.EItemActionSrc.GiftPackage)
            {
                ChestList = body.listItems;
                UIManager.ShowUISync(EWndID.UI_Chest);
            }
            // Recharge rewards also hide the loading indicator.
            if (body.actionSrc == EItemActionSrc.Recharge)
            {
                CommonUI.Instance.LoadingControl.ShowLoading(false);
            }
            // Broadcast for every source; this handler itself never changes m_BagItemInfo.
            EventManager.BroadcastL2UEvent("L2U_ItemBag_ItemAddNtf");
        }
    }
    /// <summary>
    /// Coroutine started from OnHandleItemAddNtf that dresses the main player and then saves the
    /// result on the server.
    /// </summary>
    private IEnumerator TryOnClothes(ClothData[] items)
    {
        // Advances the fitting enumerator once per frame until it finishes, so the change list is
        // complete before it is read.
        var itor = GamePlayer.MainPlayer.RoleFitting.TryOnClothes(items);

        while (itor.MoveNext())
        {
            yield return null;
        }

        // Collects only the slots the fitting changed; nothing is sent when there are none.
        var req = new ItemEquipMultiReq
        {
            dictChangedEquipment = GamePlayer.MainPlayer.RoleFitting.GetChangedEquipedItems()
        };

        if (req.dictChangedEquipment.Count > 0)
        {
            // Starts the network wait for CMD_ITEM_EQUIP_MULTI_RSP before sending;
            // OnHandleEquipMultiRsp receives the answer.
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ITEM_EQUIP_MULTI_RSP);
            ClientNet.SendMessage(req);
        }

    }
    /// <summary>
    /// 使用物品时候 返回值
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleItemUseRsp(Protocol protocol)
    {
        ItemUseRsp body = protocol.GetBody() as ItemUseRsp;
        if (body != null)
        {
            // Success sets m_UseItem and refreshes the UI.
            if (body.errCode == Protocols.Error.ErrorID.Success)
            {
                m_UseItem = true;
                EventManager.BroadcastL2UEvent("L2U_ItemBag_ItemUseRsp"); //刷新UI
            }
            else if (body.errCode != ErrorID.ItemCannotUse)
            {
                // ItemCannotUse never reaches this branch: it shows no box and leaves m_UseItem
                // unchanged. Every other error clears the flag and shows a box.
                m_UseItem = false;
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent(body.errCode.ToString()), "", null)
                    , null);
            }
        }
    }
    /// <summary>
    /// 穿戴物品消息处理
    /// </summary>
    /// <param name="protocol"></param>
    private void OnHandleEquipMultiRsp(Protocol protocol)
    {
        ItemEquipMultiRsp body = protocol.GetBody() as ItemEquipMultiRsp;
        if (body != null)
        {
            bool isError = false;
            // Any non-Success entry marks the whole request as failed; a null dictionary counts as
            // success.
            if (body.dictErrorID != null)
            {
                foreach (var pair in body.dictErrorID)
                {
                    if (pair.Value != Protocols.Error.ErrorID.Success)
                    {
                        isError = true;
                        break;
                    }

                }
            }
            // The success box appears only while the bag window is open.
            if(isError == false && UIManager.uimanager.IsUIShowing(EWndID.UI_ItemBag))
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent("ClothSaveSuccess"), "", null), () =>
                    {
                        // The behaviour report is sent at most once per role, and only when the
                        // PlayerBehaviour switch is on. A PlayerPrefs key made of the role id plus
                        // ClothSaveSuccess records that it was sent.
                        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ClothSaveSuccess"))
                        {
                            var req = new PlayerBehaviourReportReq();
                            req.behaviourId = (byte)PlayerBehaviourType.ClothSaveSuccess;
                            GlobalFunc.SendPlayerBehavious(req);
                            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId+"ClothSaveSuccess", (int)PlayerBehaviourType.ClothSaveSuccess);
                        }

                    });
            }

            // Both bag and mall listeners receive the per-slot errors and the requested changes,
            // whether or not any slot failed.
            EventManager.BroadcastL2UEvent("L2U_ItemBag_EquipMultiRsp", body.dictErrorID, body.req.dictChangedEquipment);
            EventManager.BroadcastL2UEvent("L2U_Mall_EquipMultiRsp", body.dictErrorID, body.req.dictChangedEquipment);
        }

    }

    private void OnHandlePlayerGiftRewardRsp(Protocol protocol)
    {
        PlayerGiftRewardRsp body = protocol.GetBody() as PlayerGiftRewardRsp;
        if (body != null)
        {
            // Success gives a bubble tip; failure shows a box keyed by the error's name.
            if (body.errorCode == Protocols.Error.ErrorID.Success)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_GiftRewardSuccess"), false);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent(body.errorCode.ToString()), "", null)
                    , null);
            }
        }
    }

    /// <summary>
    /// 反序列化方法
    /// </summary>
    /// <param name="data"></param>
    private void Deserialize(string data)
    {
        // The string is Base64 for a BinaryFormatter stream. It holds one leading object that is
        // read and discarded, then an int count, then that many items, each read by
        // BasicItem.Deserialize from the current stream position.
        byte[] itemsData = Convert.FromBase64String(data);
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        using (MemoryStream ms = new MemoryStream(itemsData))
        {
            bf.Deserialize(ms);
            int decodeGridCount1 = (int)bf.Deserialize(ms);

            for (int i = 0; i < decodeGridCount1; i++)
            {
                BasicItem gridItem1 = new BasicItem();
                gridItem1.Deserialize(ms);
                // Items missing from static data are logged and dropped. Known items are split
                // into stacks and appended to their type list, which is created on first use.
                if (gridItem1.ItemInfo != null)
                {
                    StaticData.EItemType itemType = (StaticData.EItemType)gridItem1.ItemInfo.Type;
                    List<BasicItem> item;
                    if (m_BagItemInfo.TryGetValue(itemType, out item))
                    {
                        List<BasicItem> tmpList = GetItemStackList(gridItem1);
                        item.AddRange(tmpList);
                    }
                    else
                    {
                        List<BasicItem> tmpList = GetItemStackList(gridItem1);//重新堆叠
                        m_BagItemInfo.Add(itemType, tmpList);
                    }
                }
                else
                {
                    GlobalFunc.LogError(gridItem1.m_nId + " is not exsit in item.bytes");
                }
            }

        }
    }

    private void Deserialize(Dictionary<int, List<GridItem>> data)
    {
        // Flattens the grid lists of all keys and skips null lists. Each grid becomes a BasicItem
        // and is placed by type exactly as in the string overload.
        List<List<GridItem>> retGrids = new List<List<GridItem>>(data.Values);
        for (int i = 0; i < retGrids.Count; i++)
        {
            if (retGrids[i] == null)
            {
                continue;
            }
            for (int j = 0; j < retGrids[i].Count; j++)
            {
                BasicItem gridItem = new BasicItem(retGrids[i][j]);
                if (gridItem.ItemInfo != null)
                {
                    StaticData.EItemType itemType = (StaticData.EItemType)gridItem.ItemInfo.Type;
                    List<BasicItem> item;
                    if (m_BagItemInfo.TryGetValue(itemType, out item))
                    {
                        List<BasicItem> tmpList = GetItemStackList(gridItem);
                        item.AddRange(tmpList);
                    }
                    else
                    {
                        List<BasicItem> tmpList = GetItemStackList(gridItem);//重新堆叠
                        m_BagItemInfo.Add(itemType, tmpList);
                    }
                }
                else
                {
                    GlobalFunc.LogError(gridItem.m_nId + " is not exsit in item.bytes");
                }
            }
        }
    }

    private void UpdateDefaultEquip(ESex sex, Dictionary<int, int> clothDict)
    {
        // A null dictionary changes nothing. Keys are item type numbers and values are item ids; a
        // later value for the same type overwrites the earlier one.
        if (clothDict != null)
        {
            foreach (KeyValuePair<int, int> pair in clothDict)
            {
                StaticData.ItemStaticData itemData =
                    GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(pair.Value);
                if (itemData != null)
                {
                    // Keys that are not EItemType values are logged and skipped.
                    if (Enum.IsDefined(typeof(StaticData.EItemType), pair.Key))
                    {
                        Dictionary<StaticData.EItemType, int> dict = sex == ESex.Male ? m_DefaultMaleEquip : m_DefaultFemaleEquip;
                        if (!dict.ContainsKey((StaticData.EItemType)pair.Key))
                        {
                            dict.Add((StaticData.EItemType)pair.Key, pair.Value);
                        }
                        else
                        {
                            dict[(StaticData.EItemType)pair.Key] = pair.Value;

                        }
                    }
                    else
                    {
                        GlobalFunc.LogError("EItemType is not exist this :" + pair.Key);
                    }
                }
                else
                {
                    // An id missing from static data is logged only when it is positive, so 0 or a
                    // negative id silently leaves the slot unset.
                    if (pair.Value > 0)
                    {
                        GlobalFunc.LogError("item.bytes have not the item ,the item id:" + pair.Value);
                    }

                }
            }
        }
    }

    /// <summary>
    /// 将多叠的物品分割开来
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private List<BasicItem> GetItemStackList(BasicItem item)
    {
        List<BasicItem> items = new List<BasicItem>();
        // Stackable items are split by BagMaxStackCount. For example, Count 25 with a limit of 10
        // gives two clones of 10 followed by the original item reduced to 5, three entries in all.
        // With Count 20 only the two clones are returned and the original object is not in the
        // list.
        if (item.ItemInfo.StackType != 0) //背包单格最大可以叠加
        {
            int count = (item.Count / item.ItemInfo.BagMaxStackCount); //分组数量
            for (int i = 0; i < count; i++)
            {
                BasicItem tmpItem = (BasicItem)item.Clone();
                tmpItem.Count = item.ItemInfo.BagMaxStackCount;
                items.Add(tmpItem);
            }
            int left = item.Count % item.ItemInfo.BagMaxStackCount;//剩余物品的分组
            if (left != 0)
            {
                // The original object is reused for the remainder, so its Count changes in place
                // and any other reference to it sees the reduced value.
                BasicItem tmpItem = item;
                tmpItem.Count = left;
                items.Add(tmpItem);
            }
        }
        else //背包单格不能叠加
        {
            // Non-stackable items stay as a single entry whatever their count; a count above 1 is
            // logged.
            items.Add(item);
            if (item.Count > 1)
            {
                GlobalFunc.LogError("不可叠加（不可能重复获取）的物品 count大于0，error  id:" + item.m_nId);
            }
        }

        return items;
    }
    /// <summary>
    /// 初始化所有搭配
    /// </summary>
    /// <param name="dictClothesGroup"></param>
    private void InitCollocations(Dictionary<int, ClothesGroupInfo> dictClothesGroup)
    {
        if (dictClothesGroup != null)
        {
            // Cleared only when data is present, so a null argument keeps the old outfits. With
            // any count other than six the dictionary is left empty.
            m_CollocationDict.Clear();
            List<int> keys = new List<int>(dictClothesGroup.Keys);
            if (keys.Count == 6)
            {
                for (int i = 0; i < keys.Count; i++)
                {

                    Collocation collocation = new Collocation();
                    collocation.Id = keys[i];
                    // Stores the server's dictionary object directly rather than a copy.
                    collocation.ClothDict = dictClothesGroup[keys[i]].dictClothesGroup;
                    collocation.Name = dictClothesGroup[keys[i]].clothesGroupName;
                    m_CollocationDict.Add(collocation.Id, collocation);
                }
            }
            else
            {
                GlobalFunc.LogError("Collocations count should be 6 !!!");

            }
        }

    }
    /// <summary>
    /// 保存搭配;
    /// 保存成功更新
    /// </summary>
    /// <param name="groupId"></param>
    /// <param name="clothDict"></param>
    /// <param name="collocationName"></param>
    private void UpdateCollocation(int groupId, Dictionary<int, int> clothDict, string collocationName)
    {
        // Unknown ids are logged and nothing is created. A null clothDict keeps the outfit's items
        // and only renames it.
        if (m_CollocationDict.ContainsKey(groupId))
        {
            Collocation collocation = m_CollocationDict[groupId];
            if (clothDict != null)
            {
                collocation.ClothDict.Clear();
                collocation.ClothDict = clothDict;
            }
            collocation.Name = collocationName;
        }
        else
        {
            GlobalFunc.LogError("Collocation id:" + groupId + "   is not exist in server");
        }
    }

    private void UpdateCollocation(int groupId, string collocationName)
    {
        // Rename only: passing null keeps the cached cloth dictionary.
        UpdateCollocation(groupId, null, collocationName);
    }
    /// <summary>
    /// 通过详细信息过滤 物品
    /// </summary>
    /// <param name="filterType"></param>
    /// <param name="detailFilterType"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    bool JudgeDetailType(EBagFilterType filterType, EItemBagRightToggleType detailFilterType, BasicItem item)
    {
        bool result = false;
        StaticData.ItemStaticData itemInfo = item.ItemInfo;
        // Items without static data fail the filter and their id is logged.
        if (itemInfo != null)
        {
            StaticData.EItemType itemType = (StaticData.EItemType)itemInfo.Type;

            switch (detailFilterType)
            {
                // All accepts every item of the top-level category chosen by filterType; any other
                // filterType leaves the result false.
                case EItemBagRightToggleType.All:
                    if (filterType == EBagFilterType.Clothes)
                    {
                        result = ItemTypeFilter.IsCloth(itemType);
                    }
                    else if (filterType == EBagFilterType.Accessory)
                    {
                        result = ItemTypeFilter.IsAccessory(itemType);
                    }
                    else if (filterType == EBagFilterType.Jewelry)
                    {
                        result = ItemTypeFilter.IsJewelry(itemType);
                    }
                    else if (filterType == EBagFilterType.Props)
                    {
                        result = ItemTypeFilter.IsProps(itemType);
                    }
                    break;
                case EItemBagRightToggleType.Cloth_Hair:
                    result = itemType == StaticData.EItemType.Cloth_Hair;
                    break;
                case EItemBagRightToggleType.Cloth_Coat:
                    result = itemType == StaticData.EItemType.Cloth_Coat;
                    break;
                case EItemBagRightToggleType.Cloth_Pant:
                    result = itemType == StaticData.EItemType.Cloth_Pant;
                    break;
                case EItemBagRightToggleType.Cloth_Suit:
                    result = itemType == StaticData.EItemType.Cloth_Suit;
                    break;
                case EItemBagRightToggleType.Cloth_Shoes:
                    result = itemType == StaticData.EItemType.Cloth_Shoes;
                    break;
                case EItemBagRightToggleType.Cloth_Hand:
                    result = itemType == StaticData.EItemType.Cloth_Hand;
                    break;
                case EItemBagRightToggleType.Cloth_Head:
                    result = itemType == StaticData.EItemType.Cloth_Head;
                    break;
                case EItemBagRightToggleType.Surface_Shirt:
                    result = itemType == StaticData.EItemType.Surface_Shirt;
                    break;
                case EItemBagRightToggleType.Surface_Sock:
                    result = itemType == StaticData.EItemType.Surface_Sock;
                    break;
                case EItemBagRightToggleType.Accessory_Arm:
                    result = itemType == StaticData.EItemType.Accessory_Arm;
                    break;
                case EItemBagRightToggleType.Accessory_Face:
                    result = itemType == StaticData.EItemType.Accessory_Face;
                    break;
                case EItemBagRightToggleType.Accessory_Hat:
                    result = itemType == StaticData.EItemType.Accessory_Hat;
                    break;
                case EItemBagRightToggleType.Accessory_Hip:
                    result = itemType == StaticData.EItemType.Accessory_Hip;
                    break;
                case EItemBagRightToggleType.Accessory_LeftCane:
                    result = itemType == StaticData.EItemType.Accessory_LeftCane;
                    break;
                case EItemBagRightToggleType.Accessory_Leg:
                    result = itemType == StaticData.EItemType.Accessory_Leg;
                    break;
                case EItemBagRightToggleType.Accessory_RightCane:
                    result = itemType == StaticData.EItemType.Accessory_RightCane;
                    break;
                case EItemBagRightToggleType.Accessory_Shoulder:
                    result = itemType == StaticData.EItemType.Accessory_Shoulder;
                    break;
                case EItemBagRightToggleType.Accessory_Wing:
                    result = itemType == StaticData.EItemType.Accessory_Wing;
                    break;
                case EItemBagRightToggleType.Accessory_Wrist:
                    result = itemType == StaticData.EItemType.Accessory_Wrist;
                    break;
                case EItemBagRightToggleType.Jewelry_Ear:
                    result = itemType == StaticData.EItemType.Jewelry_Ear;
                    break;
                case EItemBagRightToggleType.Jewelry_LeftFinger:
                    result = itemType == StaticData.EItemType.Jewelry_LeftFinger;
                    break;
                case EItemBagRightToggleType.Jewelry_RightFinger:
                    result = itemType == StaticData.EItemType.Jewelry_RightFinger;
                    break;
                case EItemBagRightToggleType.Jewelry_Neck:
                    result = itemType == StaticData.EItemType.Jewelry_Neck;
                    break;
                case EItemBagRightToggleType.Jewelry_Halos:
                    result = itemType == StaticData.EItemType.Jewelry_Halos;
                    break;
                case EItemBagRightToggleType.Props_Consumable:
                    // Consumable props are those whose CanUse is exactly 1.
                    result = ItemTypeFilter.IsProps(itemType) && itemInfo.CanUse == 1;
                    break;
                case EItemBagRightToggleType.Props_Other:
                    // Other props are the non-usable ones, excluding match and scenario props,
                    // which have their own tabs.
                    result = ItemTypeFilter.IsProps(itemType) && itemInfo.CanUse != 1 && itemType != StaticData.EItemType.Props_Match && itemType != StaticData.EItemType.Props_Scenario;
                    break;
                case EItemBagRightToggleType.Props_Special:
                    result = itemType == StaticData.EItemType.Props_Match;
                    break;
                case EItemBagRightToggleType.Props_Drama:
                    result = itemType == StaticData.EItemType.Props_Scenario;
                    break;
                default:
                    result = false;
                    // An unlisted tab rejects the item and logs its type.
                    GlobalFunc.LogError(itemType);
                    break;
            }
        }
        else
        {
            GlobalFunc.LogError(item.m_nId);
        }

        return result;
    }

    private void AddItem(GridItem gridItem)
    {
        if (gridItem != null)
        {
            // Wraps the grid and files it under its static type, creating the list if needed. It
            // then splits the item into stacks and records the id as newest without checking for
            // an existing entry.
            BasicItem item = new BasicItem(gridItem);
            List<BasicItem> items;
            if (!m_BagItemInfo.TryGetValue((StaticData.EItemType)item.ItemInfo.Type, out items))
            {
                items = new List<BasicItem>();
                m_BagItemInfo.Add((StaticData.EItemType)item.ItemInfo.Type, items);
            }
            List<BasicItem> tmpList = GetItemStackList(item); //获取重新堆叠过的物品
            items.AddRange(tmpList);
            m_TheNewestList.Add(item.m_nId);
        }
    }

    /// <summary>
    /// 更新物品表
    /// </summary>
    /// <param name="itemGrid"></param>
    private void UpdateItemGrid(GridItem itemGrid)
    {
        // Chooses between adding, removing and replacing, based on whether the bag already holds
        // the id and on the grid's new count and lifetime.
        int itemId = itemGrid.ItemId;
        StaticData.ItemStaticData itemInfo =
            GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(itemId);
        if (itemInfo != null)
        {
            // Finds an existing entry in the item's type list. When the item spans several stacks,
            // the first entry found is the one compared below.
            BasicItem item = GetItem((StaticData.EItemType)itemInfo.Type, itemInfo.Id);
            if (item == null)
            {
                //方案1：无论数量是否增加，都要加入最新列表
                AddItem(itemGrid);
            }
            else if (itemGrid.Count <= 0 && itemGrid.LeftLiveTime <= 0)
            {
                // A grid with no count and no remaining lifetime means the item is gone: every
                // stack entry of the id is removed, along with its first newest-list entry.
                RemoveItem(itemInfo.Type, itemGrid.ItemId);
                RemoveNewestItem(itemGrid.ItemId);
            }
            else
            {

                //比较newitem的物品容器大小 默认GridItem的数量增加或时间增加
                if (item.Count < itemGrid.Count || item.m_nLeftLiveTime < itemGrid.LeftLiveTime)
                {
                    if (!m_TheNewestList.Contains(item.m_nId))
                    {
                        m_TheNewestList.Add(item.m_nId);

                    }
                    //>>方案2：当物品增加才加入最新列表
                }
                // All old stack entries are removed first because UpdateItem appends freshly split
                // stacks; without this, the old and new entries would sit in the bag together.
                RemoveItem(itemInfo.Type, itemGrid.ItemId);
                UpdateItem(item, itemGrid);
            }
        }
        else
        {
            GlobalFunc.LogError("UpdateItemGrid Error : " + itemId);
        }
        // Runs after every grid update, so a newly received higher-level halo removes lower-level
        // ones of the same goods type.
        CheckHalos();
    }

    /// <summary>
    /// 更新背包物品信息
    /// </summary>
    /// <param name="item"></param>
    /// <param name="gridItem"></param>
    private void UpdateItem(BasicItem item, GridItem gridItem)
    {
        if (item != null)
        {
            // Copies every server field onto the reused entry before re-stacking, so the stacks
            // cloned from it carry the new values.
            item.Count = gridItem.Count;
            item.m_nLeftCDTime = gridItem.LeftCDTime;
            item.m_nLeftLiveTime = gridItem.LeftLiveTime;
            item.m_IsEquiped = gridItem.isEquiped;
            item.m_IsExpired = gridItem.isExpired;

            item.ItemCreateTime = gridItem.CreateTime;
            item.ItemTimeoutLimit = gridItem.TimeoutLimit;
            item.ItemTimeoutRenew = gridItem.TimeoutRenew;

            item.TradEquipNickname = gridItem.TradEquipNickname;
            item.TradEquipSerialNumber = gridItem.TradEquipSerialNumber;
            item.TradEquipLevel = gridItem.TradEquipLevel;
            item.TradEquipExp = gridItem.TradEquipExp;
            item.TradEquipMaxUnlockedStyleIndex = gridItem.TradEquipMaxUnlockedStyleIndex;
            item.TradEquipUsedStyleIndex = gridItem.TradEquipUsedStyleIndex;

            List<BasicItem> items;
            // Recreates the type list if it is missing, then appends the split stacks.
            if (!m_BagItemInfo.TryGetValue((StaticData.EItemType)item.ItemInfo.Type, out items))
            {
                items = new List<BasicItem>();
                m_BagItemInfo.Add((StaticData.EItemType)item.ItemInfo.Type, items);
            }
            List<BasicItem> tmpList = GetItemStackList(item);
            items.AddRange(tmpList);
        }
    }

    /// <summary>
    /// 从物品表移除
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    private void RemoveItem(int type, int id)
    {
        List<BasicItem> items;
        if (m_BagItemInfo.TryGetValue((StaticData.EItemType)type, out items))
        {
            // Iterates backwards so that RemoveAt does not shift entries still to be checked;
            // every entry with the id is removed.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].m_nId == id)
                {
                    items.RemoveAt(i);
                }
            }
        }
    }

    private void CheckHalos()
    {
        List<BasicItem> items;
        // Only the halo list is examined; when there is none, nothing happens.
        if (m_BagItemInfo.TryGetValue(StaticData.EItemType.Jewelry_Halos, out items))
        {
            Dictionary<int, BasicItem> haloDict = new Dictionary<int, BasicItem>();
            List<BasicItem> removeList = new List<BasicItem>();
            for (int i = 0; i < items.Count; i++)
            {
                BasicItem item = items[i];
                StaticData.ProduceItemConf haloConfig = BuildData.Instance.GetHalosConfById(item.m_nId);
                if (haloConfig != null)
                {
                    // Keeps one halo per goods type. The first one seen is held until a higher
                    // GoodsLevel appears: for example, levels 2 then 5 keep 5 and remove 2. Equal
                    // levels keep the earlier one, and halos without a config are never removed.
                    if (!haloDict.ContainsKey(haloConfig.GoodsType))
                    {
                        haloDict.Add(haloConfig.GoodsType, item);
                    }
                    else
                    {

                        BasicItem tempItem = haloDict[haloConfig.GoodsType];
                        StaticData.ProduceItemConf tempConfig = BuildData.Instance.GetHalosConfById(tempItem.m_nId);
                        if (tempConfig != null)
                        {
                            if (haloConfig.GoodsLevel > tempConfig.GoodsLevel)
                            {
                                haloDict[haloConfig.GoodsType] = item;
                                removeList.Add(tempItem);
                            }
                        }
                        else
                        {
                            // If the held halo has no config, the current one replaces it
                            // regardless of level.
                            haloDict[haloConfig.GoodsType] = item;
                            removeList.Add(tempItem);
                        }
                    }
                }
            }
            for (int i = 0; i < removeList.Count; i++)
            {
                GlobalFunc.LogError("Redundant item id = " + removeList[i].m_nId);
                // Removal is by reference, deleting that exact entry from the bag list; each
                // removal is logged.
                items.Remove(removeList[i]); //可能装备栏引用该物品
            }
        }
    }

    #endregion
}
