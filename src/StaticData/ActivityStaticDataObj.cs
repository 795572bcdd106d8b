namespace StaticData
{
    /// <summary>
    /// An activity table row; GetConfID gives the key the activity config is filed under.
    /// </summary>
    public interface ActivityStaticDataObj
    {
        int GetConfID();
    }
}
