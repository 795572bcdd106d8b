/*
 * Names one photo and its pixel size for a capture request.
 */
using UnityEngine;

public class PhotoTargetInfo
{
    #region propert
    public string PhotoName
    {
        get;
        set;
    }

    public Vector2 PhotoSize
    {
        get;
        set;
    }

    #endregion

}
