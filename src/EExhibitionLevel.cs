/// <summary>
/// Exhibition levels: None is zero, Legend one, Epic two.
/// </summary>
public enum EExhibitionLevel
{
    None,
    Legend,
    Epic
}
