/*
 * Drives the client's chat UI against a running game server, with a second connected player whose
 * protocol traffic the tests control directly. OtherPlayer opens its own TCP session to the gate
 * port. It registers, logs in, creates and selects a role, and then keeps every message it
 * receives in Received. Its Wait runs the game's frames through FramesUntil until a matching
 * message has arrived. Each ChatTests fact runs inside Serve and enters the world as the main
 * player, which acts by clicks and writes. It then creates an OtherPlayer, which sends raw
 * requests and is disconnected when its using block ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Protocols;
using Xunit;
using static GameDriver;

/// <summary>
/// A second player on the server stand-in, as a second device plays it: the game's own protocol
/// classes and session, the test sending its requests; it registers, creates a role and enters
/// the world.
/// </summary>
public sealed class OtherPlayer : IDisposable
{
    /// <summary>
    /// Owned by this player: the constructor starts it and Dispose disconnects it.
    /// </summary>
    private readonly Network.Session m_Session;
    /// <summary>
    /// Every body received, in arrival order. It is never trimmed here, so Wait also matches
    /// messages that arrived before it was called.
    /// </summary>
    public readonly List<ProtoBody> Received = new List<ProtoBody>();
    /// <summary>
    /// The role name is the account with "Role" appended, e.g. "chatter2Role" for account
    /// "chatter2".
    /// </summary>
    public readonly string Name;
    /// <summary>
    /// The role id from CreateRoleRsp, which tests use to find the role on the server and to
    /// address requests to it.
    /// </summary>
    public readonly ulong RoleId;

    /// <summary>
    /// The whole entry handshake runs here, with each step's reply waited on in game frames, so the
    /// role is in the world once the constructor returns.
    /// </summary>
    public OtherPlayer(string account)
    {
        Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // The server must already be listening on the gate port, so players are created inside
        // Serve.
        sock.Connect(IPAddress.Loopback, SystemSetting.GatePort);
        m_Session = new Network.Session(0, sock, true);
        m_Session.Start();
        // Account creation is not waited on. The login request follows on the same ordered stream,
        // and only its reply is waited for.
        Send(new CreateAccountReq { account = account, password = "abc123" });
        Send(new UserLoginReq { account = account, password = "abc123" });
        Wait<UserLoginRsp>();
        Name = account + "Role";
        Send(new CreateRoleReq { roleName = Name, sex = ESex.Female });
        RoleId = Wait<CreateRoleRsp>().roleInfo.roleID;
        Send(new SelectRoleReq { roleID = RoleId });
        Wait<RoleLoginNtf>();
    }

    public void Send(ProtoBody body)
    {
        // Each body is wrapped in a Protocol and serialized into a fresh stream, which is disposed
        // once the session has taken the message.
        using (MemoryStream stream = new MemoryStream())
        {
            new Protocol(body).Serialize(stream);
            m_Session.SendMessage(stream);
        }
    }

    /// <summary>
    /// The first message of this type (that passes the test) received so far, running the game's
    /// frames until it comes.
    /// </summary>
    public T Wait<T>(Func<T, bool> test = null) where T : ProtoBody
    {
        // Set inside the frame test below and read after FramesUntil returns.
        T found = null;
        FramesUntil(() =>
        {
            // Drains every queued message each frame, so messages of other types are kept in
            // Received instead of being lost while this one is awaited.
            for (Protocol msg; (msg = m_Session.GetMessage()) != null;)
            {
                Received.Add(msg.GetBody());
            }
            // Searches all of Received, not just this frame's arrivals, and returns the oldest
            // match.
            found = Received.OfType<T>().FirstOrDefault(m => test == null || test(m));
            return found != null;
        }, "the other player gets a " + typeof(T).Name);
        return found;
    }

    public void Dispose()
    {
        m_Session.DisconnectImmediately();
    }
}

/// <summary>
/// Chat: the world's mini chat opens the half chat, where the player types and sends; lines come
/// back to both players through the server stand-in.
/// </summary>
[Collection("ClientNet")]
public class ChatTests
{
    /// <summary>
    /// Path prefix of the half chat window, shared by the UI steps below.
    /// </summary>
    private const string HalfChat = "UI_World/m_HalfChatControl";

    [Fact]
    public void CityLinesReachBothPlayersAndMistakesSendNothing()
    {
        Serve(server =>
        {
            // The main player's name, used later to tell its own notice apart from the other
            // player's.
            string name = EnterWorld("chatter1");
            using (OtherPlayer other = new OtherPlayer("chatter2"))
            {
                other.Send(new PlayerChatReq { channel = EChatChannel.City, message = "hi there" });
                // The mini chat shows the sender, a full-width colon and the text, e.g.
                // "chatter2Role：hi there".
                FramesUntil(() => ScreenShows(other.Name + "：hi there"), "the other's city line comes to the mini chat");

                // The list for the chat request id must still be empty after both rejected sends,
                // so both rejections have to happen before any request leaves the client.
                List<ProtoBody> sent = Record(ProtoID.CMD_CHAT_PLAYER_REQ);
                Click("UI_World/m_ChatAttachPoint/m_MiniChatControl");
                FramesUntil(() => At(HalfChat).activeInHierarchy, "the mini chat opens the half chat");
                Enter("toggle " + HalfChat + "/m_ChatTagToggles[5]");
                FramesUntil(() => ScreenShows("hi there"), "the city tag shows the city's lines");

                // Checked right after the click without running frames, so the empty-line tip must
                // appear during the click itself.
                Write(HalfChat + "/m_SendText", string.Empty);
                Click(HalfChat + "/m_SendBtn");
                Assert.True(ScreenShows(SystemTips.GetTipsContent("HalfChat_Input")), "an empty line gets its tip");
                // 61 characters, one more than the 60 the tip's wait message names.
                Write(HalfChat + "/m_SendText", new string('a', 61));
                Click(HalfChat + "/m_SendBtn");
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("HalfChat_NotSendLong")), "a line over 60 characters gets its tip");
                Assert.Empty(sent);

                Write(HalfChat + "/m_SendText", "hello city");
                Click(HalfChat + "/m_SendBtn");
                // Matches on the sender's name, skipping the other player's own "hi there" notice,
                // which is also in Received.
                PlayerChatNtf heard = other.Wait<PlayerChatNtf>(n => n.info.name == name);
                Assert.Equal(EChatChannel.City, heard.req.channel);
                Assert.Equal("hello city", heard.req.message);
                FramesUntil(() => ScreenShows("hello city"), "the sender's half chat shows its own line");
            }
        });
    }

    [Fact]
    public void CurrentLinesReachTheRolesWhereTheRoleIsNowAndTheHalfChatClosesToTheMiniChat()
    {
        Serve(server =>
        {
            EnterWorld("chatter5");
            using (OtherPlayer other = new OtherPlayer("chatter6"))
            {
                other.Send(new PlayerChatReq { channel = EChatChannel.Current, message = "in the world" });
                // Both roles start in the world, so a Current line reaches the main player.
                FramesUntil(() => ScreenShows(other.Name + "：in the world"), "a Current line in the same place and line comes (the home areas differ)");

                // The other moves to the dance lobby before its next Current line, so that line
                // comes from another place.
                other.Send(new PlayerChangeLocationReq { location = EPlayerMapLocation.DANCELOBBY });
                other.Send(new PlayerChatReq { channel = EChatChannel.Current, message = "in the lobby" });
                // A later city line serves as a marker: lines arrive in order, so once it shows,
                // the lobby line would already have shown had it been delivered.
                other.Send(new PlayerChatReq { channel = EChatChannel.City, message = "after" });
                FramesUntil(() => ScreenShows(other.Name + "：after"), "the city line after it comes");
                Assert.False(ScreenShows("in the lobby"), "a Current line from elsewhere stays there");

                Click("UI_World/m_ChatAttachPoint/m_MiniChatControl");
                // Opening the half chat removes the mini chat from the screen entirely, not just
                // hides it.
                FramesUntil(() => UnityEngine.ScreenConsole.Find("UI_World/m_ChatAttachPoint/m_MiniChatControl") == null, "the half chat takes the mini chat's place");
                Click(HalfChat + "/BtnClose");
                FramesUntil(() => UnityEngine.ScreenConsole.Find(HalfChat) == null && UnityEngine.ScreenConsole.Find("UI_World/m_ChatAttachPoint/m_MiniChatControl") != null,
                    "the close hides the half chat and the mini chat comes back");
            }
        });
    }

    [Fact]
    public void DanceGroupLineWithoutAGroupGetsItsTipAndReachesNoOne()
    {
        Serve(server =>
        {
            EnterWorld("chatter3");
            using (OtherPlayer other = new OtherPlayer("chatter4"))
            {
                Click("UI_World/m_ChatAttachPoint/m_MiniChatControl");
                // Tag 4 sends to the dance group channel, which this role cannot use without a
                // group.
                Enter("toggle " + HalfChat + "/m_ChatTagToggles[4]");
                Write(HalfChat + "/m_SendText", "anyone in the group?");
                Click(HalfChat + "/m_SendBtn");
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Chat_NoDanceGroup")), "the refusal is told as no dance group");

                // Another marker: the group line would have reached the other before its own city
                // line. Once that line is back, a missing DanceGroup notice in Received means none
                // was sent.
                other.Send(new PlayerChatReq { channel = EChatChannel.City, message = "after" });
                other.Wait<PlayerChatNtf>(n => n.req.message == "after");
                Assert.DoesNotContain(other.Received, m => m is PlayerChatNtf && ((PlayerChatNtf)m).req.channel == EChatChannel.DanceGroup);
            }
        });
    }

    [Fact]
    public void OnceTheHalfChatsRowsAreFullANewLineTakesTheOldestRow()
    {
        Serve(server =>
        {
            EnterWorld("chatter7");
            using (OtherPlayer other = new OtherPlayer("chatter8"))
            {
                Click("UI_World/m_ChatAttachPoint/m_MiniChatControl");
                FramesUntil(() => At(HalfChat).activeInHierarchy, "the mini chat opens the half chat");
                Enter("toggle " + HalfChat + "/m_ChatTagToggles[5]");
                // The half chat builds twenty rows; the twenty-first line is shown in the oldest one's place.
                for (int i = 1; i <= 21; i++)
                {
                    // Twenty-one lines are sent, one more than the twenty rows, so the last can
                    // only show by reusing a row.
                    other.Send(new PlayerChatReq { channel = EChatChannel.City, message = "line " + i });
                }
                // Passing false counts only active Text components, so a hidden row holding the
                // text would not pass.
                FramesUntil(() => At(HalfChat).GetComponentsInChildren<UnityEngine.UI.Text>(false).Any(t => t.text != null && t.text.Contains("line 21")),
                    "the newest line is shown once the rows are full");
            }
        });
    }
}
