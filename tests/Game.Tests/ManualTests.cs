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

    /// <summary>Opens the active manual's first chain: its quests and star rewards.</summary>
    private static void OpenFirstChain()
    {
        Click("UI_World/m_ManualIcon");
        FramesUntil(() => Showing(EWndID.UI_Manual) && ManualLogic.Instance.m_ManualLevel == 1, "the active manual");
        Enter("toggle UI_Manual/m_Toggles[1]");
        FramesUntil(() => ScreenShows("First Steps"), "the quest chains");
        Click("UI_Manual/Content/m_QuestChainView/m_ItemContainer/m_QuestItemPreb(Clone)");
        FramesUntil(() => ScreenConsole.Find("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestRewardBtns[0]") != null, "the first chain's quests");
    }

    /// <summary>An audition round of one arrow (left) struck perfectly: 300.</summary>
    private static void PerfectFirstRound()
    {
        FramesUntil(() => ScreenConsole.Find("UI_AuditionMode/m_AuMatchRound/m_AuBallRoot/m_AuBallPrefab[0](Clone)") != null, "round 1's arrow");
        Transform ball = At("UI_AuditionMode/m_CheckBall").transform;
        Enter("key LeftArrow");
        FramesUntil(() => ball.localPosition.x >= 190, "the ball at the check centre");
        Enter("key Space");
        FramesUntil(() => At("UI_AuditionMode/m_MarkBasicRoot/m_MarkBasicPreb(Clone)/m_Items[0]/m_PlayerScore").GetComponent<Text>().text == "300", "the round reported");
        Click("UI_AuditionMode/m_SikpBtn");
        FramesUntil(() => Showing(EWndID.UI_SummarizeManual), "the stage's results");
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
            Assert.Equal(400, role.Long("CurrencyM"));

            Click(Main + "m_RewardView/m_ListView/m_HorizontalLayoutGroup/m_ManualRewardElemPreb(Clone)/m_GetBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("All_HaveGet")), "the first level's reward claimed");
            Assert.Equal(500, role.Long("CurrencyG"));

            List<ProtoBody> exchanges = Record(ProtoID.CMD_MANUAL_EXCHANGE_REQ);
            Enter("toggle UI_Manual/m_Toggles[2]");
            FramesUntil(() => ScreenShows("Manual exp"), "the points' shop");
            Click(Exchange + "m_ItemContainer/m_ExchangePreb(Clone)");
            Click(Exchange + "m_ItemContainer/m_ExchangePreb(Clone)/m_ExchangeBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Manual_ExchangeIsNotEnough")), "too few points show the tip");
            Click("UI_Common/m_TipBox/m_OkButton");

            Click(Exchange + "m_AddPointsBtn");
            Click("UI_Manual/Content/m_BuyPieceBox(Clone)/m_BuyBtn");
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
                Click("UI_Manual/Content/m_BuyPieceBox(Clone)/m_Toggles[" + (points <= 100 ? 1 : 0) + "]");
                Click("UI_Manual/Content/m_BuyPieceBox(Clone)/m_BuyBtn");
                FramesUntil(() => ScreenShows(">" + points + "</color>/120"), points + " points bought");
            }
            Assert.Equal(500 - 2 * 120, role.Long("CurrencyM"));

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
            EnterWorld("comic3");
            World.Role role = server.World.Roles.Values.Single();
            role.Part<ManualState>().Level = 1;
            role.Part<ManualState>().Quests[101] = new QuestChainInfo { QuestChainTypeID = 1, star = 3, getRewardID = 1 };
            OpenFirstChain();

            Click("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestRewardBtns[0]");
            FramesUntil(() => ManualLogic.Instance.m_CurExp == 50, "the exp of the second and third stars");
            Assert.False(At("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestRewardBtns[0]").GetComponent<Button>().interactable);

            Click("UI_Manual/m_QuestMessagePreb(Clone)/m_StarRewardBtns[0]");
            FramesUntil(() => !At("UI_Manual/m_QuestMessagePreb(Clone)/m_StarRewardBtns[0]").GetComponent<Button>().interactable, "the chain's three-star reward");
            Assert.Equal(300, role.Long("CurrencyG"));
            Assert.False(At("UI_Manual/m_QuestMessagePreb(Clone)/m_StarRewardBtns[1]").GetComponent<Button>().interactable);
        });
    }

    [Fact]
    public void ChainStageIsDancedAloneAndItsScoreGivesTheQuestsStars()
    {
        Serve(server =>
        {
            EnterWorld("comic4");
            World.Role role = server.World.Roles.Values.Single();
            role.Part<ManualState>().Level = 1;
            OpenFirstChain();
            Click("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestBtns[0]");
            Click("UI_Manual/m_QuestMessagePreb(Clone)/m_DetailView/m_GetBtn");
            FramesUntil(() => Showing(EWndID.UI_AuditionMode), "the quest's stage: song 1, audition");
            Assert.Equal(ESceneTypeDef.ManualScene, SceneHandlers.RoomOf(role).Type);
            PerfectFirstRound();
            Assert.Equal("300", At("UI_SummarizeManual/m_ScoreText").GetComponent<Text>().text);
            Assert.True(ScreenConsole.Find("UI_SummarizeManual/m_Stars[0]") != null && ScreenConsole.Find("UI_SummarizeManual/m_Stars[1]") == null, "one star of 300, 1000, 2000");
            Assert.Equal(1, role.Part<ManualState>().Quests[101].star);

            Click("UI_SummarizeManual/m_BackBtn");
            FramesUntil(() => Showing(EWndID.UI_Manual) && ScreenConsole.Find("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestRewardBtns[0]") != null, "back to the quest's chain");
            Assert.Null(SceneHandlers.RoomOf(role));
            Click("UI_Manual/m_QuestMessagePreb(Clone)/m_QuestRewardBtns[0]");
            FramesUntil(() => ManualLogic.Instance.m_CurExp == 10, "the first star's exp");
            Click("UI_Manual/m_CloseBtn");
            FramesUntil(() => Showing(EWndID.UI_World), "the world again");
        });
    }
}
