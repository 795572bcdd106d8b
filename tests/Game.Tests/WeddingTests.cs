using System.Collections.Generic;
using System;
using System.Linq;
using GameServer;
using Protocols;
using Protocols.Error;
using UnityEngine;
using Xunit;
using static GameDriver;

/// <summary>
/// The wedding: the world's wedding hall opens the party's themes, the Wedding theme the wedding hall; one of a couple
/// makes a wedding room for a Heart Ring, its lover comes in; a free firework blesses the couple, the blessing level it
/// reaches opens a candy draw; the groom proposes, the bride says yes and the ceremony moves to the church, where its
/// animation's events run it to its end and the quit button goes back to the hall.
/// </summary>
[Collection("ClientNet")]
public class WeddingTests
{
    private static WeddingRoomLogic Wedding
    {
        get { return WeddingRoomLogic.Instance; }
    }

    public static bool Shown(string path)
    {
        GameObject go = ScreenConsole.Find(path);
        return go != null && go.activeInHierarchy;
    }

    [Fact]
    public void CoupleWedsBlessesAndDrawsCandy()
    {
        Serve(server =>
        {
            EnterWorld("wed1", 0);
            World.Role groom = server.World.Roles.Values.Single();
            using (OtherPlayer other = new OtherPlayer("wed2"))
            {
                // The couple: the other proposes with a love letter, the player agrees in the proposal box.
                CoupleTests.AgreeToTheOthersProposal(server, other);

                Click("NewWorldMap/WeddingHall_3");
                FramesUntil(() => Shown("UI_PartySelect/m_Root/m_SceneItemPreb(Clone)#2/m_SelectBtn"), "the themes");
                Click("UI_PartySelect/m_Root/m_SceneItemPreb(Clone)#2/m_SelectBtn");
                FramesUntil(() => Showing(EWndID.UI_WeddingHall), "the wedding hall");

                // The mistake: a password not of digits; nothing is sent.
                var creates = Record(ProtoID.CMD_SCENE_CREATESCENE_REQ);
                Click("UI_WeddingHall/BtnCreate");
                // The room's type: the pages turn from the first venue to the other and back.
                const string Create = "UI_WeddingHall/m_WeddingRoomCreateControl/";
                Assert.True(Shown(Create + "m_SceneList[0]") && !Shown(Create + "m_SceneList[1]"));
                Click(Create + "BtnPreScene");
                Assert.True(Shown(Create + "m_SceneList[1]") && !Shown(Create + "m_SceneList[0]"));
                Click(Create + "BtnNextScene");
                Assert.True(Shown(Create + "m_SceneList[0]") && !Shown(Create + "m_SceneList[1]"));
                Write("UI_WeddingHall/m_WeddingRoomCreateControl/m_RoomPassWord", "12a");
                Click("UI_WeddingHall/m_WeddingRoomCreateControl/BtnOK");
                Assert.True(ScreenShows(SystemTips.GetTipsContent("ScenePwdInvalid")));
                Click("UI_Common/m_TipBox/m_OkButton");
                Assert.Empty(creates);

                // Without a ring the server refuses; the quick cart sells one.
                Click("UI_WeddingHall/BtnCreate");
                Click("UI_WeddingHall/m_WeddingRoomCreateControl/BtnOK");
                FramesUntil(() => ScreenShows("Heart Ring"), "the offer to buy a ring");
                Click("UI_Common/m_TipBox/m_YesButton");
                FramesUntil(() => Showing(EWndID.UI_ShoppingCart), "the quick cart");
                Click("UI_ShoppingCart/m_PayBtn");
                Click("UI_Common/m_TipBox/m_YesButton");
                FramesUntil(() => ItemBagHandlers.Count(groom, 200420) == 1 && Shown("UI_Common/m_TipBox/m_OkButton"), "the ring bought");
                Click("UI_Common/m_TipBox/m_OkButton");
                Click("UI_WeddingHall/BtnCreate");
                Click("UI_WeddingHall/m_WeddingRoomCreateControl/BtnOK");
                Click("UI_Common/m_TipBox/m_YesButton");
                FramesUntil(() => Showing(EWndID.UI_WeddingRoom) && Showing(EWndID.UI_FireWorks), "the wedding room");
                Assert.Equal(0, ItemBagHandlers.Count(groom, 200420));
                Assert.Equal(EWeddingScenePlayerStatus.Groom, Wedding.m_PlayerStatus);

                // The lover comes in as the bride.
                other.Send(new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.WeddingLobby });
                other.Send(new PlayerTryJoinSceneReq { sceneIndex = Wedding.m_WeddingRoomIndex });
                Assert.Equal((int)EWeddingScenePlayerStatus.Bride, other.Wait<PlayerJoinSceneRsp>(r => r.sceneInfo != null).status);
                FramesUntil(() => Wedding.m_GuestList.Count == 2, "the groom sees the bride come in");

                // The groom puts out red envelopes (after the room's tip): the count picked (one, up twice, down once) is
                // what is bought.
                FramesUntil(() => Shown("UI_Common/m_TipBox/m_OkButton"), "the room's tip");
                Click("UI_Common/m_TipBox/m_OkButton");
                Click("UI_WeddingRoom/m_RedEnvelopePrefab(Clone)");
                const string form = "UI_WeddingRoom/m_RedEnvelopeControlPreb(Clone)/m_CreateEnvelopeContent/";
                Click(form + "BtnIncrease");
                Click(form + "BtnIncrease");
                Click(form + "BtnDecrease");
                Click(form + "BtnBuy");
                Click("UI_Common/m_TipBox/m_YesButton");
                Assert.Equal(2, other.Wait<WeddingSceneRedEnvelopeChangedNtf>().total);

                // A free firework blesses the couple: blessing level 1 opens the candy draw.
                Click("UI_FireWorks/m_FireWorks[0]");
                FramesUntil(() => Wedding.m_BlessValue == 10, "the blessing");
                Assert.Equal(10, other.Wait<WeddingSceneBlessingValueChangedNtf>().blessingValue);
                FramesUntil(() => Shown("UI_WeddingRoom/WeddingCandyView"), "the candy draw");
                Click("UI_WeddingRoom/WeddingCandyView/m_ItemContainer/m_WeddingCandyElement(Clone)#3");
                FramesUntil(() => ItemBagHandlers.Count(groom, 200425) == 1, "a candy drawn");
                other.Send(new WeddingCandiesDrawReq { position = 2 });
                Assert.Null(other.Wait<WeddingCandiesDrawRsp>().rewardItem);

                // The groom proposes, the bride says yes: the ceremony moves to the church.
                Click("UI_WeddingRoom/m_BtnStartWedding");
                Click("UI_WeddingRoom/m_MarriageOath/m_SendOath/BtnSend");
                PlayerApplyForCoupleNtf proposal = other.Wait<PlayerApplyForMarryNtf>().ntf;
                Assert.Equal(groom.RoleId, proposal.applyPlayerId);
                other.Send(new PlayerAnswerApplyForMarryReq { sceneId = Wedding.m_WeddingRoomID, req = new PlayerAnswerApplyForCoupleReq { answerType = EAnswerType.Agree, applyPlayerId = groom.RoleId } });
                other.Wait<WeddingSceneStartCeremonyNtf>();
                FramesUntil(() => Showing(EWndID.UI_WeddingStart), "the church");
                Assert.Equal(1L, groom.Long("IsMarried"));

                // The ceremony runs by its animation's events: the priest's and the couple's lines, the pose, then its end
                // shows the quit button, which goes back to the wedding hall.
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Wedding_Dialog1")), "the priest's first line");
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Wedding_Dialog3")), "the couple's answer");
                FramesUntil(() => Shown("UI_WeddingStart/m_BtnQuit"), "the ceremony's end");
                Assert.False(Shown("Church/m_CoupleDialog") || Shown("Church/m_MuShiDialog"));
                Click("UI_WeddingStart/m_BtnQuit");
                FramesUntil(() => Showing(EWndID.UI_WeddingHall), "back in the wedding hall");
            }
        });
    }

    /// <summary>
    /// Past five fireworks a new one plays only when the first of them in order, the lowest level then the oldest,
    /// is a free one: four paid ones and a later free one let a sixth, paid, play.
    /// </summary>
    [Fact]
    public void PastFiveFireworksAPaidOnePlaysWhileAFreeOneIsFirstInOrder()
    {
        WeddingRoomLogic logic = new WeddingRoomLogic();
        int[] levels = { (int)EFireWorkLevel.Normal, (int)EFireWorkLevel.Normal, (int)EFireWorkLevel.Normal, (int)EFireWorkLevel.Normal, (int)EFireWorkLevel.Free };
        for (int i = 0; i < levels.Length; i++)
        {
            logic.AddFireWork(new FireWorkInfo { index = i + 1, level = levels[i] });
        }

        Assert.True(logic.CanPlayFireWork(new FireWorkInfo { index = 6, level = (int)EFireWorkLevel.Normal }));
    }
}
