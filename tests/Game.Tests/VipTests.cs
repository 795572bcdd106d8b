/*
 * Drives the client's own windows against a served world and checks both the screen and the
 * server's role after each step. Each test enters as a new role, takes that single role from the
 * server, and then alternates clicks with FramesUntil waits, so the client has handled the
 * server's answer before an assertion reads role state. A list from Record is taken before the
 * action it watches, and an empty list afterwards shows that the action sent no request of that
 * id. The first test finds money unchanged after an order and a card claimed only once a day; the
 * second spends M coins until a fairy refresh is refused on the client.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Protocols;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// Recharge, the first recharge and the month cards, and the VIP panel, through the game's own code: billing answers
/// unpaid, so a pack bought gives nothing; a month card is owned only by the test's own call. VIP opens with a card
/// bought in M coins; its rewards are taken and its fairy refreshed until the money is short.
/// </summary>
[Collection("ClientNet")]
public class VipTests
{
    /// <summary>
    /// The VIP panel is a clone hung under UI_World, so the second test waits on
    /// Showing(EWndID.UI_World) plus the panel's own text rather than on a window id of its own.
    /// </summary>
    private const string Vip = "UI_World/m_VipControl(Clone)/";

    /// <summary>
    /// Tests read interactable from this Button to see that a reward has been taken or that a
    /// refresh has finished.
    /// </summary>
    private static Button ButtonAt(string path)
    {
        return At(path).GetComponent<Button>();
    }

    /// <summary>
    /// Used for tip boxes that appear only after the server answers, where a plain Click could run
    /// before the box exists.
    /// </summary>
    private static void ClickWhenShown(string path)
    {
        FramesUntil(() => UnityEngine.ScreenConsole.Find(path) != null, path);
        Click(path);
    }

    [Fact]
    public void RechargeListsThePacksUnpaidAndAMonthCardOwnedByTheTestGivesItsDailyCoins()
    {
        Serve(server =>
        {
            EnterWorld("dancer191");
            // Single() holds because the test has entered exactly one role; any second role in the
            // world would make it throw.
            World.Role role = server.World.Roles.Values.Single();
            Click("UI_World/m_TopRightUI/m_FirstRechargeBtn");
            FramesUntil(() => Showing(EWndID.UI_ActivityFirstRecharge) && ScreenShows("X1000"), "the first recharge's gift");
            Click("UI_ActivityFirstRecharge/m_GoChargeBtn");
            FramesUntil(() => Showing(EWndID.UI_Recharge), "the recharge window");
            // The four packs the recharge window lists, each shown as its amount followed by the M
            // coin word from the tips table.
            foreach (string coins in new[] { "10", "55", "120", "380" })
            {
                Assert.True(ScreenShows(coins + SystemTips.GetTipsContent("All_MCoin")), coins);
            }
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Recharge_FirstRechargeGiftLabel") + "55"));

            // Recorded before the buy click, so the empty list a frame later shows that buying a
            // pack in the client asks for no order id.
            List<ProtoBody> orders = Record(ProtoID.CMD_PAY_GET_ORDER_ID_REQ);
            Click("UI_Recharge/m_ItemParent/m_RechargeItemPreb(Clone)#2/m_BuyBtn");
            Frames(1);
            Assert.Empty(orders);
            // a platform's order is given an id and never paid
            ClientNet.SendMessage(new GetOrderIdReq { productId = "gems_55" });
            // Waits until the server has stored the order, then gives one more frame so the
            // balance is read after any follow-up.
            FramesUntil(() => role.Part<RechargeState>().Orders.Count == 1, "the order's id");
            Frames(1);
            // An order id alone pays nothing: M coins stay at 500 and no first charge is recorded.
            Assert.Equal(500, role.Long("CurrencyM"));
            Assert.Empty(role.Part<RechargeState>().FirstCharged);
            Click("UI_Recharge/m_CloseBtn");

            Click("UI_World/m_MonthCardBtn");
            FramesUntil(() => Showing(EWndID.UI_MonthCard), "the month cards");
            // The card's description takes 100 and 30 as its arguments; the same 30 is awaited
            // below as the owned card's days.
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Activity_MonthCardDes2", "100", "30")));
            List<ProtoBody> claims = Record(ProtoID.CMD_PLAYER_ACTIVITY_CLAIM_REWARD_REQ);
            Click("UI_MonthCard/m_OperateBtn");
            Frames(1);
            // An unowned card's operate button sends no claim.
            Assert.Empty(claims);

            // The card becomes owned only through this direct call to the server's handler,
            // standing for a paid order.
            RechargeHandlers.CardPaid(role, StaticData.ACTIVITY_TYPE.MonthCard);
            FramesUntil(() => UnityEngine.ScreenConsole.Find("UI_MonthCard/m_CountDownTime") != null && ScreenShows("30"), "the owned card's days");
            Click("UI_MonthCard/m_OperateBtn");
            // The operate button turning non-interactable marks today's claim as done, and the
            // balance goes from 500 to 600.
            FramesUntil(() => !ButtonAt("UI_MonthCard/m_OperateBtn").interactable, "today's reward taken");
            Assert.Equal(600, role.Long("CurrencyM"));
            // A second claim sent straight from the test; the wait counts two recorded claims, the
            // button's and this one, and the balance staying at 600 shows the server pays the card
            // once a day.
            ClientNet.SendMessage(new PlayerActivityClaimRewardReq { activityId = 1020 });
            FramesUntil(() => claims.Count == 2, "a second claim today");
            Frames(1);
            Assert.Equal(600, role.Long("CurrencyM"));
        });
    }

    [Fact]
    public void VipOpensWithABoughtCardTakesItsRewardsAndRefreshesTheFairyTillTheMoneyIsShort()
    {
        Serve(server =>
        {
            EnterWorld("dancer192");
            World.Role role = server.World.Roles.Values.Single();
            Click("UI_World/m_VipEntry");
            // The panel counts as open once its level text reads "0".
            FramesUntil(() => Showing(EWndID.UI_World) && At(Vip + "m_VipLevelText").GetComponent<Text>().text == "0", "the VIP panel");
            // At level 0 the panel shows the 0/100 exp needed for level 1, and level 1's 2%
            // privilege.
            Assert.True(ScreenShows("0/100") && ScreenShows("2%"), "the exp to level 1 and level 1's privileges");
            Assert.False(ButtonAt(Vip + "m_UpgradeRewardBtn").interactable);

            // Opening VIP without the card in the bag shows the lack-of-props tip naming the card,
            // and its Yes button leads to the quick cart.
            Click(Vip + "m_OpenVipBtn");
            Click(Vip + "m_OpenControl/m_OkBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Vip_OpenLackOfProps", "VIP Week Card")));
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => Showing(EWndID.UI_ShoppingCart), "the card in the quick cart");
            Click("UI_ShoppingCart/m_PayBtn");
            // Waits on the client's bag count, which the next open of VIP depends on.
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200301) == 1, "the card bought");
            ClickWhenShown("UI_Common/m_TipBox/m_OkButton");
            Click(Vip + "m_OpenVipBtn");
            Click(Vip + "m_OpenControl/m_OkBtn");
            // The second open uses the card: the level reads 1, the level-up reward button turns
            // on, and the server's count drops back to 0.
            FramesUntil(() => At(Vip + "m_VipLevelText").GetComponent<Text>().text == "1" && ButtonAt(Vip + "m_UpgradeRewardBtn").interactable, "VIP level 1");
            Assert.Equal(0, ItemBagHandlers.Count(role, 200301));

            // Counted before the click, so the +1 after it shows the reward arrived on the server.
            int boxes = ItemBagHandlers.Count(role, 200001);
            Click(Vip + "m_UpgradeRewardBtn");
            FramesUntil(() => !ButtonAt(Vip + "m_UpgradeRewardBtn").interactable, "the level-up reward taken");
            Assert.Equal(boxes + 1, ItemBagHandlers.Count(role, 200001));
            // Gold is read before the daily reward, and the reward adds 50.
            long gold = role.Long("CurrencyG");
            Click(Vip + "m_DailyRewardBtn");
            FramesUntil(() => ButtonAt(Vip + "m_DailyRewardInfo/m_VipDailyRewardBtn").interactable, "today's reward to take");
            Click(Vip + "m_DailyRewardInfo/m_VipDailyRewardBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("All_HaveGet")), "today's reward taken");
            Assert.Equal(gold + 50, role.Long("CurrencyG"));
            Click(Vip + "m_DailyRewardInfo/m_CloseBtn");

            Click(Vip + "m_FairyBtn");
            FramesUntil(() => VipLogic.Instance.VipFairyDic.Count == 1, "the role's fairy");
            // Kept to compare against the fairy the refresh draws.
            EVipSpecialFairy fairy = role.Part<VipState>().Fairy;
            Click(Vip + "m_FairyControl/m_RandomBtn");
            Click(Vip + "m_FairyControl/m_TipBox/m_OkBtn");
            // Waits for both the button coming back and the client's dictionary holding the
            // server's new fairy, so the two sides agree before comparing.
            FramesUntil(() => ButtonAt(Vip + "m_FairyControl/m_RandomBtn").interactable && VipLogic.Instance.VipFairyDic.ContainsKey(role.Part<VipState>().Fairy), "another fairy drawn");
            Assert.NotEqual(fairy, role.Part<VipState>().Fairy);
            // After this refresh 100 M coins remain, which the last part shows is too few for
            // another.
            Assert.Equal(100, role.Long("CurrencyM"));
            // a secretary drawn tells its discount
            if (UnityEngine.ScreenConsole.Find("UI_Common/m_TipBox/m_OkButton") != null)
            {
                Click("UI_Common/m_TipBox/m_OkButton");
            }

            // Recorded before the second refresh; staying empty after the not-enough tip shows the
            // client refused it without sending.
            List<ProtoBody> refreshes = Record(ProtoID.CMD_PLAYER_FRESHEN_VIP_FAIRY_REQ);
            Click(Vip + "m_FairyControl/m_RandomBtn");
            Click(Vip + "m_FairyControl/m_TipBox/m_OkBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("NotEnoughCurrencyM")));
            // The tip's Yes leads to the recharge window.
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => Showing(EWndID.UI_Recharge), "the recharge window");
            Assert.Empty(refreshes);
        });
    }
}
