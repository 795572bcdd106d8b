/// <summary>
/// The image slots of an activity news entry, left to right; maxSize is their count.
/// </summary>
public enum EIconState
{
    leftImage,
    middleImage,
    rightImage,
    maxSize,
}
