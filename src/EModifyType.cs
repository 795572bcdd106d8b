/// <summary>
/// Two modify kinds: the summary is zero and the announcement is one.
/// </summary>
public enum EModifyType
{
    DGModifySummary,
    DGModifyAnnouncement
}
