/*
 * Shows a player's head portrait, falling back to a sex-based default sprite, plus an optional
 * head frame from an atlas. InitImageItem picks a cache folder and starts DisplayPhotoSmall on
 * GameMain.maingame, stopping any earlier run. That coroutine finds a photo name from the head
 * icon, the saved own-head string or the server's photo list. It then loads the small photo from
 * disk, or downloads it, saves it and loads it. SetHeadFrame starts an atlas load, and Update
 * applies the frame sprite once the atlas is ready. OnDisable releases the texture, the loaders
 * and the atlas.
 */
using System.Collections;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class FaceItem : MonoBehaviour
{
    [SerializeField]
    private RawImage m_RawImage;
    [SerializeField]
    public Image m_SprImage;
    private OSSPhotoLoader m_PhotoLoader = null;
    private PhotoFtpLoader m_PhotoFtpLoader = null;
    private string m_headIcon = string.Empty;
    private ESex m_Sex = ESex.Male;
    private Coroutine m_Coroutine = null;
    private ulong m_RoleId;
    /// <summary>
    /// Name of the photo currently shown. Null means none, which shows the placeholder on init and
    /// makes the next load treat any name as new.
    /// </summary>
    private string m_PhotoName = null;
    private string m_SavePathDir = string.Empty;
    private uint m_HeadFrameID = 0;
    public uint HeadFrameID
    {
        get
        {
            return m_HeadFrameID;
        }
    }
    /// <summary>
    /// Icon and frame id are stored before delegating so the coroutine and SetHeadFrame see them.
    /// SetHeadFrame runs after the sex is set because it picks the male or female frame icon.
    /// </summary>
    public void InitImageItem(ulong roleId, ESex sex, string headIcon, uint headFrameID)
    {
        m_headIcon = headIcon;
        m_HeadFrameID = headFrameID;
        m_Sex = sex;
        InitImageItem(roleId, sex);

        SetHeadFrame(m_HeadFrameID);
    }


    public void InitImageItem(ulong roleId, ESex sex, string headIcon)
    {
        m_headIcon = headIcon;

        InitImageItem(roleId, sex);
    }


    /// <summary>
    /// This overload does not touch m_headIcon, so an icon from an earlier call is still used.
    /// </summary>
    public void InitImageItem(ulong roleId, ESex sex)
    {
        // While no photo is shown, the ESex.Max sprite is displayed until the coroutine replaces
        // it.
        if (m_PhotoName == null)
        {
            m_RawImage.gameObject.SetActive(false);
            if (m_SprImage != null)
            {
                m_SprImage.gameObject.SetActive(true);
                m_SprImage.sprite = CommonUI.Instance.GetHeadSprite(ESex.Max);
            }
        }

        m_RoleId = roleId;
        m_Sex = sex;

        // The local player's and friends' photos are cached in one folder, and everyone else's in
        // another.
        if (m_RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId || FriendLogic.Instance.GetRelationById(m_RoleId) == ERelationType.Friend)
            m_SavePathDir = GlobalDefine.AppDir + GlobalDefine.s_PhotoFaceMidDir;
        else
            m_SavePathDir = GlobalDefine.AppDir + GlobalDefine.s_PhotoStrangeFaceMidDir;

        // A run still in progress is stopped and m_PhotoName is cleared, so the new run reloads
        // even if the name has not changed.
        if (m_Coroutine != null)
        {
            GameMain.maingame.StopCoroutine(m_Coroutine);
            m_Coroutine = null;
            m_PhotoName = null;
        }
        // The coroutine runs on GameMain.maingame, not on this component, so disabling this object
        // does not stop it. RelaseImage stops it explicitly.
        m_Coroutine = GameMain.maingame.StartCoroutine(DisplayPhotoSmall(roleId, sex));
    }

    IEnumerator DisplayPhotoSmall(ulong roleId, ESex sex)
    {
        // Without a successful token state nothing is loaded, and the placeholder stays.
        if (OSSPhotoLoader.stsToken.errorCode != EStsErrorCode.Successed)
        {
            m_Coroutine = null;
            yield break;
        }

        IEnumerator itor = null;
        bool isGetPhotoList = true;

        if(roleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            // For the local player, a saved head string equal to a sex name selects the default
            // sprite. Otherwise, if the small photo is both registered and on disk, it is loaded
            // from cache and the name lookup is skipped.
            if (OSSPhotoLoader.s_MyHeadStr == ESex.Male.ToString() || OSSPhotoLoader.s_MyHeadStr == ESex.Female.ToString())
            {
                isGetPhotoList = false;
                
                if (m_SprImage != null)
                {
                    m_SprImage.gameObject.SetActive(true);
                    m_SprImage.sprite = CommonUI.Instance.GetHeadSprite(sex);
                }                
                if(m_RawImage != null)
                    m_RawImage.gameObject.SetActive(false);
            }
            else if (string.IsNullOrEmpty(OSSPhotoLoader.s_MyHeadStr) == false
                && PhotoFtpLoader.Contains(m_SavePathDir + "/" + OSSPhotoLoader.s_MyHeadStr + "_" + EPhotoSize.Small)
                && PhotoFtpLoader.JudgeHasTextureLocal(OSSPhotoLoader.s_MyHeadStr, m_SavePathDir, EPhotoSize.Small))
            {
                isGetPhotoList = false;
                m_PhotoName = OSSPhotoLoader.s_MyHeadStr;
                m_PhotoFtpLoader = PhotoFtpLoader.LoadPhoto(m_PhotoName, m_SavePathDir, EPhotoSize.Small);
                itor = m_PhotoFtpLoader.LoadTextureLocal();
                // The inner enumerator is stepped once per frame, so its work finishes inside this
                // coroutine.
                while (itor.MoveNext())
                    yield return null;
                m_RawImage.texture = m_PhotoFtpLoader.m_PhotoInfo.Texture;
                m_RawImage.gameObject.SetActive(true);
                if(m_SprImage != null)
                    m_SprImage.gameObject.SetActive(false);
            }
        }

        if (isGetPhotoList)
        {
            // A head icon that starts with "http" is ignored. The name is then taken from the
            // first picture in the server's photo list, if it has any.
            string newPhotoName = (!string.IsNullOrEmpty(m_headIcon)) ? m_headIcon : string.Empty;
            newPhotoName = (newPhotoName.StartsWith("http")) ? string.Empty : newPhotoName;

            if (string.IsNullOrEmpty(newPhotoName))
            {
                OSSPhotoLoader getPhotoLoader = OSSPhotoLoader.GetPhotoList(roleId, EPhotoType.Face, LoginLogic.loginLogic.ServerZoneId);
                itor = getPhotoLoader.GetPhotoList();
                while (itor.MoveNext())
                    yield return null;
                if (getPhotoLoader.m_Sucessed && getPhotoLoader.m_PhotoListResult.PictureCount > 0)
                    newPhotoName = getPhotoLoader.m_PhotoListResult.pictureNameList[0];
                getPhotoLoader.RelaseLoader();
            }

            if (!string.IsNullOrEmpty(newPhotoName))
            {                
                // If the name matches the photo already shown, nothing is reloaded.
                if (m_PhotoName != newPhotoName)
                {
                    m_PhotoName = newPhotoName;

                    // Keeps the local player's saved head string in step with the name just found.
                    if(roleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId
                        && OSSPhotoLoader.s_MyHeadStr != newPhotoName)
                    {
                        OSSPhotoLoader.s_MyHeadStr = newPhotoName;
                    }

                    bool photoReady = true;
                    // A cached small photo is loaded from disk. Otherwise the photo is downloaded,
                    // written to the cache folder and then loaded from disk.
                    if (PhotoFtpLoader.JudgeHasTextureLocal(m_PhotoName, m_SavePathDir, EPhotoSize.Small))
                    {
                        m_PhotoFtpLoader = PhotoFtpLoader.LoadPhoto(m_PhotoName, m_SavePathDir, EPhotoSize.Small);
                        itor = m_PhotoFtpLoader.LoadTextureLocal();
                        while (itor.MoveNext())
                            yield return null;
                    }
                    else
                    {
                        m_PhotoLoader = OSSPhotoLoader.DownLoadPhoto(m_PhotoName, EPhotoType.Face, EPhotoSize.Small, roleId);
                        itor = m_PhotoLoader.DownloadPhoto();
                        while (itor.MoveNext())
                            yield return null;
                        // If the download fails, m_PhotoFtpLoader may still hold an earlier
                        // loader, so the default sprite is shown instead of its texture.
                        if (m_PhotoLoader.m_Sucessed)
                        {
                            PhotoFtpLoader.SaveAsLocalTexture(m_PhotoLoader.m_Bytes, m_PhotoName, m_SavePathDir, EPhotoSize.Small);
                            m_PhotoFtpLoader = PhotoFtpLoader.LoadPhoto(m_PhotoName, m_SavePathDir, EPhotoSize.Small);
                            itor = m_PhotoFtpLoader.LoadTextureLocal();
                            while (itor.MoveNext())
                                yield return null;
                        }
                        else
                        {
                            photoReady = false;
                        }
                    }
                    if (!photoReady)
                    {
                        ShowDefaultHead(sex);
                    }
                    else if (m_PhotoFtpLoader != null)
                    {
                        m_RawImage.texture = m_PhotoFtpLoader.m_PhotoInfo.Texture;
                        m_RawImage.gameObject.SetActive(true);
                        if(m_SprImage != null)
                            m_SprImage.gameObject.SetActive(false);
                    }
                }
                else
                {
                    GlobalFunc.Log("the same" + m_PhotoName);
                }
            }
            else
            {
                // No photo name could be found, so the default sprite is shown.
                ShowDefaultHead(sex);
            }
        }
    }

    /// <summary>
    /// Clears m_PhotoName so that the next load treats any name as new.
    /// </summary>
    private void ShowDefaultHead(ESex sex)
    {
        if (m_SprImage != null)
        {
            m_SprImage.gameObject.SetActive(true);
            m_SprImage.sprite = CommonUI.Instance.GetHeadSprite(sex);
        }
        if(m_RawImage != null)
            m_RawImage.gameObject.SetActive(false);
        m_PhotoName = null;
    }

    /// <summary>
    /// Only the local player's own portrait opens the large photo view.
    /// </summary>
    public void OnShowBigImage()
    {
        if (m_RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId) return;
        ShowPhotoInfo showPhotoInfo = new ShowPhotoInfo();
        showPhotoInfo.PhotoType = EPhotoType.Face;
        showPhotoInfo.RoleId = m_RoleId;
        showPhotoInfo.SmallPhotoTex = m_RawImage.texture;
        showPhotoInfo.IsOSSPhoto = true;
        showPhotoInfo.Sex = m_Sex;
        if (m_PhotoName != null)
            showPhotoInfo.PhotoObjectName = m_PhotoName;
        else
            showPhotoInfo.PhotoObjectName = string.Empty;

        UIManager.ShowUISync(EWndID.UI_ShowBigPhoto, showPhotoInfo);
    }

    /// <summary>
    /// Destroys the shown texture, stops the coroutine and releases both loaders and the atlas.
    /// Setting _iconSet false with no atlas leaves Update idle until SetHeadFrame runs again.
    /// </summary>
    public void RelaseImage()
    {
        if (m_SprImage != null)
        {
            m_SprImage.gameObject.SetActive(false);
        }

        if (m_Coroutine != null && GameMain.maingame != null)
        {
            GameMain.maingame.StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }

        if (m_RawImage != null)
        {
            Texture rawTex = m_RawImage.texture;
            if (rawTex != null)
            {
                Object.DestroyObject(rawTex);
            }
            m_RawImage.texture = null;
            m_RawImage.gameObject.SetActive(false);
        }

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

        m_headIcon = null;
        m_PhotoName = null;
        m_RoleId = 0;

        if (_atlasLoader != null)
        {
            _atlasLoader.ReleaseAtlas();
            _atlasLoader = null;
        }
        _iconSet = false;
    }

    public Image m_HeadFrame;
    public Image m_OrgHeadFrame;
    AtlasLoader _atlasLoader;
    string _iconName = string.Empty;
    /// <summary>
    /// Starts true, so Update does nothing until SetHeadFrame queues an atlas.
    /// </summary>
    bool _iconSet = true;

    public void SetHeadFrame(uint headFrameID)
    {
        StaticData.HeadFrameStaticData headFrameStaticData = HeadFrameLogic.Instance.GetHeadFrameStaticDataById(headFrameID);
        if (headFrameStaticData != null)
        {
            // Any sex other than Female uses the male icon.
            string iconName = m_Sex != ESex.Female ? headFrameStaticData.MaleIcon : headFrameStaticData.FemaleIcon;
            string atlasPath = headFrameStaticData.IconPath;
            _iconName = iconName;
            if (! string.IsNullOrEmpty(atlasPath) && ! string.IsNullOrEmpty(_iconName))
            {
                // The atlas loads over later frames, and Update applies the sprite once AssetReady
                // is true.
                _atlasLoader = AtlasLoader.LoadAtlas(atlasPath);
                _iconSet = false;
            }
        }
        else
        {
            // For an unknown frame id, the custom frame is hidden and the original frame image is
            // re-enabled.
            if (m_HeadFrame != null) m_HeadFrame.gameObject.SetActive(false);
            if (m_OrgHeadFrame != null) m_OrgHeadFrame.enabled = true;
            if (_atlasLoader != null)
            {
                _atlasLoader.ReleaseAtlas();
                _atlasLoader = null;
            }
            _iconSet = false;
        }
    }

    private void Update()
    {
        // Runs once per queued atlas. The sprite is looked up by its lower-cased name, and if it
        // is missing the original frame is shown instead.
        if (!_iconSet && _atlasLoader != null && _atlasLoader.AssetReady)
        {
            string iconName = _iconName.ToLower();
            Sprite headFrameSprite = _atlasLoader.GetSprite(iconName);
            if (m_HeadFrame != null)
            {
				if (headFrameSprite != null)
				{
					m_HeadFrame.sprite = headFrameSprite;
                    m_HeadFrame.gameObject.SetActive(true);
                    if (m_OrgHeadFrame != null) m_OrgHeadFrame.enabled = false;
                }
                else
                {
                    m_HeadFrame.gameObject.SetActive(false);
                    if (m_OrgHeadFrame != null) m_OrgHeadFrame.enabled = true;
                }
            }
            _iconSet = true;
        }
    }

    private void OnDisable()
    {
        RelaseImage();
    }

    public RawImage RawImage()
    {
        return m_RawImage;
    }

    public Image SprImage()
    {
        return m_SprImage;
    }
}
