/*
 * Protobuf-net contracts for the couple flow: a proposal request carrying the target id and an
 * oath, the proposer's reply with the target's id, name and oath, and the notification carrying
 * the applicant's id, name and oath. It also defines the answer and its reply, and a break-up
 * request with no fields. Each reply pairs an Error.ErrorID with the ids or names involved.
 */
using System;
using ProtoBuf;
using StaticData;

namespace Protocols
{
    #region PlayerApplyForCouple
    [ProtoContract]
    public class PlayerApplyForCoupleReq : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 targerPlayerId;
        [ProtoMember(2)]
        public string oath;  //誓言
    }

    [ProtoContract]
    public class PlayerApplyForCoupleRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;
        [ProtoMember(2)]
        public UInt64 targerPlayerId = 0;
        [ProtoMember(3)]
        public string targerPlayerName;
        [ProtoMember(4)]
        public string oath;  //誓言
    }

    [ProtoContract]
    public class PlayerApplyForCoupleNtf : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 applyPlayerId = 0;
        [ProtoMember(2)]
        public string applyPlayerName;
        [ProtoMember(3)]
        public string oath;  //誓言
    }
    #endregion


    #region 回应求婚
    [ProtoContract]
    public class PlayerAnswerApplyForCoupleReq : ProtoBody
    {
        /// <summary>
        /// The answer names the proposal it responds to by applyPlayerId, the same field name the
        /// proposal notification uses for the applicant.
        /// </summary>
        [ProtoMember(1)]
        public EAnswerType answerType;
        [ProtoMember(2)]
        public UInt64 applyPlayerId;
        [ProtoMember(3)]
        public string oath; // 誓言
    }

    [ProtoContract]
    public class PlayerAnswerApplyForCoupleRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;
        [ProtoMember(2)]
        public string applyPlayerName;
    }
    #endregion

    #region 分手
    [ProtoContract]
    public class PlayerBreakUpCoupleReq : ProtoBody
    {
    }
    #endregion
}
