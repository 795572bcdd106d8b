/*
 * Walks the mall window and its shopping cart, checking purchases on the server role's attributes
 * and bag. It also checks the client's attribute data, ItemBagLogic and ShoppingCartData. Money
 * sets the role's currencies on the server and waits until the client has them. OpenMall waits
 * until goods are listed. Good turns a good's shown name into the path Click needs, so goods are
 * found by name whatever page or slot they sit in.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Protocols;
using Xunit;
using static GameDriver;

/// <summary>
/// The mall and the shopping cart through the game's own code: goods paged, filtered and tried on, two of them bought
/// from the cart into the bag; the empty cart, the good added twice, and the bag's quick buy without the money for it.
/// </summary>
[Collection("ClientNet")]
public class MallTests
{
    /// <summary>
    /// Prefix of a good's slot; the slot index is appended, as in Goods + "0" for the first slot.
    /// </summary>
    private const string Goods = "UI_MomoMall/m_PageScrollRect/m_GoodGrid/GoodsItem";

    /// <summary>The good of that name on the shown page, as the screen lists it.</summary>
    private static string Good(string name)
    {
        // Only active goods whose parent is m_GoodGrid count, so goods on hidden pages are
        // skipped. Single throws unless the name appears exactly once on the shown page.
        MallGoodElement good = UnityEngine.Object.FindObjectsOfType<MallGoodElement>()
            .Single(element => element.gameObject.activeInHierarchy && element.transform.parent.name == "m_GoodGrid" && element.ItemStaticData.Name == name);
        return UnityEngine.ScreenConsole.PathOf(good.transform);
    }

    private static void Money(World.Role role, long currencyM, long coupons)
    {
        // Both attributes are set on the server and sent in one SendAttrs call. Only CurrencyM is
        // polled on the client, so the coupons are taken to arrive with it.
        role.Attrs["CurrencyM"] = currencyM;
        role.Attrs["Coupon"] = coupons;
        role.SendAttrs("CurrencyM", "Coupon");
        FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM == currencyM, "the role's money");
    }

    private static void OpenMall()
    {
        Click("NewWorldMap/Mall_4");
        // Waiting for slot 0 as well as the window keeps Good from searching before the grid is
        // filled.
        FramesUntil(() => Showing(EWndID.UI_MomoMall) && UnityEngine.ScreenConsole.Find(Goods + "0") != null, "the mall with its goods");
    }

    [Fact]
    public void TwoGoodsTriedOnAndBoughtFromTheCartLandInTheBag()
    {
        Serve(server =>
        {
            EnterWorld("mall1");
            World.Role role = server.World.Roles.Values.Single();
            // the role's money, the test's own
            Money(role, 1000, 100);
            OpenMall();

            Assert.Equal("<<1/2>>", At("UI_MomoMall/m_TxtPageNum").GetComponent<UnityEngine.UI.Text>().text);
            Click("UI_MomoMall/m_NextPageButton");
            FramesUntil(() => ScreenShows("<<2/2>>"), "the second page");
            Enter("toggle UI_MomoMall/m_FilterToggles[2]");
            // Toggle 2 lists the accessories and toggle 1 the clothes, judged by which names the
            // screen shows after each.
            FramesUntil(() => ScreenShows("Paper Wings") && !ScreenShows("Short Hair"), "the accessories");
            Enter("toggle UI_MomoMall/m_FilterToggles[1]");
            FramesUntil(() => ScreenShows("Short Hair"), "the clothes");

            Click(Good("Short Hair"));
            // The try-on shows on a GamePlayer other than the main player, whose fitting hair
            // becomes 100201.
            FramesUntil(() => UnityEngine.Object.FindObjectsOfType<GamePlayer>().Any(player => player != GamePlayer.MainPlayer && player.RoleFitting.GetCloth(StaticData.EItemType.Cloth_Hair)?.ItemStaticData.Id == 100201), "the hair tried on");
            Click(Good("Short Hair") + "/m_ButtonGroup/m_BtnBuy");
            Click(Good("Short Hair") + "/m_ButtonGroup/m_BtnBuy");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Mall_DuplicateAddToShoppingCart")), "the good added twice");
            Click(Good("Stage Suit"));
            Click(Good("Stage Suit") + "/m_ButtonGroup/m_BtnBuy");

            Click("UI_MomoMall/m_ShoppingCart");
            FramesUntil(() => Showing(EWndID.UI_ShoppingCart), "the cart");
            // The two totals, traced: the coupon total of 30 and the gem total of 80 are paid from
            // the 100 coupons and 1000 gems set above. That leaves 70 and 920, which the asserts
            // below expect on both the server and the client.
            Assert.Equal("30", At("UI_ShoppingCart/m_TxtBMbFinalPrice").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("80", At("UI_ShoppingCart/m_TxtMbFinalPrice").GetComponent<UnityEngine.UI.Text>().text);
            Click("UI_ShoppingCart/m_PayBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Mall_BuySuccess")), "bought");

            Assert.Equal(70L, role.Long("Coupon"));
            Assert.Equal(920L, role.Long("CurrencyM"));
            Assert.Equal(70L, GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon);
            Assert.Equal(920L, GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM);
            Assert.Equal(1, ItemBagHandlers.Count(role, 100201));
            Assert.False(ItemBagLogic.Instance.GetItem(100201).m_IsExpired);
            Assert.False(ItemBagLogic.Instance.GetItem(100501).m_IsExpired);
            Assert.Empty(ShoppingCartData.Instance.GetCartGoodList());
            // Buying also puts the tried-on hair on the role, which the server shows in its
            // Cloth_Hair attribute.
            FramesUntil(() => role.Attrs.TryGetValue("Cloth_Hair", out object hair) && (int)hair == 100201, "the hair tried on is worn");
        });
    }

    [Fact]
    public void TheGoldFrameBoughtComesAsAHeadFrameNotToTheBag()
    {
        Serve(server =>
        {
            EnterWorld("mall3");
            World.Role role = server.World.Roles.Values.Single();
            OpenMall();
            Enter("toggle UI_MomoMall/m_FilterToggles[4]");
            Click("UI_MomoMall/m_NextPageButton");
            FramesUntil(() => ScreenShows("Gold Frame"), "the props' second page");
            Click(Good("Gold Frame"));
            Click(Good("Gold Frame") + "/m_ButtonGroup/m_BtnBuy");
            Click("UI_MomoMall/m_ShoppingCart");
            FramesUntil(() => Showing(EWndID.UI_ShoppingCart), "the cart");
            Click("UI_ShoppingCart/m_PayBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Mall_BuySuccess")), "bought");
            Assert.Contains(HeadFrameLogic.Instance.m_HeadFrames, frame => frame.headFrameID == 2);
            Assert.Equal(0, ItemBagHandlers.Count(role, 200601));
        });
    }

    [Fact]
    public void EmptyCartAndTooLittleMoneyShowTheirTipsAndBuyNothing()
    {
        Serve(server =>
        {
            EnterWorld("mall2");
            World.Role role = server.World.Roles.Values.Single();
            Money(role, 0, 0);
            // Recording starts before both pay presses. The empty cart sends no buy request, so
            // the single request recorded comes from the suit's quick-buy pay.
            List<ProtoBody> buys = Record(ProtoID.CMD_MALL_PLAYER_BUY_MERCHANDISE_REQ);
            OpenMall();
            Click("UI_MomoMall/m_ShoppingCart");
            FramesUntil(() => Showing(EWndID.UI_ShoppingCart), "the cart");
            Click("UI_ShoppingCart/m_PayBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Mall_CartIsEmpty")), "the empty cart's tip");
            Click("UI_Common/m_TipBox/m_OkButton");
            FramesUntil(() => !Showing(EWndID.UI_ShoppingCart), "the cart closed");
            Click("UI_MomoMall/CloseBtn");
            FramesUntil(() => Showing(EWndID.UI_World), "the world");

            // the bag's expired suit offers quick buy: the mall's good goes to the cart
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_BagBtn");
            FramesUntil(() => Showing(EWndID.UI_ItemBag), "the bag");
            Click("UI_ItemBag/m_TopButtons/m_ClothesBtn");
            Click("UI_ItemBag/m_ItemGroup/m_Layout/ItemElement100501");
            FramesUntil(() => Showing(EWndID.UI_ShoppingCart) && ScreenShows("Stage Suit"), "the suit in the cart");
            Click("UI_ShoppingCart/m_PayBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("NotEnoughCurrencyM")), "the not-enough box");

            // With no gems the one buy request changes nothing: the suit stays expired in both
            // bags, and the server's CurrencyM stays 0.
            Assert.Single(buys);
            Assert.True(ItemBagLogic.Instance.GetItem(100501).m_IsExpired);
            Assert.True(role.Part<ItemBag>().Items[100501].isExpired);
            Assert.Equal(0L, role.Long("CurrencyM"));
        });
    }
}
