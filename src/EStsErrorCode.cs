/// <summary>
/// The name FaceItem gives the result codes of the photo server's token (OSSPhotoLoader.stsToken),
/// which are ErrorCode's.
/// </summary>
public static class EStsErrorCode
{
    public const ErrorCode Successed = ErrorCode.Succeed;
}
