using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using Network;
using Protocols;
using Protocols.Error;
using UnityEngine;
using Xunit;
using static GameDriver;

/// <summary>
/// The guild through the game's own code: the lobby, create, my guild and its tabs and boxes; the
/// other member is a second client made with the game's own network classes.
/// </summary>
[Collection("ClientNet")]
public class GuildTests
{
    /// <summary>
    /// A second player: the game's SessionManager on its own connection, logging in and creating a
    /// role as the game does, then sending requests and keeping what the server sends it.
    /// </summary>
    private class OtherPlayer
    {
        private readonly SessionManager m_Sessions = new SessionManager();
        private uint m_SessionId;
        public readonly List<ProtoBody> Received = new List<ProtoBody>();
        public ulong RoleId;

        public OtherPlayer(string account)
        {
            m_Sessions.Connect(new IPEndPoint(IPAddress.Loopback, SystemSetting.GatePort));
            Assert.True(Wait<ServerConnected>().success);
            Ask<CreateAccountRsp>(new CreateAccountReq { account = account, password = "abc123" });
            Ask<UserLoginRsp>(new UserLoginReq { account = account, password = "abc123" });
            RoleId = Ask<CreateRoleRsp>(new CreateRoleReq { account = account, roleName = account, sex = ESex.Female }).roleInfo.roleID;
            Ask<RoleLoginNtf>(new SelectRoleReq { account = account, roleID = RoleId });
        }

        public T Ask<T>(ProtoBody req) where T : ProtoBody
        {
            m_Sessions.SendMessage(m_SessionId, req);
            return Wait<T>();
        }

        /// <summary>The next message of that type (those before it are kept in Received).</summary>
        public T Wait<T>() where T : ProtoBody
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 5000)
            {
                uint id;
                Protocol msg = m_Sessions.GetMessage(out id);
                if (msg == null)
                {
                    Thread.Sleep(1);
                    continue;
                }
                m_SessionId = id;
                if (msg.GetBody() is T body)
                {
                    return body;
                }
                Received.Add(msg.GetBody());
            }
            throw new TimeoutException("no " + typeof(T).Name);
        }

        public void Close()
        {
            m_Sessions.DisconnectImmediately(m_SessionId);
        }
    }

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
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup(), "the new guild's id");
            uint guildId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            FramesUntil(() => CommonUI.Instance.MenuBar.GetComponentsInChildren<UnityEngine.UI.Button>(true).Single(b => b.name == "m_DanceGroupBtn").interactable,
                "the menu bar's dance-group button follows the new guild");

            OtherPlayer member = new OtherPlayer("member");
            Assert.Equal(ErrorID.Success, member.Ask<PlayerApplyJoinDanceGroupRsp>(new PlayerApplyJoinDanceGroupReq { id = guildId }).error);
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
            Write("UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendEnvelopeView/m_Input", "Good luck");
            Click("UI_MyGuild/m_GuildEnvelopePreb(Clone)/m_SendEnvelopeView/m_ConfirmBtn");
            Click("UI_Common/m_TipBox/m_YesButton");
            RedEnvelopeInfo sent = member.Wait<DanceGroupRedEnvelopListNtf>().redEnvelopeList.Single();
            Assert.Equal("Good luck", sent.message);
            Assert.Equal(ErrorID.Success, member.Ask<DanceGroupOpenRedEnvelopeRsp>(new DanceGroupOpenRedEnvelopeReq { redEnvelopeId = sent.redEnvelopeId }).errCode);
            FramesUntil(() => MyDanceGroupData.s_MyDanceGroupData.EnvelopeData.EnvelopeList.Any(e => e.redEnvelopes.Any(o => o.openerId == member.RoleId)),
                "the leader sees the member open it");
            Assert.Equal(before + 20 - 10, GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM);
            member.Close();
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
