/// <summary>
/// Four usage contexts, from PersonBoard zero to OperatePanelSeeClothes three.
/// </summary>
public enum EUseType
{
    PersonBoard,
    RankSingle,
    RankCouple,
    OperatePanelSeeClothes
}
