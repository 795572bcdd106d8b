/*
 * Defines the protobuf-net message contracts that client and server exchange for scenes. They
 * cover listing scenes by page, joining, leaving and kicking, inviting, broadcasting attribute,
 * status, state and movement changes, and listing and switching game lines. Most types derive from
 * ProtoBody. A request is usually paired with a response, a failure response or a notice. One set
 * of messages serves every kind of scene: through ProtoInclude, a SceneBriefInfoNtf or
 * ScenePlayerDetailInfo on the wire may arrive as its dance, party or wedding subclass. Several
 * responses carry the request they answer inside them.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocols
{
    #region scene: brief info, players, join and leave

    /// <summary>
    /// A scene's brief info as the lobbies list it; each kind of scene sends its own subclass.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(DanceSceneBriefInfoNtf))]
    [ProtoInclude(101, typeof(PartySceneInfoNtf))]
    [ProtoInclude(102, typeof(WeddingSceneInfoNtf))]
    public class SceneBriefInfoNtf : ProtoBody
    {
        /// <summary>
        /// Tags 1 to 5 hold the base fields, and the subclasses travel under tags 100 to 102
        /// declared by ProtoInclude. protobuf-net needs those two sets of numbers to stay apart, so
        /// a new base field needs a tag outside both.
        /// </summary>
        [ProtoMember(1)]
        public int sceneId;
        [ProtoMember(2)]
        public int sceneIndex;
        [ProtoMember(3)]
        public string sceneName;
        [ProtoMember(4)]
        public bool hasPassword;
        /// <summary>
        /// state is a plain int rather than an enum, so any value the sender writes comes through
        /// unchanged.
        /// </summary>
        [ProtoMember(5)]
        public int state;
    }

    /// <summary>
    /// A player in a scene; each kind of scene sends its own subclass.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(DanceScenePlayerDetailInfo))]
    [ProtoInclude(101, typeof(PartyScenePlayerDetailInfo))]
    [ProtoInclude(102, typeof(WeddingScenePlayerDetailInfo))]
    public class ScenePlayerDetailInfo : ProtoBody
    {
        /// <summary>
        /// Every message in this file that names a player uses a ulong id, as here.
        /// </summary>
        [ProtoMember(1)]
        public ulong playerId;
        [ProtoMember(2)]
        public string playerName;
        [ProtoMember(3)]
        public int sex;
        [ProtoMember(4)]
        public bool bHost;
        /// <summary>ESceneState / EDanceScenePlayerState</summary>
        [ProtoMember(5)]
        public int state;
        /// <summary>the scene's player status enum (EDanceScenePlayerStatus, EPartyScenePlayerStatus, ...)</summary>
        [ProtoMember(6)]
        public int status;
        /// <summary>
        /// attrs has no initializer, so it stays null when the sender leaves tag 7 out.
        /// </summary>
        [ProtoMember(7)]
        public PlayerAttrClientNtf attrs;
    }

    /// <summary>
    /// A whole scene as its joiner gets it: its brief info and everyone in it.
    /// </summary>
    [ProtoContract]
    public class SceneDetailInfo
    {
        /// <summary>
        /// briefInfo may hold any SceneBriefInfoNtf subclass, because the base type lists them with
        /// ProtoInclude.
        /// </summary>
        [ProtoMember(1)]
        public SceneBriefInfoNtf briefInfo;
        /// <summary>
        /// The initializer creates the list, so a scene with no players deserializes to an empty
        /// list rather than null. protobuf-net adds incoming items to this existing list.
        /// </summary>
        [ProtoMember(2)]
        public List<ScenePlayerDetailInfo> listPlayerInfo = new List<ScenePlayerDetailInfo>();
    }

    /// <summary>
    /// One filter of a scene list request: condition and its parameter.
    /// </summary>
    [ProtoContract]
    public class SceneListFilterCond
    {
        /// <summary>
        /// Both fields are plain ints; a single list request can carry several of these conditions
        /// in listConds.
        /// </summary>
        [ProtoMember(1)]
        public int conditon;
        [ProtoMember(2)]
        public int param;
    }

    [ProtoContract]
    public class SceneBriefInfoListReq : ProtoBody
    {
        /// <summary>
        /// page picks the page to return, and the response reports the page it sent as curPageIndex
        /// together with totalPageCount.
        /// </summary>
        [ProtoMember(1)]
        public int page;
        [ProtoMember(2)]
        public List<SceneListFilterCond> listConds = new List<SceneListFilterCond>();
    }

    [ProtoContract]
    public class SceneBriefInfoListRsp : ProtoBody
    {
        /// <summary>
        /// Each element of listSceneInfo may be any SceneBriefInfoNtf subclass, tagged with the
        /// ProtoInclude number of its kind.
        /// </summary>
        [ProtoMember(1)]
        public int lobbySceneType;
        [ProtoMember(2)]
        public int curPageIndex;
        [ProtoMember(3)]
        public int totalPageCount;
        [ProtoMember(4)]
        public List<SceneBriefInfoNtf> listSceneInfo = new List<SceneBriefInfoNtf>();
    }

    /// <summary>
    /// The answer to a join: the scene joined (ESceneTypeDef) and, for rooms, its detail.
    /// </summary>
    [ProtoContract]
    public class PlayerJoinSceneRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int sceneType;
        /// <summary>
        /// sceneInfo has no initializer, so it is null whenever the sender leaves tag 2 out.
        /// </summary>
        [ProtoMember(2)]
        public SceneDetailInfo sceneInfo;
        /// <summary>
        /// mySubSceneIndex and status are plain ints sent alongside the scene, with no enum
        /// attached.
        /// </summary>
        [ProtoMember(3)]
        public int mySubSceneIndex;
        [ProtoMember(4)]
        public int status;
    }

    /// <summary>Another player joined the scene.</summary>
    [ProtoContract]
    public class PlayerJoinSceneNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int sceneId;
        /// <summary>
        /// playerInfo may be any ScenePlayerDetailInfo subclass, following the ProtoInclude list on
        /// that type.
        /// </summary>
        [ProtoMember(2)]
        public ScenePlayerDetailInfo playerInfo;
    }

    /// <summary>
    /// It has no members, so the message type alone carries the request and it serializes to an
    /// empty body.
    /// </summary>
    [ProtoContract]
    public class PlayerLeaveSceneReq : ProtoBody
    {
    }

    [ProtoContract]
    public class PlayerLeaveSceneNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int sceneId;
        [ProtoMember(2)]
        public ulong leavePlayerId;
        /// <summary>
        /// leaveSceneType is an int, unlike the enum-typed fields such as os and error elsewhere in
        /// this file.
        /// </summary>
        [ProtoMember(3)]
        public int leaveSceneType;
    }

    [ProtoContract]
    public class PlayerQuickJoinSceneReq : ProtoBody
    {
        /// <summary>
        /// protobuf-net writes an enum by its numeric value, so renumbering EDeviceOS changes what
        /// goes on the wire.
        /// </summary>
        [ProtoMember(1)]
        public EDeviceOS os;
    }

    /// <summary>
    /// Only the failure has its own message here, and it carries just an Error.ErrorID.
    /// </summary>
    [ProtoContract]
    public class PlayerQuickJoinSceneFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID error;
    }

    [ProtoContract]
    public class PlayerKickPlayerInSceneReq : ProtoBody
    {
        /// <summary>
        /// The kick flow spans three messages: this request naming the target, a failure response
        /// with an error code, and a notice naming the kicked player.
        /// </summary>
        [ProtoMember(1)]
        public ulong kickedPlayerId;
    }

    [ProtoContract]
    public class PlayerKickPlayerInSceneFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;
    }

    [ProtoContract]
    public class PlayerIsKickedInSceneNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong kickedPlayerId;
    }

    #endregion

    #region scene: invitations

    [ProtoContract]
    public class PlayerInvitePlayerJoinSceneReq : ProtoBody
    {
        /// <summary>
        /// The inviter sends only the invitee's id. The invitation notice and the invitee's answer
        /// below carry the rest of the exchange.
        /// </summary>
        [ProtoMember(1)]
        public ulong inviteePlayerId;
    }

    /// <summary>An invitation to the invitee: who asks, to which scene.</summary>
    [ProtoContract]
    public class PlayerInvitePlayerJoinSceneReqNtf : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerBaseInfo inviterInfo;
        [ProtoMember(2)]
        public int targetSceneId;
        [ProtoMember(3)]
        public string targetSceneName;
        [ProtoMember(4)]
        public int targetSceneIndex;
        /// <summary>ESceneTypeDef</summary>
        [ProtoMember(5)]
        public int targetSceneType;
        /// <summary>
        /// targetSceneMode is typed EDanceMode whatever kind of scene targetSceneType names.
        /// </summary>
        [ProtoMember(6)]
        public EDanceMode targetSceneMode;
    }

    /// <summary>The invitee's answer to an invitation.</summary>
    [ProtoContract]
    public class PlayerIsInvitedJoinSceneReqNtfRsp : ProtoBody
    {
        /// <summary>
        /// agreed carries the choice, while inviterPlayerId and sceneId say which invitation the
        /// answer is for.
        /// </summary>
        [ProtoMember(1)]
        public bool agreed;
        [ProtoMember(2)]
        public ulong inviterPlayerId;
        [ProtoMember(3)]
        public int sceneId;
        [ProtoMember(4)]
        public int status;
    }

    [ProtoContract]
    public class PlayerAgreeInvitedJoinSceneFailRsp : ProtoBody
    {
        /// <summary>
        /// The failure carries inviterPlayerId as well as the error, which ties it to a single
        /// invitation.
        /// </summary>
        [ProtoMember(1)]
        public Error.ErrorID errorCode;
        [ProtoMember(2)]
        public ulong inviterPlayerId;
    }

    [ProtoContract]
    public class GetInviteeListOfRandomReq : ProtoBody
    {
        [ProtoMember(1)]
        public int pageIndex;
    }

    [ProtoContract]
    public class GetInviteeListOfRandomRsp : ProtoBody
    {
        /// <summary>
        /// The response carries the whole request, so its pageIndex tells which page listInvitee
        /// holds out of totalPageCount.
        /// </summary>
        [ProtoMember(1)]
        public GetInviteeListOfRandomReq req;
        [ProtoMember(2)]
        public int totalPageCount;
        [ProtoMember(3)]
        public List<PlayerBaseInfo> listInvitee = new List<PlayerBaseInfo>();
    }

    /// <summary>The invitee refused the invitation.</summary>
    [ProtoContract]
    public class PlayerRefuseInvitedJoinSceneReqRsp : ProtoBody
    {
    }

    #endregion

    #region scene: attributes, status, state, moves

    [ProtoContract]
    public class SceneAttrChangeNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong playerId;
        /// <summary>
        /// protobuf-net sends a dictionary as repeated key and value entries, so an empty attrs
        /// adds nothing to the message.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<string, string> attrs = new Dictionary<string, string>();
    }

    [ProtoContract]
    public class PlayerChangeStatusReq : ProtoBody
    {
        /// <summary>
        /// targetPlayerId lets a request name a player other than the sender; status is the int
        /// value of a scene's player status.
        /// </summary>
        [ProtoMember(1)]
        public ulong targetPlayerId;
        [ProtoMember(2)]
        public int status;
    }

    [ProtoContract]
    public class PlayerChangeStatusNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong playerId;
        [ProtoMember(2)]
        public int status;
        /// <summary>
        /// The notice adds position and bHost, which the request does not carry.
        /// </summary>
        [ProtoMember(3)]
        public int position;
        [ProtoMember(4)]
        public bool bHost;
    }

    [ProtoContract]
    public class PlayerChangeStatusFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID error;
        /// <summary>
        /// The failure carries the request it answers, so the error can be matched to the target
        /// and the status that was asked for.
        /// </summary>
        [ProtoMember(2)]
        public PlayerChangeStatusReq req;
    }

    [ProtoContract]
    public class PlayerChangeStateInSceneReq : ProtoBody
    {
        /// <summary>
        /// state is a plain int, and the notice sent back pairs it with the changing player's id.
        /// </summary>
        [ProtoMember(1)]
        public int state;
    }

    [ProtoContract]
    public class PlayerChangeStateInSceneNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong playerId;
        [ProtoMember(2)]
        public int state;
    }

    [ProtoContract]
    public class PlayerChangeStateInSceneFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID error;
    }

    [ProtoContract]
    public class ScenePlayerMoveReq : ProtoBody
    {
        /// <summary>
        /// Position uses X, Y and Z, while direction has only X and Z, plus fOrient.
        /// </summary>
        [ProtoMember(1)]
        public int sceneID;
        [ProtoMember(2)]
        public float fOrient;
        [ProtoMember(3)]
        public float fDirectionX;
        [ProtoMember(4)]
        public float fDirectionZ;
        [ProtoMember(5)]
        public float fPosX;
        [ProtoMember(6)]
        public float fPosY;
        [ProtoMember(7)]
        public float fPosZ;
    }

    [ProtoContract]
    public class ScenePlayerMoveNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong movePlayerId;
        /// <summary>
        /// The notice carries the whole move request and adds the mover's id, so every coordinate
        /// is passed on as sent.
        /// </summary>
        [ProtoMember(2)]
        public ScenePlayerMoveReq req;
    }

    [ProtoContract]
    public class PlayerChangeLocationReq : ProtoBody
    {
        /// <summary>
        /// EPlayerMapLocation is written by its numeric value, as protobuf-net does with any enum.
        /// </summary>
        [ProtoMember(1)]
        public EPlayerMapLocation location;
    }

    #endregion

    #region lines

    /// <summary>
    /// Unlike the messages, GameLineInfo does not derive from ProtoBody; in this file it appears
    /// only in PlayerGetLineListRsp's list.
    /// </summary>
    [ProtoContract]
    public class GameLineInfo
    {
        [ProtoMember(1)]
        public int Id;
        [ProtoMember(2)]
        public string Name;
        [ProtoMember(3)]
        public EGameLineState State;
    }

    /// <summary>
    /// It has no members, so the message type alone asks for the line list.
    /// </summary>
    [ProtoContract]
    public class PlayerGetLineListReq : ProtoBody
    {
    }

    [ProtoContract]
    public class PlayerGetLineListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public List<GameLineInfo> listLine = new List<GameLineInfo>();
    }

    [ProtoContract]
    public class PlayerSwitchLineReq : ProtoBody
    {
        [ProtoMember(1)]
        public int lineId;
    }

    [ProtoContract]
    public class PlayerSwitchLineRsp : ProtoBody
    {
        /// <summary>
        /// One response serves both outcomes: error holds the result, which is
        /// Error.ErrorID.SUCCESS on success, and req carries the line that was asked for.
        /// </summary>
        [ProtoMember(1)]
        public Error.ErrorID error;
        [ProtoMember(2)]
        public PlayerSwitchLineReq req;
    }

    #endregion
}
