/// <summary>
/// Action kinds: None zero, VipFairy one, Recharge two.
/// </summary>
public enum EVipUIActionType
{
    None,
    VipFairy,
    Recharge
}
