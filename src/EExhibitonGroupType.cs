/// <summary>
/// Group kinds: None zero, then Cloth one and Ornaments two.
/// </summary>
public enum EExhibitonGroupType
{
    None,
    Cloth,
    Ornaments
}
