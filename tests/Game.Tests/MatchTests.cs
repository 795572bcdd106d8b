using System;
using System.Linq;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// Dance matches: the host alone in a room starts a match, plays it by keys and clicks, sees its
/// results and stands in the room again; lessons from the settings' teaching tab.
/// </summary>
[Collection("ClientNet")]
public class MatchTests
{
    /// <summary>Makes a room, picks the list's first song and a mode (the modes after audition) and starts.</summary>
    private static string StartMatch(string account, int nextModes)
    {
        string name = EnterWorld(account);
        Click("NewWorldMap/GameHall_1");
        FramesUntil(() => Showing(EWndID.UI_DanceLobby), "the dance lobby");
        Click("UI_DanceLobby/m_BtnCreate");
        Click("UI_DanceLobby/m_CreateRoomUI/BtnOK");
        FramesUntil(() => Showing(EWndID.UI_WaitRoom), "the wait room");
        Click("UI_WaitRoom/m_MusicInfoClickArea");
        Click("UI_WaitRoom/m_MusicListWnd/m_MusicGroupLayout/m_PreMusicItem(Clone)");
        for (int i = 0; i < nextModes; i++)
        {
            Click("UI_WaitRoom/m_MusicListWnd/BtnNextMode");
        }
        Click("UI_WaitRoom/m_MusicListWnd/m_ConfirmBtnArea");
        FramesUntil(() => WaitRoomLogic.waitRoomlogic.MusicID != 0, "the song chosen");
        Click("UI_WaitRoom/m_StateBtnManger/m_StateButton");
        return name;
    }

    /// <summary>In the room again, the host picks the next mode and starts.</summary>
    private static void StartNextMode()
    {
        Click("UI_WaitRoom/m_MusicInfoClickArea");
        Click("UI_WaitRoom/m_MusicListWnd/BtnNextMode");
        Click("UI_WaitRoom/m_MusicListWnd/m_ConfirmBtnArea");
        Click("UI_WaitRoom/m_StateBtnManger/m_StateButton");
    }

    /// <summary>
    /// The next mode's match: when the moving object reaches the mark the key strikes, its rank
    /// shows; then the round is left time to be reported.
    /// </summary>
    private static void StrikeAtTheMark(string moving, string mark, string key, string rank, float reported)
    {
        StartNextMode();
        FramesUntil(() => Shows(moving), moving);
        Transform from = At(moving).transform, to = At(mark).transform;
        FramesUntil(() => from.position.x >= to.position.x - 1, moving + " at " + mark);
        Enter("key " + key);
        Assert.True(Shows(rank));
        Frames(reported);
    }

    private static bool Shows(string path)
    {
        return ScreenConsole.Find(path) != null;
    }

    /// <summary>Skips to the end of the match, sees its results and goes back to the room.</summary>
    private static string EndAndReturn()
    {
        Click(EngineLoop.Roots().First(r => r.activeInHierarchy && r.GetComponent<MatchControlBase>() != null).name + "/m_SikpBtn");
        FramesUntil(() => Showing(EWndID.UI_Summarize), "the results");
        string score = TextAt("UI_Summarize/m_RankItemContainers[0]/m_RankItemPrebs[0](Clone)/m_ScoreText");
        Click("UI_Summarize/BtnContinue");
        FramesUntil(() => Showing(EWndID.UI_WaitRoom), "back in the room");
        return score;
    }

