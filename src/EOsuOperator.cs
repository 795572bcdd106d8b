/// <summary>
/// Six input kinds, from OneClick zero to CurveSlide five; Max is six.
/// </summary>
public enum EOsuOperator
{
    OneClick,
    MultiClick,
    LongPress,
    OneSlide,
    LineSlide,
    CurveSlide,
    Max
}
