namespace StaticData
{
    /// <summary>
    /// One buff an item gives: the buff id and how long it lasts.
    /// </summary>
    public class BuffTemplate
    {
        public int Id;
        public int Time;
    }
}