    [Fact]
    public void AuditionMatchScoresTheArrowsAndSpaceAndTheRoomWaitsAgain()
    {
        Serve(server =>
        {
            string name = StartMatch("dancer30", 0);
            FramesUntil(() => Shows("UI_AuditionMode/m_AuMatchRound/m_AuBallRoot/m_AuBallPrefab[0](Clone)"), "round 1's arrow: left");
            Transform ball = At("UI_AuditionMode/m_CheckBall").transform;
            // A wrong arrow starts the sequence again; the right one passes it.
            Enter("key RightArrow");
            Assert.True(Shows("UI_AuditionMode/m_AuMatchRound/m_AuBallRoot/m_AuBallPrefab[0](Clone)/m_NormalStates[0]"));
            Click("UI_AuditionMode/m_OperatorArea/BtnLeft");
            Assert.True(Shows("UI_AuditionMode/m_AuMatchRound/m_AuBallRoot/m_AuBallPrefab[0](Clone)/m_PassedState"));
            FramesUntil(() => ball.localPosition.x >= 190, "the ball at the check centre");
            Enter("key Space");
            Assert.Equal("Perfect", TextAt("UI_AuditionMode/m_AuMatchRank/m_RankTrans[4]"));
            FramesUntil(() => TextAt("UI_AuditionMode/m_MarkBasicRoot/m_MarkBasicPreb(Clone)/m_Items[0]/m_PlayerScore") == "300", "a perfect round of one arrow: 300");

            // A report that doesn't bear the match's check key counts nothing.
            ReportRoundInfoReq forged = new ReportRoundInfoReq { curRound = 9, mark = 5000, md5Bytes = new byte[16] };
            forged.listInfo.Add(new AuditionModeRoundInfo { rank = ERoundRank.Perfect, ballCount = 9, mark = 5000 });
            ClientNet.SendMessage(forged);

            // Round 2 (left, right): space before the arrows are done is a miss.
            FramesUntil(() => Shows("UI_AuditionMode/m_AuMatchRound/m_AuBallRoot/m_AuBallPrefab[1](Clone)"), "round 2's arrows");
            Enter("key LeftArrow");
            FramesUntil(() => ball.localPosition.x >= 190, "the ball at the check centre");
            Enter("key Space");
            Assert.Equal("Miss", TextAt("UI_AuditionMode/m_AuMatchRank/m_RankTrans[0]"));

            Assert.Equal("300", EndAndReturn());
            FramesUntil(() => Shows("UI_WaitRoom/m_SongRankWnd/m_TxtChampionName"), "the song's best score");
            Assert.Equal(name, TextAt("UI_WaitRoom/m_SongRankWnd/m_TxtChampionName"));
            // The room waits again: its host starts the next match.
            Click("UI_WaitRoom/m_StateBtnManger/m_StateButton");
            FramesUntil(() => Showing(EWndID.UI_AuditionMode), "the next match");
        });
    }

    /// <summary>
    /// The bubble, lyric and beat-up modes: each kind of bubble as its circle closes (a touch, two
    /// touches, a held touch, a slide along its arrow, a line slide held to its end), a lyric note's
    /// key as the time line reaches it, a beat-up note's key as it reaches the check point.
    /// </summary>
    [Fact]
    public void BubbleLyricAndBeatupMatchesScoreTheirInput()
    {
        Serve(server =>
        {
            StartMatch("dancer31", 1);
            string bubble = "UI_BubbleMode/m_OsuElemRoot/m_OsuElemPreb[{0}](Clone)/m_TouchArea";
            Action<EOsuOperator> closing = kind =>
            {
                FramesUntil(() => Shows(string.Format(bubble, (int)kind)), kind + "'s bubble");
                Frames(OsuMatchOperator.CircleTime - 0.02f);
            };
            closing(EOsuOperator.OneClick);
            Click(string.Format(bubble, 0));
            Assert.True(Shows("UI_BubbleMode/m_OsuRankRoot/Perfect"));
            closing(EOsuOperator.MultiClick);
            Click(string.Format(bubble, 1));
            Frames(0.48f);
            Click(string.Format(bubble, 1));
            closing(EOsuOperator.LongPress);
            Enter("down " + string.Format(bubble, 2));
            Frames(1.98f);
            Enter("up " + string.Format(bubble, 2));
            closing(EOsuOperator.OneSlide);
            Enter("drag " + string.Format(bubble, 3) + " 0 100");
            closing(EOsuOperator.LineSlide);
            Enter("down " + string.Format(bubble, 4));
            Frames(1.98f);
            Enter("up " + string.Format(bubble, 4));
            // the round's notes are reported at its end; every touch perfect
            Frames(2.1f);
            Assert.Equal("4290", EndAndReturn());

            // Beat-up (the mode after bubble): the left top track's note reaches its check point, key D.
            StrikeAtTheMark("UI_BeatupMode/m_BeatupMatchTrackLT/m_ElemRoot/m_ClickPreb(Clone)", "UI_BeatupMode/m_BeatupMatchTrackLT/m_ExamCenter", "D",
                "UI_BeatupMode/m_BeatupMatchRankLeft/m_RankTrans[4]", 4.1f);
            Assert.Equal("300", EndAndReturn());

            // Lyric (the mode after beat-up): the time line reaches the first note, key F; the
            // track's round is reported once its second note (J) has passed.
            StrikeAtTheMark("UI_KTVMode/m_LyricMatchTrackA/m_TimeLine", "UI_KTVMode/m_LyricMatchTrackA/m_ElemRoot/m_LyricElemPreb[0](Clone)", "F",
                "UI_KTVMode/m_LyricRankRoot/Perfect", 3.5f);
            Assert.Equal("300", EndAndReturn());
        });
    }

