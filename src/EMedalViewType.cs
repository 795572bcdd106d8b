/// <summary>
/// Four medal view kinds, numbered Have zero through PlayerTitle three.
/// </summary>
public enum EMedalViewType
{
    Have,
    Head,
    PersonPanel,
    PlayerTitle
}
