using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Screenshots for sharing and saving: cameras render into a texture of the screen's size, and a
/// saved shot is named "time_roleId_ScreenShot" (the form PhotoInfo reads) under the share photo
/// folder, as "name_Big.png" (the texture's PNG bytes).
/// </summary>
public class CaptureData
{
    public static CaptureData capturedata = new CaptureData();

    public string m_FileName = string.Empty;
    public string m_RelativePath = string.Empty;

    public static Texture2D CaptureImage(Camera camera)
    {
        return CaptureImage(new List<Camera> { camera });
    }

    public static Texture2D CaptureImage(List<Camera> cameras)
    {
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        for (int i = 0; i < cameras.Count; ++i)
        {
            if (cameras[i] == null)
                continue;
            cameras[i].targetTexture = rt;
            cameras[i].Render();
            cameras[i].targetTexture = null;
        }
        RenderTexture.active = rt;
        Texture2D texture = new Texture2D(Screen.width, Screen.height);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        RenderTexture.active = null;
        rt.Release();
        capturedata.SaveImage(texture);
        return texture;
    }

    public void SaveImage(Texture2D texture)
    {
        m_RelativePath = GlobalDefine.SharePhotoDir;
        m_FileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "_" + (int)EPhotoType.ScreenShot;
        Directory.CreateDirectory(m_RelativePath);
        File.WriteAllBytes(m_RelativePath + "/" + m_FileName + "_" + EPhotoSize.Big + GlobalDefine.PHOTO_EXTENSION, texture.EncodeToPNG());
    }

    public string GetRelativePath()
    {
        return m_RelativePath;
    }
}
