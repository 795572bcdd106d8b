namespace StaticData
{
    /// <summary>
    /// The LogoType column of the multi-style cloth table: where the cloth comes from.
    /// </summary>
    public enum ETradEquipLogoType
    {
        None = 0,
        Puzzle = 1,
        Scratch = 2,
    }
}
