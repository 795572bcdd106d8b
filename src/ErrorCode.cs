/// <summary>
/// Result codes with Succeed at zero; Loaded is six and Max is seven.
/// </summary>
public enum ErrorCode
{
    Succeed,
    ParamError,
    PicNotFound,
    InvalidMultiPart,
    OssAssumeRoleFailed,
    SessionIdAuthFailed,
    Loaded,
    Max
}
