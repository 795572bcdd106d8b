namespace StaticData
{
    /// <summary>
    /// The ResType column of the produce tables: gem grading (synthesis) or halos.
    /// </summary>
    public enum ProduceResType
    {
        Grade = 0,
        Halos = 1,
    }
}
