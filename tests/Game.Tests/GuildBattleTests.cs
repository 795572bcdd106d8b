/*
 * Drives one guild battle from end to end inside a single Serve session. The local client clicks
 * through the world UI, while a second client (OtherPlayer) sends protocol requests directly.
 * Phases come from the server's war object: its Begin time is moved back past the phase lengths
 * summed from GuildBattleHandlers.Config. The order matters. The local guild is made, enrolled and
 * dispatched while the war is still enrolling, and the rival's challenge comes only after the
 * local player holds the stage. Each click waits with FramesUntil for a visible result before the
 * next one, because server replies arrive over later frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protocols;
using Protocols.Error;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// The guild battle through the game's own code: the battle box without a guild, then with one: enrolled, the leader
/// appointed, the prepare view's rewards; in the battle the hall, a stage challenged as a dance match to its result, and
/// the ranks; a rival guild then takes the stage, and the stars go with it.
/// </summary>
[Collection("ClientNet")]
public class GuildBattleTests
{

    /// <summary>
    /// The local player's guild wins a stage by one star, then loses it, and the stars, to a rival
    /// guild that scores more on the same stage.
    /// </summary>
    [Fact]
    public void AGuildIsEnrolledAndAStageChallengedToItsResultAndRanks()
    {
        // Everything inside the lambda shares server.World, so roles are looked up there, either
        // by Single while one role exists or by id once the rival has joined.
        Serve(server =>
        {
            EnterWorld("battle1");
            string box = "UI_World/m_GBBoxPreb(Clone)";
            // Out of a guild the box tells so; its OK opens the guild lobby, where the guild is made.
            Click("UI_World/m_TopRightUI/m_GuildBattleBtn");
            // With no guild, the battle button raises a tip box instead of the battle box, and
            // that tip's OK is what opens the lobby.
            FramesUntil(() => ScreenShows("No guild tip"), "the tip");
            Click("UI_Common/m_TipBox/m_OkButton");
            FramesUntil(() => Showing(EWndID.UI_GuildLobby), "the guild lobby");
            // The item is given on the server side because creating a guild takes item 200501.
            // Values.Single() holds only while this one role is in the world; it would throw after
            // the rival is created.
            GameServer.ItemBagHandlers.Give(server.World.Roles.Values.Single(), EItemActionSrc.DanceGroup, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200501, itemCount = 1 } });
            Click("UI_GuildLobby/m_GuildLobbyView/m_CreateGuildBtn");
            Write("UI_GuildLobby/CreateGuildView/m_GuildNameInput", "Stars");
            Click("UI_GuildLobby/CreateGuildView/m_BadgeBtns[2]");
            Click("UI_GuildLobby/CreateGuildView/m_CreateBtn");
            // The wait reads the client's own attribute data rather than the UI, because the guild
            // id arrives only with the server's reply to the create request.
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup(), "the new guild");
            Click("UI_GuildLobby/m_CloseBtn");
            FramesUntil(() => Showing(EWndID.UI_World), "the world");

            // The leader enrolls the guild and appoints itself in the dispatch list.
            Click("UI_World/m_TopRightUI/m_GuildBattleBtn");
            // The sign-up button exists before it can be used. Waiting for interactable keeps the
            // click from landing while the enroll view is still taking in the war's state.
            FramesUntil(() => ScreenConsole.Find(box + "/m_EnrollView/m_SignUpButton")?.GetComponent<Button>().interactable == true, "the enroll view");
            Click(box + "/m_EnrollView/m_SignUpButton");
            // The sign-up text changes to the enrolled label only after the server answers, which
            // makes it the signal that enrollment went through.
            FramesUntil(() => TextAt(box + "/m_EnrollView/m_SignUpText") == "Menu button text enrolled", "the guild enrolled");
            Assert.Equal("Dispatch list", TextAt(box + "/m_EnrollView/m_UrgeButtonText"));
            Click(box + "/m_EnrollView/m_UrgeButton");
            // The count starts at 0/10 with no one appointed. It becomes 1/10 only after the
            // appoint request is answered, so each wait checks one server round trip.
            FramesUntil(() => ScreenShows("0/10"), "the members, none appointed");
            Click(box + "/m_DispatchView/m_MemberElems[0]/m_AppointBtn");
            FramesUntil(() => ScreenShows("1/10"), "the leader appointed");
            Click(box + "/m_DispatchView/m_AutoFilledBtn");
            // The AutoFilled button toggles the guild's auto fill, and its tag disappearing
            // confirms the change. Waiting here keeps the close clicks from racing the reply.
            FramesUntil(() => ScreenConsole.Find(box + "/m_DispatchView/m_AutoFilledTag") == null, "the guild's auto fill off");
            Click(box + "/m_DispatchView/CloseBtn");
            Click(box + "/m_EnrollView/CloseBtn");

            // A rival guild is made and enrolled, its leader appointed.
            using OtherPlayer rival = new OtherPlayer("battle2");
            // The rival's role is found by its id, because the world now holds two roles. Every
            // Send below is followed by a Wait for its response, so create, enroll and
            // self-appointment run strictly in that order, and each one is checked for Success.
            GameServer.ItemBagHandlers.Give(server.World.Roles[rival.RoleId], EItemActionSrc.DanceGroup, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200501, itemCount = 1 } });
            rival.Send(new PlayerCreateDanceGroupReq { name = "Moons", badge = 1 });
            Assert.Equal(ErrorID.Success, rival.Wait<PlayerCreateDanceGroupRsp>().error);
            rival.Send(new DanceGroupWarEnrollReq());
            Assert.Equal(ErrorID.Success, rival.Wait<DanceGroupWarEnrollRsp>().errCode);
            rival.Send(new DanceGroupWarEditParticipateMemberReq { roleId = rival.RoleId, participate = true });
            Assert.Equal(ErrorID.Success, rival.Wait<DanceGroupWarEditParticipateMemberRsp>().errCode);

            // The war's phases run on (as if their time were over): preparing, the box shows the prepare view and its rewards.
            GameServer.GuildBattleHandlers.Settings config = GameServer.GuildBattleHandlers.Config;
            GameServer.GuildBattleHandlers.War war = GameServer.GuildBattleHandlers.WarOf(server.World);
            // Moving Begin back by EnrollSeconds + 1 places "now" one second past the enroll
            // phase, so the server's reckoning lands in Prepare. The client follows it through
            // GuildBattleLogic.Instance.State.
            war.Begin = DateTime.Now.AddSeconds(-(config.EnrollSeconds + 1));
            FramesUntil(() => GuildBattleLogic.Instance.State == DanceGroupWarPhase.Prepare, "the prepare phase");
            Click("UI_World/m_TopRightUI/m_GuildBattleBtn");
            // The 0/1000 resource text appears only in the prepare view, so it tells that view
            // apart from the enroll view.
            FramesUntil(() => ScreenShows("0/1000"), "the prepare view: the guild's resource");
            Click(box + "/m_PrepareView/RewardBtn");
            // A reward item in the first level's row shows that the reward panel has filled in,
            // not merely opened.
            FramesUntil(() => ScreenConsole.Find(box + "/m_PrepareView/m_RewardPreb(Clone)/m_GuildRewardElmes[0]/m_LayOut/m_RewardItemPRe(Clone)") != null, "the rewards of each level");
            Click(box + "/m_PrepareView/m_RewardPreb(Clone)/CloseBtn");
            Click(box + "/m_PrepareView/CloseBtn");

            // Then the battle.
            war.Begin = DateTime.Now.AddSeconds(-(config.EnrollSeconds + config.PrepareSeconds + config.PrepareFinishedSeconds + 1));
            // Begin was moved back past enroll, prepare and prepare-finished together, plus one
            // second, which lands just inside Start. For example, with phases of 60, 120 and 30
            // seconds, Begin becomes 211 seconds ago.
            FramesUntil(() => GuildBattleLogic.Instance.State == DanceGroupWarPhase.Start, "the battle phase");
            Click("UI_World/m_TopRightUI/m_GuildBattleBtn");
            FramesUntil(() => Showing(EWndID.UI_GuildBattle) && ScreenShows("Moon Stage"), "the battle hall");
            // The hall starts at three challenges; the result later shows one of them spent.
            Assert.Equal("3/3", TextAt("UI_GuildBattle/m_ChallengeTimes"));
            Click("UI_GuildBattle/m_StageInfos[0]");
            FramesUntil(() => ScreenShows("Song 2"), "the stage's details");
            // The first star's score level here is the same 300 that the single perfect arrow
            // below scores.
            Assert.Equal("300", TextAt("UI_GuildBattle/m_StageInfoViewPreb(Clone)/m_ScoreLevel1"));
            Click("UI_GuildBattle/m_StageInfoViewPreb(Clone)/ChallengeBtn");
            Click("UI_GuildBattle/m_StageInfoViewPreb(Clone)/m_ConfirmViewPreb(Clone)/m_ConfirmBtn");

            // One perfect round of one arrow (300 points, the stage's first star), then the match is ended.
            FramesUntil(() => ScreenConsole.Find("UI_AuditionMode/m_AuMatchRound/m_AuBallRoot/m_AuBallPrefab[0](Clone)") != null, "round 1's arrow");
            // The ball's transform is captured once so the wait can read its live position every
            // frame. BtnLeft gives the arrow's direction, and Space is pressed only after the ball
            // has reached the check position.
            Transform ball = At("UI_AuditionMode/m_CheckBall").transform;
            Click("UI_AuditionMode/m_OperatorArea/BtnLeft");
            FramesUntil(() => ball.localPosition.x >= 190, "the ball at the check centre");
            Enter("key Space");
            // The round must be reported with its 300 before the skip button is pressed; skipping
            // sooner would end the match before the round counts.
            FramesUntil(() => TextAt("UI_AuditionMode/m_MarkBasicRoot/m_MarkBasicPreb(Clone)/m_Items[0]/m_PlayerScore") == "300", "the round reported");
            Click("UI_AuditionMode/m_SikpBtn");
            FramesUntil(() => Showing(EWndID.UI_Summarize), "the match's results");
            Click("UI_Summarize/BtnContinue");

            // Back in the hall the result: won with one star, the stage occupied, two challenges left.
            string result = "UI_GuildBattle/m_ResultPreb(Clone)";
            // Continue returns to the hall, which builds the result box on its own. Both
            // conditions are needed because the hall can show before the box exists.
            FramesUntil(() => Showing(EWndID.UI_GuildBattle) && ScreenConsole.Find(result) != null, "the challenge's result");
            Assert.Equal("x1", TextAt(result + "/m_RewardTxt"));
            Assert.Equal("Occupy stage", TextAt(result + "/m_OccupyLabel"));
            Assert.Equal("Challenge times: 2 3", TextAt(result + "/m_ChallengeTimesTxt"));
            Click(result + "/ConfirmBtn");
            // After the one challenge, the local guild's star count reads 1/9.
            Assert.Equal("1/9", TextAt("UI_GuildBattle/m_MyInfo/m_Score"));
            // The stage card names the main player as occupier, and the stage detail repeats that
            // name with the 300 score.
            Assert.Equal(GamePlayer.MainPlayer.PlayerAttr.AttrData.Name, TextAt("UI_GuildBattle/m_StageInfos[0]/m_OccupyInfo/m_PlayerName"));
            Click("UI_GuildBattle/m_StageInfos[0]");
            FramesUntil(() => ScreenConsole.Find("UI_GuildBattle/m_StageInfoViewPreb(Clone)/m_OccupyName")?.GetComponent<Text>().text == GamePlayer.MainPlayer.PlayerAttr.AttrData.Name, "the stage's occupier");
            Assert.Equal("300", TextAt("UI_GuildBattle/m_StageInfoViewPreb(Clone)/m_OccupantScoreTxt"));
            Click("UI_GuildBattle/m_StageInfoViewPreb(Clone)/CloseBtn");
            Click("UI_GuildBattle/RankBtn");
            FramesUntil(() => ScreenConsole.Find("UI_GuildBattle/m_RankViewPreb(Clone)/m_RankView/m_ItemParent/m_ItemPrefab(Clone)") != null, "the ranks");
            // The first rank row is the local guild, with its one point.
            Assert.Equal("Stars", TextAt("UI_GuildBattle/m_RankViewPreb(Clone)/m_RankView/m_ItemParent/m_ItemPrefab(Clone)/m_GuildNameTxt"));
            Assert.Equal("1", TextAt("UI_GuildBattle/m_RankViewPreb(Clone)/m_RankView/m_ItemParent/m_ItemPrefab(Clone)/m_CurrentPointTxt"));
            Click("UI_GuildBattle/m_RankViewPreb(Clone)/m_BtRecord");
            // The record line brings together the player, guild, stage and star count of the
            // challenge.
            FramesUntil(() => ScreenShows(GamePlayer.MainPlayer.PlayerAttr.AttrData.Name + " of Stars took Moon Stage with 1 stars"), "the challenge's line");

            // The rival takes the stage with two stars (1000 points): its guild has the stage's stars, the first none.
            rival.Send(new DanceGroupWarChallengeReq { stageId = config.Stages[0].Id });
            // The rival challenges the same stage the local player now occupies, the first of
            // config.Stages.
            Assert.Equal(ErrorID.Success, rival.Wait<DanceGroupWarChallengeRsp>().errCode);
            // PrepareStartNtf supplies the checkKey, mode, difficulty, playway and musicId from
            // which the round report's md5Bytes is computed below.
            PrepareStartNtf prepare = rival.Wait<PrepareStartNtf>();
            // Switching to ToStart is answered with StartStageNtf. The rival waits for it, so the
            // round report falls inside a started stage.
            rival.Send(new PlayerChangeStateInSceneReq { state = (int)EDanceScenePlayerState.ToStart });
            rival.Wait<StartStageNtf>();
            // The round claims 1000 points both in its own mark and in its listInfo entry, both as
            // a Perfect rank.
            ReportRoundInfoReq round = new ReportRoundInfoReq { curRound = 1, keyRank = ERoundRank.Perfect, mark = 1000 };
            round.md5Bytes = round.MD5Encrypt(prepare.checkKey, prepare.mode, prepare.difficulty, prepare.playway, prepare.musicId);
            round.listInfo.Add(new AuditionModeRoundInfo { rank = ERoundRank.Perfect, mark = 1000 });
            rival.Send(round);
            // ToEnd ends the rival's stage, after which the challenge result reports that the
            // rival's guild now has two stars.
            rival.Send(new PlayerChangeStateInSceneReq { state = (int)EDanceScenePlayerState.ToEnd });
            Assert.Equal(2, rival.Wait<DanceGroupWarChallengeResultNtf>().guildStarCount);
            // The local hall shows the rival as the target guild with 2/9, and the local guild
            // back at 0/9, because the stage's stars moved with the stage.
            FramesUntil(() => TextAt("UI_GuildBattle/m_TargetInfo/m_Score") == "2/9", "the rival's stars");
            Assert.Equal("0/9", TextAt("UI_GuildBattle/m_MyInfo/m_Score"));
        });
    }
}
