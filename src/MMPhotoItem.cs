/*
 * Displays one profile photo thumbnail and opens the big-photo window on request. The small image
 * comes from the local photo cache when it is present there and is downloaded otherwise.
 * InitImageItem records names and URLs and starts DisplayPhotoSmall on GameMain.maingame rather
 * than on this component, so the load keeps running while this object is inactive. RelaseImage
 * stops that coroutine, releases whichever loader was used and clears the stored names. The name
 * properties are what the cache lookups and the big-photo request key on.
 */
using System.Collections;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class MMPhotoItem : MonoBehaviour
{
    [SerializeField] private RawImage m_RawImage;
    [SerializeField] private Image m_SprImage;
    private OSSPhotoLoader m_PhotoLoader;
    private PhotoFtpLoader m_PhotoFtpLoader;
    private Coroutine m_Coroutine;

    private ulong m_RoleId;
    
    public string SmallPhotoName { get; set; }

    public string SmallPhotoUrl { get; set; }

    public string BigPhotoName { get; set; }

    public string BigPhotoUrl { get; set; }
    public void InitImageItem(string smallUrl, string bigUrl, EPhotoType photoType, ulong roleId)
    {
        if (m_SprImage != null)
        {
            m_SprImage.gameObject.SetActive(true);
            // Placeholder head sprite shown while the real photo loads.
            m_SprImage.sprite = CommonUI.Instance.GetHeadSprite(ESex.Max);
        }
        m_RoleId = roleId;
        SmallPhotoName = PhotoInfo.CreatePhotoName(smallUrl, roleId, photoType);
        SmallPhotoUrl = smallUrl;
        // With no big URL both big fields are cleared, which makes OnShowBigImage do nothing for
        // this item.
        if (bigUrl != null)
        {
            BigPhotoName = PhotoInfo.CreatePhotoName(bigUrl, roleId, photoType);
            BigPhotoUrl = bigUrl;
        }
        else
        {
            BigPhotoName = null;
            BigPhotoUrl = null;
        }
        m_Coroutine = GameMain.maingame.StartCoroutine(DisplayPhotoSmall());
    }

    private IEnumerator DisplayPhotoSmall()
    {
        IEnumerator itor = null;
        string savePath = GlobalDefine.AppDir + GlobalDefine.s_PhotoProfileDir;
        if (PhotoFtpLoader.JudgeHasTextureLocal(SmallPhotoName, savePath, EPhotoSize.Small))
        {
            m_PhotoFtpLoader = PhotoFtpLoader.LoadPhoto(SmallPhotoName, savePath, EPhotoSize.Small);
            itor = m_PhotoFtpLoader.LoadTextureLocal();
            // The loader's iterator is stepped by hand, waiting one frame per step; whatever it
            // yields is discarded rather than handed to Unity.
            while (itor.MoveNext())
            {
                yield return null;
            }
            m_RawImage.texture = m_PhotoFtpLoader.m_PhotoInfo.Texture;
            m_RawImage.gameObject.SetActive(true);
        }
        else
        {
            m_PhotoLoader = OSSPhotoLoader.DownLoadPhoto(SmallPhotoUrl);
            itor = m_PhotoLoader.DownloadPhoto();
            while (itor.MoveNext())
            {
                yield return null;
            }

            if (m_PhotoLoader.m_Sucessed)
            {
                // Only the main player's own downloaded photo is written to the local cache, and
                // only when no cached copy exists at this point.
                if (m_RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId &&
                    !PhotoFtpLoader.JudgeHasTextureLocal(SmallPhotoName, savePath, EPhotoSize.Small))
                {
                    PhotoFtpLoader.SaveAsLocalTexture(m_PhotoLoader.m_Bytes, SmallPhotoName, savePath, EPhotoSize.Small);
                }
                m_RawImage.texture = m_PhotoLoader.GetTexture;
                m_RawImage.gameObject.SetActive(true);
            }
            else
            {
                // A failed download hides the image instead of showing an empty texture.
                m_RawImage.gameObject.SetActive(false);
            }
        }
    }

    public void OnShowBigImage()
    {
        if (BigPhotoName!= null && BigPhotoUrl != null)
        {
            var sendMsg = new ShowPhotoInfo();
            sendMsg.PhotoType = EPhotoType.MMProfile;
            sendMsg.RoleId = m_RoleId;
            // The already loaded small texture is passed along with the big photo's name and URL.
            sendMsg.SmallPhotoTex = m_RawImage.texture;
            sendMsg.PhotoObjectName = BigPhotoName;
            sendMsg.BigPhotoUrl = BigPhotoUrl;
            sendMsg.IsOSSPhoto = false;
            UIManager.ShowUISync(EWndID.UI_ShowBigPhoto, sendMsg);
        }
    }

    public void RelaseImage()
    {
        if (m_SprImage != null)
        {
            m_SprImage.gameObject.SetActive(false);
        }
        if (m_Coroutine != null)
        {
            // Stopping first keeps the coroutine from touching m_RawImage or a loader after they
            // are released below.
            GameMain.maingame.StopCoroutine(m_Coroutine);
        }
        m_RawImage.gameObject.SetActive(false);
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
        SmallPhotoName = null;
        SmallPhotoUrl = null;
        BigPhotoName = null;
        BigPhotoUrl = null;
    }
}
