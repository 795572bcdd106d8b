/*
 * Opens the manual from the world's icon and checks activation, level and star rewards, point
 * buying and exchange, and quest-chain stages. It also covers the friends' rank, helping with
 * another role's published task, and an exchange quest danced in a room. Server state is set
 * directly on the role's ManualState or FriendState before the window opens, so the client reads
 * it on arrival. A second client, OtherPlayer, sends requests and waits for answers by type.
 * PerfectFirstRound plays one audition round and waits for the results window the caller names.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// The manual (comic) from the world's icon, by the paths the screen prints: activated with gems,
/// its level and rewards, a level reward claimed, points bought and exchanged (exchanging with too
/// few points shows its tip and sends nothing); a quest chain's stage danced to its results.
/// </summary>
[Collection("ClientNet")]
public class ManualTests
{
    private const string Main = "UI_Manual/Content/m_MainView/";
    private const string Exchange = "UI_Manual/Content/m_ManualExchangeView/m_ActivedView/";

    /// <summary>Enters the world with an activated manual and opens it; returns the role.</summary>
    private static World.Role OpenActiveManual(Server server, string account)
    {
        EnterWorld(account);
        World.Role role = server.World.Roles.Values.Single();
        // The level is set on the server before the icon is clicked, so the manual arrives already
        // active. The wait also needs the client's level at 1.
        role.Part<ManualState>().Level = 1;
        Click("UI_World/m_ManualIcon");
        FramesUntil(() => Showing(EWndID.UI_Manual) && ManualLogic.Instance.m_ManualLevel == 1, "the active manual");
        return role;
    }

    /// <summary>Opens the manual's first chain: its quests and star rewards.</summary>
    private static void OpenFirstChain()
    {
        Enter("toggle UI_Manual/m_Toggles[1]");
        FramesUntil(() => ScreenShows("First Steps"), "the quest chains");
        Click("UI_Manual/Content/m_QuestChainView/m_ItemContainer/m_QuestItemPreb(Clone)");
        FramesUntil(() => ScreenConsole.Find("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestRewardBtns[0]") != null, "the first chain's quests");
    }

    /// <summary>An audition round of one arrow (left) struck perfectly: 300.</summary>
    private static void PerfectFirstRound(EWndID results = EWndID.UI_SummarizeManual)
    {
        FramesUntil(() => ScreenConsole.Find("UI_AuditionMode/m_AuMatchRound/m_AuBallRoot/m_AuBallPrefab[0](Clone)") != null, "round 1's arrow");
        Transform ball = At("UI_AuditionMode/m_CheckBall").transform;
        Enter("key LeftArrow");
        // The arrow is entered first, then the ball travels until its local x reaches 190, which
        // the wait calls the check centre. Space strikes it there, and the round's score must then
        // read 300.
        FramesUntil(() => ball.localPosition.x >= 190, "the ball at the check centre");
        Enter("key Space");
        FramesUntil(() => At("UI_AuditionMode/m_MarkBasicRoot/m_MarkBasicPreb(Clone)/m_Items[0]/m_PlayerScore").GetComponent<Text>().text == "300", "the round reported");
        // Skip ends the stage after that round, and the caller's results window follows. A room
        // match passes EWndID.UI_Summarize instead of the manual's summary.
        Click("UI_AuditionMode/m_SikpBtn");
        FramesUntil(() => Showing(results), "the results");
    }

    [Fact]
    public void ActivatedManualClaimsALevelRewardAndExchanges()
    {
        Serve(server =>
        {
            EnterWorld("comic1");
            World.Role role = server.World.Roles.Values.Single();
            Click("UI_World/m_ManualIcon");
            FramesUntil(() => Showing(EWndID.UI_Manual) && ScreenShows(SystemTips.GetTipsContent("Manual_RewardLevel", "1")), "the inactive manual with the first level's rewards");

            Click("UI_Manual/Content/m_InactiveMainView/m_ActiveBtn");
            Click("UI_Manual/Content/m_InactiveMainView/m_BuyManualBox/m_BuyBtn");
            FramesUntil(() => ScreenShows("0/100"), "the main view of the activated manual, level 1");
            // Activation is paid in gems: the server's CurrencyM is 400 once the level-1 view with
            // exp 0/100 shows.
            Assert.Equal(400, role.Long("CurrencyM"));

            Click(Main + "m_RewardView/m_ListView/m_HorizontalLayoutGroup/m_ManualRewardElemPreb(Clone)/m_GetBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("All_HaveGet")), "the first level's reward claimed");
            Assert.Equal(500, role.Long("CurrencyG"));

            // Recording starts here so the refused exchange and the accepted one are both seen.
            // The tip is asserted right after the click with no frame advanced, so the refusal
            // happens on the client.
            List<ProtoBody> exchanges = Record(ProtoID.CMD_MANUAL_EXCHANGE_REQ);
            Enter("toggle UI_Manual/m_Toggles[2]");
            FramesUntil(() => ScreenShows("Manual exp"), "the points' shop");
            Click(Exchange + "m_ItemContainer/m_ExchangePreb(Clone)");
            Click(Exchange + "m_ItemContainer/m_ExchangePreb(Clone)/m_ExchangeBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Manual_ExchangeIsNotEnough")), "too few points show the tip");
            Click("UI_Common/m_TipBox/m_OkButton");

            Click(Exchange + "m_AddPointsBtn");
            Click("UI_Manual/Content/m_BuyPieceBox(Clone)/m_BuyBtn");
            // The ten points bought are exchanged for 50 manual exp. Exactly one request is sent,
            // and the server's points end at 0.
            FramesUntil(() => At("UI_Manual/Content/m_ManualExchangeView/m_CurPoints").GetComponent<Text>().text == "10", "ten points bought");
            Click(Exchange + "m_ItemContainer/m_ExchangePreb(Clone)");
            Click(Exchange + "m_ItemContainer/m_ExchangePreb(Clone)/m_ExchangeBtn");
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => ManualLogic.Instance.m_CurExp == 50, "the points exchanged for manual exp");
            Assert.Single(exchanges);
            Assert.Equal(0, role.Part<ManualState>().Points);
        });
    }

    [Fact]
    public void InactiveManualIsActivatedByItsLastPointsReward()
    {
        Serve(server =>
        {
            EnterWorld("comic2");
            World.Role role = server.World.Roles.Values.Single();
            Click("UI_World/m_ManualIcon");
            FramesUntil(() => Showing(EWndID.UI_Manual), "manual window");
            Enter("toggle UI_Manual/m_Toggles[2]");
            FramesUntil(() => ScreenShows("/120"), "the points rewards of the inactive manual");
            foreach (int points in new[] { 50, 100, 110, 120 })
            {
                Click("UI_Manual/Content/m_ManualExchangeView/m_InactivedView/m_BuyPieceBtn");
                // Toggle 1 is used for the 50 and 100 steps and toggle 0 for 110 and 120, so the
                // buys add 50, 50, 10 and 10. Each wait matches the count's rich-text fragment,
                // the total just before "</color>/120".
                Click("UI_Manual/Content/m_BuyPieceBox(Clone)/m_Toggles[" + (points <= 100 ? 1 : 0) + "]");
                Click("UI_Manual/Content/m_BuyPieceBox(Clone)/m_BuyBtn");
                FramesUntil(() => ScreenShows(">" + points + "</color>/120"), points + " points bought");
            }
            // The expected gems, 500 - 2 * 120 = 260, tie the price to the 120 points bought.
            Assert.Equal(500 - 2 * 120, role.Long("CurrencyM"));

            // The reward is found by its m_NeedTxt of 120; Single throws unless exactly one chest
            // element shows that need. ScreenConsole.Click reports whether the click landed.
            ChestItemElement last = Object.FindObjectsOfType<ChestItemElement>().Single(e => e.GetComponentsInChildren<Text>().Any(t => t.name == "m_NeedTxt" && t.text == "120"));
            Assert.True(ScreenConsole.Click(last.gameObject));
            FramesUntil(() => ManualLogic.Instance.m_ManualLevel == 1, "the last points reward activates the manual");
            Assert.Equal(1, role.Attrs["ManualLevel"]);
            FramesUntil(() => ScreenShows("Manual exp"), "the exchange of the active manual");
        });
    }

    [Fact]
    public void StarsWonGiveTheQuestsExpAndTheChainsStarReward()
    {
        Serve(server =>
        {
            World.Role role = OpenActiveManual(server, "comic3");
            // Quest 101 is given three stars and getRewardID 1 on the server before the chain
            // opens. Per the wait below, claiming then yields 50 exp, for the second and third
            // stars only, and the button is disabled.
            role.Part<ManualState>().Quests[101] = new QuestChainInfo { QuestChainTypeID = 1, star = 3, getRewardID = 1 };
            OpenFirstChain();

            Click("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestRewardBtns[0]");
            FramesUntil(() => ManualLogic.Instance.m_CurExp == 50, "the exp of the second and third stars");
            Assert.False(At("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestRewardBtns[0]").GetComponent<Button>().interactable);

            Click("UI_Manual/m_QuestMessagePreb(Clone)/m_StarRewardBtns[0]");
            FramesUntil(() => !At("UI_Manual/m_QuestMessagePreb(Clone)/m_StarRewardBtns[0]").GetComponent<Button>().interactable, "the chain's three-star reward");
            // The chain's three-star reward pays 300 gold on the server, while the next star
            // reward's button stays disabled.
            Assert.Equal(300, role.Long("CurrencyG"));
            Assert.False(At("UI_Manual/m_QuestMessagePreb(Clone)/m_StarRewardBtns[1]").GetComponent<Button>().interactable);
        });
    }

    [Fact]
    public void ChainStageIsDancedAloneAndItsScoreGivesTheQuestsStars()
    {
        Serve(server =>
        {
            World.Role role = OpenActiveManual(server, "comic4");
            OpenFirstChain();
            Click("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestBtns[0]");
            Click("UI_Manual/m_QuestMessagePreb(Clone)/m_DetailView/m_GetBtn");
            FramesUntil(() => Showing(EWndID.UI_AuditionMode), "the quest's stage: song 1, audition");
            Assert.Equal(ESceneTypeDef.ManualScene, SceneHandlers.RoomOf(role).Type);
            PerfectFirstRound();
            Assert.Equal("300", At("UI_SummarizeManual/m_ScoreText").GetComponent<Text>().text);
            // A score of 300 earns exactly one star against the thresholds 300, 1000 and 2000. So
            // Stars[0] exists, Stars[1] does not, and the server's quest records 1.
            Assert.True(ScreenConsole.Find("UI_SummarizeManual/m_Stars[0]") != null && ScreenConsole.Find("UI_SummarizeManual/m_Stars[1]") == null, "one star of 300, 1000, 2000");
            Assert.Equal(1, role.Part<ManualState>().Quests[101].star);

            // Continue dances the quest again; a stage ended at once gives no star and the quest keeps its best.
            List<ProtoBody> again = Record(ProtoID.CMD_ENTER_QUEST_CHAIN_STAGE_REQ);
            Click("UI_SummarizeManual/m_ContinueBtn");
            FramesUntil(() => again.Count == 1 && Showing(EWndID.UI_AuditionMode), "the quest's stage again");
            Click("UI_AuditionMode/m_SikpBtn");
            FramesUntil(() => Showing(EWndID.UI_SummarizeManual) && ScreenConsole.Find("UI_SummarizeManual/m_Stars[0]") == null, "no star");
            Assert.Equal(1, role.Part<ManualState>().Quests[101].star);
            Click("UI_SummarizeManual/m_BackBtn");
            FramesUntil(() => Showing(EWndID.UI_Manual) && ScreenConsole.Find("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestRewardBtns[0]") != null, "back to the quest's chain");
            // Going back leaves the room, so the server finds none for the role. The claim that
            // follows gives 10 exp, the first star's.
            Assert.Null(SceneHandlers.RoomOf(role));
            Click("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestRewardBtns[0]");
            FramesUntil(() => ManualLogic.Instance.m_CurExp == 10, "the first star's exp");

            // the Main tab after the stage opens once and stays: nothing asks for the quests or closes the main view again
            List<ProtoBody> closes = Record(ProtoID.CMD_MANUAL_OPEN_MAIN_UI_REQ);
            Enter("toggle UI_Manual/m_Toggles[0]");
            FramesUntil(() => ScreenShows("10/100"), "the main view");
            // Two extra frames give any late open-main request time to be recorded. The cast to
            // ManualOpenMainUIReq holds because only that id is recorded.
            Frames(2);
            Assert.DoesNotContain(closes, req => !((ManualOpenMainUIReq)req).isOpen);
            Click("UI_Manual/m_CloseBtn");
            FramesUntil(() => Showing(EWndID.UI_World), "the world again");
        });
    }

    /// <summary>
    /// Two friends see each other's manual in the friends' rank: the main view lists the friend alone
    /// (not every role's rank), and the friend's answer lists the role. A rank of five before it leaves
    /// no row behind: a row hidden hides its face, name and level.
    /// </summary>
    [Fact]
    public void FriendsSeeEachOthersManualInTheFriendsRank()
    {
        Serve(server =>
        {
            EnterWorld("comic8");
            World.Role role = server.World.Roles.Values.Single();
            role.Part<ManualState>().Level = 1;
            using (OtherPlayer other = new OtherPlayer("comic9"))
            {
                World.Role friend = server.World.Roles[other.RoleId];
                friend.Part<ManualState>().Level = 2;
                // Friendship is set on both roles' FriendState, keyed by role id with null values.
                role.Part<FriendHandlers.FriendState>().Friends[friend.RoleId] = null;
                friend.Part<FriendHandlers.FriendState>().Friends[role.RoleId] = null;
                // Four extra roles, ids 9001 to 9004, exist only in the server's role table and in
                // this role's friends. With the other player that makes five friends, and the
                // first wait needs the last pal's name, so all five rows are shown.
                List<World.Role> pals = Enumerable.Range(1, 4).Select(i => new World.Role { RoleId = 9000 + (ulong)i, Name = "Comic Pal " + i, Sex = 1 }).ToList();
                foreach (World.Role pal in pals)
                {
                    server.World.Roles[pal.RoleId] = pal;
                    role.Part<FriendHandlers.FriendState>().Friends[pal.RoleId] = null;
                }
                Click("UI_World/m_ManualIcon");
                FramesUntil(() => Showing(EWndID.UI_Manual) && ScreenShows(pals[3].Name), "five friends in the rank");
                Click("UI_Manual/m_CloseBtn");
                foreach (World.Role pal in pals)
                {
                    // The pals are removed before reopening, so the rank of one must leave no row
                    // behind from the rank of five: Rows[1] must be gone.
                    role.Part<FriendHandlers.FriendState>().Friends.Remove(pal.RoleId);
                }
                Click("UI_World/m_ManualIcon");
                FramesUntil(() => Showing(EWndID.UI_Manual) && ScreenShows(other.Name) && !pals.Any(pal => ScreenShows(pal.Name)), "the friend alone in the rank");
                Assert.Equal(other.Name, TextAt(Main + "m_RankView/m_Rows[0]/m_Names[0]"));
                Assert.Equal("2", TextAt(Main + "m_RankView/m_Rows[0]/m_Levels[0]"));
                Assert.Null(ScreenConsole.Find(Main + "m_RankView/m_Rows[1]"));

                // The friend's side is asked directly over its own client, and its answer must
                // list only this role, at level 1.
                other.Send(new GetFriendManualRankReq());
                Assert.Equal(new[] { role.Name + " 1" }, other.Wait<GetFriendManualRankRsp>().listFriend.Select(f => f.name + " " + f.manualLevel));
                Click("UI_Manual/m_CloseBtn");
            }
        });
    }

    /// <summary>
    /// Another role's published task helped with three stars is completed: the publisher's quest
    /// has them, the task is gone and the helper gets the quest's rewards.
    /// </summary>
    [Fact]
    public void PublishedTaskHelpedWithThreeStarsIsCompletedForThePublisher()
    {
        Serve(server =>
        {
            World.Role role = OpenActiveManual(server, "comic5");
            using (OtherPlayer other = new OtherPlayer("comic6"))
            {
                World.Role publisher = server.World.Roles[other.RoleId];
                publisher.Part<ManualState>().Level = 1;
                // The other client publishes quest 102 and waits for the answer before the helper
                // opens the tasks tab, so the task is there to find.
                other.Send(new PublishTaskReq { questID = 102 });
                other.Wait<PublishTaskRsp>();
                // Gold is read before helping, so the reward is checked as exactly 200 more.
                long gold = role.Long("CurrencyG");
                Enter("toggle UI_Manual/m_Toggles[3]");
                string help = "UI_Manual/Content/m_AgentTaskView/m_ItemContainer/m_AgentTaskPreb(Clone)/m_DanceBtn";
                FramesUntil(() => ScreenConsole.Find(help) != null, "the other's published task");
                Click(help);
                FramesUntil(() => Showing(EWndID.UI_AuditionMode), "the task's stage: song 3, audition");
                PerfectFirstRound();
                // Here the same score of 300 earns the third star, and the publisher's quest
                // records 3.
                Assert.NotNull(ScreenConsole.Find("UI_SummarizeManual/m_Stars[2]"));
                Assert.Equal(3, publisher.Part<ManualState>().Quests[102].star);
                Assert.Equal(gold + 200, role.Long("CurrencyG"));
                // The publisher's client must then get a publish-task change notice with a null
                // list, meaning the task is gone.
                other.Wait<PublishTaskChaneNtf>(ntf => ntf.publishTaskList == null);

                Click("UI_SummarizeManual/m_BackBtn");
                FramesUntil(() => Showing(EWndID.UI_Manual) && ScreenShows(SystemTips.GetTipsContent("Manual_AgentTimes") + "2"), "back to the tasks, one help less today");
                Click("UI_Manual/m_CloseBtn");
            }
        });
    }

    /// <summary>
    /// The exchange quest's button leads to a new dance room; a match there of the quest's song,
    /// mode and difficulty that reaches its score completes it, and its points are claimed.
    /// </summary>
    [Fact]
    public void RoomMatchOfTheExchangeQuestCompletesIt()
    {
        Serve(server =>
        {
            World.Role role = OpenActiveManual(server, "comic7");
            Enter("toggle UI_Manual/m_Toggles[2]");
            FramesUntil(() => ScreenShows("score 300"), "today's exchange quest");
            Click(Exchange + "m_QuestView/m_GetBtn");
            FramesUntil(() => Showing(EWndID.UI_WaitRoom), "the exchange room");
            Click("UI_WaitRoom/m_MusicInfoClickArea");
            // The song is picked from the list by its Text "Song 2"; First throws if no such item
            // exists. The choice is confirmed through WaitRoomLogic's MusicID.
            Assert.True(ScreenConsole.Click(Object.FindObjectsOfType<Button>().Select(b => b.gameObject)
                .First(item => item.name == "m_PreMusicItem(Clone)" && item.GetComponentsInChildren<Text>().Any(t => t.text == "Song 2"))));
            Click("UI_WaitRoom/m_MusicListWnd/m_ConfirmBtnArea");
            FramesUntil(() => WaitRoomLogic.waitRoomlogic.MusicID == 2, "song 2 chosen");
            Click("UI_WaitRoom/m_StateBtnManger/m_StateButton");
            // The room's own results window, UI_Summarize, follows. The server marks the exchange
            // quest Complated once the match reaches the quest's score.
            PerfectFirstRound(EWndID.UI_Summarize);
            Assert.Equal(EExchangeQuestState.Complated, role.Part<ManualState>().ExchangeQuestState);

            Click("UI_Summarize/BtnContinue");
            FramesUntil(() => Showing(EWndID.UI_WaitRoom), "back in the room");
            // The manual opens from the world, so the room is left first. After reopening, the
            // exchange tab shows the claim tip, and the claim brings the points to 30.
            LeaveRoomForTheWorld();
            Click("UI_World/m_ManualIcon");
            FramesUntil(() => Showing(EWndID.UI_Manual), "the manual");
            Enter("toggle UI_Manual/m_Toggles[2]");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("All_Get")), "the completed quest's reward");
            Click(Exchange + "m_QuestView/m_GetBtn");
            FramesUntil(() => At("UI_Manual/Content/m_ManualExchangeView/m_CurPoints").GetComponent<Text>().text == "30", "the quest's 30 points");
            Click("UI_Manual/m_CloseBtn");
        });
    }
}
