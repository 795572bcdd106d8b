/// <summary>
/// Emotion categories: None zero, then Wave, Emotion and Vip.
/// </summary>
public enum EEmotionType
{
    None,
    Wave,
    Emotion,
    Vip
}
