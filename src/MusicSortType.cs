/// <summary>
/// Sort modes from None zero through BpmDescending three; Max is four.
/// </summary>
public enum MusicSortType
{
    None,
    Default,
    BpmAscending,
    BpmDescending,
    Max
}
