/*
 * Drives the client's exhibition, auction and pawn-shop screens by object paths (Click, Enter,
 * FramesUntil) inside Serve, while OtherPlayer clients speak the protocol straight to the same
 * server and read its answers with Wait. Each case checks both sides: what the screen shows, and
 * the server's role state, read as currency through Long("CurrencyM") or Long("CurrencyG") and as
 * bag counts through ItemBagHandlers.Count. A role holds 500 of CurrencyM before it bids, as the
 * paid-back balances show, so every expected balance is 500 minus what the role's live bid holds.
 * Record is called before the clicks it watches, and an empty list afterwards means no request of
 * that protocol id went out.
 */
using System.Collections.Generic;
using System.Linq;
using Protocols;
using Protocols.Error;
using StaticData;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// The exhibition hall, the auctions and the pawn shop: an ornament of the hall tried on the model opens its lot's
/// auction, where bids pass the current price and a second player outbids; the dark auction's sealed bids; the pawn
/// shop's offers.
/// </summary>
[Collection("ClientNet")]
public class AuctionTests
{
    /// <summary>
    /// Path of the ornament item instantiated on the hall's shelf; its auction tag and the model
    /// try-on hang off this same object.
    /// </summary>
    private const string Ornament = "UI_Exhibition/m_ExhibitionView/m_ItemParent/m_ItemPrefab(Clone)";
    private const string Bidding = "UI_Auction/m_AuctionView/";
    /// <summary>
    /// Activity ids sent as activityId in the open auction's and the dark auction's bid requests.
    /// </summary>
    private const int Auction = 2801, DarkAuction = 2802;

    /// <summary>
    /// The first bidder's price starts at 100 and one add click raises it to 110, so the bid holds
    /// 110 of the 500. The second player's 110 only matches the current price and is refused, while
    /// its 120 passes. The first bidder is then told, paid back to 500 and shown 120. A client bid
    /// at that same 120 stops at its tip and sends nothing.
    /// </summary>
    [Fact]
    public void AnOrnamentOnTheModelOpensItsAuctionWhereAnOutbidIsToldAndALowerBidSendsNothing()
    {
        Serve(server =>
        {
            EnterWorld("bidder1");
            // The second connection is disposed when the case ends, so the next case starts
            // without it.
            using (OtherPlayer other = new OtherPlayer("bidder2"))
            {
                Click("NewWorldMap/ExhibitionHall_7");
                FramesUntil(() => Showing(EWndID.UI_Exhibition) && At("UI_Exhibition/m_ModelView").activeInHierarchy, "the exhibition shows the boutique's look on the model");
                Click("UI_Exhibition/m_BoutiqueBtn");
                Enter("toggle UI_Exhibition/m_RightToggles[1]");
                FramesUntil(() => At("UI_Exhibition/m_ModelView").activeInHierarchy && ScreenShows("Paper Wings"), "the ornaments' shelf");
                Click(Ornament);
                // Trying the ornament on dresses another GamePlayer, not the main player, in item
                // 101501 in the wing slot.
                FramesUntil(() => UnityEngine.Object.FindObjectsOfType<GamePlayer>().Any(p => p != GamePlayer.MainPlayer
                    && p.RoleFitting.GetCloth(EItemType.Accessory_Wing)?.ItemStaticData.Id == 101501), "the wings tried on the model");

                Click(Ornament + "/m_AuctionTag");
                // The auction window opens at the lot's lowest price, shown as the text "100".
                FramesUntil(() => Showing(EWndID.UI_Auction) && At(Bidding + "m_CurPrice").GetComponent<Text>().text == "100", "the tag opens the wings' auction at its lowest price");
                Click(Bidding + "m_FigureRegulator/m_AddButton");
                Click(Bidding + "m_BiddingBtn");
                Click("UI_Common/m_TipBox/m_YesButton");
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Auction_BiddingSuccess")), "the bid of 110 is taken");
                Click("UI_Common/m_TipBox/m_OkButton");
                // The player's role is the connected one that is not the other's; 500 - 110 = 390
                // left while the bid is held.
                Assert.Equal(390, server.World.Roles.Values.First(r => r.Conn != null && r.RoleId != other.RoleId).Long("CurrencyM"));

                other.Send(new ActivityAuctionBiddingReq { activityId = Auction, price = 110 });
                // A bid of 110 is no higher than the current price of 110, so the server answers
                // StateIsNotValid.
                Assert.Equal(ErrorID.StateIsNotValid, other.Wait<ActivityAuctionBiddingRsp>().error_code);
                other.Send(new ActivityAuctionBiddingReq { activityId = Auction, price = 120 });
                // The predicate skips the earlier answer to 110 and waits for the one to 120.
                Assert.Equal(ErrorID.Success, other.Wait<ActivityAuctionBiddingRsp>(r => r.req.price == 120).error_code);
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Auction_AuctionFail", "Paper Wings")), "the outbid bidder is told");
                FramesUntil(() => At(Bidding + "m_CurPrice").GetComponent<Text>().text == "120" && At("UI_Auction/m_TxtMBNum").GetComponent<Text>().text == "500",
                    "the current price follows and the outbid bid is paid back");

                // Recording begins before the clicks, so any bid request they cause would be in
                // sent.
                List<ProtoBody> sent = Record(ProtoID.CMD_PLAYER_ACTIVITY_AUCTION_BIDDING_REQ);
                Click(Bidding + "m_BiddingBtn");
                Click("UI_Common/m_TipBox/m_YesButton");
                // No frames pass between the clicks and this check: the client compares the bid
                // with the current 120 itself and shows the tip at once.
                Assert.True(ScreenShows(SystemTips.GetTipsContent("Auction_BelowCurrentPrice")), "a bid at the current price gets its tip");
                // Half a unit of frames gives a late request time to go out before the empty list
                // is asserted.
                Frames(0.5f);
                Assert.Empty(sent);
            }
        });
    }

