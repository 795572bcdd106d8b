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
    private static bool Active(string path)
    {
        return ScreenConsole.Find(path) != null;
    }

    private static void OpenLobby()
    {
        Click("NewWorldMap/DanceGroupLobby_2");
        FramesUntil(() => Showing(EWndID.UI_GuildLobby) && ScreenShows("1/1"), "the guild lobby opens with its first page");
    }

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
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => Showing(EWndID.UI_ShoppingCart) && ScreenShows("Guild Certificate"), "the certificate in the quick cart");
            Click("UI_ShoppingCart/m_PayBtn");
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200501) == 1 && ScreenConsole.Find("UI_Common/m_TipBox/m_OkButton") != null, "the certificate bought");
            Click("UI_Common/m_TipBox/m_OkButton");
            Click("UI_GuildLobby/CreateGuildView/m_CreateBtn");
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup(), "the new guild's id");
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200501) == 0, "the certificate taken");
            uint guildId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            FramesUntil(() => CommonUI.Instance.MenuBar.GetComponentsInChildren<UnityEngine.UI.Button>(true).Single(b => b.name == "m_DanceGroupBtn").interactable,
                "the menu bar's dance-group button follows the new guild");

            using OtherPlayer member = new OtherPlayer("member");
            member.Send(new PlayerApplyJoinDanceGroupReq { id = guildId });
            Assert.Equal(ErrorID.Success, member.Wait<PlayerApplyJoinDanceGroupRsp>().error);
            Click("UI_GuildLobby/m_GuildLobbyView/m_MyGuildBtn");
            FramesUntil(() => Showing(EWndID.UI_MyGuild), "my guild opens");
            string applicant = "UI_MyGuild/m_TableUIParent/m_DGAppliedInfoPreb(Clone)/m_Pagination/m_DGInfoGroup/m_Applicant0";
            Click("UI_MyGuild/m_ApplicationBtn");
            FramesUntil(() => Active(applicant), "the applicant is listed");
            Click(applicant + "/m_ApproveBtn");
            FramesUntil(() => !Active(applicant), "the applicant is taken in");
            Assert.Equal(guildId, member.Wait<UpdateDanceGroupInfoNtf>().OverallInfo.GroupBaseInfo.id);
            Click("UI_MyGuild/m_MembersBtn");
            FramesUntil(() => Active("UI_MyGuild/m_TableUIParent/m_GuildMemberPreb(Clone)/m_MemberItemList[1]"), "two members listed");
            Assert.True(ScreenShows("member"));

            Click("UI_MyGuild/m_ActivityBtn");
            FramesUntil(() => Active("UI_MyGuild/m_TableUIParent/m_GuildActivityViewPreb(Clone)/m_SignObj"), "the activities");
            long before = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
            Click("UI_MyGuild/m_TableUIParent/m_GuildActivityViewPreb(Clone)/m_SignObj");
            FramesUntil(() => Active("UI_MyGuild/m_DanceGroupSignInBoxPreb(Clone)/m_SignInBtn"), "the sign-in box");
            Click("UI_MyGuild/m_DanceGroupSignInBoxPreb(Clone)/m_SignInBtn");
            FramesUntil(() => Active("UI_MyGuild/m_DGSignInRewardBoxPreb(Clone)"), "what the sign-in gave");
            Click("UI_MyGuild/m_DGSignInRewardBoxPreb(Clone)/m_CloseBtn");
            Click("UI_MyGuild/m_DanceGroupSignInBoxPreb(Clone)/m_CloseBtn");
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
            Assert.False(At("UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendEnvelopeView/m_Toggles[0]").GetComponent<Toggle>().isOn, "one envelope type on at a time");
            Write("UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendEnvelopeView/m_Input", "Good luck");
            Click("UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendEnvelopeView/m_ConfirmBtn");
            Click("UI_Common/m_TipBox/m_YesButton");
            RedEnvelopeInfo sent = member.Wait<DanceGroupRedEnvelopListNtf>(n => n.redEnvelopeList.Count > 0).redEnvelopeList.Single();
            Assert.Equal("Good luck", sent.message);
            member.Send(new DanceGroupOpenRedEnvelopeReq { redEnvelopeId = sent.redEnvelopeId });
            Assert.Equal(ErrorID.Success, member.Wait<DanceGroupOpenRedEnvelopeRsp>().errCode);
            FramesUntil(() => MyDanceGroupData.s_MyDanceGroupData.EnvelopeData.EnvelopeList.Any(e => e.redEnvelopes.Any(o => o.openerId == member.RoleId)),
                "the leader sees the member open it");
            Assert.Equal(before + 20 - 10, GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM);
        });
    }

    [Fact]
    public void EmptyNameAndLettersInTheSearchGetTheirTipsAndSendNothing()
    {
        Serve(server =>
        {
            EnterWorld("nameless");
            List<ProtoBody> creates = Record(ProtoID.CMD_DANCEGROUP_CREATEDANCEGROUP_REQ);
            List<ProtoBody> finds = Record(ProtoID.CMD_FIND_DANCE_GROUP_REQ);
            OpenLobby();

            Click("UI_GuildLobby/m_GuildLobbyView/m_CreateGuildBtn");
            Click("UI_GuildLobby/CreateGuildView/m_CreateBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("DG_CreatingGroupNameNull")), "the empty-name tip");
            Click("UI_Common/m_TipBox/m_OkButton");
            Click("UI_GuildLobby/CreateGuildView/m_CloseBtn");

            Write("UI_GuildLobby/m_GuildLobbyView/m_SearchInput", "abc");
            Click("UI_GuildLobby/m_GuildLobbyView/m_SearchBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("DG_OnlyNumberId")), "the numbers-only tip");
            Frames(0.5f);
            Assert.Empty(creates);
            Assert.Empty(finds);
        });
    }
}
