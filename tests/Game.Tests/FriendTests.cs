/*
 * Tests the friend features through the game's windows, with OtherPlayer connections acting as the
 * second role. One test goes from a city chat line to a friend application and its acceptance,
 * then a remark name and a private chat, ending when the friend disconnects. The other makes two
 * roles friends over two connections and then logs the game in as one of them. It checks that the
 * friend hears it come online and that the friend's room invitation reaches it. Record lists show
 * which requests the client sent; the OtherPlayer's Wait shows what the server passed on.
 */
using System.Collections.Generic;
using System.Linq;
using Protocols;
using UnityEngine;
using Xunit;
using static GameDriver;

/// <summary>
/// Friends: a chat line's head opens the operate panel, which applies for friendship; an
/// application received is agreed to in its box; the friend window lists the friend, changes its
/// remark name and chats privately with it.
/// </summary>
[Collection("ClientNet")]
public class FriendTests
{
    /// <summary>
    /// The operate panel's path; its buttons sit under its layout group.
    /// </summary>
    private const string Panel = "m_OperatePanel(Clone)";

    [Fact]
    public void ApplyAgreeRemarkAndChatPrivately()
    {
        Serve(server =>
        {
            string name = EnterWorld("friend1");
            // The using disposes the other's connection when the test ends.
            using (OtherPlayer other = new OtherPlayer("friend2"))
            {
                other.Send(new PlayerChatReq { channel = EChatChannel.City, message = "anyone here?" });
                Click("UI_World/m_ChatAttachPoint/m_MiniChatControl");
                Enter("toggle UI_World/m_HalfChatControl/m_ChatTagToggles[5]");
                FramesUntil(() => ScreenShows("anyone here?"), "the other's line in the half chat");
                // Picks a chat line from another player, found by its prefab name, and clicks its
                // head.
                Click(ScreenConsole.PathOf(Object.FindObjectsOfType<HalfChatElem>().First(e => e.name.StartsWith("m_HalfChatElemOtherPrefab")).transform) + "/m_FaceItem");
                FramesUntil(() => ScreenConsole.Find(Panel) != null, "the head opens the operate panel");
                Click(Panel + "/m_GridLayoutGroup/m_PrivateChatBtn");
                FramesUntil(() => Showing(EWndID.UI_Friend), "private chat with the stranger in the friend window");
                // The friend window's only row, the stranger; it is reused later once the stranger
                // is a friend.
                string row = ScreenConsole.PathOf(Object.FindObjectOfType<FriendElem>().transform);
                Click(row + "/BtnOperate");
                FramesUntil(() => ScreenConsole.Find(Panel + "/m_GridLayoutGroup/m_ApplyFriendBtn") != null, "the stranger's operate panel");
                Click(Panel + "/m_GridLayoutGroup/m_ApplyFriendBtn");
                Click("UI_Common/m_ApplyFriendTipsBox/BtnOk");
                // The other hears the application, named after the game's role.
                Assert.Equal(name, other.Wait<BeApplyAddFriendNtf>().applyPlayerInfo.name);

                // The other applies back, and the game's player agrees in the box that pops up.
                other.Send(new ApplyAddFriendReq { targetPlayerId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId });
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Friend_BeApplied", other.Name)), "the other's application shows");
                Click("UI_Common/m_BeApplyFriendTipsBox/BtnAgree");
                Assert.Equal(name, other.Wait<AddFriendNtf>().friend.name);
                FramesUntil(() => FriendLogic.Instance.GetRelationById(other.RoleId) == ERelationType.Friend, "both are friends");

                Click(row + "/BtnOperate");
                FramesUntil(() => ScreenConsole.Find(Panel + "/m_GridLayoutGroup/m_ChangeRemarksNameBtn") != null, "the friend's operate panel");
                Click(Panel + "/m_GridLayoutGroup/m_ChangeRemarksNameBtn");
                // Recording starts only now, so an empty list after the first OK shows that the
                // empty remark name was refused without a request.
                List<ProtoBody> remarks = Record(ProtoID.CMD_FRIEND_CHANGE_REMARK_NAME_REQ);
                Click("m_ChangeRemarkName/BtnOk");
                Assert.True(ScreenShows(SystemTips.GetTipsContent("Friend_RemarkNameNull")), "an empty remark name gets its tip");
                Assert.Empty(remarks);
                Write("m_ChangeRemarkName/m_Text", "Bestie");
                Click("m_ChangeRemarkName/BtnOk");
                FramesUntil(() => ScreenShows("Bestie"), "the list shows the remark name");

                Click(row);
                Write("UI_Friend/m_PrivateChatControl/m_SendText", "just us");
                Click("UI_Friend/m_PrivateChatControl/BtnSend");
                // Waits for a private line only, skipping other chat the other may also hear.
                PlayerChatNtf heard = other.Wait<PlayerChatNtf>(n => n.req.channel == EChatChannel.Private);
                Assert.Equal("just us", heard.req.message);
                // Replies to the sender's id as given in the notification.
                other.Send(new PlayerChatReq { channel = EChatChannel.Private, targetID = heard.info.id, message = "just you" });
                FramesUntil(() => ScreenShows("just you"), "the friend's private line comes to the open private chat");
                Assert.NotNull(ScreenConsole.Find("m_LocationText"));
                // Gone off line, the friend's location goes, its text with it.
                other.Dispose();
                FramesUntil(() => ScreenConsole.Find("UI_Friend/m_PrivateChatControl/m_Location") == null, "the location hidden");
                Assert.Null(ScreenConsole.Find("m_LocationText"));

                Click("UI_Friend/BtnClose");
                FramesUntil(() => Showing(EWndID.UI_World) && !Showing(EWndID.UI_Friend), "the close brings the world window back");
            }
        });
    }