    /// <summary>
    /// An ornament with no sale or auction, whose sale times are left empty, shows on the shelf without failing each
    /// frame.
    /// </summary>
    [Fact]
    public void AnOrnamentWithNoSaleTimesShowsWithoutFailing()
    {
        Serve(server =>
        {
            EnterWorld("viewer1");
            Click("NewWorldMap/ExhibitionHall_7");
            FramesUntil(() => Showing(EWndID.UI_Exhibition), "the exhibition");
            Click("UI_Exhibition/m_BoutiqueBtn");
            Enter("toggle UI_Exhibition/m_RightToggles[1]");
            FramesUntil(() => ScreenShows("Paper Wings"), "the ornaments' shelf");

            // A bare CostumeOrnament whose only set value is GoodsId 101501; its other fields keep
            // their defaults, so its sale times are empty.
            CostumeOrnament plain = new CostumeOrnament();
            typeof(CostumeOrnament).GetField("GoodsId").SetValue(plain, 101501);
            // The shelf's existing item is re-initialised with the bare ornament, and then frames
            // run over it.
            At(Ornament).GetComponent<ExhibitionItem>().Init(plain, 0, EExhibitionLevel.Legend);
            // Logged runs the frames and returns what was logged as exceptions; the list must be
            // empty.
            Assert.Empty(Logged(() => Frames(0.2f), UnityEngine.LogType.Exception));
            Assert.True(At(Ornament).activeInHierarchy);
        });
    }

