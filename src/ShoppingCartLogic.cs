/*
 * Handles shop-related server replies and the client flow for an item the player is short of. A
 * failed quick-buy reply shows an OK tips box, and a merchandise-buy reply is passed on to UI
 * listeners. HandleItemNotEnough offers a yes/no box that carries a QuickBuyIemData. Confirming it
 * goes through the object overload of OnQuickBuyItem, which adds the matching mall goods to
 * ShoppingCartData, stores the close callback and opens the cart window. ClearLogicData empties
 * the cart data and drops the singleton, so the next Instance access builds a new one.
 */
using Protocols;
using StaticData;
using System;
using System.Collections.Generic;

/// <summary>
/// Payload passed through the yes/no tips box, so the confirm handler knows which item to add and
/// what to hand to the cart as its close callback.
/// </summary>
public class QuickBuyIemData
{
    public int itemId;
    public Action closeCallBack;
}

/// <summary>
/// 逻辑部分，主要用于消息交互，推Tips，触发一些事件，不处理数据和表现
/// </summary>
public class ShoppingCartLogic : LogicModule
{

    private static ShoppingCartLogic s_ShoppingCartLogic;

    /// <summary>
    /// Created on first access; ClearLogicData sets it back to null.
    /// </summary>
    public static ShoppingCartLogic Instance
    {
        get
        {
            if (s_ShoppingCartLogic == null)
            {
                s_ShoppingCartLogic = new ShoppingCartLogic();
            }
            return s_ShoppingCartLogic;

        }
    }

    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MALL_PLAYER_BUY_MERCHANDISE_RSP, OnHandleMallBuyMerchandiseRSP);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MALL_PLAYER_QUICK_BUY_GOODS_RSP, OnHandleQuickBuyRsp);
    }
     
    /// <summary>
    /// 联网购买回调消息
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleQuickBuyRsp(Protocol netmsg)
    {
        PlayerQuickBuyGoodsRsp rsp = netmsg.GetBody() as PlayerQuickBuyGoodsRsp;
        // Only failures give feedback here, and the error enum's name is used as the tips key.
        if (rsp.error != Error.ErrorID.Succeed)
        {
            //跳转提示
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString())), null);
        }
    }

    private void OnHandleMallBuyMerchandiseRSP(Protocols.Protocol netMsg)
    {
        PlayerBuyMerchandiseRsp rsp = netMsg.GetBody() as PlayerBuyMerchandiseRsp;
        // The response is forwarded without checking rsp.error, so listeners have to read the
        // result themselves.
        Messenger<PlayerBuyMerchandiseRsp>.Broadcast("L2U_PlayerBuyMerchandiseRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// There are three outcomes. An id missing from the item table is only logged. An item with no
    /// mall goods gets an OK box built from the ItemNotEnough text and the item name. A sold item
    /// gets a yes/no box whose confirm passes the data to OnQuickBuyItem(object).
    /// </summary>
    public void HandleItemNotEnough(int itemId, Action closeCallBack=null)
    {
        ItemStaticData item = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);
        if (item != null)
        {
            MomoGoods goods = MomoMallData.Instance.GetMomoGoodByItemId(itemId);
            if (goods != null)
            {
                QuickBuyIemData data = new QuickBuyIemData() { itemId = itemId, closeCallBack = closeCallBack };
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedBuyItem", item.Name)),
                    OnQuickBuyItem, data);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(Error.ErrorID.ItemNotEnough.ToString(), item.Name)),
                    () => { });
            }
        }
        else
        {
            GlobalFunc.LogError("item.bytes have not the itemId:" + itemId);
        }

    }

    private void OnQuickBuyItem(object data)
    {
        // This is a direct cast, so the box must pass a QuickBuyIemData or null.
        QuickBuyIemData buyData = (QuickBuyIemData)data;
        if (buyData != null)
        {
            OnQuickBuyItem(buyData.itemId, buyData.closeCallBack);
        }
    }

    public void OnQuickBuyItem(int itemId,Action closeCallBack=null)
    {
        MomoGoods goods = MomoMallData.Instance.GetMomoGoodByItemId(itemId);
        if (goods != null)
        {
            // The callback is stored before the window opens so the cart can use it. The else
            // branch resets it to null, so a callback from an earlier request is not kept.
            ShoppingCartData.Instance.CartCloseCallBack = closeCallBack;
            ShoppingCartData.Instance.AddCartGood(goods.Id);
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Mall_SuccessAddtoShoppingCart"));
            UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);
            // Goods marked IsNoSell are still added and the window still opens; the extra OK box
            // only warns.
            if (goods.IsNoSell)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_AddNoSellItem")), null);
            }
        }
        else
        {
            ShoppingCartData.Instance.CartCloseCallBack = null;
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Mall_NotThisGoodInMall"));
        }
    }

    /// <summary>
    /// Each id with mall goods is added. Each id without mall goods pushes a bubble prefixed with
    /// the item name. The cart opens once, and only if something was added. For example, with [a,
    /// b] where only a is sold, a is added, one bubble names b, and the window opens.
    /// CartCloseCallBack is not touched here.
    /// </summary>
    public void OnQuickBuyItemList(List<int> itemList)
    {
        if (itemList != null)
        {
            bool anyAdded = false;
            for (int i = 0; i < itemList.Count; i++)
            {
                MomoGoods goods = MomoMallData.Instance.GetMomoGoodByItemId(itemList[i]);
                if (goods != null)
                {
                    anyAdded = true;
                    ShoppingCartData.Instance.AddCartGood(goods.Id);
                }
                else
                {
                    ItemStaticData item = GlobalFunc.GetStaticDataById<ItemStaticData>(itemList[i]);
                    CommonUI.Instance.BubbleTips.Push(item.Name + ":" + SystemTips.GetTipsContent("Mall_NotThisGoodInMall"));
                }
            }
            if (anyAdded)
            {
                UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);
            }
        }
    }

    public override void ClearLogicData()
    {
        ShoppingCartData.Instance.ClearData();
        s_ShoppingCartLogic = null;
    }
}
