/*
 * Hands photo sharing to a Java share class, creating a new instance for each call.
 */
using UnityEngine;

public class PShareLogic
{

    public static void Share2MicroBlog(string filePath,string shareContent,string platform,string shareuiFlag = "0")
    {
        PAndroidInterface.CallMethod("com.ixlefen.share.IxlefenShareWeiBoInterface", "sharePhoto", filePath,shareContent,platform,shareuiFlag);
    }

    public static void Share2WeChat(string filePath)
    {
        // Passes only the file path, so the Java class must offer a one-argument sharePhoto.
        PAndroidInterface.CallMethod("com.ixlefen.share.IxlefenShareWeiBoInterface", "sharePhoto", filePath);
    }
}