    /// <summary>
    /// The first buyer's 150 is a plain bid. The second buyer's buyout is refused at 250 and taken
    /// at 300. It pushes out the 150 bid, so the first buyer is told and has 500 again, while the
    /// second keeps 500 - 300 = 200 and has one 101501. After the buyout neither buyer's bid is
    /// taken, and the first buyer's balance stays 500.
    /// </summary>
    [Fact]
    public void TheBuyoutGivesTheLotAtOnceAndPaysBackTheBidItPushesOutAndNoBidIsTakenAfterIt()
    {
        Serve(server =>
        {
            using (OtherPlayer first = new OtherPlayer("buyer1"))
            using (OtherPlayer second = new OtherPlayer("buyer2"))
            {
                first.Send(new ActivityAuctionBiddingReq { activityId = Auction, price = 150 });
                Assert.Equal(ErrorID.Success, first.Wait<ActivityAuctionBiddingRsp>().error_code);
                second.Send(new ActivityAuctionBiddingReq { activityId = Auction, price = 250, IsMaxPrice = true });
                Assert.Equal(ErrorID.StateIsNotValid, second.Wait<ActivityAuctionBiddingRsp>().error_code);
                second.Send(new ActivityAuctionBiddingReq { activityId = Auction, price = 300, IsMaxPrice = true });
                Assert.Equal(ErrorID.Success, second.Wait<ActivityAuctionBiddingRsp>(r => r.req.price == 300).error_code);

                // The pushed-out bidder gets AuctionBiddingFailedNtf naming this auction's
                // activity id.
                Assert.Equal(Auction, first.Wait<AuctionBiddingFailedNtf>().activityId);
                Assert.Equal(500, World(server, first).Long("CurrencyM"));
                Assert.Equal(200, World(server, second).Long("CurrencyM"));
                Assert.Equal(1, GameServer.ItemBagHandlers.Count(World(server, second), 101501));
                second.Send(new ActivityAuctionBiddingReq { activityId = Auction, price = 300, IsMaxPrice = true });
                // The predicate picks the refusal, skipping the earlier success that answered the
                // same price of 300.
                Assert.Equal(ErrorID.StateIsNotValid, second.Wait<ActivityAuctionBiddingRsp>(r => r.error_code != ErrorID.Success).error_code);
                first.Send(new ActivityAuctionBiddingReq { activityId = Auction, price = 160 });
                Assert.Equal(ErrorID.StateIsNotValid, first.Wait<ActivityAuctionBiddingRsp>(r => r.req.price == 160).error_code);
                Assert.Equal(500, World(server, first).Long("CurrencyM"));
            }
        });
    }

    /// <summary>
    /// These are sealed bids. 40 is refused, 120 is taken, a second plain bid of 130 is refused,
    /// and a rebid of 150 with no card fails with ItemNotEnough, leaving 500 - 120 = 380. Given one
    /// rebid card, 202801, a rebid of 90 succeeds: it reports the old 120 as lastPrice and pays
    /// back the difference, 380 + 120 - 90 = 410, and the card is used up.
    /// </summary>
    [Fact]
    public void ADarkBidIsMadeOnceAndChangedOnlyWithARebidCardForTheDifference()
    {
        Serve(server =>
        {
            using (OtherPlayer bidder = new OtherPlayer("sealed1"))
            {
                GameServer.World.Role role = World(server, bidder);
                bidder.Send(new ActivityDarkAuctionBiddingReq { activityId = DarkAuction, price = 40 });
                bidder.Send(new ActivityDarkAuctionBiddingReq { activityId = DarkAuction, price = 120 });
                bidder.Send(new ActivityDarkAuctionBiddingReq { activityId = DarkAuction, price = 130 });
                bidder.Send(new ActivityDarkAuctionBiddingReq { activityId = DarkAuction, price = 150, IsReAction = true });
                // Waiting for the answer to 150, the last bid sent, leaves all four answers in
                // Received, in the order the assertion lists them.
                bidder.Wait<ActivityDarkAuctionBiddingRsp>(r => r.req.price == 150);
                List<ErrorID> answers = bidder.Received.OfType<ActivityDarkAuctionBiddingRsp>().Select(r => r.error_code).ToList();
                Assert.Equal(new[] { ErrorID.StateIsNotValid, ErrorID.Success, ErrorID.StateIsNotValid, ErrorID.ItemNotEnough }, answers);
                Assert.Equal(380, role.Long("CurrencyM"));

                // The rebid card is put straight into the server-side bag; EItemActionSrc.Hock is
                // only the source it is logged under.
                GameServer.ItemBagHandlers.Give(role, EItemActionSrc.Hock, new List<ItemAddInfo> { new ItemAddInfo { itemId = 202801, itemCount = 1 } });
                bidder.Send(new ActivityDarkAuctionBiddingReq { activityId = DarkAuction, price = 90, IsReAction = true });
                ActivityDarkAuctionBiddingRsp changed = bidder.Wait<ActivityDarkAuctionBiddingRsp>(r => r.req.price == 90);
                Assert.Equal(ErrorID.Success, changed.error_code);
                Assert.Equal(120, changed.lastPrice);
                Assert.Equal(410, role.Long("CurrencyM"));
                Assert.Equal(0, GameServer.ItemBagHandlers.Count(role, 202801));
                // The window's state gives the changed bid of 90 as my_price, one bid in all and a
                // real price of 0.
                bidder.Send(new ActivityDarkAuctionOpenUIReq { activityId = DarkAuction });
                ActivityDarkAuctionOpenUIRsp state = bidder.Wait<ActivityDarkAuctionOpenUIRsp>();
                Assert.Equal(90, state.my_price);
                Assert.Equal(1, state.total_num);
                Assert.Equal(0, state.real_price);
            }
        });
    }

