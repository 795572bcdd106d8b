/// <summary>
/// Two display styles: TipBox is zero and BubbleTips one.
/// </summary>
public enum EShowType
{
    TipBox,
    BubbleTips
}
