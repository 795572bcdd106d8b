/*
 * Displays one thumbnail on a photo wall. RefreshImageItem records the photo, owner and group,
 * then picks a local cache directory by photo type (face or wall) and by whether the owner is the
 * local player. It then starts DisplayPhotoSmall on GameMain.maingame. The coroutine loads the
 * small image from the local cache when present; otherwise it downloads it and, for the local
 * player's own photos, saves it to the cache. RelaseImage stops the coroutine, frees whichever
 * loader was used and clears the references.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PhotoWallItem : MonoBehaviour
{
    public RawImage m_RawImage;

    [SerializeField]
    private GameObject m_HeadFlag;

    private OSSPhotoLoader m_PhotoLoader;
    PhotoFtpLoader m_PhotoFtpLoader;

    private Coroutine m_Coroutine;
    private ulong m_RoleId;
    [HideInInspector]
    public EPhotoType m_PhotoType;
    private PicGroup m_PicGroup;
    [HideInInspector]
    public string m_ObjectName;
    private bool isSelf = false;
    private string m_SavePath;

    /// <summary>
    /// Hides the image until a photo loads, and parents this item under the given transform.
    /// </summary>
    public void InitTempalte(Transform pTrans)
    {
        m_RawImage.gameObject.SetActive(false);
        RectTransform rectTran = GetComponent<RectTransform>();
        rectTran.SetParent(pTrans);
        GlobalFunc.InitialRectTransform(rectTran);
    }

    public void RefreshImageItem(string objectName, EPhotoType photoType, ulong roleId, PicGroup picGroup)
    {
        m_RoleId = roleId;
        m_PhotoType = photoType;
        m_ObjectName = objectName;
        m_PicGroup = picGroup;
        isSelf = m_RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        if (photoType == EPhotoType.Face)
        {
            if (isSelf)
            {
                m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_PhotoFaceMidDir;
            }
            else
            {
                m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_PhotoStrangeFaceMidDir;
            }
        }
        else
        {
            if (isSelf)
            {
                m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_PersonalPhotoWallDir;
            }
            else
            {
                m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_StrangePhotoWallDir;
            }
        }
        RefreshHeadFlag();
        // The coroutine runs on GameMain.maingame rather than this object, so deactivating the
        // item does not stop it; RelaseImage has to.
        m_Coroutine = GameMain.maingame.StartCoroutine(DisplayPhotoSmall());
        this.gameObject.SetActive(true);
    }

    public void RefreshHeadFlag()
    {
        m_HeadFlag.SetActive(m_PhotoType == EPhotoType.Face);
    }

    private IEnumerator DisplayPhotoSmall()
    {
        m_RawImage.gameObject.SetActive(false);
        IEnumerator itor = null;
        if (PhotoFtpLoader.JudgeHasTextureLocal(m_ObjectName, m_SavePath, EPhotoSize.Small))
        {
            m_PhotoFtpLoader = PhotoFtpLoader.LoadPhoto(m_ObjectName, m_SavePath, EPhotoSize.Small);
            itor = m_PhotoFtpLoader.LoadTextureLocal();
            // Steps the loader's enumerator by hand, one step per frame, so the texture is read
            // only after loading finishes.
            while (itor.MoveNext())
            {
                yield return null;
            }
            m_RawImage.texture = m_PhotoFtpLoader.m_PhotoInfo.Texture;
            m_RawImage.gameObject.SetActive(true);
        }
        else
        {
            m_PhotoLoader = OSSPhotoLoader.DownLoadPhoto(m_ObjectName, m_PhotoType, EPhotoSize.Small, m_RoleId);
            itor = m_PhotoLoader.DownloadPhoto();
            while (itor.MoveNext())
            {
                yield return null;
            }
            // A failed download leaves the image hidden.
            if (m_PhotoLoader.m_Sucessed)
            {
                // Only the local player's photos are written to the cache. The cache is checked
                // again first because the file may have appeared during the download.
                if (m_RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId && !PhotoFtpLoader.JudgeHasTextureLocal(m_ObjectName, m_SavePath, EPhotoSize.Small))
                {
                    PhotoFtpLoader.SaveAsLocalTexture(m_PhotoLoader.m_Bytes, m_ObjectName, m_SavePath, EPhotoSize.Small);
                }
                m_RawImage.texture = m_PhotoLoader.GetTexture;
                m_RawImage.gameObject.SetActive(true);
            }
            else
            {
                m_RawImage.gameObject.SetActive(false);
            }
        }
    }

    public void OnShowBigImage()
    {
        m_PicGroup.m_PersonalBoardControl.GetPicView().InitPicView(m_PicGroup, this);
    }

    /// <summary>
    /// The texture is set to null and the loaders are released, so the item can take a new photo
    /// through RefreshImageItem.
    /// </summary>
    public void RelaseImage()
    {
        if (m_Coroutine != null)
        {
            GameMain.maingame.StopCoroutine(m_Coroutine);
        }
        m_RawImage.gameObject.SetActive(false);
        m_RawImage.texture = null;

        if (m_PhotoFtpLoader != null)
        {
            m_PhotoFtpLoader.RelaseLoader();
            m_PhotoFtpLoader = null;
        }
        if (m_PhotoLoader != null)
        {
            m_PhotoLoader.RelaseLoader();
            m_PhotoLoader = null;
        }
        m_ObjectName = null;
        m_PicGroup = null;
    }
}
