namespace StaticData
{
    /// <summary>
    /// Who may wear an item, the Sex column of the item table.
    /// </summary>
    public enum EItemSex
    {
        Any = 0,
        Male = 1,
        Female = 2,
    }
}
