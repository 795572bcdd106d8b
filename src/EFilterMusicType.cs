/// <summary>
/// Music area filters; AllArea is zero and CollectArea, the last, is five.
/// </summary>
public enum EFilterMusicType
{
    AllArea,
    ChinaLandArea,
    JASKArea,
    WesternArea,
    SpecialArea,
    CollectArea
}
