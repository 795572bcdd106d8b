/// <summary>
/// Two photo sizes; Small is zero and therefore the default.
/// </summary>
public enum EPhotoSize
{
    Small,
    Big
}
