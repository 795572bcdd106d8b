/// <summary>
/// Eight camera states; Random is zero and FixedPerspective is seven.
/// </summary>
public enum ESceneCameraState
{
    Random,
    Sequence,
    ShowTime,
    Fixed,
    TrueLove,
    TrueLoveShowTime,
    Perspective,
    FixedPerspective
}
