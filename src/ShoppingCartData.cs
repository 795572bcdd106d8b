///
///商城购物车数据
///
using System;
using System.Collections.Generic;
using Protocols;

public class ShoppingCartData
{
    /// <summary>
    /// Created lazily by Instance. ClearData sets it back to null, so the next access builds an
    /// empty cart.
    /// </summary>
    private static ShoppingCartData s_ShoppingCartData;


    /// <summary>
    /// 关闭购物车的回调
    /// </summary>
    public Action CartCloseCallBack { get; set; }

    /// <summary>
    /// Goods in the cart. The add methods look a good id up before adding, so they never create a
    /// second entry for the same id.
    /// </summary>
    private List<CartGood> m_CartGoodsList = new List<CartGood>();
    /// <summary>
    /// Goods moved out of the cart by PutAllCartGoodsIntoRecord. Adding a good back to the cart
    /// removes its entry here first.
    /// </summary>
    private List<CartGood> m_RecordGoodList = new List<CartGood>();
    public ShoppingCartData()
    {

    }

    public static ShoppingCartData Instance
    {
        get
        {
            if (s_ShoppingCartData == null)
            {
                s_ShoppingCartData = new ShoppingCartData();
            }
            return s_ShoppingCartData;
        }
    }

    public void AddCartGood(int goodID)
    {
        // The good leaves the record list before it is added to the cart.
        RemoveRecordByGoodId(goodID);
        MomoGoods good = MomoMallData.Instance.GetMomoGoodByGoodId(goodID);
        if (good != null)
        {
            // Goods flagged IsNoSell are skipped without a log.
            if (!good.IsNoSell)
            {
                CartGood cartGood = GetCartGoodByGoodId(goodID);
                // A good already in the cart is not duplicated. It is only reselected and its
                // JoinTime refreshed, and its Index stays as it was.
                if (cartGood == null)
                {
                    cartGood = new CartGood();
                    cartGood.GoodId = goodID;
                    // With Count 0, Index 0 selects the first price option when CalcTotalPrice
                    // runs.
                    cartGood.Index = 0;
                    cartGood.IsEquiped = false;
                    m_CartGoodsList.Add(cartGood);
                    cartGood.MomoGood = good;
                    cartGood.itemStaticData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(cartGood.MomoGood.ItemId);
                    if (cartGood.itemStaticData == null)
                    {
                        // The missing item is only logged. The good stays in the cart with null
                        // itemStaticData.
                        GlobalFunc.LogError("the item.bytes have not the item : itemId=" + cartGood.MomoGood.ItemId);
                    }
                }
                cartGood.IsSelected = true;
                cartGood.JoinTime = DateTime.Now;
            }
        }
        else
        {
            GlobalFunc.LogError("malldata have not the good : goodid=" + goodID);
        }
    }
    /// <summary>
    /// Works like AddCartGood, except that a new entry takes the given Index. For a good already in
    /// the cart, the Index passed here is ignored.
    /// </summary>
    public void AddCartGoodAndTime(int goodID, int Index)
    {
        RemoveRecordByGoodId(goodID);
        MomoGoods good = MomoMallData.Instance.GetMomoGoodByGoodId(goodID);
        if (good != null)
        {
            if (!good.IsNoSell)
            {
                CartGood cartGood = GetCartGoodByGoodId(goodID);
                if (cartGood == null)
                {
                    cartGood = new CartGood();
                    cartGood.GoodId = goodID;
                    cartGood.Index = Index;
                    cartGood.IsEquiped = false;
                    m_CartGoodsList.Add(cartGood);
                    cartGood.MomoGood = good;
                    cartGood.itemStaticData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(cartGood.MomoGood.ItemId);
                    if (cartGood.itemStaticData == null)
                    {
                        GlobalFunc.LogError("the item.bytes have not the item : itemId=" + cartGood.MomoGood.ItemId);
                    }
                }
                cartGood.IsSelected = true;
                cartGood.JoinTime = DateTime.Now;
            }
        }
        else
        {
            GlobalFunc.LogError("malldata have not the good : goodid=" + goodID);
        }
    }
    public void AddRecordGood(int goodID)
    {
        MomoGoods good = MomoMallData.Instance.GetMomoGoodByGoodId(goodID);
        if (good != null)
        {
            if (!good.IsNoSell)
            {
                // The existing-entry check looks in the cart list. If the good is still in the
                // cart, that cart entry is reselected and nothing is added to the record list.
                CartGood cartGood = GetCartGoodByGoodId(goodID);
                if (cartGood == null)
                {
                    cartGood = new CartGood();
                    cartGood.GoodId = goodID;
                    cartGood.Index = 0;
                    cartGood.IsEquiped = false;
                    // A fresh CartGood, so the Index and Count of an earlier cart entry are not
                    // carried over.
                    m_RecordGoodList.Add(cartGood);
                    cartGood.MomoGood = good;
                    cartGood.itemStaticData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(cartGood.MomoGood.ItemId);
                    if (cartGood.itemStaticData == null)
                    {
                        GlobalFunc.LogError("the item.bytes have not the item : itemId=" + cartGood.MomoGood.ItemId);
                    }
                }
                cartGood.IsSelected = true;
                cartGood.JoinTime = DateTime.Now;
            }
        }
        else
        {
            GlobalFunc.LogError("malldata have not the good : goodid=" + goodID);
        }

    }
    public CartGood GetCartGoodByGoodId(int goodId)
    {
        CartGood cartGood = null;
        for (int i = 0; i < m_CartGoodsList.Count; i++)
        {
            if (m_CartGoodsList[i].GoodId == goodId)
            {
                cartGood = m_CartGoodsList[i];
                break;
            }
        }
        return cartGood;
    }
    public void RemoveCartGoodByGoodId(int goodId)
    {
        for (int i = 0; i < m_CartGoodsList.Count; i++)
        {
            if (m_CartGoodsList[i].GoodId == goodId)
            {
                // Only the first entry with that id is removed.
                m_CartGoodsList.Remove(m_CartGoodsList[i]);
                break;
            }
        }
    }
    public void RemoveAllCartGood()
    {
        m_CartGoodsList.Clear();
    }
    public CartGood GetRecordGoodByGoodId(int goodId)
    {
        CartGood cartGood = null;
        for (int i = 0; i < m_RecordGoodList.Count; i++)
        {
            if (m_RecordGoodList[i].GoodId == goodId)
            {
                cartGood = m_RecordGoodList[i];
                break;
            }
        }
        return cartGood;
    }
    public void RemoveRecordByGoodId(int goodId)
    {
        for (int i = 0; i < m_RecordGoodList.Count; i++)
        {
            if (m_RecordGoodList[i].GoodId == goodId)
            {
                m_RecordGoodList.Remove(m_RecordGoodList[i]);
                break;
            }
        }

    }