    /// <summary>The audition lesson from the settings' teaching tab, through its dialogs and rounds to the world.</summary>
    [Fact]
    public void AuditionLessonRunsFromTheSettingsToTheWorld()
    {
        Serve(server =>
        {
            EnterWorld("pupil30");
            Click("UI_World/m_SetBtn");
            Enter("toggle UI_GameSetting/m_Toggles[1]");
            Click("UI_GameSetting/m_MatchTeach/m_AuditionMatchBtn");
            FramesUntil(() => Showing(EWndID.UI_NoviceTeach) && Shows("UI_NoviceTeach/m_Dialog"), "the teacher's first dialog");
            Assert.Equal("Coach Lily", TextAt("UI_NoviceTeach/m_Dialog/m_NameTxt"));
            Click("UI_NoviceTeach/m_Dialog");
            string lesson = "UI_NoviceTeach/m_AuditionPrefab(Clone)/";
            Click(lesson + "m_LeftBtn");
            FramesUntil(() => NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round0_ClickSpace, "the ball at the centre");
            Click(lesson + "m_SpaceBtn");
            FramesUntil(() => Shows("UI_NoviceTeach/m_Dialog"), "the next dialog");
            Click("UI_NoviceTeach/m_Dialog");
            Click("UI_NoviceTeach/m_Dialog");
            Click(lesson + "m_LeftBtn");
            Click(lesson + "m_UpBtn");
            FramesUntil(() => NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_ClickSpace, "the ball at the centre");
            Click(lesson + "m_SpaceBtn");
            FramesUntil(() => NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.AuditionDialog3, "the dialog before the practice");
            Click("UI_NoviceTeach/m_Dialog");
            FramesUntil(() => NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.AuditionDialog4, "the practice over");
            Click("UI_NoviceTeach/m_Dialog");
            FramesUntil(() => Showing(EWndID.UI_World), "back in the world");
        });
    }

    /// <summary>
    /// The bubble lesson: a bubble touched, then the bubble of two touches (its extra circle), to the
    /// slide's guide; a slide the wrong way does nothing, one along the arrow goes on; the held
    /// bubble held and let go, then the practice (its line slide shows) to the world.
    /// </summary>
    [Fact]
    public void BubbleLessonSlidesAlongTheArrowOnlyAndGoesOnToTheWorld()
    {
        Serve(server =>
        {
            EnterWorld("pupil32");
            Click("UI_World/m_SetBtn");
            Enter("toggle UI_GameSetting/m_Toggles[1]");
            Click("UI_GameSetting/m_MatchTeach/Bubble");
            FramesUntil(() => Showing(EWndID.UI_NoviceTeach) && Shows("UI_NoviceTeach/m_Dialog"), "the teacher's first dialog");
            string bubble = "UI_NoviceTeach/m_OsuPrefab(Clone)/m_OsuElemRoot/m_OsuElemPreb[{0}](Clone)/m_TouchArea";
            Action<ENoviceTeachStep> at = step => FramesUntil(() => NoviceTeachLogic.Instance.CurrentStep == step, step.ToString());
            Click("UI_NoviceTeach/m_Dialog");
            Click("UI_NoviceTeach/m_Dialog");
            at(ENoviceTeachStep.OsuOneClickReachP);
            Click(string.Format(bubble, 0));
            Click("UI_NoviceTeach/m_Dialog");
            Click("UI_NoviceTeach/m_Dialog");
            at(ENoviceTeachStep.OsuMultiClickReachPFirst);
            Click(string.Format(bubble, 1));
            at(ENoviceTeachStep.OsuMultiClickReachPSecond);
            Click(string.Format(bubble, 1));
            Click("UI_NoviceTeach/m_Dialog");
            Click("UI_NoviceTeach/m_Dialog");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Guide_NTOsu_SlideOneSlide")), "the slide's guide");
            Enter("drag " + string.Format(bubble, 3) + " -100 0");
            Frames(0.5f);
            Assert.Equal(ENoviceTeachStep.OsuOneSlideReachP, NoviceTeachLogic.Instance.CurrentStep);
            Enter("drag " + string.Format(bubble, 3) + " 100 10");
            Assert.Equal(ENoviceTeachStep.OsuGoodOneSlideDialog6, NoviceTeachLogic.Instance.CurrentStep);
            Click("UI_NoviceTeach/m_Dialog");
            Click("UI_NoviceTeach/m_Dialog");
            at(ENoviceTeachStep.OsuLongPressReachP);
            Enter("down " + string.Format(bubble, 2));
            Frames(0.5f);
            Enter("up " + string.Format(bubble, 2));
            Assert.Equal(ENoviceTeachStep.OsuGoodLongPressDialog9, NoviceTeachLogic.Instance.CurrentStep);
            Click("UI_NoviceTeach/m_Dialog");
            FramesUntil(() => Shows(string.Format(bubble, 4)), "the practice's line slide");
            at(ENoviceTeachStep.OsuEndDialog10);
            Click("UI_NoviceTeach/m_Dialog");
            FramesUntil(() => Showing(EWndID.UI_World), "back in the world");
        });
    }

