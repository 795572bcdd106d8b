// Code in the global namespace names the error ids as Error.ErrorID under `using Protocols;`,
// which imports no namespaces: this alias lets those files reach Protocols.Error.
global using Error = Protocols.Error;

namespace Protocols.Error
{
    /// <summary>
    /// The result code the server puts in its responses. 0 is success, under every name the
    /// callers use for it; the other codes name the failure, and their names are the keys of
    /// the tips shown for them (SystemTips.GetTipsContent(code.ToString())).
    /// </summary>
    public enum ErrorID
    {
        Success = 0,
        SUCCESS = 0,
        Succeed = 0,
        Succ = 0,
        OK = 0,
        NONE = 0,
        ERR_SUCCESS = 0,
        ERR_SUCCEED = 0,
        Error_Success = 0,
        ActiveScrapeLotteryRespCodeSeccussed = 0,

        ItemNotEnough = 1,
        ItemCannotUse,
        NotEnoughCurrencyM,
        PrivIsNotEnough,
        Filter_CheckFailed,
        Filter_ViolatePolicy,

        SceneIsNotValid = 100,
        StateIsNotValid,
        SceneIsFullOfStatus,
        OverMaxStatusCount,
        NotAllReady,

        SignIn_MonthInvalid = 200,
        SignIn_AlreadySignIn,

        DG_CreatingGroupNotEnoughItem = 300,
        War_EnrollClosed,

        DramaStage_BuyThew_Exceed_Max_Times = 400,

        Couple_PlayerOffline = 500,
        Couple_TargetRefuse,
        Couple_TargetNotSingle,
        Couple_TargetNotReachLevel,
        Couple_SameSex,
        Couple_PlayerSettingRefuse,
        Couple_OathInvalid,
        Couple_NotSingle,
        Couple_NotReachLevel,
        Couple_AlreadyApply,
        CoupleDateLevelNotEnough,
        CoupleDateInviteeLevelNotEnough,

        Party_StarBeach_Pickup_In_Cd = 600,
        Party_Item_Tickts_NotEnough,
        Party_Facility_Position_Already_Seat,

        AccountExist = 700,
        AccountOrPasswordError,
        RoleNameExist,
    }
}

namespace Protocols
{
    // The names below are the other names some callers give ErrorID's codes; each member is
    // the ErrorID itself, so it compares with the ErrorID fields of the responses.

    public static class ErrorCode
    {
        public const Error.ErrorID ERR_SUCCESS = Error.ErrorID.ERR_SUCCESS;
        public const Error.ErrorID ERR_SUCCEED = Error.ErrorID.ERR_SUCCEED;
        public const Error.ErrorID SUCCESSED = Error.ErrorID.Success;
        public const Error.ErrorID PROR_ERROR_NONE = Error.ErrorID.NONE;
    }

    public static class ErrorCodes
    {
        public const Error.ErrorID OK = Error.ErrorID.OK;
    }

    public static class ProtoErrorCode
    {
        public const Error.ErrorID SUCCESS = Error.ErrorID.SUCCESS;
    }

    public static class ErrorCodeEnum
    {
        public const Error.ErrorID Success = Error.ErrorID.Success;
    }

    public static class EErrorCode
    {
        public const Error.ErrorID EERR_OK = Error.ErrorID.OK;
    }

    public static class EWishErrorCode
    {
        public const Error.ErrorID EWishErrorCode_None = Error.ErrorID.NONE;
    }

    /// <summary>
    /// Names of the events the logic raises for the UI (Messenger / EventManager), as their
    /// listeners take them with ToString().
    /// </summary>
    public enum MsgID
    {
        L2U_Scene_PlayerCreateRsp,
        L2U_Scene_BriefInfoListRsp,
        L2U_Scene_JoinSceneFailRsp,
        L2U_Scene_RequirePwdNtf,
        L2U_Scene_PlayerQuickJoinSceneFailRsp,
        U2U_GuideEnabled,
    }
}