    public List<CartGood> GetCartGoodList()
    {
        return m_CartGoodsList;
    }
    /// <summary>
    /// Same effect as RemoveAllCartGood.
    /// </summary>
    public void ClearAllCartGood()
    {
        m_CartGoodsList.Clear();
    }
    public void PutAllCartGoodsIntoRecord()
    {
        // Takes goods from the front, so record entries are created in cart order. Each entry is
        // rebuilt from mall data, so goods now missing or marked IsNoSell are dropped. Each is
        // removed before AddRecordGood runs, so the cart check in AddRecordGood does not find it.
        while (m_CartGoodsList.Count > 0)
        {
            CartGood good = m_CartGoodsList[0];
            m_CartGoodsList.RemoveAt(0);
            AddRecordGood(good.GoodId);
        }
    }
    public List<CartGood> GetRecordGoodList()
    {
        List<CartGood> recordGoodList = new List<CartGood>();
        recordGoodList.AddRange(m_RecordGoodList);
        // Sorts a copy, and the stored list keeps its order. The newest JoinTime comes first, e.g.
        // goods joined at 10:05 and 10:00 come out in that order.
        recordGoodList.Sort((CartGood good1, CartGood good2) =>
        {
            Int32 result = 0;
            if ((good1.JoinTime - good2.JoinTime).TotalSeconds > 0)
            {
                result = -1;
            }
            else if ((good1.JoinTime - good2.JoinTime).TotalSeconds < 0)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result;
        });
        return recordGoodList;
    }
    /// <summary>
    /// An empty cart counts as not all selected.
    /// </summary>
    public Boolean IsAllSelected()
    {
        Boolean allSelected = true;
        if (m_CartGoodsList.Count == 0)
        {
            allSelected = false;
        }
        else
        {
            for (int i = 0; i < m_CartGoodsList.Count; i++)
            {
                if (!m_CartGoodsList[i].IsSelected)
                {
                    allSelected = false;
                    break;
                }
            }
        }
        return allSelected;
    }
    //计算总计默米价格和菇类价格
    public int[] CalcTotalPrice()
    {
        int MFmoney = 0;
        int MBmoney = 0;
        // Multiplier for the VIP discount. It stays 1 for non-VIP players or when the VIP level
        // has no table row.
        decimal VIPDiscount = 1;
        int savemoney = 0;
        int VIPSaveMF = 0;
        //vip折扣 和 上限
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip)
        {
            StaticData.VIPStaticData vipstaticdata = StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.VIPStaticData>(GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel);
            if (vipstaticdata != null)
            {
                VIPDiscount = (decimal)vipstaticdata.VipDiscount;
            }
        }
        for (int i = 0; i < m_CartGoodsList.Count; i++)
        {
            CartGood cg = m_CartGoodsList[i];
            // A good's own discount applies only strictly inside its discount window and only when
            // it is below 100. Otherwise 100 is used, meaning full price.
            Boolean isDiscout = cg.MomoGood.DiscountBeginTime < ServerTime.Instance.CurServerTime && cg.MomoGood.DiscountEndTime > ServerTime.Instance.CurServerTime && cg.MomoGood.Discount < 100 ? true : false;
            int discount = !isDiscout ? 100 : cg.MomoGood.Discount;
            // Goods with NotUseVipDiscount equal to 1 get a multiplier of 1, so they add no VIP
            // saving.
            decimal hasvip = 0;
            if (cg.IsSelected)
            {
                //vip折扣
                if (cg.MomoGood.NotUseVipDiscount != 1)
                {
                    hasvip = VIPDiscount;
                }
                else
                {
                    hasvip = 1;
                }
                int money = 0;
                //计算限时
                if (cg.Count == 0)
                {
                    money = cg.MomoGood.listTimerOrCountData[cg.Index].price;
                }
                else//计算计件
                {
                    money = cg.MomoGood.listTimerOrCountData[0].price * cg.Count;
                }

                //折扣当货币价格购买
                if (cg.MomoGood.PayType == 1)
                {
                    // Example: money 60 with discount 85 adds ceil(51.0) = 51. With a VIP
                    // multiplier of 0.9, the saving adds floor(6.0) = 6. The VIP saving is based
                    // on the undiscounted price.
                    MBmoney += (int)Math.Ceiling(money * discount / 100m);
                    savemoney += (int)Math.Floor(money * (1 - hasvip));
                }
                //折扣当d钻购买
                else if (cg.MomoGood.PayType == 2)
                {
                    MFmoney += (int)Math.Ceiling(money * discount / 100m);
                    VIPSaveMF += (int)Math.Floor(money * (1 - hasvip));
                }
                //显示错误
                else
                {
                    GlobalFunc.LogError("the MomoGodd PayType is error  PayType:" + cg.MomoGood.PayType);
                }
            }
        }

