/// <summary>
/// EventNameDefine under the name the activity views use, with the activity event names they read.
/// </summary>
public sealed class EventStrings : EventNameDefine
{
    public const string L2U_Activity_PlayerActivityListStateNtf = "L2U_Activity_PlayerActivityListStateNtf";
    public const string L2U_Activity_PlayerActivityAvailableRewardsNtf = "L2U_Activity_PlayerActivityAvailableRewardsNtf";
    public const string L2U_PlayerOnlineRewardRefresh = "L2U_PlayerOnlineRewardRefresh";
    public const string L2U_PlayerGetActivityDiscountBuyRsp = "L2U_PlayerGetActivityDiscountBuyRsp";
}