    [Fact]
    public void ThePawnShopTakesAnOffersItemsAndTooFewGetTheirTipAndNothingIsSent()
    {
        Serve(server =>
        {
            EnterWorld("pawner1");
            const string Offers = "UI_HockShop/m_ItemLayout/m_ItemElemPreb(Clone)";
            Click("UI_World/m_TopRightUI/m_HockShopBtn");
            FramesUntil(() => Showing(EWndID.UI_HockShop) && ScreenShows("Gift Box"), "the pawn shop lists its offers");
            List<ProtoBody> sent = Record(ProtoID.CMD_PLAYER_ACTIVITY_ITEM_HOCK_REQ);
            // The tip is filled with the item name and 3, and the click sends no hock request.
            Click(Offers + "#3/m_ExchangeBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("HockShop_ItemIsNotEnough", "Gift Box", "3")), "too few gift boxes get their tip");
            Click("UI_Common/m_TipBox/m_OkButton");
            Assert.Empty(sent);

            // The offer without a suffix is one the player can pay for; its confirm window must be
            // accepted before the request goes.
            Click(Offers + "/m_ExchangeBtn");
            Click("UI_HockShop/m_PawnConfirmWin/m_ConfirmBtn");
            // The condition text turns to "7/3" once three ruby shards are taken, and the role
            // then holds 300 of CurrencyG.
            FramesUntil(() => At(Offers + "/m_ConditionTxt").GetComponent<Text>().text == "7/3", "three ruby shards are taken");
            // Single holds because the player's role is the only one on the server before the
            // other connects.
            GameServer.World.Role role = server.World.Roles.Values.Single();
            Assert.Equal(300, role.Long("CurrencyG"));

            using (OtherPlayer other = new OtherPlayer("pawner2"))
            {
                // The other role's hock of offer 3 is refused with ItemNotEnough, and its two of
                // item 200001 stay in the bag.
                other.Send(new PlayerItemHockReq { hockConfId = 3 });
                Assert.Equal(ErrorID.ItemNotEnough, other.Wait<PlayerItemHockRsp>().error);
                Assert.Equal(2, GameServer.ItemBagHandlers.Count(World(server, other), 200001));
            }
        });
    }

    /// <summary>
    /// Finds a protocol client's role on the server by its RoleId; the dictionary indexer throws if
    /// no such role is there.
    /// </summary>
    private static GameServer.World.Role World(GameServer.Server server, OtherPlayer player)
    {
        return server.World.Roles[player.RoleId];
    }

    /// <summary>A kind of offer filtered out keeps its filter button when the pawn shop's window is made again.</summary>
    [Fact]
    public void ThePawnShopKeepsTheButtonOfAKindFilteredOut()
    {
        Serve(server =>
        {
            EnterWorld("pawner3");
            Click("UI_World/m_TopRightUI/m_HockShopBtn");
            FramesUntil(() => Showing(EWndID.UI_HockShop) && ScreenShows("Gift Box"), "the pawn shop lists its offers");
            // Clicking the first type button filters that kind of offer out before the window is
            // closed.
            Click("UI_HockShop/m_TypeItemLayout/m_TypeItemPreb(Clone)");
            Click("UI_HockShop/m_CloseBtn");
            // The windows go as at a match's start, and the world's comes back.
            UIManager.DestroyAllUI();
            // The world window is shown again synchronously, since DestroyAllUI removed it
            // together with the pawn shop.
            UIManager.ShowUISync(EWndID.UI_World);
            FramesUntil(() => Showing(EWndID.UI_World), "the world");
            Click("UI_World/m_TopRightUI/m_HockShopBtn");
            FramesUntil(() => Showing(EWndID.UI_HockShop), "the pawn shop again");
            // One more pass of frames lets the rebuilt window lay out its type buttons; three
            // children means the button of the kind filtered out is still among them.
            Frames(1);
            Assert.Equal(3, At("UI_HockShop/m_TypeItemLayout").transform.childCount);
        });
    }
}
