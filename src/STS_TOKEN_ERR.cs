/// <summary>
/// The name GameMain gives the result codes of the photo server's token (OSSPhotoLoader.stsToken),
/// which are ErrorCode's.
/// </summary>
public static class STS_TOKEN_ERR
{
    public const ErrorCode ERR_NONE = ErrorCode.Succeed;
}
