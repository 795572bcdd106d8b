namespace StaticData
{
    /// <summary>
    /// Kind of an auction activity: the open auction or the dark (sealed) one.
    /// </summary>
    public enum AUCTION_TYPE
    {
        INVALID = -1,
        NULL = 0,
        AUCTION = 1,
        AUCTION_DARK = 2,
    }
}