        //计算VIP可用
        int userVIPSaveMF = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.VipDiscountLimit;
        int total = MFmoney;
        int totalB = MBmoney;
        int totalBSave = 0;
        int totalMFMoney = 0;
        int MFLeftSave = 0;
        int BSLeftSave = 0;
        // Example: allowance 10, VIPSaveMF 6 and savemoney 8. The first step takes all 6 and
        // leaves 4, so the second step can take only 4 of the 8.
        if (userVIPSaveMF >= VIPSaveMF)
        {
            MFLeftSave = VIPSaveMF;
            userVIPSaveMF -= VIPSaveMF;
        }
        else
        {
            MFLeftSave = userVIPSaveMF;
            userVIPSaveMF = 0;
        }
        totalMFMoney = total - MFLeftSave;


        if (userVIPSaveMF >= savemoney)
        {
            BSLeftSave = savemoney;
            userVIPSaveMF -= savemoney;
        }
        else
        {
            BSLeftSave = userVIPSaveMF;
            userVIPSaveMF = 0;
        }
        totalBSave = totalB - BSLeftSave;

        // Array order: [0] the PayType 1 total after item discounts, [1] the PayType 2 total, [2]
        // the VIP saving actually applied, [3] the PayType 1 total minus its saving, [4] the
        // PayType 2 total minus its saving.
        return (new int[] { totalB, total, MFLeftSave + BSLeftSave, totalBSave, totalMFMoney });
    }

    /// <summary>
    /// Returns the first cart entry whose mall good has this item id, or null.
    /// </summary>
    public CartGood GetCartGoodByItemId(int itemID)
    {
        for (int i = 0; i < m_CartGoodsList.Count; i++)
        {
            if (m_CartGoodsList[i].MomoGood.ItemId == itemID)
            {
                return m_CartGoodsList[i];
            }
        }
        return null;
    }

    public CartGood GetRecordGoodByItmeId(int itemID)
    {
        for (int i = 0; i < m_RecordGoodList.Count; i++)
        {
            if (m_RecordGoodList[i].MomoGood.ItemId == itemID)
            {
                return m_RecordGoodList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public void ClearData()
    {
        // Only the singleton reference is dropped. Code still holding the old instance, or a list
        // it returned, keeps seeing the old contents.
        s_ShoppingCartData = null;
    }
}

/// <summary>
/// One entry in the cart or record list. It joins a good id with its mall data, its static item
/// data, its selection state and its pricing choice.
/// </summary>
public class CartGood
{
    public CartGood()
    {

    }
    public Int32 GoodId { get; set; }
    public Boolean IsEquiped { get; set; }
    public MomoGoods MomoGood { get; set; }
    public StaticData.ItemStaticData itemStaticData{ get; set; }

    public Boolean IsSelected { get; set; }
    /// <summary>
    /// Selects the entry in MomoGood.listTimerOrCountData that gives the price when Count is 0.
    /// </summary>
    public Int32 Index { get; set; }
    /// <summary>
    /// When 0, the price comes from the Index option. When above 0, the price is option 0's price
    /// times this count.
    /// </summary>
    public Int32 Count { get; set; }
    /// <summary>
    /// 加入购物车的时间
    /// </summary>
    public DateTime JoinTime { get; set; }
}
