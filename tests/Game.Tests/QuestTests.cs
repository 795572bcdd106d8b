using System.Collections.Generic;
using System.Linq;
using GameServer;
using Protocols;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// Quests through the game's own code: the quest window shows the role's quests; the finished one is
/// submitted for its reward, the one in progress can't be; the shown quest's condition row counts danced matches, which advance "Warming up" until it is
/// submitted too; a submit the server refuses shows its tip.
/// </summary>
[Collection("ClientNet")]
public class QuestTests
{
    private const string Submit = "UI_Quest/m_QuestContentZone/m_SubmitBtn";
    private const string Condition = "UI_Quest/m_QuestContentZone/m_ConditionParentRectt/m_PreQuestConditionItem(Clone)/";

    /// <summary>The shown quest's condition row: "1.Dance a song" and its count, such as "(2/3)".</summary>
    private static string ConditionRow()
    {
        return TextAt(Condition + "m_TxtDescription") + " " + TextAt(Condition + "m_TxtReachItemStatus");
    }

    private static void OpenQuests()
    {
        Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_QuestBtn");
        FramesUntil(() => Showing(EWndID.UI_Quest) && ScreenShows("Welcome, dancer"), "the quest window with the finished quest");
    }

    [Fact]
    public void FinishedQuestIsSubmittedForItsReward()
    {
        Serve(server =>
        {
            EnterWorld("quest1");
            World.Role role = server.World.Roles.Values.Single();
            List<ProtoBody> submits = Record(ProtoID.CMD_QUEST_SUBMITQUEST_REQ);
            OpenQuests();

            Click(Submit);
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG == 500, "the reward's gold arrives");
            Assert.Equal(4, ItemBagLogic.Instance.GetItemCount(200002));
            Assert.Equal(4, ItemBagHandlers.Count(role, 200002));
            Assert.Equal(1002, role.Part<QuestLog>().Quests.Single().TemplateId);

            FramesUntil(() => ScreenShows("Warming up") && !ScreenShows("Welcome, dancer"), "the quest in progress is shown");
            Assert.Equal("1.Dance a song (0/3)", ConditionRow());
            Assert.False(At(Submit).GetComponent<Button>().interactable);
            Click(Submit);
            Frames(0.5f);
            Assert.Single(submits);
        });
    }

    /// <summary>
    /// In a room of its own made from the dance lobby, the role dances the given number of matches (each ended at once
    /// and its results continued) and leaves for the world.
    /// </summary>
    public static void DanceMatches(int count)
    {
        Click("NewWorldMap/GameHall_1");
        FramesUntil(() => Showing(EWndID.UI_DanceLobby), "the dance lobby");
        Click("UI_DanceLobby/m_BtnCreate");
        Click("UI_DanceLobby/m_CreateRoomUI/BtnOK");
        FramesUntil(() => Showing(EWndID.UI_WaitRoom), "the wait room");
        for (int i = 0; i < count; i++)
        {
            Click("UI_WaitRoom/m_StateBtnManger/m_StateButton");
            FramesUntil(() => Showing(EWndID.UI_AuditionMode), "the match");
            Click("UI_AuditionMode/m_SikpBtn");
            FramesUntil(() => Showing(EWndID.UI_Summarize), "the results");
            Click("UI_Summarize/BtnContinue");
            FramesUntil(() => Showing(EWndID.UI_WaitRoom), "back in the room");
        }
        LeaveRoomForTheWorld();
    }

    [Fact]
    public void DancedMatchesAdvanceTheDanceQuestUntilItIsSubmitted()
    {
        Serve(server =>
        {
            EnterWorld("quest3");
            World.Role role = server.World.Roles.Values.Single();
            DanceMatches(2);
            Assert.Equal(AcceptedQuestStatus.InProgress, QuestLogic.Instance.GetStatusByTemplateId(1002));
            Assert.Equal(2, role.Part<QuestLog>().Quests.Single(q => q.TemplateId == 1002).ReachItemSet.Single().ReachedNum);

            DanceMatches(1);
            FramesUntil(() => QuestLogic.Instance.GetStatusByTemplateId(1002) == AcceptedQuestStatus.Completed, "the third match finishes the quest");
            OpenQuests();
            Click(Submit);
            FramesUntil(() => ScreenShows("Warming up") && !ScreenShows("Welcome, dancer"), "the danced quest is shown");
            Assert.Equal("1.Dance a song (3/3)", ConditionRow());
            Assert.True(At(Submit).GetComponent<Button>().interactable);
            Click(Submit);
            FramesUntil(() => !role.Part<QuestLog>().Quests.Any(), "both quests submitted");
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG == 800, "both rewards' gold arrives");
        });
    }

    [Fact]
    public void SubmitTheServerRefusesShowsItsTip()
    {
        Serve(server =>
        {
            EnterWorld("quest2");
            World.Role role = server.World.Roles.Values.Single();
            OpenQuests();
            role.Part<QuestLog>().Quests.First().Status = (byte)AcceptedQuestStatus.InProgress;

            Click(Submit);
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("StateIsNotValid")), "the refusal's tip");
            Assert.Equal(AcceptedQuestStatus.Completed, QuestLogic.Instance.GetStatusByTemplateId(1001));
            Assert.Equal(0, role.Long("CurrencyG"));
        });
    }

    [Fact]
    public void TheWindowOpensOnTheFinishedQuestThoughItIsListedSecond()
    {
        Serve(server =>
        {
            EnterWorld("quest4");
            FramesUntil(() => QuestLogic.Instance.GetQuestInfoBodyByTemplateId(1002) != null, "the role's quests");
            // The first quest is back in progress and the second is done: the window shows the one to submit.
            QuestLogic.Instance.GetQuestInfoBodyByTemplateId(1001).Status = (byte)AcceptedQuestStatus.InProgress;
            QuestLogic.Instance.GetQuestInfoBodyByTemplateId(1002).Status = (byte)AcceptedQuestStatus.Completed;
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_QuestBtn");
            FramesUntil(() => Showing(EWndID.UI_Quest) && ScreenShows("Warming up"), "the quest window");
            Assert.Equal("Warming up", TextAt("UI_Quest/m_QuestContentZone/m_NameText"));
        });
    }
}