    /// <summary>
    /// The lyric lesson: a held note let go at once gives the fail dialog and the note again; skip
    /// asks first, then leaves to the world.
    /// </summary>
    [Fact]
    public void LyricLessonFailsAHeldNoteLetGoEarlyAndSkipAsksFirst()
    {
        Serve(server =>
        {
            EnterWorld("pupil31");
            Click("UI_World/m_SetBtn");
            Enter("toggle UI_GameSetting/m_Toggles[1]");
            Click("UI_GameSetting/m_MatchTeach/Karaoke");
            FramesUntil(() => Showing(EWndID.UI_NoviceTeach) && Shows("UI_NoviceTeach/m_Dialog"), "the teacher's first dialog");
            string left = "UI_NoviceTeach/m_LyricPrefab(Clone)/m_LeftBtn", right = "UI_NoviceTeach/m_LyricPrefab(Clone)/m_RightBtn";
            Action<ENoviceTeachStep> at = step => FramesUntil(() => NoviceTeachLogic.Instance.CurrentStep == step, step.ToString());
            Click("UI_NoviceTeach/m_Dialog");
            at(ENoviceTeachStep.LyricOneClickReachPFirst);
            Click(left);
            at(ENoviceTeachStep.LyricOneClickReachPSecond);
            Click(right);
            at(ENoviceTeachStep.LyricMixClickDialog1);
            Click("UI_NoviceTeach/m_Dialog");
            foreach (ENoviceTeachStep mix in new[] { ENoviceTeachStep.LyricMixClickReachPFirst, ENoviceTeachStep.LyricMixClickReachPSecond, ENoviceTeachStep.LyricMixClickReachPThird })
            {
                at(mix);
                Enter("down " + left);
                Enter("down " + right);
                Enter("up " + left);
                Enter("up " + right);
            }
            at(ENoviceTeachStep.LyricLongPressDialog2);
            Click("UI_NoviceTeach/m_Dialog");
            at(ENoviceTeachStep.LyricOnePressReachPFirst);
            Enter("down " + left);
            Enter("up " + left);
            FramesUntil(() => NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricFailOnePressDialog3, "the fail dialog");
            Click("UI_NoviceTeach/m_Dialog");
            Assert.Equal(ENoviceTeachStep.LyricUpdateOnePressFirst, NoviceTeachLogic.Instance.CurrentStep);

            Click("UI_NoviceTeach/m_SkipBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Guide_ConfirmToLeaveTeach")));
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => Showing(EWndID.UI_World), "back in the world");
        });
    }

    /// <summary>A lyric hold let go right after its press reports none of its ticks as passed.</summary>
    [Fact]
    public void LyricHoldLetGoEarlyReportsOnlyTheTicksPassed()
    {
        Serve(server =>
        {
            var reports = Record(ProtoID.CMD_DANCESCENE_REPORT_ROUND_INFO_REQ);
            StartMatch("dancer193", 3);
            // Round 2 (a hold on F) comes on track B.
            const string Track = "UI_KTVMode/m_LyricMatchTrackB/";
            FramesUntil(() => Shows(Track + "m_ElemRoot/m_LyricElemPreb[3](Clone)"), "the hold note");
            Transform hold = At(Track + "m_ElemRoot/m_LyricElemPreb[3](Clone)").transform, timeLine = hold.parent.parent.Find("m_TimeLine");
            FramesUntil(() => timeLine.position.x < hold.position.x - 1, "the time line on its way");
            FramesUntil(() => timeLine.position.x >= hold.position.x - 1, "the time line at the hold");
            Enter("press F");
            Frames(0.02f);
            Enter("release F");
            // the server stand-in's thread adds to the list under its lock
            Func<KaraokeModeRoundInfo> held = () =>
            {
                lock (reports)
                {
                    return reports.Cast<ReportRoundInfoReq>().SelectMany(r => r.listInfo).OfType<KaraokeModeRoundInfo>()
                        .FirstOrDefault(i => i.opera == EKaraokeOpera.LongSingleDirection);
                }
            };
            FramesUntil(() => held() != null, "the hold's round reported");
            Assert.Equal(ERoundRank.Perfect, held().rank);
            Assert.Equal(0, held().midRankCount);
        });
    }
}
