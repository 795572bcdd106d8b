using System;
using System.Linq;
using GameServer;
using Protocols;
using Protocols.Error;
using UnityEngine;
using Xunit;
using static GameDriver;

/// <summary>
/// The party: the world's wedding hall opens the themes, a theme its hall; a room is created for a
/// ticket (bought in the mall's quick cart), the party scene loads, a second player joins; the
/// chef's menu sells barbecue food for the beach coins a guest gets, the convention follows the
/// fireworks, then the star beach's big shell is picked; the host leaves.
/// </summary>
[Collection("ClientNet")]
public class PartyTests
{
    private static PartyLogic Party
    {
        get { return PartyLogic.partyLogic; }
    }

    /// <summary>Runs frames until the server stand-in's clock (real time) has moved the room on.</summary>
    private static void RealTimeUntil(Func<bool> done, string what, int seconds)
    {
        DateTime until = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < until)
        {
            Frames(0.1f);
        }
        Assert.True(done(), what);
    }

    private static bool Shown(string path)
    {
        GameObject go = ScreenConsole.Find(path);
        return go != null && go.activeInHierarchy;
    }

    [Fact]
    public void HostCreatesARoomBuysFoodAndPicksAShell()
    {
        Serve(server =>
        {
            EnterWorld("party1");
            World.Role host = server.World.Roles.Values.Single();
            Click("NewWorldMap/WeddingHall_3");
            FramesUntil(() => Shown("UI_PartySelect/m_Root/m_SceneItemPreb(Clone)/m_SelectBtn"), "the themes");
            Click("UI_PartySelect/m_Root/m_SceneItemPreb(Clone)/m_SelectBtn");
            FramesUntil(() => Showing(EWndID.UI_PartyHall), "the party hall");

            // The mistakes: a name over 8 characters, a password not of digits; nothing is sent.
            var creates = Record(ProtoID.CMD_SCENE_CREATESCENE_REQ);
            Click("UI_PartyHall/BtnCreate");
            Write("UI_PartyHall/m_CreateRoomUI/m_RoomNameInput", "Midsummer night");
            Click("UI_PartyHall/m_CreateRoomUI/BtnOK");
            Click("UI_Common/m_TipBox/m_YesButton");
            Assert.True(ScreenShows("Scene name is too long"));
            Click("UI_Common/m_TipBox/m_OkButton");
            Click("UI_PartyHall/BtnCreate");
            Write("UI_PartyHall/m_CreateRoomUI/m_PasswordInput", "abc");
            Click("UI_PartyHall/m_CreateRoomUI/BtnOK");
            Click("UI_Common/m_TipBox/m_YesButton");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("ScenePwdNotFormattedCorrectly")));
            Click("UI_Common/m_TipBox/m_OkButton");
            Assert.Empty(creates);

            // Without a ticket the server refuses; the quick cart sells one and the dialog comes back.
            Click("UI_PartyHall/BtnCreate");
            Write("UI_PartyHall/m_CreateRoomUI/m_RoomNameInput", "Sunset");
            Click("UI_PartyHall/m_CreateRoomUI/BtnOK");
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => ScreenShows("Party Ticket"), "the offer to buy a ticket");
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => Showing(EWndID.UI_ShoppingCart), "the quick cart");
            Click("UI_ShoppingCart/m_PayBtn");
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => ItemBagHandlers.Count(host, 200261) == 1 && Shown("UI_Common/m_TipBox/m_OkButton"), "the ticket bought");
            Click("UI_Common/m_TipBox/m_OkButton");
            FramesUntil(() => Shown("UI_PartyHall/m_CreateRoomUI"), "the create dialog again");
            Write("UI_PartyHall/m_CreateRoomUI/m_RoomNameInput", "Sunset");
            Click("UI_PartyHall/m_CreateRoomUI/BtnOK");
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => Showing(EWndID.UI_PartyRoom), "the party room");
            Assert.Equal(0, ItemBagHandlers.Count(host, 200261));
            Assert.Equal("Sunset", Party.m_RoomName);
            Assert.Equal(20, ItemBagHandlers.Count(host, 200262));

            // A second player: as a guest it has no ticket, in the audience it comes in.
            using (OtherPlayer other = new OtherPlayer("party2"))
            {
                other.Send(new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.PartyLobby });
                other.Send(new PlayerTryJoinSceneReq { sceneIndex = Party.m_RoomIndex, status = (int)PartySceneStatus.Guest });
                Assert.Equal(ErrorID.ItemNotEnough, other.Wait<PlayerTryJoinSceneRsp>().error);
                other.Send(new PlayerTryJoinSceneReq { sceneIndex = Party.m_RoomIndex, status = (int)PartySceneStatus.Spectator });
                Assert.Equal(2, other.Wait<PlayerJoinSceneRsp>(r => r.sceneInfo != null).sceneInfo.listPlayerInfo.Count);
                FramesUntil(() => Party.GetAudianceList().Count == 1, "the host sees the other in the audience");

                // The fireworks run: the chef's menu sells a skewer for beach coins.
                FramesUntil(() => Party.FireworlCountDownTime > 0, "the fireworks");
                Click("Chef");
                FramesUntil(() => Shown("UI_PartyRoom/m_MenuControl"), "the menu");
                Click("UI_PartyRoom/m_MenuControl/m_BBQView/m_MenuGroup/m_Layout/m_BbqItemPre(Clone)/BtnBuy");
                Click("UI_Common/m_TipBox/m_YesButton");
                FramesUntil(() => Party.FoodMount == 20, "the skewer on the grill");
                Assert.Equal(15, ItemBagHandlers.Count(host, 200262));
                Assert.Equal(5, Party.TotalCurrencyCost);
                Click("UI_PartyRoom/m_MenuControl/BtnClose");
                other.Send(new PlayerBarbecueFoodBuyReq { entryId = 1 });
                Assert.Equal(ErrorID.StateIsNotValid, other.Wait<PlayerBarbecueFoodBuyRsp>().errorCode);

                // The fireworks over, the food bought opens the convention, then the star beach.
                RealTimeUntil(() => Party.BBQCountDownTime > 0, "the barbecue convention", 15);
                Assert.True(Shown("shell1"), "the convention's shells");
                // The role walks into two shells (the typed line): each trigger picks its shell.
                Assert.True(ScreenConsole.Execute("move MainPlayer shell1", System.IO.TextWriter.Null));
                FramesUntil(() => ItemBagHandlers.Count(host, 200263) == 1 && !Shown("shell1"), "the first shell picked");
                Assert.True(ScreenConsole.Execute("move MainPlayer shell2", System.IO.TextWriter.Null));
                FramesUntil(() => ItemBagHandlers.Count(host, 200263) == 2, "the second shell picked");
                RealTimeUntil(() => Party.StartBeatchCountDownTime > 0 && Shown("Juhui/m_BigShell"), "the star beach", 15);
                Click("Juhui/m_BigShell");
                FramesUntil(() => ItemBagHandlers.Count(host, 200263) == 3 && !Shown("Juhui/m_BigShell/m_TipClickObj"), "the big shell picked, cooling down");
                // Its cool down over, the big shell is picked again.
                RealTimeUntil(() => Shown("Juhui/m_BigShell/m_TipClickObj"), "the big shell's cool down over", 10);
                Click("Juhui/m_BigShell");
                FramesUntil(() => ItemBagHandlers.Count(host, 200263) == 4, "the big shell picked again");
                other.Send(new PlayerStarBeachPickReq());
                Assert.Equal(ErrorID.StateIsNotValid, other.Wait<PlayerStarBeachPickRsp>().errorCode);

                // The host leaves, once: the themes again; the audience is the room's host now.
                var leaves = Record(ProtoID.CMD_PLAYER_LEAVE_SCENE_REQ);
                Click("UI_PartyRoom/BtnClose");
                other.Wait<PlayerLeaveSceneNtf>(l => l.leavePlayerId == host.RoleId);
                FramesUntil(() => Showing(EWndID.UI_PartySelect), "the themes again");
                Frames(1);
                Assert.Single(leaves);
                Assert.Null(SceneHandlers.RoomOf(host));
                Assert.Equal((int)EPartyScenePlayerStatus.Host, other.Wait<PlayerChangeStatusNtf>(n => n.playerId == other.RoleId && n.status == (int)EPartyScenePlayerStatus.Host).status);
            }
        });
    }

    /// <summary>
    /// In another's room the player in the audience has its body hidden; when the host leaves, the
    /// player hosts and its body shows again.
    /// </summary>
    [Fact]
    public void AudienceMadeHostShowsItsBodyAgain()
    {
        Serve(server =>
        {
            EnterWorld("party3");
            using (OtherPlayer other = new OtherPlayer("party4"))
            {
                ItemBagHandlers.Give(server.World.Roles[other.RoleId], EItemActionSrc.None, new System.Collections.Generic.List<ItemAddInfo> { new ItemAddInfo { itemId = 200261, itemCount = 1 } });
                other.Send(new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.PartyLobby });
                other.Send(new PlayerCreateSceneReq { sceneType = (int)ESceneTypeDef.PartyScene, sceneName = "Dusk", password = string.Empty, sceneEntryId = 1 });
                Assert.Equal(ErrorID.Success, other.Wait<PlayerCreateSceneRsp>().errorCode);
                Click("NewWorldMap/WeddingHall_3");
                FramesUntil(() => Shown("UI_PartySelect/m_Root/m_SceneItemPreb(Clone)/m_SelectBtn"), "the themes");
                Click("UI_PartySelect/m_Root/m_SceneItemPreb(Clone)/m_SelectBtn");
                FramesUntil(() => Shown("UI_PartyHall/m_Layout/m_PartyRoomItemPreb(Clone)"), "the other's room in the hall");
                Click("UI_PartyHall/m_Layout/m_PartyRoomItemPreb(Clone)");
                Click("UI_PartyHall/m_JoinSceneTipView/BtnAudience");
                FramesUntil(() => Showing(EWndID.UI_PartyRoom) && Party.GetAudianceList().Count == 1, "the player in the audience");
                Frames(1);
                GameObject body = GamePlayer.MainPlayer.RoleBody.BodyNode.gameObject;
                Assert.False(body.activeSelf);
                other.Send(new PlayerLeaveSceneReq());
                FramesUntil(() => Party.GetAudianceList().Count == 0, "the player hosting");
                Frames(1);
                Assert.True(body.activeSelf);
            }
        });
    }
}
