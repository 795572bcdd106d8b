namespace StaticData
{
    /// <summary>
    /// What a scene entity spawned in a party scene is.
    /// </summary>
    public enum EntityType
    {
        None = 0,
        Item = 1,
        NPC = 2,
        Facility = 3,
    }
}
