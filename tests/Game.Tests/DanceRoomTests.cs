/*
 * Drives the game's dance lobby and wait room end to end against a local game server, with the
 * game's own client as one player and a Peer connection as the other. Each test runs inside Serve,
 * steers the game's screens through GameDriver's clicks, writes and frame waits, then checks the
 * game's wait-room state through Room and what the Peer receives. Peer's constructor completes the
 * account, login, role and lobby handshake before returning, so a test can send room requests to
 * it at once. Its Wait consumes buffered messages in arrival order, so awaited notifications must
 * be asked for in the order the server sends them. The xUnit collection keeps these tests from
 * running in parallel with other tests in the same "ClientNet" collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Network;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// The dance lobby and wait room: the game's host makes a room with a password, a second player
/// (a second connection speaking the game's protocol) lists it and joins with the password, the
/// host picks a song and mode, the guest gets ready, the host puts it out through the seats and
/// invites it back; the host leaves, joins again from the lobby's list with the password, gets
/// ready and the new host starts.
/// </summary>
[Collection("ClientNet")]
public class DanceRoomTests
{
    /// <summary>The other player: the game's own Session on a socket of its own.</summary>
    private class Peer
    {
        /// <summary>
        /// The game's own Session class, used here on the peer's own socket rather than the game's
        /// connection.
        /// </summary>
        private readonly Session m_Session;
        /// <summary>
        /// Bodies drained from the session but not yet matched by a Wait; a match also drops every
        /// earlier entry, whatever its type.
        /// </summary>
        private readonly List<ProtoBody> m_Received = new List<ProtoBody>();
        /// <summary>
        /// Set from CreateRoleRsp; used to pick this peer's own entries out of notifications and
        /// out of Room.
        /// </summary>
        public ulong RoleId;

        /// <summary>
        /// Each request waits for its response before the next is sent, because the steps depend on
        /// one another: SelectRoleReq needs the role ID that CreateRoleRsp returns. The account
        /// name is also the role name, which is why later tests can find the body "dancer24" on
        /// screen.
        /// </summary>
        public Peer(GameServer.Server server, string account)
        {
            Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Socket.Connect throws if nothing listens on the server's port on the loopback
            // address.
            sock.Connect("127.0.0.1", server.Port);
            m_Session = new Session(1, sock, true);
            // Start is called before the first Send or GetMessage below.
            m_Session.Start();
            Send(new CreateAccountReq { account = account, password = "pw" });
            Wait<CreateAccountRsp>();
            Send(new UserLoginReq { account = account, password = "pw" });
            Wait<UserLoginRsp>();
            Send(new CreateRoleReq { account = account, roleName = account, sex = ESex.Male });
            RoleId = Wait<CreateRoleRsp>().roleInfo.roleID;
            Send(new SelectRoleReq { account = account, roleID = RoleId });
            Wait<RoleLoginNtf>();
            // Ending in the dance lobby scene lets the peer list rooms and join them by scene ID.
            Send(new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.DanceLobby });
            Wait<PlayerJoinSceneRsp>();
        }

        public void Close()
        {
            // Cuts the connection without any leave request; the watcher step relies on the server
            // noticing the drop on its own.
            m_Session.DisconnectImmediately();
        }

        public void Send(ProtoBody body)
        {
            // The stream is disposed as soon as SendMessage returns.
            using (MemoryStream stream = new MemoryStream())
            {
                new Protocol(body).Serialize(stream);
                m_Session.SendMessage(stream);
            }
        }

        /// <summary>The first message of the type (that matches) come since the last wait, the game's frames running meanwhile.</summary>
        public T Wait<T>(Func<T, bool> match = null) where T : ProtoBody
        {
            // Stays null until a match is found, which is also the signal that ends the frame
            // loop.
            T got = null;
            FramesUntil(() =>
            {
                Protocol msg;
                // Drains every message the session has queued this frame, not just one, so nothing
                // waits for a later frame.
                while ((msg = m_Session.GetMessage()) != null)
                {
                    m_Received.Add(msg.GetBody());
                }
                // FindIndex takes the earliest match. For a buffer [A, T1, T2], i is 1, T1 is
                // returned and RemoveRange(0, 2) leaves [T2], so the next Wait<T> returns T2 and A
                // is gone.
                int i = m_Received.FindIndex(b => b is T t && (match == null || match(t)));
                if (i >= 0)
                {
                    got = (T)m_Received[i];
                    m_Received.RemoveRange(0, i + 1);
                }
                return got != null;
            }, "the other player gets " + typeof(T).Name);
            return got;
        }
    }

    /// <summary>
    /// Read on every access, so it reflects whichever wait room the game is in at that moment,
    /// including after leaving and joining again.
    /// </summary>
    private static WaitRoomLogic Room
    {
        get { return WaitRoomLogic.waitRoomlogic; }
    }

    [Fact]
    public void HostAndGuestMeetInARoomWithAPassword()
    {
        Serve(server =>
        {
            EnterWorld("dancer20");
            Click("NewWorldMap/GameHall_1");
            FramesUntil(() => Showing(EWndID.UI_DanceLobby), "the dance lobby");
            // Made only after the lobby shows; the guest lists rooms from its own lobby scene.
            Peer guest = new Peer(server, "dancer21");

            Click("UI_DanceLobby/m_BtnCreate");
            Write("UI_DanceLobby/m_CreateRoomUI/m_RoomNameInput", "Rumba");
            Write("UI_DanceLobby/m_CreateRoomUI/m_PasswordInput", "123");
            Click("UI_DanceLobby/m_CreateRoomUI/BtnOK");
            FramesUntil(() => Showing(EWndID.UI_WaitRoom), "the host's wait room");
            // The creator of the room is its host.
            Assert.True(Room.MyInfo.PlayerInfo.bHost);

            guest.Send(new SceneBriefInfoListReq { page = 1 });
            // Single requires the first page to list exactly one room, the host's, in this server.
            DanceSceneBriefInfoNtf listed = (DanceSceneBriefInfoNtf)guest.Wait<SceneBriefInfoListRsp>().listSceneInfo.Single();
            Assert.Equal("Rumba", listed.sceneName);
            Assert.True(listed.hasPassword);
            // Because the room has a password, a try-join answers with RequirePwdNtf and its scene
            // ID rather than a join.
            guest.Send(new PlayerTryJoinSceneReq { sceneIndex = listed.sceneIndex });
            int sceneId = guest.Wait<RequirePwdNtf>().sceneId;
            // "321" differs from the room's "123", so the server answers with the password error
            // and the guest stays out.
            guest.Send(new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.DanceScene, sceneId = sceneId, password = "321" });
            Assert.Equal(Protocols.Error.ErrorID.AccountOrPasswordError, guest.Wait<PlayerJoinSceneReqFailRsp>().errorCode);
            guest.Send(new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.DanceScene, sceneId = sceneId, password = "123" });
            // Two players: the host and the guest.
            Assert.Equal(2, guest.Wait<PlayerJoinSceneRsp>().sceneInfo.listPlayerInfo.Count);
            FramesUntil(() => Room.GetPlayerById(guest.RoleId) != null, "the host sees the guest come in");

            // The host picks the list's first song and the next mode.
            Click("UI_WaitRoom/m_MusicInfoClickArea");
            // The first active clone of the music item template in the opened list is taken as the
            // song.
            WaitRoomMusicItem song = UnityEngine.Object.FindObjectsOfType<WaitRoomMusicItem>().First(i => i.name == "m_PreMusicItem(Clone)" && i.gameObject.activeInHierarchy);
            int songId = song.MusicInfo.MusicID;
            ScreenConsole.Click(song.gameObject);
            // One press of the next-mode button moves the mode to Bubble, as the assertion below
            // checks.
            Click("UI_WaitRoom/m_MusicListWnd/BtnNextMode");
            Click("UI_WaitRoom/m_MusicListWnd/m_ConfirmBtnArea");
            // The guest hears the change before the host's own room shows it, so the host check
            // follows as a separate frame wait.
            PlayerChangeMusicNtf music = guest.Wait<PlayerChangeMusicNtf>();
            Assert.Equal(songId, music.info.musicId);
            Assert.Equal(EDanceMode.Bubble, music.info.mode);
            FramesUntil(() => Room.MusicID == songId, "the host's room has the song");

            guest.Send(new PlayerChangeStateInSceneReq { state = (int)EDanceScenePlayerState.Ready });
            Image state = At("UI_WaitRoom/m_StateBtnManger/m_StateImg").GetComponent<Image>();
            // The host's state image turns to "state_start" only once the guest is ready.
            FramesUntil(() => state.sprite.name == "state_start", "with the guest ready the host may start");

            // The host closes the guest's seat: the guest is put out.
            int seat = Room.GetPlayerById(guest.RoleId).PlayerInfo.position;
            Click("UI_WaitRoom/m_BtnSeat");
            // Clicking an occupied seat's hole brings up the kick confirmation rather than closing
            // the seat straight away.
            Click("UI_WaitRoom/m_WaitRoomSeatWnd/m_HoleList[" + seat + "]");
            Click("UI_WaitRoom/m_KickPlayerWnd/BtnOK");
            // The kicked notice is awaited before the leave notice; Wait drops earlier messages,
            // so the reverse order would lose one of them.
            guest.Wait<PlayerIsKickedInSceneNtf>(k => k.kickedPlayerId == guest.RoleId);
            guest.Wait<PlayerLeaveSceneNtf>(l => l.leavePlayerId == guest.RoleId);
            FramesUntil(() => Room.GetPlayerById(guest.RoleId) == null && Room.GetPosStateByPosIndex(seat) == EPositionState.Closed, "the seat closed, its dancer gone");

            // The host invites the guest back (from the random players); the guest agrees.
            Click("UI_WaitRoom/m_InvitationBtn");
            // Switches the invitation list to the random players, where the guest is expected to
            // appear first.
            Enter("toggle UI_WaitRoom/InvitationView/ToggleRandom");
            FramesUntil(() => ScreenShows("dancer21"), "the guest among the players to invite");
            Click("UI_WaitRoom/InvitationView/m_ItemList[0]/BtnInvite");
            PlayerInvitePlayerJoinSceneReqNtf invitation = guest.Wait<PlayerInvitePlayerJoinSceneReqNtf>();
            // The invitation names the same room the guest saw in the lobby list.
            Assert.Equal(listed.sceneIndex, invitation.targetSceneIndex);
            guest.Send(new PlayerIsInvitedJoinSceneReqNtfRsp { agreed = true, inviterPlayerId = invitation.inviterInfo.id, sceneId = invitation.targetSceneId });
            // The guest's entry is the last one in the joined scene's player list; its seat must
            // differ from the closed one.
            Assert.NotEqual(seat, ((DanceScenePlayerDetailInfo)guest.Wait<PlayerJoinSceneRsp>().sceneInfo.listPlayerInfo.Last()).position);
            FramesUntil(() => Room.GetPlayerById(guest.RoleId) != null, "the guest is back on another seat");

            // A third comes to watch; its connection drops: it leaves the room.
            Peer watcher = new Peer(server, "dancer22");
            // Joins with the room's password as audience rather than as a dancer.
            watcher.Send(new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.DanceScene, sceneId = sceneId, password = "123", status = (int)EDanceScenePlayerStatus.Audiance });
            watcher.Wait<PlayerJoinSceneRsp>();
            // The ?. with == true keeps the wait going while the watcher is not yet in the room.
            FramesUntil(() => Room.GetPlayerById(watcher.RoleId)?.IsStatus(EDanceScenePlayerStatus.Audiance) == true, "the host sees a watcher");
            watcher.Close();
            FramesUntil(() => Room.GetPlayerById(watcher.RoleId) == null, "the watcher gone with its connection");

            // The host leaves: the guest hosts; the player joins again from the lobby's list.
            Click("UI_WaitRoom/BtnLeave");
            FramesUntil(() => Showing(EWndID.UI_DanceLobby), "back in the lobby");
            // Leaving hands the host role to the guest, which the guest learns from a status
            // notice with bHost set.
            guest.Wait<PlayerChangeStatusNtf>(s => s.playerId == guest.RoleId && s.bHost);
            Click("UI_DanceLobby/BtnRefresh");
            FramesUntil(() => ScreenShows("Rumba"), "the lobby lists the room");
            // The first room item in the refreshed grid, the only room listed here.
            Click("UI_DanceLobby/m_DanceRoomGrid/DanceRoomItem0");
            FramesUntil(() => ScreenConsole.Find("UI_DanceLobby/m_PasswordUI") != null, "the room asks for its password");
            Write("UI_DanceLobby/m_PasswordUI/m_PasswordInput", "123");
            Click("UI_DanceLobby/m_PasswordUI/BtnSubmit");
            FramesUntil(() => Showing(EWndID.UI_WaitRoom), "in the room again");
            // The player comes back as a plain member, and the room keeps the song picked before.
            Assert.False(Room.MyInfo.PlayerInfo.bHost);
            Assert.Equal(songId, Room.MusicID);

            // The new host can't start before the player is ready; once it is, the match is prepared.
            guest.Send(new PlayerStartReq());
            // The game's player is not ready yet, so the new host's start is refused with
            // NotAllReady.
            Assert.Equal(Protocols.Error.ErrorID.NotAllReady, guest.Wait<PlayerStartFailRsp>().error);
            // For a non-host the same state button sets ready, which the guest then sees as a
            // state change.
            Click("UI_WaitRoom/m_StateBtnManger/m_StateButton");
            guest.Wait<PlayerChangeStateInSceneNtf>(s => s.state == (int)EDanceScenePlayerState.Ready);
            guest.Send(new PlayerStartReq());
            // Once all are ready the start goes through, and the prepared match carries the room's
            // song.
            Assert.Equal(songId, guest.Wait<PrepareStartNtf>().musicId);
        });
    }

    /// <summary>
    /// Path prefix of the operate panel's buttons; the panel is a clone placed apart from the wait
    /// room's own path.
    /// </summary>
    private const string Panel = "m_OperatePanel(Clone)/m_GridLayoutGroup/";

    /// <summary>The game's role (dancer23) makes a room in the dance lobby and a second player (dancer24) joins it.</summary>
    private static Peer HostARoomWithAGuest(GameServer.Server server)
    {
        EnterWorld("dancer23");
        Click("NewWorldMap/GameHall_1");
        FramesUntil(() => Showing(EWndID.UI_DanceLobby), "the dance lobby");
        Peer guest = new Peer(server, "dancer24");
        Click("UI_DanceLobby/m_BtnCreate");
        Click("UI_DanceLobby/m_CreateRoomUI/BtnOK");
        FramesUntil(() => Showing(EWndID.UI_WaitRoom), "the wait room");
        guest.Send(new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.DanceScene, sceneId = Room.BriefInfo.sceneId });
        guest.Wait<PlayerJoinSceneRsp>();
        FramesUntil(() => Room.GetPlayerById(guest.RoleId) != null, "the guest in the room");
        return guest;
    }

    /// <summary>
    /// The host's operate panel on another dancer (its body's card, the expand button): the dancer made audience, back
    /// from the audience's cards, then put out of the room; a song collected is listed under the collected songs.
    /// </summary>
    [Fact]
    public void HostMakesADancerAudienceAndBackKicksItAndCollectsASong()
    {
        Serve(server =>
        {
            Peer guest = HostARoomWithAGuest(server);
            // The guest's body is named after its role, which is its account name.
            FramesUntil(() => ScreenConsole.Find("dancer24") != null, "the guest's body in the room");

            // The click is repeated each frame until the card appears, since one click on the body
            // may come before it responds.
            FramesUntil(() => { Click("dancer24"); return ScreenConsole.Find("UI_WaitRoom/m_PlayerInfoView") != null; }, "a click on the body shows its card");
            Click("UI_WaitRoom/m_PlayerInfoView/m_CardItem/m_BtnExpand");
            FramesUntil(() => ScreenConsole.Find(Panel + "m_AudianceBtn") != null, "the host's panel offers to make the dancer audience");
            // While the guest is a dancer the panel offers only the audience button, not the
            // dancer one.
            Assert.Null(ScreenConsole.Find(Panel + "m_DancerBtn"));
            Click(Panel + "m_AudianceBtn");
            guest.Wait<PlayerChangeStatusNtf>(s => s.playerId == guest.RoleId && s.status == (int)EDanceScenePlayerStatus.Audiance);
            FramesUntil(() => Room.GetPlayerById(guest.RoleId).IsStatus(EDanceScenePlayerStatus.Audiance), "the host sees the audience");

            Click("UI_WaitRoom/m_PlayerInfoManger/BtnShowCards");
            FramesUntil(() => ScreenShows("dancer24"), "the audience's card");
            // The audience's card is the active clone of the business-card template; its expand
            // button is reached through its own path.
            BusinessCardItem card = UnityEngine.Object.FindObjectsOfType<BusinessCardItem>().First(c => c.name == "m_PreCommonRewardItem(Clone)" && c.gameObject.activeInHierarchy);
            Click(ScreenConsole.PathOf(card.transform) + "/m_BtnExpand");
            FramesUntil(() => ScreenConsole.Find(Panel + "m_DancerBtn") != null, "the panel offers to make the audience a dancer");
            Click(Panel + "m_DancerBtn");
            guest.Wait<PlayerChangeStatusNtf>(s => s.playerId == guest.RoleId && s.status == (int)EDanceScenePlayerStatus.Dancer);
            FramesUntil(() => Room.GetPlayerById(guest.RoleId).IsStatus(EDanceScenePlayerStatus.Dancer), "a dancer again");

            FramesUntil(() => { Click("dancer24"); return ScreenConsole.Find("UI_WaitRoom/m_PlayerInfoView") != null; }, "the dancer's card again");
            Click("UI_WaitRoom/m_PlayerInfoView/m_CardItem/m_BtnExpand");
            // The kick button is looked for only after the card is opened again, because the
            // earlier panel was for the audience card.
            FramesUntil(() => ScreenConsole.Find(Panel + "m_KickWaitRoomBtn") != null, "the panel offers to put the dancer out");
            Click(Panel + "m_KickWaitRoomBtn");
            guest.Wait<PlayerIsKickedInSceneNtf>(k => k.kickedPlayerId == guest.RoleId);
            FramesUntil(() => Room.GetPlayerById(guest.RoleId) == null, "the dancer gone");

            // A song collected from the list is the one the collected songs' filter lists.
            Click("UI_WaitRoom/m_MusicInfoClickArea");
            WaitRoomMusicItem song = UnityEngine.Object.FindObjectsOfType<WaitRoomMusicItem>().First(i => i.name == "m_PreMusicItem(Clone)" && i.gameObject.activeInHierarchy);
            Click(ScreenConsole.PathOf(song.transform) + "/m_CollectButton");
            FramesUntil(() => MusicData.GetIsCollectById(song.MusicInfo.MusicID), "the song collected");
            // Besides the game's own flag, the server's stored favourites for the host's role must
            // hold the song.
            Assert.Contains(song.MusicInfo.MusicID, server.World.Roles[GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId].Part<GameServer.DanceRoomHandlers.Favourites>().Songs);
            Enter("toggle UI_WaitRoom/m_MusicListWnd/Filters/CollectArea");
            // With the collected filter on, exactly one active song item remains: the one
            // collected above.
            FramesUntil(() => UnityEngine.Object.FindObjectsOfType<WaitRoomMusicItem>().Count(i => i.name == "m_PreMusicItem(Clone)" && i.gameObject.activeInHierarchy) == 1, "the collected songs listed");
        });
    }

    /// <summary>
    /// A normal team room: the host takes the blue team in the team panel and the room hears it; the guest first joins
    /// it too, and the uneven teams can't start ("Invalid team"), then moves to the red team; the guest's round makes
    /// the red team the results' first, with its summed marks.
    /// </summary>
    [Fact]
    public void TeamRoomSendsItsTeamsAndTheResultsRankThem()
    {
        Serve(server =>
        {
            Peer guest = HostARoomWithAGuest(server);
            Click("UI_WaitRoom/m_MusicInfoClickArea");
            // Picks the list's first song; m_Toggles[1] of the team-type group selects the normal
            // team mode, as the next check confirms.
            Click("UI_WaitRoom/m_MusicListWnd/m_MusicGroupLayout/m_PreMusicItem(Clone)");
            Enter("toggle UI_WaitRoom/m_MusicListWnd/m_TeamTypeGroup/m_Toggles[1]");
            Click("UI_WaitRoom/m_MusicListWnd/m_ConfirmBtnArea");
            DanceSceneMutableInfo info = guest.Wait<PlayerChangeMusicNtf>().info;
            Assert.Equal(EDanceTeamMode.NORMAL_TEAM, info.team_mode);
            FramesUntil(() => Room.TeamMode == EDanceTeamMode.NORMAL_TEAM, "the host's room a team room");

            ulong me = Room.MyInfo.PlayerInfo.playerId;
            Click("UI_WaitRoom/m_TeamBtn");
            Click("UI_WaitRoom/m_TeamBtnsView/BtnTeam1");
            // TeamStateNtf may also arrive for an empty team, so the wait requires Team1 with
            // members; its only member must be the host.
            Assert.Equal(new[] { me }, guest.Wait<TeamStateNtf>(t => t.teamId == TeamId.Team1 && t.roleIds.Count > 0).roleIds);
            FramesUntil(() => Room.GetTeamIdById(me) == TeamId.Team1, "the host in the blue team");
            // The guest joins the host's team too, so that both players sit in Team1.
            guest.Send(new TeamOperationReq { teamId = TeamId.Team1 });
            Assert.Equal(Protocols.Error.ErrorID.Success, guest.Wait<TeamOperationRsp>().errCode);
            guest.Send(new PlayerChangeStateInSceneReq { state = (int)EDanceScenePlayerState.Ready });
            Image state = At("UI_WaitRoom/m_StateBtnManger/m_StateImg").GetComponent<Image>();
            FramesUntil(() => state.sprite.name == "state_start" && Room.TeamDic[TeamId.Team1].Count == 2, "two in the blue team, none in the red");
            Click("UI_WaitRoom/m_StateBtnManger/m_StateButton");
            // Two players in one team and none in the other is uneven, so the start shows the
            // invalid-team tip.
            Assert.True(ScreenShows(SystemTips.GetTipsContent("WaitRoom_InvalidTeam")));
            Click("UI_Common/m_TipBox/m_OkButton");

            guest.Send(new TeamOperationReq { teamId = TeamId.Team2 });
            Assert.Equal(Protocols.Error.ErrorID.Success, guest.Wait<TeamOperationRsp>().errCode);
            // With the guest in Team2, each team holds one player and the start can go through.
            FramesUntil(() => Room.GetTeamIdById(guest.RoleId) == TeamId.Team2 && Room.TeamDic[TeamId.Team1].Count == 1, "one a team");
            Click("UI_WaitRoom/m_StateBtnManger/m_StateButton");
            // PrepareStartNtf carries the check key that the round report's digest is built from.
            PrepareStartNtf prepare = guest.Wait<PrepareStartNtf>();
            guest.Send(new PlayerChangeStateInSceneReq { state = (int)EDanceScenePlayerState.ToStart });
            guest.Wait<StartStageNtf>();
            // One round, ranked Perfect with 300 marks, reported only by the guest.
            ReportRoundInfoReq round = new ReportRoundInfoReq { curRound = 1, keyRank = ERoundRank.Perfect, mark = 300 };
            // The digest covers the check key with the mode, difficulty, play way and song from
            // the room's change-music notice.
            round.md5Bytes = round.MD5Encrypt(prepare.checkKey, info.mode, info.difficulty, info.playWay, info.musicId);
            round.listInfo.Add(new AuditionModeRoundInfo { rank = ERoundRank.Perfect, mark = 300 });
            guest.Send(round);
            guest.Send(new PlayerChangeStateInSceneReq { state = (int)EDanceScenePlayerState.ToEnd });
            FramesUntil(() => Showing(EWndID.UI_AuditionMode), "the team match");
            // Skips the rest of the match so the results window comes up.
            Click("UI_AuditionMode/m_SikpBtn");
            FramesUntil(() => Showing(EWndID.UI_Summarize), "the results");
            // The results list the red team first with the guest's 300 marks, and the blue team
            // after it with the host's 0, as the player never reported a round.
            string first = "UI_Summarize/m_RankItemContainers[1]/m_RankItemPrebs[1](Clone)";
            Assert.Equal("300", TextAt(first + "/m_TotalMarkText"));
            Assert.Equal("Red", TextAt(first + "/m_RedImg"));
            Assert.Equal("0", TextAt(first + "#2/m_TotalMarkText"));
            Assert.Equal("Blue", TextAt(first + "#2/m_BlueImg"));
        });
    }

    /// <summary>The host renames its open room and gives it a password: the room keeps both and shows its lock.</summary>
    [Fact]
    public void HostRenamesTheRoomAndLocksIt()
    {
        Serve(server =>
        {
            EnterWorld("dancer25");
            Click("NewWorldMap/GameHall_1");
            FramesUntil(() => Showing(EWndID.UI_DanceLobby), "the dance lobby");
            Click("UI_DanceLobby/m_BtnCreate");
            Write("UI_DanceLobby/m_CreateRoomUI/m_RoomNameInput", "Rumba");
            Click("UI_DanceLobby/m_CreateRoomUI/BtnOK");
            FramesUntil(() => Showing(EWndID.UI_WaitRoom), "the wait room");

            Click("UI_WaitRoom/m_RoomInfoClickArea");
            Write("UI_WaitRoom/m_ModifyRoomInfoWnd/m_RoomName", "Salsa");
            Write("UI_WaitRoom/m_ModifyRoomInfoWnd/m_RoomPassWord", "123");
            Click("UI_WaitRoom/m_ModifyRoomInfoWnd/BtnOK");
            // A rename is confirmed by a tip that carries the new name.
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("SceneNameChanged", "Salsa")), "the new name's tip");
            // Giving a password marks the room as having one, and the wait room shows the lock
            // image.
            Assert.True(Room.BriefInfo.hasPassword);
            Assert.NotNull(ScreenConsole.Find("UI_WaitRoom/m_LockImg"));
        });
    }

    /// <summary>A password that isn't digits and a room number that isn't a number are refused at once.</summary>
    [Fact]
    public void MistypedPasswordAndRoomNumberShowTipsAndSendNothing()
    {
        Serve(server =>
        {
            EnterWorld("dancer22");
            Click("NewWorldMap/GameHall_1");
            FramesUntil(() => Showing(EWndID.UI_DanceLobby), "the dance lobby");
            // Every body the game sends with these protocol IDs is recorded; both lists must stay
            // empty through the test.
            List<ProtoBody> creates = Record(ProtoID.CMD_SCENE_CREATESCENE_REQ);
            List<ProtoBody> joins = Record(ProtoID.CMD_SCENE_TRY_JOIN_SCENE_REQ);

            Click("UI_DanceLobby/m_BtnCreate");
            // "12a" has a letter, so the password is refused before any create request is sent.
            Write("UI_DanceLobby/m_CreateRoomUI/m_PasswordInput", "12a");
            Click("UI_DanceLobby/m_CreateRoomUI/BtnOK");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("ScenePwdNotFormattedCorrectly")), "the password tip");
            Click("UI_Common/m_TipBox/m_OkButton");

            // "1a" is not a number, so joining by room number is refused with a tip and no
            // try-join is sent.
            Write("UI_DanceLobby/m_RoomNo", "1a");
            Click("UI_DanceLobby/BtnJoinByNo");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("SceneNumberIsEmpty")), "the room number tip");
            // Half a second more of frames gives any request that was sent time to be recorded
            // before the lists are checked.
            Frames(0.5f);
            Assert.Empty(creates);
            Assert.Empty(joins);
        });
    }
}
