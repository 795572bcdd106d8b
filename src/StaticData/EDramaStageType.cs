namespace StaticData
{
    /// <summary>
    /// The Type column of the drama stage table: a dance stage (boss) or a quest stage.
    /// </summary>
    public enum EDramaStageType
    {
        None = 0,
        Dance = 1,
        Quest = 2,
        EQuest = Quest,
    }
}
