namespace StaticData
{
    /// <summary>
    /// Log sink for the static-data loaders; a format string with its arguments.
    /// </summary>
    public delegate void WriteLogDelegate(string format, params object[] args);
}
