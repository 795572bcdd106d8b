using Protocols;

/// <summary>
/// The name UpgradeAwardBox gives the gift behaviours it reports (PlayerBehaviourReportReq),
/// which are EPlayerBehaviourID's.
/// </summary>
public static class ePlayerBehaviourType
{
    public const EPlayerBehaviourID BT_Enough_Gift_20 = EPlayerBehaviourID.BT_Enough_Gift_20;
    public const EPlayerBehaviourID BT_Enough_Gift_50 = EPlayerBehaviourID.BT_Enough_Gift_50;
    public const EPlayerBehaviourID BT_Enough_Gift_80 = EPlayerBehaviourID.BT_Enough_Gift_80;
    public const EPlayerBehaviourID BT_Enough_Gift_20_Get = EPlayerBehaviourID.BT_Enough_Gift_20_Get;
    public const EPlayerBehaviourID BT_Enough_Gift_50_Get = EPlayerBehaviourID.BT_Enough_Gift_50_Get;
    public const EPlayerBehaviourID BT_Enough_Gift_80_Get = EPlayerBehaviourID.BT_Enough_Gift_80_Get;
}
