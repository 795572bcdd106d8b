/*
 * Lets the player add a photo to a photo wall from the camera or the gallery. ShowPicAddView
 * stores the role, the photo type, the PicGroup used for duplicate checks and the callback to run
 * after upload. A capture button asks PCommonLogic for a 512x512 image. The result handler uploads
 * the saved file, saves a big local copy and passes the new object name to the callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PicAddView : MonoBehaviour
{
    private EPhotoType m_PhotoType;
    private ulong m_RoleId;
    private string m_SavePath;
    private PicAddEvent m_PicAddEnent;
    private PicGroup m_PicGroup;

    public PicAddView()
    {
    }

    public void ShowPicAddView(ulong roleId, EPhotoType photoType, PicAddEvent picAddEnent, PicGroup picGroup)
    {
        this.m_PhotoType = photoType;
        this.m_RoleId = roleId;
        switch (photoType)
        {
            case EPhotoType.PersonalPhotoWall:
            case EPhotoType.CouplePhotoWall:
            case EPhotoType.GuildPhotoWall:
                // All three wall types share the personal photo wall directory, and PicView looks
                // up big copies of the player's own wall photos in the same place.
                this.m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_PersonalPhotoWallDir;
                break;
            default:
                GlobalFunc.LogError(this.m_PhotoType + " is not available");
                break;
        }
        this.m_PicAddEnent = picAddEnent;
        this.m_PicGroup = picGroup;
        base.gameObject.SetActive(true);
    }

    public void OnClickClose()
    {
        base.gameObject.SetActive(false);
        this.m_RoleId = 0L;
        this.m_SavePath = null;
        this.m_PicAddEnent = null;
    }

    public void OnBtnCamera()
    {
        List<PhotoTargetInfo> list = new List<PhotoTargetInfo>();
        PhotoTargetInfo item = new PhotoTargetInfo();
        // The capture result is read back from a fixed file named after this PhotoName, so both
        // buttons must stay in step with the path in OnCaptureTextureResult.
        item.PhotoName = "CaptureTextureTmp";
        item.PhotoSize = Vector2.one * 512f;
        list.Add(item);
        PCommonLogic.CaptureTexture(new PCallback<string>(this.OnCaptureTextureResult), ECaptureType.Camera, list);
    }

    public void OnBtnPhoto()
    {
        List<PhotoTargetInfo> list = new List<PhotoTargetInfo>();
        PhotoTargetInfo item = new PhotoTargetInfo();
        item.PhotoName = "CaptureTextureTmp";
        item.PhotoSize = Vector2.one * 512f;
        list.Add(item);
        PCommonLogic.CaptureTexture(new PCallback<string>(this.OnCaptureTextureResult), ECaptureType.Photo, list);
    }

    private void OnCaptureTextureResult(string str)
    {
        string capturePath = GlobalDefine.AppDir + GlobalDefine.s_PhotoThirdMidDir + "/CaptureTextureTmp.jpg";
        if (File.Exists(capturePath))
        {
            // This runs on GameMain.maingame because the next line deactivates this view, which
            // would stop a coroutine started on this component.
            GameMain.maingame.StartCoroutine(this.UploadPhoto(capturePath));
            base.gameObject.SetActive(false);
        }
        else
        {
            GlobalFunc.LogError("file is not exist:" + capturePath);
        }
    }
    private IEnumerator UploadPhoto(string filePath)
    {
        byte[] buffer = File.ReadAllBytes(filePath);
        string objectName = PhotoInfo.CreatePhotoName(buffer, this.m_RoleId, this.m_PhotoType);
        // A name already shown on the group's wall is not uploaded again.
        if (!this.m_PicGroup.HaveThisPicture(objectName))
        {
            OSSPhotoLoader photoHttpLoader = OSSPhotoLoader.UploadPhoto(objectName, LoginLogic.loginLogic.ServerZoneId);
            IEnumerator enumerator = photoHttpLoader.UploadPhoto(buffer, this.m_PhotoType, this.m_RoleId, string.Empty);
            // Steps the loader's upload once per frame until it finishes.
            while (enumerator.MoveNext())
            {
                yield return null;
            }
            if (photoHttpLoader.m_Sucessed)
            {
                // Only a successful upload is cached locally and reported. When the view is opened
                // from a wall, the callback is PicGroup.OnHandleAddPic.
                PhotoFtpLoader.SaveAsLocalTexture(buffer, objectName, this.m_SavePath, EPhotoSize.Big);
                if (this.m_PicAddEnent != null)
                {
                    this.m_PicAddEnent(objectName);
                }
            }
        }
        else
        {
            GlobalFunc.LogError("upload the same picture failed!");
        }
    }
}
