/*
 * Share photo view. It shows the last captured image and sends it to a chosen platform.
 * InitPhotoShot, started by ShareControl, reads the share type from ShareLogic and builds the
 * big-size file path from CaptureData. It loads the texture only if a local copy exists. QQ shares
 * first crop the image to a square and save it, WeChat shares send the path as is, and MOMO shares
 * call the platform method "shareFeedByApi". Free releases the loader when the panel closes.
 */
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class SharePhotoControl : MonoBehaviour
{
    [SerializeField]
    private RawImage m_PhotoTexture;

    [SerializeField]
    public Button m_MOMOBtn;

    private PhotoFtpLoader m_PhotoFtpLoader;

    private string m_FileName;

    private EPlayerShareType type;

    public System.Collections.IEnumerator InitPhotoShot(object uiData)
    {
        type = ShareLogic.Instance.EPShareType;

        m_FileName = CaptureData.capturedata.m_FileName;
        // The path is the relative path, a slash, the file name, then "_Big" and the photo
        // extension. The MOMO and WeChat shares use it.
        m_WholeFileName = CaptureData.capturedata.m_RelativePath+"/"+m_FileName+"_"+EPhotoSize.Big+GlobalDefine.PHOTO_EXTENSION;

        m_PhotoTexture.gameObject.SetActive(false);
        System.Collections.IEnumerator itor = null;

        // Without a local file, no loader is created, the enumerator stays null and the texture is
        // left hidden.
        if (PhotoFtpLoader.JudgeHasTextureLocal(m_FileName, CaptureData.capturedata.m_RelativePath, EPhotoSize.Big) == true)
        {
            m_PhotoFtpLoader = PhotoFtpLoader.LoadPhoto(m_FileName, CaptureData.capturedata.m_RelativePath, EPhotoSize.Big);
            itor = m_PhotoFtpLoader.LoadTextureLocal();
        }

        while (itor != null && itor.MoveNext()) yield return null;

        m_PhotoTexture.texture = m_PhotoFtpLoader != null ? m_PhotoFtpLoader.m_PhotoInfo.Texture : null;

        if (m_PhotoTexture.texture != null)
        {
            m_PhotoTexture.gameObject.SetActive(true);
        }

        if (PCommonLogic.PlatformID == EPID.MOMO)
        {
            m_MOMOBtn.gameObject.SetActive(true);
        }
        else
        {
            m_MOMOBtn.gameObject.SetActive(false);
        }
    }
    string m_WholeFileName;
    public string CutForSquare(Texture2D originalTexture)
    {
        string ret = string.Empty;
        if (originalTexture != null)
        {
            Texture2D texture = null;
            // Only landscape images are cropped, to the bottom-left height-by-height square. A
            // 1920x1080 capture keeps x 0 to 1079, giving 1080x1080. The result is saved with
            // SaveImage and the path returned uses the same big-size format.
            if (originalTexture.height < originalTexture.width)
            {
                texture = new Texture2D(Mathf.CeilToInt(originalTexture.height), Mathf.CeilToInt(originalTexture.height));
                for (int j = 0; j < originalTexture.height; j++)
                {
                    for (int i = 0; i < originalTexture.height; i++)
                    {
                        texture.SetPixel(i, j, originalTexture.GetPixel(i, j));
                    }
                }
                texture.Apply();
            }
            CaptureData.capturedata.SaveImage(texture);
            ret = CaptureData.capturedata.m_RelativePath + "/" + CaptureData.capturedata.m_FileName + "_" +
                  EPhotoSize.Big + GlobalDefine.PHOTO_EXTENSION;
        }
        return ret;
    }

    public void OnClickShareToMoMoBtn()
    {
        if (LoginLogic.loginLogic.MMUseData.UserType == EMMUserType.NormalUser)
        {
            // The current share type is replaced by the one stored on the previous MOMO share, and
            // this photo's type is stored for the next one.
            ShareLogic.Instance.EPShareType = ShareLogic.Instance.EPShareTypeTwice;
            ShareLogic.Instance.EPShareTypeTwice = type;
            PCommonLogic.CallPlatformMethod("shareFeedByApi", new string[] { GetContentByScenes(), m_WholeFileName });
        }
        else
        {
            // Users who are not EMMUserType.NormalUser get the BindGuestCanNotShare tip, and the
            // panel closes.
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("BindGuestCanNotShare"), false);
            CommonUI.Instance.ShareControl.HideUI();
        }
    }

    public void OnClickShareToQQBtn()
    {
        // The QQ share needs a loaded photo, because the crop reads the loader's texture.
        if (m_PhotoFtpLoader == null)
        {
            return;
        }
        byte platformType = (byte)SharePlatform.QQ;
        CommonUI.Instance.LoadingControl.ShowLoading(false);
        ShareLogic.Instance.SharePhoto(CutForSquare(m_PhotoFtpLoader.m_PhotoInfo.Texture), GetContentByScenes(), platformType.ToString(), type);
    }

    public void OnClickShareToWeChatBtn()
    {
        byte platformType = (byte)SharePlatform.WeChat;
        SharePhoto(platformType);
    }

    void SharePhoto(byte platForm)
    {
        CommonUI.Instance.LoadingControl.ShowLoading(false);
        ShareLogic.Instance.SharePhoto(m_WholeFileName, GetContentByScenes(), platForm.ToString(), type);
    }

    private string GetContentByScenes()
    {
        // The share text is the tip keyed by "PlayerShareType_" plus the share type's enum name.
        return SystemTips.GetTipsContent("PlayerShareType_" + type);
    }

    public void Free()
    {
        if (m_PhotoFtpLoader != null)
        {
            m_PhotoFtpLoader.RelaseLoader();
            m_PhotoFtpLoader = null;
        }
    }

}
