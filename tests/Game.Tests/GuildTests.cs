/*
 * Exercises guild features through the client UI in five independent tests, each its own Serve
 * session. Where a second member is needed, an OtherPlayer client sends requests and waits for the
 * replies and notifications. Active, OpenLobby and CreateAndOpenAGuild share the common setup; the
 * last of these gives the certificate on the server side, creates "Stars" and opens my guild.
 * Record captures outgoing requests of one ProtoID, so a test can prove that a refused action sent
 * nothing. Amounts such as merits, currency and item counts are read from the client's caches,
 * which change only after server replies, so those reads sit behind FramesUntil waits.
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
/// The guild through the game's own code: the lobby, create, my guild and its tabs and boxes; the
/// other member is a second client (OtherPlayer).
/// </summary>
[Collection("ClientNet")]
public class GuildTests
{
    /// <summary>
    /// A path counts as shown when ScreenConsole can find it, and an absent path gives false.
    /// </summary>
    private static bool Active(string path)
    {
        return ScreenConsole.Find(path) != null;
    }

    private static void OpenLobby()
    {
        Click("NewWorldMap/DanceGroupLobby_2");
        // "1/1" is the lobby's page count. Waiting for it as well as the window means the first
        // page of guilds has loaded before anything is clicked.
        FramesUntil(() => Showing(EWndID.UI_GuildLobby) && ScreenShows("1/1"), "the guild lobby opens with its first page");
    }

    /// <summary>
    /// The leader creates the guild, approves the member, signs in, buys in the guild mall and
    /// sends a red envelope that the member opens.
    /// </summary>
    [Fact]
    public void LeaderCreatesApprovesSignsInBuysAndSendsAnEnvelopeTheMemberOpens()
    {
        Serve(server =>
        {
            EnterWorld("leader");
            OpenLobby();
            Click("UI_GuildLobby/m_GuildLobbyView/m_CreateGuildBtn");
            Write("UI_GuildLobby/CreateGuildView/m_GuildNameInput", "Stars");
            Click("UI_GuildLobby/CreateGuildView/m_BadgeBtns[2]");
            Click("UI_GuildLobby/CreateGuildView/m_CreateBtn");
            // Without the certificate creating is refused; its box buys it in the quick cart, and creating takes it.
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("DG_LackOfCertificate")), "the lack of the certificate");
            // No certificate was given in this test, so the create is refused, and Yes on that tip
            // opens the quick cart with the certificate.
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => Showing(EWndID.UI_ShoppingCart) && ScreenShows("Guild Certificate"), "the certificate in the quick cart");
            Click("UI_ShoppingCart/m_PayBtn");
            // Both the bag count and the OK button are awaited, so the OK click lands on the
            // purchase's box.
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200501) == 1 && ScreenConsole.Find("UI_Common/m_TipBox/m_OkButton") != null, "the certificate bought");
            Click("UI_Common/m_TipBox/m_OkButton");
            Click("UI_GuildLobby/CreateGuildView/m_CreateBtn");
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup(), "the new guild's id");
            // The count returning to zero shows that creating consumed the certificate.
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200501) == 0, "the certificate taken");
            uint guildId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            // Inactive children are searched as well (true). Single fails unless exactly one
            // button is named m_DanceGroupBtn.
            FramesUntil(() => CommonUI.Instance.MenuBar.GetComponentsInChildren<UnityEngine.UI.Button>(true).Single(b => b.name == "m_DanceGroupBtn").interactable,
                "the menu bar's dance-group button follows the new guild");

            using OtherPlayer member = new OtherPlayer("member");
            // The member applies by the guild's id, which makes the application appear under the
            // leader's application tab.
            member.Send(new PlayerApplyJoinDanceGroupReq { id = guildId });
            Assert.Equal(ErrorID.Success, member.Wait<PlayerApplyJoinDanceGroupRsp>().error);
            Click("UI_GuildLobby/m_GuildLobbyView/m_MyGuildBtn");
            FramesUntil(() => Showing(EWndID.UI_MyGuild), "my guild opens");
            string applicant = "UI_MyGuild/m_TableUIParent/m_DGAppliedInfoPreb(Clone)/m_Pagination/m_DGInfoGroup/m_Applicant0";
            Click("UI_MyGuild/m_ApplicationBtn");
            FramesUntil(() => Active(applicant), "the applicant is listed");
            Click(applicant + "/m_ApproveBtn");
            // The applicant's row leaving the list marks the approval. The member's update
            // notification must then carry the same guild id.
            FramesUntil(() => !Active(applicant), "the applicant is taken in");
            Assert.Equal(guildId, member.Wait<UpdateDanceGroupInfoNtf>().OverallInfo.GroupBaseInfo.id);
            Click("UI_MyGuild/m_MembersBtn");
            // A second member row, at index 1, exists only once the guild has two members.
            FramesUntil(() => Active("UI_MyGuild/m_TableUIParent/m_GuildMemberPreb(Clone)/m_MemberItemList[1]"), "two members listed");
            Assert.True(ScreenShows("member"));

            Click("UI_MyGuild/m_ActivityBtn");
            FramesUntil(() => Active("UI_MyGuild/m_TableUIParent/m_GuildActivityViewPreb(Clone)/m_SignObj"), "the activities");
            // The currency is read here so the final assert can check the net change of the steps
            // that follow.
            long before = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
            Click("UI_MyGuild/m_TableUIParent/m_GuildActivityViewPreb(Clone)/m_SignObj");
            FramesUntil(() => Active("UI_MyGuild/m_DanceGroupSignInBoxPreb(Clone)/m_SignInBtn"), "the sign-in box");
            Click("UI_MyGuild/m_DanceGroupSignInBoxPreb(Clone)/m_SignInBtn");
            FramesUntil(() => Active("UI_MyGuild/m_DGSignInRewardBoxPreb(Clone)"), "what the sign-in gave");
            Click("UI_MyGuild/m_DGSignInRewardBoxPreb(Clone)/m_CloseBtn");
            Click("UI_MyGuild/m_DanceGroupSignInBoxPreb(Clone)/m_CloseBtn");
            // The sign-in gives 10 merits, and the mall purchase afterward leaves 5, so the item
            // cost 5.
            Assert.Equal(10, MyDanceGroupData.s_MyDanceGroupData.GetMyDGMemberInfo().merits);

            string item = "UI_MyGuild/m_MyGuildMallViewPreb(Clone)/m_MallItemList[0]";
            Click("UI_MyGuild/m_MyGuildInfoView/m_GuildMallImg");
            FramesUntil(() => Active("UI_MyGuild/m_MyGuildMallViewPreb(Clone)"), "the guild mall");
            Enter("toggle UI_MyGuild/m_MyGuildMallViewPreb(Clone)/m_PropsToggle");
            Enter("toggle " + item + "/m_MallItemSelect");
            Click(item + "/m_BuyItemBtn");
            Click("UI_MyGuild/m_DGPayForItemBoxPreb(Clone)/m_PayItemBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Mall_BuySuccess")), "the purchase");
            Assert.Equal(5, MyDanceGroupData.s_MyDanceGroupData.GetMyDGMemberInfo().merits);
            Click("UI_Common/m_TipBox/m_OkButton");
            Click("UI_MyGuild/m_MyGuildMallViewPreb(Clone)/m_CloseBtn");

            Click("UI_MyGuild/m_TableUIParent/m_GuildActivityViewPreb(Clone)/m_EnvelopeObj");
            FramesUntil(() => Active("UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendBtn"), "the red envelopes");
            Click("UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendBtn");
            Enter("toggle UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendEnvelopeView/m_Toggles[2]");
            // Turning Toggles[2] on must turn Toggles[0] off, because the envelope types act as
            // one group.
            Assert.False(At("UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendEnvelopeView/m_Toggles[0]").GetComponent<Toggle>().isOn, "one envelope type on at a time");
            Write("UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendEnvelopeView/m_Input", "Good luck");
            Click("UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendEnvelopeView/m_ConfirmBtn");
            Click("UI_Common/m_TipBox/m_YesButton");
            // The predicate skips list notifications that are still empty, and Single requires
            // exactly one envelope in the first non-empty list.
            RedEnvelopeInfo sent = member.Wait<DanceGroupRedEnvelopListNtf>(n => n.redEnvelopeList.Count > 0).redEnvelopeList.Single();
            Assert.Equal("Good luck", sent.message);
            member.Send(new DanceGroupOpenRedEnvelopeReq { redEnvelopeId = sent.redEnvelopeId });
            Assert.Equal(ErrorID.Success, member.Wait<DanceGroupOpenRedEnvelopeRsp>().errCode);
            // The leader's own envelope data must record the member as an opener, which shows the
            // open reached the sender's client.
            FramesUntil(() => MyDanceGroupData.s_MyDanceGroupData.EnvelopeData.EnvelopeList.Any(e => e.redEnvelopes.Any(o => o.openerId == member.RoleId)),
                "the leader sees the member open it");
            // Over the sign-in, purchase and envelope, the leader's currency ends at the starting
            // amount plus 20 minus 10.
            Assert.Equal(before + 20 - 10, GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM);
        });
    }

    /// <summary>
    /// The invitee joins through the invitation card twice and, once made leader, kicks the inviter
    /// from the member list.
    /// </summary>
    [Fact]
    public void TheInvitationsCardJoinsTheGuildAndTheLeadersMemberRowKicks()
    {
        Serve(server =>
        {
            EnterWorld("invitee");
            // The local role's id is what the inviter's invite, kick and job requests address.
            ulong me = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            using OtherPlayer inviter = new OtherPlayer("inviter");
            GameServer.ItemBagHandlers.Give(server.World.Roles[inviter.RoleId], EItemActionSrc.DanceGroup, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200501, itemCount = 1 } });
            inviter.Send(new PlayerCreateDanceGroupReq { name = "Stars", badge = 1 });
            uint guildId = inviter.Wait<PlayerCreateDanceGroupRsp>().GroupId;
            // The stand-in refuses a rename without the guild rename card too.
            inviter.Send(new RenameGuildReq { guild_id = guildId, name = "Moons" });
            // The rename fails with ItemNotEnough when the rename card is missing.
            Assert.Equal(ErrorID.ItemNotEnough, inviter.Wait<RenameGuildRsp>().error_code);
            inviter.Send(new InviteFriendJoinDanceGroupReq { GroupId = guildId, FriendRoleId = me });
            // The invitation arrives on the invitee's client as a common card showing the guild's
            // name.
            FramesUntil(() => Active("UI_Common/m_DGInviteControl/BtnConfirm"), "the invitation's card");
            Assert.Equal("Stars", TextAt("UI_Common/m_DGInviteControl/m_DGName"));
            Click("UI_Common/m_DGInviteControl/BtnConfirm");
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId == guildId, "joined on the invitation");
            FramesUntil(() => ScreenShows("Stars"), "the head title names the guild");

            // Kicked, the role's head title names the guild no more; invited again, it joins again.
            inviter.Send(new PlayerKickDanceGroupMemberReq { GroupId = guildId, id = me });
            FramesUntil(() => !GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup(), "kicked");
            // The head-title check is negative, so a short pause first gives the title time to
            // refresh after the kick.
            Frames(0.5f);
            Assert.False(ScreenShows("Stars"), "the kicked role's head title keeps the guild");
            inviter.Send(new InviteFriendJoinDanceGroupReq { GroupId = guildId, FriendRoleId = me });
            FramesUntil(() => Active("UI_Common/m_DGInviteControl/BtnConfirm"), "the second invitation's card");
            Click("UI_Common/m_DGInviteControl/BtnConfirm");
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId == guildId, "joined again");

            // Made leader, the role kicks the inviter from its row's operate panel, after the confirm.
            inviter.Send(new PlayerChangeMemberJobReq { GroupId = guildId, id = me, job = EDGJob.Leader });
            // Only after the job change reaches the client as Leader does the member row offer the
            // kick.
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupJobPosition == EDGJob.Leader, "the guild handed over");
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_DanceGroupBtn");
            FramesUntil(() => Showing(EWndID.UI_MyGuild), "my guild opens");
            string row = "UI_MyGuild/m_TableUIParent/m_GuildMemberPreb(Clone)/m_MemberItemList[1]";
            Click("UI_MyGuild/m_MembersBtn");
            // Row 1 is expected to be the inviter, and the name check confirms it before the row
            // is toggled.
            FramesUntil(() => Active(row) && TextAt(row + "/m_PlayerName") == inviter.Name, "the inviter's row");
            // Toggling the row opens its operate panel, where the kick button sits behind a
            // confirm box.
            Enter("toggle " + row);
            FramesUntil(() => Active("UI_MyGuild/m_OperatePanel(Clone)/m_GridLayoutGroup/m_KickMemberBtn"), "the operate panel's kick");
            Click("UI_MyGuild/m_OperatePanel(Clone)/m_GridLayoutGroup/m_KickMemberBtn");
            Click("UI_Common/m_TipBox/m_YesButton");
            // The kick reaches the inviter as a notification before its row disappears on the
            // local screen.
            inviter.Wait<PlayerKickDanceGroupMemberNtf>();
            FramesUntil(() => !Active(row), "the inviter's row gone");
        });
    }

    /// <summary>The role, given a certificate, creates the guild "Stars" in the lobby and opens it.</summary>
    private static GameServer.World.Role CreateAndOpenAGuild(GameServer.Server server, string account)
    {
        // Values.Single() after entering works only while this account's role is the only one in
        // the world.
        EnterWorld(account);
        OpenLobby();
        GameServer.World.Role role = server.World.Roles.Values.Single();
        GameServer.ItemBagHandlers.Give(role, EItemActionSrc.DanceGroup, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200501, itemCount = 1 } });
        Click("UI_GuildLobby/m_GuildLobbyView/m_CreateGuildBtn");
        Write("UI_GuildLobby/CreateGuildView/m_GuildNameInput", "Stars");
        Click("UI_GuildLobby/CreateGuildView/m_CreateBtn");
        // The My Guild button appearing in the lobby marks the guild as made.
        FramesUntil(() => Active("UI_GuildLobby/m_GuildLobbyView/m_MyGuildBtn"), "the new guild");
        Click("UI_GuildLobby/m_GuildLobbyView/m_MyGuildBtn");
        FramesUntil(() => Showing(EWndID.UI_MyGuild), "my guild opens");
        return role;
    }

    /// <summary>
    /// A rename without the card is refused before any request is sent; with the card bought, the
    /// rename goes through and uses it up.
    /// </summary>
    [Fact]
    public void RenameWithoutTheCardOffersItInTheCartAndWithItTakesOne()
    {
        Serve(server =>
        {
            GameServer.World.Role role = CreateAndOpenAGuild(server, "renamer");
            // The recorder starts before any click, so a rename request sent at any point would
            // land in renames.
            List<ProtoBody> renames = Record(ProtoID.CMD_RENAME_GUILD_REQ);
            string box = "UI_MyGuild/m_ChangeGuildNameBox(Clone)";
            Click("UI_MyGuild/m_MyGuildInfoView/m_ChangeNameBtn");
            Write(box + "/m_NewGuildNameTxt", "Moons");
            Click(box + "/m_OkBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Item_NeedBuyItem", "Guild Rename Card")), "the rename card is needed");
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => Showing(EWndID.UI_ShoppingCart) && ScreenShows("Guild Rename Card"), "the card in the quick cart");
            // The list is still empty after the card prompt, which shows the refusal happened on
            // the client side.
            Assert.Empty(renames);
            Click("UI_ShoppingCart/m_PayBtn");
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200503) == 1 && Active("UI_Common/m_TipBox/m_OkButton"), "the card bought");
            Click("UI_Common/m_TipBox/m_OkButton");
            Click(box + "/m_OkBtn");
            FramesUntil(() => MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.name == "Moons", "the guild renamed");
            // The server's bag holds none of the card after the rename, so the rename consumed the
            // one bought.
            Assert.Equal(0, GameServer.ItemBagHandlers.Count(role, 200503));
        });
    }

    /// <summary>
    /// Four brush strokes finish the doodle, and the prosperity they give unlocks the first stage
    /// reward but not the second.
    /// </summary>
    [Fact]
    public void BrushStrokesFinishTheDoodleAndAReachedProsperityStageIsTaken()
    {
        Serve(server =>
        {
            GameServer.World.Role role = CreateAndOpenAGuild(server, "painter");
            Click("UI_MyGuild/m_ActivityBtn");
            FramesUntil(() => Active("UI_MyGuild/m_TableUIParent/m_GuildActivityViewPreb(Clone)/m_DoodleObj"), "the activities");
            Click("UI_MyGuild/m_TableUIParent/m_GuildActivityViewPreb(Clone)/m_DoodleObj");
            string doodle = "UI_MyGuild/m_DanceGroupDoodleBoxPreb(Clone)";
            FramesUntil(() => Active(doodle + "/m_ItemBrushs[2]"), "the doodle's brushes");

            // A green stroke takes two brushes, a pink one one; the fourth stroke finishes the picture.
            GameServer.ItemBagHandlers.Give(role, EItemActionSrc.Mall, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200502, itemCount = 5 } });
            // The client's bag must show all five brushes before the strokes start, because each
            // stroke's expected count is based on it.
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200502) == 5, "five brushes");
            foreach (int brush in new[] { 1, 0, 0, 0 })
            {
                int left = ItemBagLogic.Instance.GetItemCount(200502);
                Click(doodle + "/m_ItemBrushs[" + brush + "]");
                Click("UI_Common/m_TipBox/m_YesButton");
                // Brush 1 takes two brushes and brush 0 takes one. With the sequence 1, 0, 0, 0,
                // the count goes 5, 3, 2, 1, 0, so the five brushes are exactly enough.
                FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200502) == left - (brush == 1 ? 2 : 1), "a stroke's brushes taken");
            }
            // The draw button appears only once the picture is finished, and it goes away after
            // the reward is drawn.
            FramesUntil(() => Active(doodle + "/m_DrawBtn"), "the finished picture's reward");
            Click(doodle + "/m_DrawBtn");
            FramesUntil(() => !Active(doodle + "/m_DrawBtn"), "the reward drawn");
            Click(doodle + "/m_CloseBtn");

            // The strokes gave 25 prosperity: the 10 stage is taken once, the 30 one is not reached.
            string rows = "UI_MyGuild/m_WeekProsperousBoxPreb(Clone)/m_SignInListLayout/m_RewardElem";
            // The gift box count is read first, so the reward can be checked as exactly one more.
            int boxes = ItemBagLogic.Instance.GetItemCount(200001);
            Click("UI_MyGuild/m_TableUIParent/m_GuildActivityViewPreb(Clone)/m_ActivityObj");
            FramesUntil(() => Active(rows + "0/m_GetReward"), "the reached stage");
            // The second stage's row has no get button, because the prosperity has not reached it.
            Assert.False(Active(rows + "1/m_GetReward"));
            Click(rows + "0/m_GetReward");
            // Once taken, the first stage shows a gray label with the All_HaveGet text instead of
            // its button.
            FramesUntil(() => Active(rows + "0/m_GrayGetReward/m_Text") && TextAt(rows + "0/m_GrayGetReward/m_Text") == SystemTips.GetTipsContent("All_HaveGet"), "the stage taken");
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200001) == boxes + 1, "the stage's gift box");
        });
    }

    /// <summary>
    /// An empty guild name and a search made of letters are each stopped with a tip, and neither
    /// sends a request.
    /// </summary>
    [Fact]
    public void EmptyNameAndLettersInTheSearchGetTheirTipsAndSendNothing()
    {
        Serve(server =>
        {
            EnterWorld("nameless");
            // Both recorders start before the lobby opens, so any create or find request would be
            // captured.
            List<ProtoBody> creates = Record(ProtoID.CMD_DANCEGROUP_CREATEDANCEGROUP_REQ);
            List<ProtoBody> finds = Record(ProtoID.CMD_FIND_DANCE_GROUP_REQ);
            OpenLobby();

            Click("UI_GuildLobby/m_GuildLobbyView/m_CreateGuildBtn");
            // Create is pressed with the name field never filled in.
            Click("UI_GuildLobby/CreateGuildView/m_CreateBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("DG_CreatingGroupNameNull")), "the empty-name tip");
            Click("UI_Common/m_TipBox/m_OkButton");
            Click("UI_GuildLobby/CreateGuildView/m_CloseBtn");

            // The search field takes only a number id, so letters bring up the numbers-only tip.
            Write("UI_GuildLobby/m_GuildLobbyView/m_SearchInput", "abc");
            Click("UI_GuildLobby/m_GuildLobbyView/m_SearchBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("DG_OnlyNumberId")), "the numbers-only tip");
            // A short pause lets any late request reach the recorders before they are asserted
            // empty.
            Frames(0.5f);
            Assert.Empty(creates);
            Assert.Empty(finds);
        });
    }
}
