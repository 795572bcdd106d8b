using System;
using System.Collections.Generic;
using System.Linq;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// The activities from the world: the activity centre's tabs and a seven-day target claimed, the monthly sign-in with a
/// mood, the mall recommendation's prizes; through the game's own code and the server stand-in's activity data.
/// </summary>
[Collection("ClientNet")]
public class ActivityTests
{
    private const string Centre = "UI_ActivityCenter/m_ActivityContent/";
    /// <summary>
    /// The first seven-day target element; "#2" and "#3" below are the second and third ones made
    /// from the same prefab.
    /// </summary>
    private const string Target = Centre + "Details/SevenDayTarget/m_ElemContainer/m_ElemPrefab(Clone)";

    [Fact]
    public void CentreShowsTheTabsOfAGroupAndClaimsACompletedSevenDayTarget()
    {
        Serve(server =>
        {
            EnterWorld("dancer31");
            GameServer.World.Role role = server.World.Roles.Values.Single();
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_ActivityBtn");
            FramesUntil(() => ScreenShows("Seven-Day Target") && ScreenShows("Enter the world."), "the limited-time tabs open on the seven-day target");
            // The first target, entering the world, is already met by logging in, so it shows as
            // complete and can be claimed.
            Assert.Equal(SystemTips.GetTipsContent("All_Complete"), TextAt(Target + "/m_Status"));
            Assert.False(At(Target + "#2/m_ReceiveBtn").GetComponent<Button>().interactable, "a target not yet met can't be claimed");
            Assert.Equal(SystemTips.GetTipsContent("All_NotOpen"), TextAt(Target + "#3/m_Status"));

            // Claiming the first target pays 500 gold, checked first on the server and then on the
            // client once its attribute catches up.
            Click(Target + "/m_ReceiveBtn");
            FramesUntil(() => TextAt(Target + "/m_Status") == SystemTips.GetTipsContent("All_HaveGet"), "the target is claimed");
            Assert.Equal(500, role.Long("CurrencyG"));
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG == 500, "the role hears of its gold");

            // The disabled button cannot be clicked, so the claim for unmet target 2 is sent by
            // hand to prove the server refuses it too; gold stays at 500.
            List<ProtoBody> claims = Record(ProtoID.CMD_PLAYER_ACTIVITY_CLAIM_REWARD_REQ);
            ClientNet.SendMessage(new PlayerActivityClaimRewardReq { activityId = 1001, targetId = 2 });
            FramesUntil(() => claims.Count == 1 && ScreenShows(SystemTips.GetTipsContent("StateIsNotValid")), "a target not met is refused");
            Assert.Equal(500, role.Long("CurrencyG"));
            // Dismissing the tip box clears the way for the clicks that follow.
            Click("UI_Common/m_TipBox/m_OkButton");

            // Group toggle 1 is the daily group; its tabs replace the limited-time ones, so the
            // seven-day target has to disappear.
            Enter("toggle " + Centre + "m_ActivityGroupToggles[1]");
            FramesUntil(() => ScreenShows("Online Reward"), "the daily tabs");
            Assert.False(ScreenShows("Seven-Day Target"));
        });
    }

    [Fact]
    public void SignInAsksForAMoodThenSignsTodayWithIt()
    {
        Serve(server =>
        {
            EnterWorld("dancer32");
            GameServer.World.Role role = server.World.Roles.Values.Single();
            List<ProtoBody> signIns = Record(ProtoID.CMD_SIGNIN_SIGN_IN_REQ);
            Click("UI_World/m_SignInBtn");
            // The total-signed tip built with "0" means nothing has been signed this month.
            FramesUntil(() => Showing(EWndID.UI_SignIn) && ScreenShows(SystemTips.GetTipsContent("SignIn_TotalNum", "0")), "the month's rewards");

            // Signing opens the mood board, and confirming with no mood chosen only gives the tip;
            // the empty record shows no sign-in was sent.
            Click("UI_SignIn/m_SignInBtn");
            Click("UI_SignIn/m_MoodBoard/m_ConfirmBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("SignIn_SetMood")), "no mood chosen");
            Assert.Empty(signIns);

            // The second mood item carries mood id 2, whose name "Calm" appears in the buff tip.
            Enter("toggle UI_SignIn/m_MoodBoard/m_MoodItemContainer/m_MoodItemPrefab(Clone)#2/m_Toggle");
            Click("UI_SignIn/m_MoodBoard/m_ConfirmBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("SignIn_SelectMoodTxt", "Calm")), "the mood's buff");
            GameServer.SignInState state = role.Part<GameServer.SignInState>();
            Assert.Equal(2, state.Records.Single().moodId);
            // The request is for today, and the day's reward is 200 gold.
            Assert.True(((SignInReq)signIns.Single()).istoday);
            Assert.Equal(200, role.Long("CurrencyG"));
            Assert.Equal(SystemTips.GetTipsContent("SignIn_SignInBtnTextSigned"), At("UI_SignIn/m_SignInBtnText").GetComponent<Text>().text);
        });
    }

    [Fact]
    public void DrawsSpendTheirItemsAndGiveWhatTheyDraw()
    {
        Serve(server =>
        {
            EnterWorld("dancer33");
            GameServer.World.Role role = server.World.Roles.Values.Single();
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_ActivityBtn");
            FramesUntil(() => ScreenShows("Enter the world."), "the seven-day target");
            // Claiming the first target also hands out the draw items used below: 10 roulette
            // coins (200181), plus brushes and keys.
            Click(Target + "/m_ReceiveBtn");
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200181) == 10, "roulette coins, brushes and keys to draw with");
            Click(Centre + "m_CloseBtn");

            Click("UI_World/m_TopRightUI/m_RouletteBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Roulette_DrawTip")), "the roulette");
            Click("UI_Roulette/m_RltDrawView/m_DrawOneBtn");
            FramesUntil(() => At("UI_Roulette/m_RltDrawView/m_DrawOneBtn").GetComponent<Button>().interactable && ScreenConsole.Find("UI_Roulette/m_ResultView(Clone)") != null, "a draw");
            RouletteDrawRecord drawn = GameServer.LotteryHandlers.RouletteRecords.Last();
            Assert.Equal(role.RoleId, drawn.roleId);
            // One draw spends one coin, so 10 becomes 9, and the prize is added if it was coins
            // too; a draw of 3 coins, for example, leaves 12.
            Assert.Equal(9 + (drawn.itemId == 200181 ? drawn.itemCount : 0), ItemBagLogic.Instance.GetItemCount(200181));
            // Each draw earns one roulette point.
            Assert.Equal(1, role.Part<GameServer.LotteryState>().RoulettePoints);
            List<ProtoBody> exchanges = Record(ProtoID.CMD_PLAYER_ACTIVITY_Roulette_Exchange_REQ);
            Click("UI_Roulette/m_RltDrawView/m_ExchangeBtn");
            FramesUntil(() => ScreenConsole.Find("UI_Roulette/ExchangeView/m_Grid/ExchangeItem200183") != null, "the points exchange");
            Click("UI_Roulette/ExchangeView/m_Grid/ExchangeItem200183");
            Click("UI_Roulette/ExchangeView/m_Grid/ExchangeItem200183/m_ExchangeBtn");
            // The exchange item needs ten points, and the one point held is refused on the client,
            // so nothing is sent.
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Roulette_PointsNotEnough")), "one point is not ten");
            Assert.Empty(exchanges);
            Click("UI_Common/m_TipBox/m_OkButton");
            Click("UI_Roulette/ExchangeView/m_CloseBtn");
            Click("UI_Roulette/m_RltDrawView/m_CloseBtn");
            FramesUntil(() => Showing(EWndID.UI_World), "back in the world");

            // Counts are read from the server before the puzzle, so the expected totals below are
            // relative to them.
            int brushes = GameServer.ItemBagHandlers.Count(role, 200182), boxes = GameServer.ItemBagHandlers.Count(role, 200001);
            Click("UI_World/m_TopRightUI/m_PuzzleBtn");
            FramesUntil(() => ScreenShows(brushes + "/1"), "the puzzle's first page");
            Click("UI_Puzzle/m_UseAllButton");
            Click("UI_Common/m_TipBox/m_YesButton");
            // Using all spends nine brushes to clear the page, and the page's last piece brings
            // one gift box.
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200182) == brushes - 9 && ItemBagLogic.Instance.GetItemCount(200001) == boxes + 1, "nine brushes scrape the page, whose gift box comes with its last piece");
            Click("UI_Puzzle/m_CloseBtn");
            FramesUntil(() => Showing(EWndID.UI_World), "back in the world");

            int keys = GameServer.ItemBagHandlers.Count(role, 200183);
            Click("UI_World/m_TopRightUI/m_SecretZoneBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("SecretZoneDrawTip", "Secret Key")), "the secret zone");
            Click("UI_SecretZone/m_MainView/m_ItemList[2]/m_Cover");
            // Opening the third card costs exactly one key and leaves exactly one card opened on
            // the server.
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200183) == keys - 1, "a card for a key");
            Assert.Equal(1, role.Part<GameServer.LotteryState>().Cards.Count(c => c.opened != 0));
        });
    }

    [Fact]
    public void LuckyTreasureRecordsListTheRolesCodesAndTheRoundsDrawn()
    {
        Serve(server =>
        {
            string name = EnterWorld("dancer35");
            // The box count is taken before buying, so the wait below is for exactly one more.
            int boxes = ItemBagLogic.Instance.GetItemCount(200001);
            Click("UI_World/m_TopRightUI/m_LuckTreasureBtn");
            FramesUntil(() => Showing(EWndID.UI_LuckyTreasure) && ScreenShows("Gift Box"), "the lucky treasure");
            Click("UI_LuckyTreasure/m_RecommendItem/m_GoBtn");
            // Toggle 1 selects buying five codes, every code of the round, so the round is won at
            // once.
            Enter("toggle UI_LuckyTreasure/m_BuyViewView/m_Toggles[1]");
            Click("UI_LuckyTreasure/m_BuyViewView/m_BuyBtn");
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200001) == boxes + 1, "five codes are the round's all: its treasure is the role's");

            Click("UI_LuckyTreasure/m_RecordBtn");
            const string Records = "UI_LuckyTreasure/m_RewardMsgView/";
            FramesUntil(() => ScreenConsole.Find(Records + "m_BoardListView/Content/m_ScrollItemPrefab(Clone)") != null, "the records");
            // The first row of the item list is the round just won.
            GameObject round = At(Records + "m_ItemListView/Content/m_ScrollItemPrefab(Clone)");
            Assert.Equal("Gift Box", TextAt(ScreenConsole.PathOf(round.transform) + "/m_ItemName"));
            CodeItem[] codes = round.GetComponentsInChildren<CodeItem>();
            Assert.Equal(5, codes.Length);
            // Of the round's five codes, only the winning one shows its record image.
            Assert.Single(codes, code => code.transform.Find("m_RecordImg").gameObject.activeSelf);
            Assert.Equal(name, TextAt(Records + "m_BoardListView/Content/m_ScrollItemPrefab(Clone)/m_PlayerName"));
            Click(Records + "m_CloseBtn");
            Click("UI_LuckyTreasure/m_ExitBtn");
            FramesUntil(() => Showing(EWndID.UI_World), "back in the world");
        });
    }

    [Fact]
    public void OnlineGiftReachedIsToldAndClaimedOnThePageTheWorldsButtonOpens()
    {
        Serve(server =>
        {
            EnterWorld("dancer36");
            GameServer.World.Role role = server.World.Roles.Values.Single();
            const string Gift = "UI_World/m_TopRightUI/m_RightTopOnlineGiftBtn";
            // The gift counts as reached when the red point is on and the countdown is hidden,
            // both under the world's button.
            Func<bool> reached = () => At(Gift).transform.Find("m_RedPoint").gameObject.activeSelf && !At(Gift).transform.Find("m_CountdownText").gameObject.activeSelf;
            // A countdown reading "00:5..." is under a minute from the first gift.
            FramesUntil(() => ScreenShows("00:5"), "the countdown to the first gift");
            Assert.False(reached());
            long gold = role.Long("CurrencyG");
            // Pushing the server's stored online time forward by 60 seconds stands in for a minute
            // of waiting.
            role.Part<GameServer.ActivityState>().OnlineBefore += 60;
            FramesUntil(reached, "a minute on line: the gift reached is told");

            Click(Gift);
            const string Page = Centre + "Details/TotalOnline/m_ElemContainer/m_ElemPrefab(Clone)";
            // The receive button has to exist on the opened page and be enabled before it is
            // clicked.
            FramesUntil(() => ScreenConsole.Find(Page + "/m_ReceiveBtn") != null && At(Page + "/m_ReceiveBtn").GetComponent<Button>().enabled, "the page the button opens, the gift to claim");
            Click(Page + "/m_ReceiveBtn");
            // The gift pays 100 gold, and the countdown restarts for the next gift, reading
            // "09:...".
            FramesUntil(() => role.Long("CurrencyG") == gold + 100 && ScreenShows("09:"), "the gift claimed; the button counts down to the next");
            Assert.False(reached());
        });
    }

    [Fact]
    public void GiftCodeOfTenCharactersGivesItsRewardOnce()
    {
        Serve(server =>
        {
            EnterWorld("dancer34");
            GameServer.World.Role role = server.World.Roles.Values.Single();
            long gems = role.Long("CurrencyM");
            List<ProtoBody> codes = Record(ProtoID.CMD_PLAYER_GIFT_REWARD_REQ);
            Click("UI_World/m_TopRightUI/m_ExgBtn");
            FramesUntil(() => Showing(EWndID.UI_Exchange), "the gift code window");
            // A five-character code is refused on the client, and the empty record shows it never
            // reached the server.
            Write("UI_Exchange/m_Content/ExchangeNum", "12345");
            Click("UI_Exchange/m_Content/m_ExchangeBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Gift_CodeLengthIsInval")), "five digits");
            Assert.Empty(codes);
            Click("UI_Common/m_TipBox/m_OkButton");

            Write("UI_Exchange/m_Content/ExchangeNum", "2026060101");
            Click("UI_Exchange/m_Content/m_ExchangeBtn");
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM == gems + 50, "the code's M coins");
            Write("UI_Exchange/m_Content/ExchangeNum", "2026060101");
            Click("UI_Exchange/m_Content/m_ExchangeBtn");
            // The second use of the same ten-character code is refused by the server. Both
            // ten-character tries were sent, giving a count of 2, and the M coins were paid once.
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("ItemCannotUse")), "a code used");
            Assert.Equal(2, codes.Count);
            Assert.Equal(gems + 50, role.Long("CurrencyM"));
        });
    }

    [Fact]
    public void MallRecommendationListsTheLotteryPrizesAndItsRouletteLinkComesBack()
    {
        Serve(server =>
        {
            const string Page = Centre + "Details/MallRecommend/";
            EnterWorld("recommend1");
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_ActivityBtn");
            FramesUntil(() => Showing(EWndID.UI_ActivityCenter), "the centre");
            // Group toggle 3 holds the mall recommendation page.
            Enter("toggle " + Centre + "m_ActivityGroupToggles[3]");
            // The page is taken as settled once no fourth slot is found; only the active slots are
            // read below.
            FramesUntil(() => ScreenConsole.Find(Page + "m_ItemContainer/m_Item4") == null, "the prizes in their slots");
            MallRecommendItem[] slots = At(Page + "m_ItemContainer").GetComponentsInChildren<MallRecommendItem>(false);
            // the secret zone's quality 1 card's item, then the items of the roulette's special slots
            Assert.Equal(new[] { 200001, 200001, 200181 }, slots.Select(slot => slot.m_ItemId).ToArray());
            // Only the first slot, the secret-zone card's prize, shows the m_MjFlag mark.
            Assert.Equal(new[] { true, false, false }, slots.Select(slot => slot.transform.Find("m_MjFlag").gameObject.activeSelf).ToArray());

            Click(Page + "m_ZpGoObj");
            FramesUntil(() => ScreenConsole.Find("UI_Roulette/m_RltDrawView/m_CloseBtn") != null, "the roulette");
            Click("UI_Roulette/m_RltDrawView/m_CloseBtn");
            // Closing the roulette opened from this link returns to the recommendation page rather
            // than to the world.
            FramesUntil(() => ScreenConsole.Find(Page + "m_ZpGoObj") != null, "back on the recommendation");
        });
    }
}