    /// <summary>
    /// A friend's room invitation reaches a role just logged in, its friend window never opened
    /// (strangers' invitations off, as a new role has them); the friend hears it come on line.
    /// </summary>
    [Fact]
    public void FriendKnownFromTheWorldsStart()
    {
        Serve(server =>
        {
            // The inviter stays connected for the whole test.
            using (OtherPlayer inviter = new OtherPlayer("friend4"))
            {
                // friend3 becomes the inviter's friend over a separate connection, which closes
                // before the game logs in as friend3.
                using (OtherPlayer me = new OtherPlayer("friend3"))
                {
                    me.Send(new ApplyAddFriendReq { targetPlayerId = inviter.RoleId });
                    inviter.Wait<BeApplyAddFriendNtf>();
                    inviter.Send(new AnswerApplyFriendReq { applyPlayerId = me.RoleId, agree = true });
                    me.Wait<AddFriendNtf>();
                }
                StartAtLocalServer();
                Write("UI_Login/m_InputAccount", "friend3");
                Write("UI_Login/m_InputPassword", "abc123");
                Click("UI_Login/m_LoginUI/BtnLogin");
                // The inviter hears its friend come online as soon as the game logs in.
                Assert.Equal("friend3Role", inviter.Wait<FriendInfoChangeNtf>(n => n.info.isOnline).info.name);
                FramesUntil(() => Showing(EWndID.UI_World), "the world");
                Frames(1);

                // The inviter enters the lobby, creates a room and invites the game's role while
                // that role's friend window has never been opened.
                inviter.Send(new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.DanceLobby });
                inviter.Send(new PlayerCreateSceneReq { sceneType = (int)ESceneTypeDef.DanceScene, sceneName = "room" });
                inviter.Wait<PlayerCreateSceneRsp>();
                inviter.Send(new PlayerInvitePlayerJoinSceneReq { inviteePlayerId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId });
                FramesUntil(() => ScreenConsole.Find("UI_Common/m_BeInvitedSceneView/m_ViewObj") != null, "the friend's invitation shows");
            }
        });
    }
}
