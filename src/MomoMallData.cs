/*
 * Holds the client's mall stock in one shared instance. Server responses fill a dictionary of
 * goods keyed by item id. The first update call only marks the stock as initialized, and later
 * update responses add, remove or replace goods. Display queries filter that dictionary by
 * category toggle, sex, couple flag and discount window, checking each item's static item data. A
 * separate list of recommended outfit groups is read back per sex, and each group's
 * comma-separated item list is resolved against the goods dictionary. ClearData empties both
 * stores and resets their init flags.
 */
using Protocols;
using System;
using System.Collections.Generic;
using StaticData;
using UnityEngine;

/// <summary>
/// 幽会商城数据类
/// </summary>
public class MomoMallData
{
    /// <summary>
    /// 单例对象
    /// </summary>
    private static MomoMallData s_MallData;

    /// <summary>
    /// 商城物品数据表 key : itemId
    /// </summary>
    private Dictionary<int, MomoGoods> MomoGoodsDic = new Dictionary<int, MomoGoods>();

    /// <summary>
    /// 服饰组合数据表
    /// </summary>
    private List<RecommendClothStaticData> ClothGroupGoods = new List<RecommendClothStaticData>();

    /// <summary>
    /// 服饰组合数据是否初始化
    /// </summary>
    private bool m_IsClothGroupInited;

    /// <summary>
    /// 商城物品是否初始化
    /// </summary>
    private bool m_IsInitGoods;

    /// <summary>
    /// 商城物品数据是否初始化过
    /// </summary>
    public bool IsInitGoods
    {
        get { return m_IsInitGoods; }
        // Setting this to false makes the next UpdateGoods call take its first-call path again,
        // returning true without applying that response.
        set { m_IsInitGoods = value; }
    }
    
    /// <summary>
    /// 商城版本
    /// </summary>
    private int m_MallVersion;

    /// <summary>
    /// 商城版本
    /// </summary>
    public int MallVersion
    {
        // Set by AddMallGoods and by every UpdateGoods call except the first; ClearData leaves it
        // unchanged.
        get { return m_MallVersion; }
    }

    /// <summary>
    /// 服饰组合数据是否初始化
    /// </summary>
    public bool IsClothGroupInited { get { return m_IsClothGroupInited; } }
    
    /// <summary>
    /// 单例
    /// </summary>
    public static MomoMallData Instance
    {
        get
        {
            // Created lazily on first access and returned on every later access, so all callers
            // share one goods dictionary and one outfit-group list.
            if( null == MomoMallData.s_MallData )
                MomoMallData.s_MallData = new MomoMallData();
            return MomoMallData.s_MallData;
        }
    }
   
