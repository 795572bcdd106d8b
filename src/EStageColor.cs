/// <summary>
/// Three colours: White zero, Yellow one, Green two.
/// </summary>
public enum EStageColor
{
    White,
    Yellow,
    Green
}
