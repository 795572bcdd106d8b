/// <summary>
/// Three values: male is zero, female one, and the unknown entry two.
/// </summary>
public enum EMDKSexType
{
    MDKSexTypeMale,
    MDKSexTypeFemale,
    MDKSexTypeUnknow
}
