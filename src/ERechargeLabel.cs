/// <summary>
/// Corner tag of a recharge entry (RechargeStaticData.Label).
/// </summary>
public enum ERechargeLabel
{
    None = 0,
    Hot = 1,        //热卖
    Recommend = 2,  //推荐
}
