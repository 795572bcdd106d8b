using System.Collections.Generic;
using System.Linq;
using GameServer;
using Protocols;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// Quests through the game's own code: the quest window shows the role's quests; the finished one is
/// submitted for its reward, the one in progress can't be; a submit the server refuses shows its tip.
/// </summary>
[Collection("ClientNet")]
public class QuestTests
{
    private const string Submit = "UI_Quest/m_QuestContentZone/m_SubmitBtn";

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
            Assert.False(At(Submit).GetComponent<Button>().interactable);
            Click(Submit);
            Frames(0.5f);
            Assert.Single(submits);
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
}
