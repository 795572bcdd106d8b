using System.Linq;
using Protocols;
using Xunit;

/// <summary>
/// The rules the matches rest on: a mode's chart as its stage parses it, and a round's score by the
/// score settings (score.bytes).
/// </summary>
[Collection("ClientNet")]
public class MatchRulesTests
{
    [Fact]
    public void TheAuditionChartParsesIntoSectionsRoundsAndArrows()
    {
        AuditionMatchStage stage = new AuditionMatchStage { DanceMode = (int)EDanceMode.Audition };
        stage.ParseStageData(GameServer.MatchHandlers.Chart(EDanceMode.AuditionReverse));

        Assert.Equal(120f, stage.BPM);
        Assert.Equal(4, stage.BeatD);
        Assert.Equal(8f, stage.Offset);
        Assert.Equal(2f, stage.Dance);
        Assert.Equal(new[] { 1 }, stage.AuSectionBegin);
        Assert.Equal(new[] { 4 }, stage.AuSectionEnd);
        Assert.Equal(new[] { 3 }, stage.AuShowTimeBegin);
        Assert.Equal(new[] { 1, 2, 3, 4 }, stage.AuOperator.Select(o => o.OperatorRound));
        Assert.Equal(new[] { EAuditionBallType.Up, EAuditionBallType.Left, EAuditionBallType.Down, EAuditionBallType.Right }, stage.AuOperator[2].OperatorBalls);
    }

    /// <summary>
    /// A round scores by its rank, its arrows (more arrows, more than linearly), the difficulty and a
    /// bonus from the second perfect in a row; a miss scores nothing.
    /// </summary>
    [Fact]
    public void AnAuditionRoundScoresByRankArrowsDifficultyAndPerfectsInARow()
    {
        MatchLogic.matchlogic.PrepareMatchConfig();
        System.Func<ERoundRank, int, EDifficulty, int, int> score = (rank, balls, difficulty, perfects) =>
            AuditionScoreAlgorithm.CalculateAuScore(difficulty, 0, perfects, new AuditionModeRoundInfo { rank = rank, ballCount = balls });

        Assert.Equal(300, score(ERoundRank.Perfect, 1, EDifficulty.Easy, 0));
        Assert.Equal(660, score(ERoundRank.Perfect, 4, EDifficulty.Easy, 0));
        Assert.Equal(306, score(ERoundRank.Great, 2, EDifficulty.Easy, 0));
        Assert.Equal(600, score(ERoundRank.Perfect, 1, EDifficulty.Hard, 0));
        Assert.Equal(343, score(ERoundRank.Perfect, 1, EDifficulty.Easy, 1));
        Assert.Equal(0, score(ERoundRank.Miss, 4, EDifficulty.Hard, 3));
    }

    [Fact]
    public void ABeatupChartSkipsANoteLineItCannotRead()
    {
        BeatupMatchStage stage = new BeatupMatchStage();
        stage.ParseStageData(System.Text.Encoding.UTF8.GetBytes("#RoundPulse:16\n#Section\n1,1,0\n9,1,8\n2,2,0\n#End\n"));

        Assert.Equal(new[] { EBeatupOperator.LTClick, EBeatupOperator.LBClick }, stage.BeatupOperator.Select(o => o.BeatupOpType));
        Assert.Equal(new[] { 1 }, stage.BeatupSectionBegin);
        Assert.Equal(new[] { 2 }, stage.BeatupSectionEnd);
    }

    /// <summary>In the lesson's beatup a hold pressed well but let go too late ranks by its release.</summary>
    [Fact]
    public void ALessonHoldLetGoBadlyRanksByItsRelease()
    {
        NoviceTeachBeatupMark mark = new NoviceTeachBeatupMark();
        mark.HandleBeatupBeat(EBeatupElemType.Press, EMatchBeatRank.Perfect, EMatchBeatRank.Miss, 2);

        Assert.Equal(EMatchBeatRank.Miss, mark.HandleBeatupRound());
    }
}
