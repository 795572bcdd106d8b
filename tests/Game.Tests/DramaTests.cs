/*
 * Plays the drama stages and the star dance through the game's screens against the local server.
 * The first test runs one chain of steps: buy a free star bottle, dance stage 1 to its summary,
 * run short of stamina, buy more, then sweep the stage with coupons after M coins fall short. It
 * then exchanges the star light the dance drew. The server role's attributes are set directly
 * between steps to create the coupon and coin shortages. The other tests move the star dance
 * activity's start a day into the future, and check one drama quest's text and reward.
 */
using System;
using System.Linq;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// Drama stages and the star dance: a bottle bought, stage 1 of the drama map danced to its summary with its stars,
/// too little stamina to fight it again, stamina bought, the star light the dance drew exchanged; the star dance's
/// button while its activity is not open yet.
/// </summary>
[Collection("ClientNet")]
public class DramaTests
{

    [Fact]
    public void Stage1IsDancedToItsStarsStaminaIsBoughtAndTheStarLightExchanged()
    {
        Serve(server =>
        {
            EnterWorld("drama1");
            Click("UI_World/m_TopRightUI/m_StarDanceBtn");
            FramesUntil(() => Showing(EWndID.UI_StarDance), "the star dance");
            Click("UI_StarDance/m_StarDanceView/m_Layout/m_BottomItemPreb(Clone)/m_BuyButton");
            // The bottle count reads "1/1" once the free bottle is bought; the box that confirms
            // it is closed next.
            FramesUntil(() => TextAt("UI_StarDance/m_StarDanceView/m_GreenBottleText") == "1/1", "the free bottle bought");
            Click("UI_Common/m_TipBox/m_OkButton");
            Click("UI_StarDance/BtnClose");

            Click("NewWorldMap/PlayField_9");
            FramesUntil(() => Showing(EWndID.UI_Drama), "the drama map");
            // The full stamina bar before any fight.
            Assert.Equal("10/10", TextAt("UI_Drama/m_TxtThewValue"));
            Click("UI_Drama/DMapView/m_StageParent/m_BossItemPrefab(Clone)");
            // The stage's first star goal, which the 300 points below meet.
            Assert.Equal("Score 200 points.", TextAt("UI_Drama/DMapView/m_StageView/m_StarDemands[0]"));
            Click("UI_Drama/DMapView/m_StageView/BtnFight");
            // One perfect round of one arrow (300 points), then the match is ended.
            FramesUntil(() => ScreenConsole.Find("UI_AuditionMode/m_AuMatchRound/m_AuBallRoot/m_AuBallPrefab[0](Clone)") != null, "round 1's arrow");
            Transform ball = At("UI_AuditionMode/m_CheckBall").transform;
            Click("UI_AuditionMode/m_OperatorArea/BtnLeft");
            // Space is pressed only once the check ball is at least 190 along, which gives the
            // perfect mark that scores 300.
            FramesUntil(() => ball.localPosition.x >= 190, "the ball at the check centre");
            Enter("key Space");
            // The round's score is shown once it has been reported; the skip then ends the match.
            FramesUntil(() => TextAt("UI_AuditionMode/m_MarkBasicRoot/m_MarkBasicPreb(Clone)/m_Items[0]/m_PlayerScore") == "300", "the round reported");
            Click("UI_AuditionMode/m_SikpBtn");
            FramesUntil(() => Showing(EWndID.UI_SummarizeDrama), "the stage's summary");
            Assert.Equal("300", TextAt("UI_SummarizeDrama/m_ScoreText"));
            // The first goal is met (300 against 200) and the second is not (1 against 3), which
            // the grey stars below show.
            Assert.Equal("Summarize target suc tip: 300 200", TextAt("UI_SummarizeDrama/m_TargetTxt[0]"));
            Assert.Equal("Summarize target fail tip: 1 3", TextAt("UI_SummarizeDrama/m_TargetTxt[1]"));
            // A grey star for each goal not met; the passed stage's rewards.
            Assert.Null(ScreenConsole.Find("UI_SummarizeDrama/m_GrayStars[0]"));
            Assert.NotNull(ScreenConsole.Find("UI_SummarizeDrama/m_GrayStars[1]"));
            Assert.NotNull(ScreenConsole.Find("UI_SummarizeDrama/m_RewardView"));

            // 4 stamina left of 10: the stage (6) can't be fought again.
            Click("UI_SummarizeDrama/BtnContinue");
            Assert.Equal("Thew not enough", TextAt("UI_Common/m_TipBox/m_TipsLabel"));
            Click("UI_Common/m_TipBox/m_OkButton");
            Click("UI_SummarizeDrama/BtnBack");
            FramesUntil(() => Showing(EWndID.UI_Drama), "back on the drama map");
            FramesUntil(() => TextAt("UI_Drama/m_TxtThewValue") == "4/10", "the stamina left");
            Click("UI_Drama/m_AddStrenghBtnImg");
            Click("UI_Common/m_TipBox/m_YesButton");
            // Buying adds 10 to the 4 left, giving 14, which can go above the bar's maximum of 10.
            FramesUntil(() => TextAt("UI_Drama/m_TxtThewValue") == "14/10", "a bar of stamina bought");
            Assert.Equal(490, LoginLogic.loginLogic.m_MainPlayerAttr.CurrencyM);
            // The passed stage swept twice for their stamina and 5 coupons a time (dramaSetting), a time each five
            // seconds; short of coupons, the box's yes pays in M coins, refused when short of those too.
            GameServer.World.Role role = server.World.Roles.Values.Single();
            // 9 M coins is too few to pay for the sweep below.
            role.Attrs["CurrencyM"] = 9L;
            Click("UI_Drama/DMapView/m_StageParent/m_BossItemPrefab(Clone)");
            Click("UI_Drama/DMapView/m_StageView/m_BtnRush");
            Click("UI_Drama/DMapView/m_MoppingUpCtrl/BtnMore");
            // Two sweeps at 5 coupons each cost 10.
            Assert.Equal("x10", TextAt("UI_Drama/DMapView/m_MoppingUpCtrl/m_CostMoneyTxt"));
            Click("UI_Drama/DMapView/m_MoppingUpCtrl/BtnStart");
            Assert.Equal("Not enough coupon", TextAt("UI_Common/m_TipBox/m_TipsLabel"));
            // With 0 coupons, saying yes tries to pay in M coins, and 9 is not enough either.
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => ScreenShows("Not enough currency m"), "the sweep refused");
            Click("UI_Common/m_TipBox/m_NoButton");
            // Nothing has started after the refusal.
            Assert.Equal(ERushState.None, DramaLogic.Instance.mRushState);
            role.Attrs["Coupon"] = 10L;
            // Pushes the new coupon count to the client, which the next line waits to see.
            role.SendAttrs("Coupon");
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon == 10, "ten coupons");
            // Stopped after the first time, what it dropped is claimed.
            Click("UI_Drama/DMapView/m_MoppingUpCtrl/BtnStart");
            const string left = "UI_Drama/DMapView/m_MoppingUpCtrl/m_LeftTimesText";
            FramesUntil(() => TextAt(left) == "Rush times left show: 2", "the sweep running");
            Assert.Equal("Stop rush", TextAt("UI_Drama/DMapView/m_MoppingUpCtrl/m_ButtonText"));
            // Both sweeps are paid up front: stamina 14 − 2×6 = 2, coupons 10 − 10 = 0, and the M
            // coins stay at 9.
            Assert.Equal(2, DramaLogic.Instance.m_Thew);
            Assert.Equal(0, role.Long("Coupon"));
            Assert.Equal(9, role.Long("CurrencyM"));
            FramesUntil(() => TextAt(left) == "Rush times left show: 1", "a time of the sweep done");
            Assert.NotNull(ScreenConsole.Find("UI_Drama/DMapView/m_MoppingUpCtrl/m_MoppingUpSlider"));
            // The same button stops the sweep while it runs; after the stop, its drops wait to be
            // claimed.
            Click("UI_Drama/DMapView/m_MoppingUpCtrl/BtnStart");
            FramesUntil(() => DramaLogic.Instance.mRushState == ERushState.Rewardable, "the sweep stopped");
            Assert.Equal("200001,1,0", DramaLogic.Instance.m_RushRewards);
            int boxes = ItemBagLogic.Instance.GetItemCount(200001);
            // While the state is Rewardable, the button claims the drop, which adds one item
            // 200001 to the bag.
            Click("UI_Drama/DMapView/m_MoppingUpCtrl/BtnStart");
            FramesUntil(() => DramaLogic.Instance.mRushState == ERushState.None, "the sweep's drop claimed");
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200001) == boxes + 1, "the drop in the bag");
            Click("UI_Drama/BtnClose");

            // The dance drew the bottle's gravitation (50) of star light; 30 buy a gift box.
            Click("UI_World/m_TopRightUI/m_StarDanceBtn");
            FramesUntil(() => Showing(EWndID.UI_StarDance), "the star dance");
            Click("UI_StarDance/BtnExchange");
            FramesUntil(() => ScreenConsole.Find("UI_StarDance/m_ExgViewPreb(Clone)/m_Grid/ExgItem200001") != null, "the exchange");
            // The stage's dance drew 50 star light; the exchange costs 30, leaving 20 at 447.
            Assert.Equal("50", TextAt("UI_StarDance/m_ExgViewPreb(Clone)/m_StarCountText"));
            Click("UI_StarDance/m_ExgViewPreb(Clone)/m_Grid/ExgItem200001");
            Click("UI_StarDance/m_ExgViewPreb(Clone)/m_Grid/ExgItem200001/m_ExgBtn");
            Click("UI_StarDance/m_ExgViewPreb(Clone)/m_ExgBoxPreb(Clone)/BtnConfirm");
            FramesUntil(() => TextAt("UI_StarDance/m_ExgViewPreb(Clone)/m_StarCountText") == "20", "the star light paid");
            // The item has now been exchanged once.
            Assert.Equal("1", TextAt("UI_StarDance/m_ExgViewPreb(Clone)/m_Grid/ExgItem200001/m_HasExgTimes"));
        });
    }

    [Fact]
    public void TheStarDanceButtonTellsItOpensSoonBeforeItsActivity()
    {
        // The activity's static data is changed in place by reflection before the server runs, so
        // the server sees the new start time.
        ActivityStaticData activity = GameServer.ActivityHandlers.Activity(ACTIVITY_TYPE.StarDance);
        string begin = activity.BeginTime;
        // A start time one day from now, written in the same date format as the field.
        typeof(ActivityStaticData).GetField("BeginTime").SetValue(activity, DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"));
        try
        {
            Serve(server =>
            {
                EnterWorld("drama2");
                Click("UI_World/m_TopRightUI/m_StarDanceBtn");
                // The click only shows a bubble and does not open the star dance window.
                Assert.Equal("Opening soon", TextAt("UI_Common/m_BubbleTips/m_Bubble/m_BubbleText"));
                Assert.False(Showing(EWndID.UI_StarDance));
            });
        }
        finally
        {
            // Restores the original start time even if the test fails, so later tests see the
            // activity open.
            typeof(ActivityStaticData).GetField("BeginTime").SetValue(activity, begin);
        }
    }

    [Fact]
    public void TheDramaQuestWindowShowsTheQuestsReward()
    {
        Serve(server =>
        {
            EnterWorld("dramaquest1");
            Click("NewWorldMap/PlayField_9");
            FramesUntil(() => Showing(EWndID.UI_Drama), "the drama map");
            Click("UI_Drama/m_BtnQuest");
            FramesUntil(() => Showing(EWndID.UI_DramaQuest), "the drama quests");
            // The quest's condition with its progress, and the reward item's count.
            Assert.Equal("Clear stage 1.        (0/1)", TextAt("UI_DramaQuest/m_QuestContentZone/m_ConditionDescText"));
            Assert.Equal("X100", TextAt("UI_DramaQuest/m_QuestContentZone/m_CommonItemParent/m_CommonItemPreb(Clone)/m_CountText"));
        });
    }
}