    /// <summary>
    /// 添加商城物品
    /// </summary>
    public void AddMallGoods(GetAllGoodsListRsp rsp)
    {
        // The version is taken even when the goods list is null or every entry is skipped.
        m_MallVersion = rsp.version;
        if (rsp.listGoods != null)
        {
            for (int i = 0; i < rsp.listGoods.Count; i++)
            {
                // Entries that are not MomoGoods become null through the as cast and are skipped.
                MomoGoods good = rsp.listGoods[i] as MomoGoods;
                if (null != good)
                {
                    // On a duplicate item id the first entry is kept and the later one is only
                    // logged; for example, two goods with item id 5001 leave the first one in
                    // place.
                    if (!MomoGoodsDic.ContainsKey(good.ItemId))
                    {
                        MomoGoodsDic.Add(good.ItemId, good);
                    }
                    else
                    {
                        GlobalFunc.LogError("商城表配了重复的物品id：" + good.ItemId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 客户端强制删除商城上架物品，等待服务器下一次更新时自动修正，目的是为了强制刷新服饰滚动条的显示。
    /// </summary>
    public void RemoveGoods(MomoGoods goods)
    {
        // Only the local dictionary changes; the goods return if a later AddMallGoods list or
        // UpdateGoods up-list contains that item id again.
        if (MomoGoodsDic.ContainsKey(goods.ItemId))
        {
            MomoGoodsDic.Remove(goods.ItemId);
        }
    }

    /// <summary>
    /// 更新商城物品
    /// </summary>
    public bool UpdateGoods(GetUpdateGoodsListRsp rsp)
    {
        bool hasChange = false;

        // 第一次不需要更新物品
        if (m_IsInitGoods == false)
        {
            // The first call ignores the response entirely, including its version and all three
            // lists, and still reports a change so the caller refreshes; only later calls apply
            // the deltas.
            m_IsInitGoods = true;
            hasChange = true;
            return hasChange;
        }

        m_MallVersion = rsp.version;

        // The lists are applied in the order up, down, discount. An item id present in both the up
        // and down lists therefore ends up removed, and a discount entry can only replace goods
        // still present after the first two steps.
        List<Goods> upGoodList = rsp.listUpGoods;
        List<Goods> downGoodList = rsp.listDownGoods;
        List<Goods> discountList = rsp.discountUpdateGoods;
        if (null != upGoodList && upGoodList.Count > 0)
        {
            for (int i = 0; i < upGoodList.Count; i++)
            {
                MomoGoods good = upGoodList[i] as MomoGoods;
                if (null != good)
                {
                    // Up-listed goods whose item id is already stored are ignored, so an existing
                    // entry is not refreshed here; only the discount list replaces entries.
                    if (!MomoGoodsDic.ContainsKey(good.ItemId))
                    {
                        MomoGoodsDic.Add(good.ItemId, good);
                    }
                }
            }
            // hasChange becomes true whenever a list is non-empty, even if every entry was skipped
            // and the dictionary did not change.
            hasChange = true;
        }

        if (null != downGoodList && downGoodList.Count > 0)
        {
            for (int i = 0; i < downGoodList.Count; i++)
            {
                MomoGoods good = downGoodList[i] as MomoGoods;
                if (null != good)
                {
                    if (MomoGoodsDic.ContainsKey(good.ItemId))
                    {
                        MomoGoodsDic.Remove(good.ItemId);
                    }
                }
            }
            hasChange = true;
        }

        if (null != discountList && discountList.Count > 0)
        {
            for (int i = 0; i < discountList.Count; i++)
            {
                MomoGoods good = discountList[i] as MomoGoods;
                if (null != good)
                {
                    // Goods that are not already in the dictionary are not added through the
                    // discount list.
                    if (MomoGoodsDic.ContainsKey(good.ItemId))
                    {
                        MomoGoodsDic[good.ItemId] = good;
                    }
                }
            }
            hasChange = true;
        }

        return hasChange;
    }
    
    /// <summary>
    /// 初始化搭配组合数据
    /// </summary>
    public void InitClothGroupGoods(List<RecommendClothStaticData> listRandomGoods)
    {
        // Replaces rather than merges: earlier groups are dropped before the new list is copied
        // in.
        ClothGroupGoods.Clear();
        ClothGroupGoods.AddRange(listRandomGoods);
        m_IsClothGroupInited = true;
    }

    /// <summary>
    /// 按照子分类、性别 过滤商城物品
    /// </summary>
    public List<MomoGoods> GetGoodsFilter(EMomoMallGoodFilterType filterType, EMomoMallDetailToggleType detailType, ESex sex)
    {
        List<MomoGoods> list = new List<MomoGoods>();

        bool isValid = false;
        // Iterates a snapshot of the dictionary values, so the result order follows dictionary
        // enumeration order.
        List<MomoGoods> listGood = new List<MomoGoods>(MomoGoodsDic.Values);
        for (int i = 0; i < listGood.Count; i++)
        {
            MomoGoods good = listGood[i];
            ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(good.ItemId);

            // Goods with no static item row are dropped. An item Sex of 0 matches either sex; any
            // other value must equal the requested sex. For example, Sex 0 passes for both sexes,
            // while Sex 1 passes only when (int)sex is 1.
            if (itemData == null || (itemData != null && itemData.Sex != 0 && itemData.Sex != (int)sex))
            {
                isValid = false;
            }
            else
            {
                // The category and sub-type test, including the exclusion of non-sale goods, is
                // left to JudgeDetailType.
                isValid = JudgeDetailType(filterType, detailType, good, itemData);
                if (isValid)
                {
                    list.Add(good);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// 在筛选后的数据中，根据是否只显示情侣筛选出情侣装
    /// </summary>
    public List<MomoGoods> GetGoodsByCouple(List<MomoGoods> goodList, bool isCouple)
    {
        List<MomoGoods> list = new List<MomoGoods>();
        if (isCouple)
        {
            for (int i = 0; i < goodList.Count; i++)
            {
                MomoGoods good = goodList[i];
                if (good.IsCouple)
                {
                    list.Add(good);
                }
            }

            return list;
        }
        else
        {
            // With isCouple false the caller's own list is returned rather than a copy, so later
            // changes to the result also change goodList.
            return goodList;
        }
    }

    /// <summary>
    /// 判断物品是否符合当前界面的显示类型
    /// </summary>
    public bool JudgeDetailType(EMomoMallGoodFilterType filterType, EMomoMallDetailToggleType detailType, MomoGoods good, ItemStaticData itemData)
    {
        bool result = false;
        // The All toggle uses the broad category chosen by filterType; every sub-type toggle
        // ignores filterType and compares itemData.Type against a single item type.
        EItemType type = (EItemType) itemData.Type;
        switch (detailType)
        {
            case EMomoMallDetailToggleType.All:
                // A filterType other than the four checked here leaves result false.
                if (filterType == EMomoMallGoodFilterType.Clothes)
                {
                    result = ItemTypeFilter.IsCloth(type);
                }
                else if (filterType == EMomoMallGoodFilterType.Accessories)
                {
                    result = ItemTypeFilter.IsAccessory(type);
                }
                else if (filterType == EMomoMallGoodFilterType.Jewelry)
                {
                    result = ItemTypeFilter.IsJewelry(type);
                }
                else if (filterType == EMomoMallGoodFilterType.Props)
                {
                    result = ItemTypeFilter.IsProps(type);
                }
                break;
            case EMomoMallDetailToggleType.RecommendDiscount:// 折扣
                // The window is open at both ends: server time must be strictly after the begin
                // time and strictly before the end time, and Discount must be below 100. For
                // example, Discount 80 inside the window passes, while Discount 100 does not.
                // IsDiscount uses inclusive bounds instead.
                DateTime now = ServerTime.Instance.CurServerTime;
                result = now.CompareTo(good.DiscountBeginTime) > 0 
					&& now.CompareTo(good.DiscountEndTime) < 0 && good.Discount < 100;
                break;
            case EMomoMallDetailToggleType.RecommendPreferredBuy:// 优惠
                // Any required VIP level above zero places the goods under this toggle.
                result = good.NeedVIPLevel > 0;
                break;
            case EMomoMallDetailToggleType.RecommendUnSell:// 非卖品
                result = good.IsNoSell;
                break;
            case EMomoMallDetailToggleType.ClothHair:// 发型
				result = ((EItemType)itemData.Type == EItemType.Cloth_Hair);
                break;
            case EMomoMallDetailToggleType.ClothJacket:// 上衣
				result = ((EItemType)itemData.Type == EItemType.Cloth_Coat);
                break; 
            case EMomoMallDetailToggleType.ClothPants:// 裤子
				result = ((EItemType)itemData.Type == EItemType.Cloth_Pant);
                break; 
            case EMomoMallDetailToggleType.ClothSuit:// 套装
				result = ((EItemType)itemData.Type == EItemType.Cloth_Suit);
                break; 
            case EMomoMallDetailToggleType.ClothGloves:// 手套
				result = ((EItemType) itemData.Type == EItemType.Cloth_Hand);
                break; 
            case EMomoMallDetailToggleType.ClothShose:// 鞋子
				result = ((EItemType)itemData.Type == EItemType.Cloth_Shoes);
                break;
            case EMomoMallDetailToggleType.AccessoriesLeftHand:// 左手饰品
				result = ((EItemType)itemData.Type == EItemType.Accessory_LeftCane);
                break;
            case EMomoMallDetailToggleType.AccessoriesRightHand:// 右手饰品
				result = ((EItemType)itemData.Type == EItemType.Accessory_RightCane);
                break; 
            case EMomoMallDetailToggleType.AccessoriesWing:// 翅膀
				result = ((EItemType) itemData.Type == EItemType.Accessory_Wing);
                break;
            case EMomoMallDetailToggleType.AccessoriesShoulder:// 肩饰
				result = ((EItemType)itemData.Type == EItemType.Accessory_Shoulder);
                break; 
            case EMomoMallDetailToggleType.AccessoriesExpression:// 染发
				result = ((EItemType)itemData.Type == EItemType.Cloth_Head);
                break; 
            case EMomoMallDetailToggleType.AccessoriesBottomshirt:// 内衣
				result = ((EItemType)itemData.Type == EItemType.Surface_Shirt);
                break; 
            case EMomoMallDetailToggleType.AccessoriesSock:// 袜子
				result = ((EItemType)itemData.Type == EItemType.Surface_Sock);
                break; 
            case EMomoMallDetailToggleType.OtherAccessoriesHead:// 头部
				result = ((EItemType)itemData.Type == EItemType.Accessory_Hat);
                break;
            case EMomoMallDetailToggleType.OtherAccessoriesFace:// 脸部
				result = ((EItemType)itemData.Type == EItemType.Accessory_Face);
                break; 
            case EMomoMallDetailToggleType.OtherAccessoriesArm:// 手臂
				result = ((EItemType)itemData.Type == EItemType.Accessory_Arm);
                break;
            case EMomoMallDetailToggleType.OtherAccessoriesWrist:// 手腕
				result = ((EItemType)itemData.Type == EItemType.Accessory_Wrist);
                break; 
            case EMomoMallDetailToggleType.OtherAccessoriesButt:// 臀部
				result = ((EItemType) itemData.Type == EItemType.Accessory_Hip);
                break;
            case EMomoMallDetailToggleType.OtherAccessoriesLeg:// 腿部
				result = ((EItemType)itemData.Type == EItemType.Accessory_Leg);
                break;
            case EMomoMallDetailToggleType.JewelryNecklace:// 项链
				result = ((EItemType) itemData.Type == EItemType.Jewelry_Neck);
                break; 
            case EMomoMallDetailToggleType.JewelryWeddingRing:// 戒指（女）
				result = ((EItemType)itemData.Type == EItemType.Jewelry_LeftFinger);
                break;
            case EMomoMallDetailToggleType.JewelryRing:// 指环（男）
				result = ((EItemType)itemData.Type == EItemType.Jewelry_RightFinger);
                break; 
            case EMomoMallDetailToggleType.JewelryEarring:// 耳环
				result = ((EItemType)itemData.Type == EItemType.Jewelry_Ear);
                break; 
            case EMomoMallDetailToggleType.PropsConsume:// 消耗品
                // A CanUse of 1 puts a prop under consumables. PropsOther takes the remaining
                // props except Props_Match, which PropsSpecial lists on its own.
                result = ItemTypeFilter.IsProps(type) && itemData.CanUse == 1;
                break; 
            case EMomoMallDetailToggleType.PropsOther:// 其他道具
                result = ItemTypeFilter.IsProps(type) && itemData.CanUse != 1
					&& type != EItemType.Props_Match;
                break; 
            case EMomoMallDetailToggleType.PropsSpecial:// 特殊道具
				result = type == EItemType.Props_Match;
                break; 
            // A toggle value not handled above returns false and logs the item type.
            default:
                result = false;
                GlobalFunc.LogError(type);
                break;
        }

        // Non-sale goods appear only under RecommendUnSell; every other toggle rejects them after
        // the switch. For example, a non-sale hat fails OtherAccessoriesHead even though its type
        // matches.
        if (detailType != EMomoMallDetailToggleType.RecommendUnSell)
        {
            result = result && !good.IsNoSell;
        }

        return result;
    }
    
    /// <summary>
    /// 根据商城物品Id 返回商城物品实例
    /// </summary>
    public MomoGoods GetMomoGoodByGoodId(int goodID)
    {
        MomoGoods momoGood = null;
        // The goods id is not the dictionary key, so this scans a copy of the values linearly. It
        // returns the first match in enumeration order, or null.
        List<MomoGoods> listGood = new List<MomoGoods>(MomoGoodsDic.Values);
        for (int i = 0; i < listGood.Count; i++)
        {
            if (listGood[i].Id == goodID)
            {
                momoGood = listGood[i];
                break;
            }
        }

        return momoGood;
    }

    /// <summary>
    /// 根据物品Id 返回商城物品实例
    /// </summary>
    public MomoGoods GetMomoGoodByItemId(int itemID)
    {
        // Direct lookup by the dictionary key; returns null when that item id is not stocked
        // locally.
        if (MomoGoodsDic.ContainsKey(itemID))
        {
            return MomoGoodsDic[itemID];
        }
        else
        {
            return null;
        }
    }
    
    /// <summary>
    /// 根据物品Moduel名称返回物品StaticData
    /// </summary>
    public ItemStaticData GetItemStaticDataByModelName(string itemName)
    {
        ItemStaticData item = null;
        // Only items currently in the goods dictionary are searched, so a model name whose item is
        // not stocked returns null.
        List<MomoGoods> listGood = new List<MomoGoods>(MomoGoodsDic.Values);
        for (int i = 0; i < listGood.Count; i++)
        {
            item = GlobalFunc.GetStaticDataById<ItemStaticData>(listGood[i].ItemId);
            if (item != null && itemName == item.ModuleName)
            {
                break;
            }

            // Reset on each pass so that finishing the loop without a match returns null rather
            // than the last item looked up.
            item = null;
        }

        return item;
    }

    /// <summary>
    /// 是否有折扣
    /// </summary>
    public bool IsDiscount(MomoGoods good)
    {
        bool result = false;
        // Both bounds are inclusive here, so goods at exactly the begin or end time count as
        // discounted; Discount must still be below 100.
        if (good.DiscountBeginTime <= ServerTime.Instance.CurServerTime
            && good.DiscountEndTime >= ServerTime.Instance.CurServerTime)
        {
            if (good.Discount < 100)
            {
                result = true;
            }
        }
        return result;
    }
    
    /// <summary>
    /// 获取性别对应的最小搭配组合Id
    /// </summary>
    public int GetMinClothGroupId(ESex sex)
    {
        // Starts at Int32.MaxValue, which is returned after the error log when no group matches
        // the sex.
        int id = Int32.MaxValue;
        for (int i = 0; i < ClothGroupGoods.Count; i++)
        {
            if (ClothGroupGoods[i].Sex == (int)sex && id > ClothGroupGoods[i].Id)
            {
                id = ClothGroupGoods[i].Id;
            }
        }

        if (id == Int32.MaxValue)
        {
            GlobalFunc.LogError("this Sex have not recomm clothGroup:" + sex);
        }
        
        return id;
    }

    /// <summary>
    /// 获取性别对应的最大搭配组合Id
    /// </summary>
    public int GetMaxClothGroupId(ESex sex)
    {
        // Starts at 0, so it returns 0 without logging when no group matches or every matching id
        // is 0 or below.
        int id = 0;
        for (int i = 0; i < ClothGroupGoods.Count; i++)
        {
            if (ClothGroupGoods[i].Sex == (int)sex && id < ClothGroupGoods[i].Id)
            {
                id = ClothGroupGoods[i].Id;
            }
        }
        return id;
    }
    
    /// <summary>
    /// 获取性别对应的搭配组合数据列表
    /// </summary>
    public List<RecommendClothStaticData> GetClothGroupList(ESex sex)
    {
        List<RecommendClothStaticData> list = new List<RecommendClothStaticData>();
        for (int i = 0; i < ClothGroupGoods.Count; i++)
        {
            if (ClothGroupGoods[i].Sex == (int)sex)
            {
                list.Add(ClothGroupGoods[i]);
            }
        }

        // Sorted ascending by Id; for example, ids 7, 3, 5 come back as 3, 5, 7.
        list.Sort((a, b) => { return a.Id - b.Id; });
        return list;
    }
    
    /// <summary>
    /// 根据搭配组合id获取搭配组合物品数据列表
    /// </summary>
    public List<MomoGoods> GetClothGroupItems(ESex sex, int groupId)
    {
        List<MomoGoods> list = new List<MomoGoods>();
        RecommendClothStaticData clothData = null;
        // The loop does not stop at the first match, so when several groups share the sex and id,
        // the last one wins.
        for (int i = 0; i < ClothGroupGoods.Count; i++)
        {
            if (ClothGroupGoods[i].Sex == (int)sex 
                && groupId == ClothGroupGoods[i].Id)
            {
                clothData = ClothGroupGoods[i];
            }
        }

        if (clothData != null)
        {
            // Each comma-separated entry is parsed as an item id and resolved through
            // GetMomoGoodByItemId. For example, "101,abc,102" yields the goods for 101 and 102 if
            // they are stocked and logs "abc". Ids that parse but are not stocked are logged and
            // skipped, so the result can be shorter than the list.
            string[] itemlist = clothData.ItemList.Split(',');
            if (null != itemlist)
            {
                for (int i = 0; i < itemlist.Length; i++)
                {
                    int result = 0;
                    if (int.TryParse(itemlist[i], out result))
                    {
                        MomoGoods good = GetMomoGoodByItemId(result);
                        if (null != good)
                        {
                            list.Add(good);
                        }
                        else
                        {
                            GlobalFunc.LogError("mall is not exist the good, the itemId:" + result);
                        }
                    }
                    else
                    {
                        GlobalFunc.LogError("itemid is not exist:" + itemlist[i]);
                    }
                }
            }
        }

        return list;
    }
       
    /// <summary>
    /// 清理数据
    /// </summary>
    public void ClearData()
    {
        // Both stores and both init flags are reset, so the next UpdateGoods call is treated as
        // the first again; MallVersion is not reset.
        MomoGoodsDic.Clear();
        ClothGroupGoods.Clear();
        m_IsClothGroupInited = false;
        m_IsInitGoods = false;
    }
}
