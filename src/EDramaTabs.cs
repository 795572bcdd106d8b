/// <summary>
/// Tab selection with None at zero, then the map, reward and rank tabs.
/// </summary>
public enum EDramaTabs
{
    None,
    DramaMap,
    DramaReward,
    DramaRank
}
