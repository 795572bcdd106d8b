/*
 * Declares the protobuf-net bodies for drama stages, camps, stamina (Thew) and stage rushes. Each
 * message is a ProtoBody subclass, and ProtoID binds it to a wire number. The record classes
 * (StarItemData, StageDataInfo, CampData and the No.1 player info) travel nested inside the
 * notices. The empty request classes carry no fields, so the id alone makes up the request.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocols
{
    /// <summary>One star goal of a drama stage: reached (flag 1) or not, and the count reached.</summary>
    [ProtoContract]
    public class StarItemData
    {
        /// <summary>
        /// The ProtoMember numbers are each field's identity on the wire: a field can be renamed
        /// freely, but renumbering it breaks agreement with the other side.
        /// </summary>
        [ProtoMember(1)]
        public int StarId;
        [ProtoMember(2)]
        public int flag;
        [ProtoMember(3)]
        public int count;
    }

    /// <summary>A drama stage's progress: stars won, best score and the star goals.</summary>
    [ProtoContract]
    public class StageDataInfo
    {
        [ProtoMember(1)]
        public int StageId;
        [ProtoMember(2)]
        public int Star;
        [ProtoMember(3)]
        public int Score;
        /// <summary>
        /// The initializer gives an empty list instead of null when a message carries no star
        /// goals.
        /// </summary>
        [ProtoMember(4)]
        public List<StarItemData> StarsData = new List<StarItemData>();
    }

    /// <summary>A camp's friendship, the stage reached and its rewards' states (ERewardState).</summary>
    [ProtoContract]
    public class CampData
    {
        [ProtoMember(1)]
        public int CampId;
        [ProtoMember(2)]
        public int FriendshipValue;
        [ProtoMember(3)]
        public int CurrentStageId;
        /// <summary>
        /// Reward states travel as plain ints, so a reader casts each one to ERewardState.
        /// </summary>
        [ProtoMember(4)]
        public List<int> RewardStates = new List<int>();
    }

    /// <summary>The best player of a drama stage.</summary>
    [ProtoContract]
    public class DatamaStageNo1PlayerInfo
    {
        [ProtoMember(1)]
        public ulong RoleId;
        /// <summary>
        /// ESex is encoded as its underlying integer value.
        /// </summary>
        [ProtoMember(2)]
        public ESex Sex;
        [ProtoMember(3)]
        public string HeadIcon;
        [ProtoMember(4)]
        public uint HeadFrameID;
    }

    /// <summary>
    /// Has no fields; PlayerStageInfoNtf is the reply that carries the full drama progress.
    /// </summary>
    [ProtoContract]
    public class PlayerStageInfoReq : ProtoBody
    {
    }

    /// <summary>All of the player's drama progress, sent on request.</summary>
    [ProtoContract]
    public class PlayerStageInfoNtf : ProtoBody
    {
        [ProtoMember(1)]
        public List<StageDataInfo> StageInfo = new List<StageDataInfo>();
        [ProtoMember(2)]
        public List<CampData> CampInfo = new List<CampData>();
        [ProtoMember(3)]
        public int Thew;
        [ProtoMember(4)]
        public int MaxThew;
        [ProtoMember(5)]
        public int ThewBuyTimes;
        /// <summary>
        /// This countdown is in seconds as a float, while the rush countdown in StageRushUpdateNtf
        /// is in milliseconds.
        /// </summary>
        [ProtoMember(6)]
        public float ThewRecoveryCountdownSec;
        /// <summary>
        /// A nested message with no initializer, so it is null whenever the server leaves it out,
        /// unlike the lists and dictionary here.
        /// </summary>
        [ProtoMember(7)]
        public StageRushUpdateNtf RushNtf;
        /// <summary>
        /// protobuf-net writes each dictionary entry as a key/value pair on the wire.
        /// </summary>
        [ProtoMember(8)]
        public Dictionary<int, DatamaStageNo1PlayerInfo> StageNo1PlayerInfoDict = new Dictionary<int, DatamaStageNo1PlayerInfo>();
    }

    [ProtoContract]
    public class StageUpdateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public StageDataInfo Data;
    }

    [ProtoContract]
    public class StageSceneStarItemUpdate : ProtoBody
    {
        /// <summary>
        /// Carries one StarItemData, the same shape as the entries in StageDataInfo.StarsData.
        /// </summary>
        [ProtoMember(1)]
        public StarItemData Item;
    }

    [ProtoContract]
    public class CampUpdateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public CampData Data;
    }

    [ProtoContract]
    public class DramaStageNo1UpdateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int StageId;
        [ProtoMember(2)]
        public DatamaStageNo1PlayerInfo No1PlayerInfo;
    }

    [ProtoContract]
    public class EnterStageReq : ProtoBody
    {
        [ProtoMember(1)]
        public int StageId;
    }

    [ProtoContract]
    public class EnterStageRsp : ProtoBody
    {
        /// <summary>
        /// Here the error field is named Error, while the buy and camp replies call it ErrorCode;
        /// all of them are Error.ErrorID at tag 1.
        /// </summary>
        [ProtoMember(1)]
        public Error.ErrorID Error;
        [ProtoMember(2)]
        public int StageId;
    }

    /// <summary>A drama stage ended: score, the star goals and the rewards (as the reward string).</summary>
    [ProtoContract]
    public class DramaStageEndNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int StageId;
        /// <summary>
        /// The snake-case name doesn't matter on the wire; only tag 2 does.
        /// </summary>
        [ProtoMember(2)]
        public bool is_time_out;
        [ProtoMember(3)]
        public int Score;
        [ProtoMember(4)]
        public List<StarItemData> Stars = new List<StarItemData>();
        /// <summary>
        /// The rewards arrive as one string rather than a structured list.
        /// </summary>
        [ProtoMember(5)]
        public string Rewards;
    }

    [ProtoContract]
    public class DramaThewNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int Thew;
        [ProtoMember(2)]
        public int MaxThew;
        [ProtoMember(3)]
        public int BuyTimes;
    }

    [ProtoContract]
    public class DramaThewCountdownResetNtf : ProtoBody
    {
        /// <summary>
        /// Carries Thew together with its restarted countdown; unlike DramaThewNtf, it has no
        /// MaxThew or buy count.
        /// </summary>
        [ProtoMember(1)]
        public int Thew;
        [ProtoMember(2)]
        public float ThewRecoveryCountdownSec;
    }

    /// <summary>
    /// Has no fields: sending this id is the whole purchase request.
    /// </summary>
    [ProtoContract]
    public class DramaBuyThewReq : ProtoBody
    {
    }

    [ProtoContract]
    public class DramaBuyThewRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID ErrorCode;
    }

    [ProtoContract]
    public class DramaCampRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public int CampId;
        /// <summary>
        /// The reply, DramaCampRewardRsp, sends a Friendship value back next to its error code.
        /// </summary>
        [ProtoMember(2)]
        public int Friendship;
    }

    [ProtoContract]
    public class DramaCampRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID ErrorCode;
        [ProtoMember(2)]
        public int Friendship;
    }

    #region stage rush (sweeping a won stage several times)

    [ProtoContract]
    public class StageStartRushReq : ProtoBody
    {
        [ProtoMember(1)]
        public int StageId;
        /// <summary>
        /// Times is the number of sweeps asked for, and StageRushUpdateNtf reports progress as
        /// TotalRushTimes and LeftRushTimes.
        /// </summary>
        [ProtoMember(2)]
        public int Times;
    }

    [ProtoContract]
    public class StageStartRushRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID Error;
    }

    [ProtoContract]
    public class StageStopRushReq : ProtoBody
    {
        [ProtoMember(1)]
        public int StageId;
    }

    [ProtoContract]
    public class StageStopRushRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID Error;
    }

    [ProtoContract]
    public class StageRushRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public int StageId;
    }

    [ProtoContract]
    public class StageRushRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID Error;
    }

    /// <summary>The rush's progress: times done and left, the countdown in milliseconds and the rewards so far.</summary>
    [ProtoContract]
    public class StageRushUpdateNtf : ProtoBody
    {
        /// <summary>
        /// Error sits at tag 1 in this notice too, so an update can carry a failure without a
        /// separate reply.
        /// </summary>
        [ProtoMember(1)]
        public Error.ErrorID Error;
        [ProtoMember(2)]
        public int StageId;
        [ProtoMember(3)]
        public ERushState RushState;
        [ProtoMember(4)]
        public int TotalRushTimes;
        [ProtoMember(5)]
        public int LeftRushTimes;
        /// <summary>
        /// Milliseconds as a float, so 1500 means one and a half seconds.
        /// </summary>
        [ProtoMember(6)]
        public float RushCountdownMS;
        [ProtoMember(7)]
        public string Rewards;
        /// <summary>
        /// A second string that is kept separate from Rewards.
        /// </summary>
        [ProtoMember(8)]
        public string RewardTips;
    }

    #endregion
}
