/*
 * Shows a role's photo at full size next to the main player's head-frame list. PrepareToShow reads
 * a ShowPhotoInfo, picks the cache folder by photo type, and starts a coroutine that loads the big
 * photo from the local cache, or else downloads and caches it. For the player's own face, the
 * camera and album buttons capture an image; it is uploaded, replaces the old OSS object, and is
 * shown through the same display coroutine. Head-frame items are rebuilt on the list-update event
 * and show the current photo; clicking one puts the frame on or takes it off, and a second
 * callback opens a detail panel.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class ShowPhotoControl : UIWindow
{
    /// <summary>
    /// Cache folder for big photos, set by photo type in PrepareToShow; unsupported types leave the
    /// previous value in place.
    /// </summary>
    private string m_SavePath = string.Empty;
    [SerializeField]
    private RawImage m_RawImage;

    [SerializeField]
    private Image m_SprImage;

    [SerializeField]
    private Button m_BtnCamera;

    [SerializeField]
    private Button m_BtnPhoto;

    [SerializeField]
    private Button m_BtnSave;

    [SerializeField]
    private Sprite m_LoadingSpr;

    [SerializeField]
    private Transform m_Layout;

    [SerializeField]
    private GameObject m_ItemElemPreb;

    [SerializeField]
    private ImageShower m_HeadFrame;

    [SerializeField]
    private ImageShower m_DetailHeadFrame;

    [SerializeField]
    private Text m_DetailName;

    [SerializeField]
    private Text m_DetailType;

    [SerializeField]
    private Text m_DetailSource;

    [SerializeField]
    private RawImage m_DetailRawImage;

    [SerializeField]
    private Image m_DetailSprImage;

    [SerializeField]
    private GameObject m_Detail;

    [SerializeField]
    private Button m_ClothDetailBtn;

    /// <summary>
    /// Pool of head-frame items, reused by index and grown on demand; entries are hidden rather
    /// than removed.
    /// </summary>
    private readonly List<HeadFrameItemElem> m_ItemElemList = new List<HeadFrameItemElem>();
    /// <summary>
    /// Download loader for the big photo, kept so AlreadyHide can release it.
    /// </summary>
    private OSSPhotoLoader m_PhotoLoader;
    /// <summary>
    /// Local-cache loader, released by AlreadyHide or before a new upload.
    /// </summary>
    private PhotoFtpLoader m_PhotoFtpLoader;

    /// <summary>
    /// This coroutine runs on GameMain.maingame, so it must be stopped there, and AlreadyHide does
    /// so.
    /// </summary>
    private Coroutine m_Coroutine;
    private ShowPhotoInfo m_ShowPhotoInfo;
    /// <summary>
    /// Item record behind the last opened detail panel; the cloth detail button reads it.
    /// </summary>
    private ItemStaticData m_ClothStaticData;

    protected override void PrepareToShow(object uiData)
    {
        base.PrepareToShow(uiData);

        m_BtnSave.gameObject.SetActive(false);

        m_ShowPhotoInfo = uiData as ShowPhotoInfo;

        if (m_ShowPhotoInfo != null)
        {
            if (m_ShowPhotoInfo.PhotoType == EPhotoType.Face)
            {
                // The capture buttons appear only when the face belongs to the main player.
                if(m_ShowPhotoInfo.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                {
                    m_BtnCamera.gameObject.SetActive(true);
                    m_BtnPhoto.gameObject.SetActive(true);
                }
                else
                {
                    m_BtnCamera.gameObject.SetActive(false);
                    m_BtnPhoto.gameObject.SetActive(false);
                }
                m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_PhotoFaceMidDir;
            }
            else if (m_ShowPhotoInfo.PhotoType == EPhotoType.MMProfile)
            {
                m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_PhotoProfileDir;
                m_BtnCamera.gameObject.SetActive(false);
                m_BtnPhoto.gameObject.SetActive(false);
            }
            else
            {
                // Logs the error and hides the capture buttons, but m_SavePath keeps its previous
                // value.
                GlobalFunc.LogError(m_ShowPhotoInfo.PhotoType + " is not available");
                m_BtnCamera.gameObject.SetActive(false);
                m_BtnPhoto.gameObject.SetActive(false);
            }

            // The small texture, or else the loading sprite, fills the view until the big photo is
            // ready.
            if (m_ShowPhotoInfo.SmallPhotoTex != null)
            {
                m_RawImage.texture = m_ShowPhotoInfo.SmallPhotoTex;
                
                m_RawImage.gameObject.SetActive(true);
                m_SprImage.gameObject.SetActive(false);
            }
            else
            {
                m_SprImage.sprite = m_LoadingSpr;
                m_SprImage.gameObject.SetActive(true);
                m_RawImage.gameObject.SetActive(false);
            }

            // Photos are loaded by object name from OSS when IsOSSPhoto is true, otherwise by URL.
            m_Coroutine = GameMain.maingame.StartCoroutine(DisplayPhotoBig(m_ShowPhotoInfo.PhotoObjectName, m_ShowPhotoInfo.BigPhotoUrl, m_ShowPhotoInfo.IsOSSPhoto));
        }
        else
        {
            GlobalFunc.LogError("showphotocontrol data error");
            // With no data the window closes, but the head-frame request and frame display below
            // still run.
            OnClickClose();
        }

        RequestHeadFrameList();
        SetHeadFrame();
    }

    protected override void AlreadyHide()
    {
        base.AlreadyHide();
        m_RawImage.gameObject.SetActive(false);
        if (m_Coroutine != null)
        {
            GameMain.maingame.StopCoroutine(m_Coroutine);
        }
        if(m_PhotoFtpLoader != null)
        {
            // Loaders are released and cleared so the next showing starts without them.
            m_PhotoFtpLoader.RelaseLoader();
            m_PhotoFtpLoader = null;
        }
        if (m_PhotoLoader != null)
        {
            m_PhotoLoader.RelaseLoader();
            m_PhotoLoader = null;
        }
    }

    protected override void OnDoEnable()
    {
        // Head-frame updates are handled only while the window is enabled.
        EventManager.AddL2UEventListener("L2U_HeadFrame_HeadFrameUpdate", OnHandleHeadFrameListRsp);
        EventManager.AddL2UEventListener("L2U_HeadFrame_HeadFrameSelectRsp", OnHandleHeadFrameSelectRsp);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_HeadFrame_HeadFrameUpdate", OnHandleHeadFrameListRsp);
        EventManager.RemoveL2UEventListener("L2U_HeadFrame_HeadFrameSelectRsp", OnHandleHeadFrameSelectRsp);
    }

    public void OnClickClose()
    {
        UIManager.HideUI(EWndID.UI_ShowBigPhoto);
    }

    IEnumerator DisplayPhotoBig(string photoName, string photoUrl, bool isOSSPhoto, bool newFace = false)
    {
        // The local big-size cache is tried first. Otherwise the photo is downloaded by OSS name
        // and role, or by URL, and a successful download is written to the cache for the next
        // showing. A failed download or an empty name falls back to the default head sprite for
        // the role's sex.
        if (!string.IsNullOrEmpty(photoName))
        {
            IEnumerator itor = null;
            if (PhotoFtpLoader.JudgeHasTextureLocal(photoName, m_SavePath, EPhotoSize.Big))
            {
                m_PhotoFtpLoader = PhotoFtpLoader.LoadPhoto(photoName, m_SavePath, EPhotoSize.Big);
                itor = m_PhotoFtpLoader.LoadTextureLocal();
                // The inner enumerator is stepped by hand, so each value it yields is dropped and
                // replaced by a single-frame wait.
                while (itor.MoveNext())
                {
                    yield return null;
                }

                m_SprImage.gameObject.SetActive(false);
                m_RawImage.texture = m_PhotoFtpLoader.m_PhotoInfo.Texture;
                m_RawImage.gameObject.SetActive(true);
            }
            else
            {
                if (isOSSPhoto)
                {
                    m_PhotoLoader = OSSPhotoLoader.DownLoadPhoto(photoName, EPhotoType.Face, EPhotoSize.Big, m_ShowPhotoInfo.RoleId);
                }
                else
                {
                    m_PhotoLoader = OSSPhotoLoader.DownLoadPhoto(photoUrl);
                }
                itor = m_PhotoLoader.DownloadPhoto();
                while (itor.MoveNext())
                {
                    yield return null;
                }
                if (m_PhotoLoader.m_Sucessed)
                {
                    PhotoFtpLoader.SaveAsLocalTexture(m_PhotoLoader.m_Bytes, photoName, m_SavePath, EPhotoSize.Big);
                    m_RawImage.texture = m_PhotoLoader.GetTexture;
                    m_SprImage.gameObject.SetActive(false);
                    m_RawImage.gameObject.SetActive(true);
                }
                else
                {
                    m_SprImage.gameObject.SetActive(true);
                    m_RawImage.gameObject.SetActive(false);
                    m_SprImage.sprite = CommonUI.Instance.GetHeadSprite(m_ShowPhotoInfo.Sex);
                }
            }
        }
        else
        {
            m_RawImage.gameObject.SetActive(false);
            m_SprImage.gameObject.SetActive(true);
            m_SprImage.sprite = CommonUI.Instance.GetHeadSprite(m_ShowPhotoInfo.Sex);
        }
        // Only the upload path passes true, telling listeners that the player's face image
        // changed.
        if(newFace)
        {
            EventManager.BroadcastL2UEvent("U2U_Role_ChangeFaceImage", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        // Passes the image now on view to every head-frame item.
        SetItemHead();
    }

    public void OnBtnCamera()
    {
        List<PhotoTargetInfo> list = new List<PhotoTargetInfo>();
        PhotoTargetInfo info = new PhotoTargetInfo();
        // This name matches the file CaptureTextureTmp.jpg that OnCaptureTextureResult looks for;
        // the capture is requested at 512 by 512.
        info.PhotoName = "CaptureTextureTmp";
        info.PhotoSize = Vector2.one * 512;
        list.Add(info);
        PCommonLogic.CaptureTexture(OnCaptureTextureResult, ECaptureType.Camera, list);
    }

    public void OnBtnPhoto()
    {
        List<PhotoTargetInfo> list = new List<PhotoTargetInfo>();
        PhotoTargetInfo info = new PhotoTargetInfo();
        info.PhotoName = "CaptureTextureTmp";
        info.PhotoSize = Vector2.one * 512;
        list.Add(info);
        PCommonLogic.CaptureTexture(OnCaptureTextureResult, ECaptureType.Photo, list);
    }

    private void OnCaptureTextureResult(string str)
    {
        // The string argument is not used; the result is found by checking a fixed path in the
        // third-party photo folder.
        string filePath = GlobalDefine.AppDir + GlobalDefine.s_PhotoThirdMidDir + "/CaptureTextureTmp.jpg";
        if (System.IO.File.Exists(filePath))
        {
            // Calls the one-argument overload, the upload path, on this component rather than on
            // GameMain, so AlreadyHide's StopCoroutine does not cover it.
            StartCoroutine(DisplayPhotoBig(filePath));
        }
        else
        {
            GlobalFunc.LogError("file is not exist:" + filePath);
        }
    }

    /// <summary>
    /// Replaces the player's face: uploads the new file under a name built from its bytes, deletes
    /// the old OSS object once the upload succeeds, then redisplays it as a new face.
    /// </summary>
    IEnumerator DisplayPhotoBig(string filePath)
    {
        IEnumerator itor = null;
        if (m_PhotoFtpLoader != null)
        {
            m_PhotoFtpLoader.RelaseLoader();
            m_PhotoFtpLoader = null;
        }
        // While uploading, the view shows the default head sprite for ESex.Max.
        m_RawImage.gameObject.SetActive(false);
        m_SprImage.gameObject.SetActive(true);
        m_SprImage.sprite = CommonUI.Instance.GetHeadSprite(ESex.Max);
        byte[] buffer = System.IO.File.ReadAllBytes(filePath);       
        // The name is built from the file bytes, role id and face type, and the comparison below
        // skips deleting the old object when the new name is the same.
        string photoName = PhotoInfo.CreatePhotoName(buffer, m_ShowPhotoInfo.RoleId, EPhotoType.Face);
        OSSPhotoLoader photoLoader = OSSPhotoLoader.UploadPhoto(photoName, LoginLogic.loginLogic.ServerZoneId);
        itor = photoLoader.UploadPhoto(buffer, EPhotoType.Face, m_ShowPhotoInfo.RoleId, string.Empty);
        while (itor.MoveNext())
        {
            yield return null;
        }
        // If the upload fails nothing more happens: the placeholder stays and the old object is
        // kept.
        if (photoLoader.m_Sucessed)
        {
            // The old object is deleted only after the new one is uploaded.
            if(!string.IsNullOrEmpty(m_ShowPhotoInfo.PhotoObjectName) && m_ShowPhotoInfo.PhotoObjectName != photoName)
            {
                // Only old photos stored in OSS are deleted; URL-based ones are left as they are.
                if(m_ShowPhotoInfo.IsOSSPhoto)
                {
                    OSSPhotoLoader removeLoader = OSSPhotoLoader.RemovePhotoLoader(m_ShowPhotoInfo.PhotoType, m_ShowPhotoInfo.PhotoObjectName, m_ShowPhotoInfo.RoleId, LoginLogic.loginLogic.ServerZoneId);
                    itor = removeLoader.RemovePhoto();
                    while (itor.MoveNext())
                    {
                        yield return null;
                    }
                    removeLoader.RelaseLoader();
                }
            }
            // The shared info takes the new name for later displays and deletions. Saving to the
            // cache first lets the redisplay below load the photo locally.
            m_ShowPhotoInfo.PhotoObjectName = photoName;
            PhotoFtpLoader.SaveAsLocalTexture(buffer, photoName, m_SavePath, EPhotoSize.Big);
            // newFace true makes the redisplay broadcast the face change.
            itor = DisplayPhotoBig(photoName, string.Empty, true, true);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }
    }

    private void RequestHeadFrameList()
    {
        HeadFrameListReq req = new HeadFrameListReq();
        // Always asks for the main player's frames, whichever role's photo is shown.
        req.roleID = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        ClientNet.SendMessage(req);
    }

    private void OnHandleHeadFrameListRsp()
    {
        // Everything is hidden first, then only as many items as the new list needs are shown
        // again, so surplus pooled items stay hidden.
        HideItems();
        CreateOrReuseItemElem(RemoveDuplicate(HeadFrameLogic.Instance.m_HeadFrames));
        SetItemHead();
    }

    /// <summary>
    /// Keeps the first record for each headFrameID in its original order; for example ids 3, 1, 3,
    /// 2 become 3, 1, 2. A null or empty list is returned unchanged.
    /// </summary>
    private List<HeadFrameRecord> RemoveDuplicate(List<HeadFrameRecord> orgList)
    {
        if (orgList == null || orgList.Count == 0)
            return orgList;
        List<HeadFrameRecord> retList = new List<HeadFrameRecord>();
        List<uint> idList = new List<uint>();
        for (int i = 0; i < orgList.Count; i++)
        {
            if (!idList.Contains(orgList[i].headFrameID))
            {
                retList.Add(orgList[i]);
                idList.Add(orgList[i].headFrameID);
            }
            
        }
        return retList;
    }

    private void OnHandleHeadFrameSelectRsp()
    {
        for (int i = 0; i < m_ItemElemList.Count; i++)
        {
            // Marks as used only the item whose id equals the player's current HeadFrameID.
            m_ItemElemList[i].IsUsed = m_ItemElemList[i].Data.headFrameID == GamePlayer.MainPlayer.PlayerAttr.AttrData.HeadFrameID;
        }
        SetHeadFrame();
    }

    private void SetHeadFrame()
    {
        // A HeadFrameID of 0 means no frame is worn, so the frame image is hidden. Female players
        // get FemaleIcon, and any other sex gets MaleIcon.
        if(GamePlayer.MainPlayer.PlayerAttr.AttrData.HeadFrameID != 0)
        {
            HeadFrameStaticData data = HeadFrameLogic.Instance.GetHeadFrameStaticDataById(GamePlayer.MainPlayer.PlayerAttr.AttrData.HeadFrameID);
            ESex sex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
            string iconName = sex == ESex.Female ? data.FemaleIcon : data.MaleIcon;
            m_HeadFrame.SetViewVisible(data.IconPath, iconName, true, false);
        }
        else
        {
            m_HeadFrame.SetViewVisible(string.Empty, string.Empty, false, false);
        }
    }

    /// <summary>
    /// 创建或重用头像框项
    /// </summary>
    private void CreateOrReuseItemElem(List<HeadFrameRecord> itemList)
    {
        if (itemList == null || itemList.Count == 0)
            return;
        // 按头像框ID排序
        itemList.Sort((HeadFrameRecord r1, HeadFrameRecord r2) => { return r1.headFrameID.CompareTo(r2.headFrameID); });
        int createdCount = m_ItemElemList.Count;
        for (int i = 0; i < itemList.Count; i++)
        {
            HeadFrameItemElem elem;
            // Pooled items are reused by position; extra ones are created under m_Layout with unit
            // scale and zero local position.
            if (i < createdCount)
            {
                elem = m_ItemElemList[i];
            }
            else
            {
                GameObject go = Instantiate(m_ItemElemPreb);
                go.transform.SetParent(m_Layout.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                elem = go.GetComponent<HeadFrameItemElem>();
                m_ItemElemList.Add(elem);
            }
            // An instance without a HeadFrameItemElem is neither named nor shown.
            if (elem != null)
            {
                elem.name = "HeadFrame" + itemList[i].headFrameID;
                elem.InitUI(itemList[i], ItemClick, ShowHeadFrameDetail);
                elem.SetViewVisible(true);
            }
        }
    }

    private void HideItems()
    {
        for (int i = 0; i < m_ItemElemList.Count; i++)
        {
            m_ItemElemList[i].SetViewVisible(false);
        }
    }

    private void SetItemHead()
    {
        for (int i = 0; i < m_ItemElemList.Count; i++)
        {
            // Copies whichever photo image is active. If neither is active in the hierarchy, the
            // items keep their previous image.
            if (m_RawImage.gameObject.activeInHierarchy)
            {
                m_ItemElemList[i].SetRawImage(m_RawImage.texture);
            }
            else if (m_SprImage.gameObject.activeInHierarchy)
            {
                m_ItemElemList[i].SetSpriteImage(m_SprImage.sprite);
            }
        }
    }

    private void ItemClick(HeadFrameItemElem item)
    {
        for (int i = 0; i < m_ItemElemList.Count; i++)
        {
            // Only the clicked item is flagged as selected.
            m_ItemElemList[i].IsSelected = m_ItemElemList[i] == item;
        }
        // Clicking a different frame asks the server to put it on; clicking the one already worn
        // sends id 0 and ref value 0, which takes it off.
        if (item.Data.headFrameID != GamePlayer.MainPlayer.PlayerAttr.AttrData.HeadFrameID)
        {
            HeadFrameSelectReq req = new HeadFrameSelectReq();
            req.headFrameID = item.Data.headFrameID;
            req.headFrameRefValue = item.Data.headFrameRefValue;
            req.roleID = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            ClientNet.SendMessage(req);
        }
        else
        {
            HeadFrameSelectReq req = new HeadFrameSelectReq();
            req.headFrameID = 0;
            req.headFrameRefValue = 0;
            req.roleID = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            ClientNet.SendMessage(req);
        }
    }

    private void ShowHeadFrameDetail(HeadFrameItemElem item)
    {
        // The record's ref value is looked up as an item id, and the cloth button appears only
        // when that item exists and is equipment.
        m_ClothStaticData = GlobalFunc.GetStaticDataById<ItemStaticData>((int)item.Data.headFrameRefValue);
        m_ClothDetailBtn.gameObject.SetActive(m_ClothStaticData != null? m_ClothStaticData.IsEquip():false);
        ESex sex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
        string iconName = sex == ESex.Female ? item.StaticData.FemaleIcon : item.StaticData.MaleIcon;
        m_DetailHeadFrame.SetViewVisible(item.StaticData.IconPath, iconName, true, false);
        // The detail panel copies the main photo image that is currently active.
        if (m_RawImage.gameObject.activeInHierarchy)
        {
            m_DetailRawImage.texture = m_RawImage.texture;
        }
        else if (m_SprImage.gameObject.activeInHierarchy)
        {
            m_DetailSprImage.sprite = m_SprImage.sprite;
        }
        // Each detail image is shown whenever it holds a texture or sprite.
        m_DetailRawImage.gameObject.SetActive(m_DetailRawImage.texture != null);
        m_DetailSprImage.gameObject.SetActive(m_DetailSprImage.sprite != null);
        m_DetailName.text = item.StaticData.Name;
        m_DetailType.text = item.StaticData.TypeDesc;
        m_DetailSource.text = item.StaticData.SourceDesc;
        m_Detail.SetActive(true);
    }

    public void OnDetailBgClick()
    {
        m_Detail.SetActive(false);
    }

    public void OnClothDetailBtnClick()
    {
        // Opens cloth details for the item stored by the last ShowHeadFrameDetail.
        CommonUI.Instance.ClothDetailControl.ShowUI(transform, EClothDetailType.ClothDetail, new object[] {m_ClothStaticData});
    }
}

/// <summary>
/// Data handed to PrepareToShow. PrepareToShow uses the same object, so the new name set after a
/// face upload is visible to whoever holds it.
/// </summary>
public class ShowPhotoInfo
{
    /// <summary>
    /// True loads the photo by PhotoObjectName from OSS and lets a replacement delete the old
    /// object; false downloads it from BigPhotoUrl.
    /// </summary>
    public bool IsOSSPhoto
    {
        get;
        set;
    }
    public string BigPhotoUrl
    {
        get;
        set;
    }
    /// <summary>
    /// An empty value skips loading and shows the default head sprite for Sex.
    /// </summary>
    public string PhotoObjectName
    {
        get;
        set;
    }
    public EPhotoType PhotoType
    {
        get;
        set;
    }

    public ulong RoleId
    {
        get;
        set;
    }
    public ESex Sex
    {
        get;
        set;
    }

    /// <summary>
    /// Optional; when null, the loading sprite shows until the big photo arrives.
    /// </summary>
    public Texture SmallPhotoTex
    {
        get;
        set;
    }
}
