/*
 * Shows one photo-wall picture at full size and lets the player page, share, delete, or move the
 * head photo. InitPicView takes the PicGroup and the tapped item and picks a local cache folder.
 * RefreshPhoto then shows the item's thumbnail at once, while ShowBigPhoto loads the big image
 * from that cache or downloads and caches it. Paging and deletion go through PicGroup.GetNextPhoto
 * and OnHandleRemovePic. Setting or cancelling the head photo copies the object on the photo
 * service between the Face and wall types, deletes the old one, and then renames and retypes
 * matching entries in the group's m_PhotoItemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class PicView : MonoBehaviour
{
    [SerializeField]
    private PageScrollRect m_PhotoScroll;
    [SerializeField]
    private Button m_BtnCancelHeadPhoto;
    [SerializeField]
    private Button m_BtnSetHeadPhoto;
    [SerializeField]
    private Button m_BtnShare;
    [SerializeField]
    private Button m_BtnDelete;
    [SerializeField]
    private RawImage m_RawImage;
    [SerializeField]
    private GameObject m_ClickMask;
    [SerializeField]
    private GameObject m_CapturePhotoShot;
    [SerializeField]
    private Image m_Logo;
    [SerializeField]
    private Sprite[] m_LogoImages;
    [SerializeField]
    private RawImage m_CaptureRawImage;
    /// <summary>
    /// The photo being shown. Every button acts on it, and paging replaces it.
    /// </summary>
    private PhotoWallItem m_CurPhotoItem;
    private PicGroup m_PicGroup;
    private ulong m_RoleId;
    /// <summary>
    /// Name of the current head photo, used by the head-photo steps. It is emptied on open, so the
    /// first head change after opening asks the Face list.
    /// </summary>
    private string m_HeadIcon = string.Empty;

    private string m_SavePath;
    /// <summary>
    /// Held so that RelaseImage can release whichever loader fetched the shown image.
    /// </summary>
    private OSSPhotoLoader m_PhotoLoader;
    private PhotoFtpLoader m_PhotoFtpLoader;
    private Coroutine m_ShowBigPhotoCoroutine;
    /// <summary>
    /// Kept so that OnClickClose can stop a cancel still in progress.
    /// </summary>
    private Coroutine m_CancelHeadPhotoCoroutine;
    /// <summary>
    /// Fallback coroutine that hides the click mask after 3 seconds.
    /// </summary>
    private Coroutine m_Timer;

    public void InitPicView(PicGroup picGroup, PhotoWallItem wallItem)
    {
        base.gameObject.SetActive(true);
        this.m_ClickMask.SetActive(false);
        this.m_CapturePhotoShot.SetActive(false);
        this.m_PicGroup = picGroup;
        this.m_CurPhotoItem = wallItem;
        this.m_RoleId = picGroup.m_RoleId;
        this.m_HeadIcon = string.Empty;
        // Swipes on the scroll rect page through the group.
        this.m_PhotoScroll.OnGoPrePageAction = new Action(this.OnGOPrePage);
        this.m_PhotoScroll.OnGoNextPageAction = new Action(this.OnGONextPage);
        bool self = this.m_RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        // There are four cache folders: Face or wall photo, for the player's own role or for
        // another role. For example, another role's wall photo uses s_StrangePhotoWallDir.
        if (wallItem.m_PhotoType == EPhotoType.Face)
        {
            if (self)
            {
                this.m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_PhotoFaceMidDir;
            }
            else
            {
                this.m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_PhotoStrangeFaceMidDir;
            }
        }
        else if (self)
        {
            this.m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_PersonalPhotoWallDir;
        }
        else
        {
            this.m_SavePath = GlobalDefine.AppDir + GlobalDefine.s_StrangePhotoWallDir;
        }
        this.RefreshPhoto();
    }

    private void RefreshBtnStatus(PhotoWallItem wallItem)
    {
        // Only the owner gets action buttons; other players see none.
        if (this.m_RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            if (wallItem.m_PhotoType == EPhotoType.Face)
            {
                this.m_BtnCancelHeadPhoto.gameObject.SetActive(true);
                this.m_BtnSetHeadPhoto.gameObject.SetActive(false);
            }
            else
            {
                this.m_BtnCancelHeadPhoto.gameObject.SetActive(false);
                // Only a personal wall photo can become the head photo, so couple and guild photos
                // show neither head button.
                this.m_BtnSetHeadPhoto.gameObject.SetActive(wallItem.m_PhotoType == EPhotoType.PersonalPhotoWall);
            }
            // Share follows the system switch for sharing.
            this.m_BtnShare.gameObject.SetActive(SystemOnOffData.IsOn(SystemOnOffType.Share));
            this.m_BtnDelete.gameObject.SetActive(true);
        }
        else
        {
            this.m_BtnCancelHeadPhoto.gameObject.SetActive(false);
            this.m_BtnSetHeadPhoto.gameObject.SetActive(false);
            this.m_BtnShare.gameObject.SetActive(false);
            this.m_BtnDelete.gameObject.SetActive(false);
        }
    }
    private void RefreshPhoto()
    {
        // Shows the thumbnail right away while the big image loads.
        this.m_RawImage.texture = this.m_CurPhotoItem.m_RawImage.texture;
        if (this.m_ShowBigPhotoCoroutine != null)
        {
            // Stops the big load for the previous photo so that its late result cannot replace the
            // new one.
            base.StopCoroutine(this.m_ShowBigPhotoCoroutine);
            this.m_ShowBigPhotoCoroutine = null;
        }
        this.RefreshBtnStatus(this.m_CurPhotoItem);
        this.m_ShowBigPhotoCoroutine = base.StartCoroutine(this.ShowBigPhoto());
    }
    private IEnumerator ShowBigPhoto()
    {
        string name = this.m_CurPhotoItem.m_ObjectName;
        // A cached big image is loaded from disk. Otherwise the big size is downloaded and saved
        // to the same folder, so the next view of this photo reads it locally.
        if (PhotoFtpLoader.JudgeHasTextureLocal(name, this.m_SavePath, EPhotoSize.Big))
        {
            this.m_PhotoFtpLoader = PhotoFtpLoader.LoadPhoto(name, this.m_SavePath, EPhotoSize.Big);
            IEnumerator itor = this.m_PhotoFtpLoader.LoadTextureLocal();
            while (itor.MoveNext())
            {
                yield return null;
            }
            this.m_RawImage.texture = this.m_PhotoFtpLoader.m_PhotoInfo.Texture;
            this.m_RawImage.gameObject.SetActive(true);
        }
        else
        {
            this.m_PhotoLoader = OSSPhotoLoader.DownLoadPhoto(name, this.m_CurPhotoItem.m_PhotoType, EPhotoSize.Big, this.m_RoleId);
            IEnumerator itor = this.m_PhotoLoader.DownloadPhoto();
            while (itor.MoveNext())
            {
                yield return null;
            }
            if (this.m_PhotoLoader.m_Sucessed)
            {
                PhotoFtpLoader.SaveAsLocalTexture(this.m_PhotoLoader.m_Bytes, name, this.m_SavePath, EPhotoSize.Big);
                this.m_RawImage.texture = this.m_PhotoLoader.GetTexture;
                this.m_RawImage.gameObject.SetActive(true);
            }
            else
            {
                // On a failed download the image is hidden rather than left showing the thumbnail.
                this.m_RawImage.gameObject.SetActive(false);
            }
        }
    }

    public void OnGOPrePage()
    {
        PhotoWallItem item = this.m_PicGroup.GetNextPhoto(this.m_CurPhotoItem.m_ObjectName, false);
        // The same item comes back when only one photo is left, and then nothing changes.
        if (item != null && item != this.m_CurPhotoItem)
        {
            this.RelaseImage();
            this.m_CurPhotoItem = item;
            this.RefreshPhoto();
        }
        // An empty wall gives null, which closes the viewer; this is how deleting the last photo
        // closes it.
        if (item == null)
        {
            this.OnClickClose();
        }
    }

    public void OnGONextPage()
    {
        PhotoWallItem item = this.m_PicGroup.GetNextPhoto(this.m_CurPhotoItem.m_ObjectName, true);
        if (item != null && item != this.m_CurPhotoItem)
        {
            this.RelaseImage();
            this.m_CurPhotoItem = item;
            this.RefreshPhoto();
        }
    }

    public void OnClickShare()
    {
        // The overlay with the photo and logo is active around the UI camera capture, and is
        // hidden again after the share UI opens.
        this.m_CapturePhotoShot.SetActive(true);
        this.m_CaptureRawImage.texture = this.m_RawImage.texture;
        this.m_Logo.sprite = this.m_LogoImages[0];
        this.m_Logo.SetNativeSize();
        List<Camera> list = new List<Camera>
        {
            UIManager.GetUICamera()
        };
        CaptureData.CaptureImage(list);
        ShareLogic.Instance.EPShareType = EPlayerShareType.Photo;
        CommonUI.Instance.ShareControl.ShowUI(null, EShareType.SharePhoto, true);
        this.m_CapturePhotoShot.SetActive(false);
    }

    public void OnClickDelete()
    {
        // The head photo cannot be deleted; it has to be cancelled first.
        if (this.m_CurPhotoItem.m_PhotoType == EPhotoType.Face)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("PhotoWall_DeleteError"), string.Empty, null, false), null, false);
        }
        else
        {
            // DeletePic runs only on the Yes button.
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("PhotoWall_DeleteConfirm"), string.Empty, null, false), new TipsBoxControl.CallBKNoData(this.DeletePic), null, false);
        }
    }
    private void DeletePic()
    {
        // The removed item is gone from the list, so GetNextPhoto cannot find its name and
        // OnGOPrePage moves to the last item. For example, deleting B from [A, B, C] leaves [A, C]
        // and shows C.
        this.m_PicGroup.OnHandleRemovePic(this.m_CurPhotoItem);
        this.OnGOPrePage();
    }
    public void OnClickSetPhotoHead()
    {
        if (this.m_CurPhotoItem.m_PhotoType == EPhotoType.PersonalPhotoWall)
        {
            base.StartCoroutine(this.SetPhotoHead());
        }
    }
    private IEnumerator SetPhotoHead()
    {
        // The mask blocks clicks while the head change runs. The timer hides it after 3 seconds
        // even if the steps are still waiting.
        this.m_ClickMask.SetActive(true);
        this.StartTimer();
        // Moves any existing head photo back to the wall first.
        IEnumerator itor = this.RemoveHeadPhoto(null);
        while (itor.MoveNext())
        {
            yield return null;
        }
        // Stops if the shown item is no longer a wall photo; the mask then stays until the timer
        // hides it.
        if (this.m_CurPhotoItem.m_PhotoType != EPhotoType.PersonalPhotoWall)
        {
            yield break;
        }
        string orgObjectName = this.m_CurPhotoItem.m_ObjectName;
        itor = this.SetHeadPhoto();
        while (itor.MoveNext())
        {
            yield return null;
        }
        // SetHeadPhoto renames the item only when the copy succeeds, so an unchanged name means it
        // failed and nothing else is updated.
        if (this.m_CurPhotoItem.m_ObjectName == orgObjectName)
        {
            this.m_ClickMask.SetActive(false);
            this.StopTimer();
            yield break;
        }
        // Marks this item as Face and the other items as wall photos.
        this.m_PicGroup.SetHeadPhoto(this.m_CurPhotoItem, true);
        this.RefreshBtnStatus(this.m_CurPhotoItem);
        // Lets other UI showing the role's face refresh.
        EventManager.BroadcastL2UEvent("U2U_Role_ChangeFaceImage", MessengerMode.DONT_REQUIRE_LISTENER);
        this.m_ClickMask.SetActive(false);
        this.StopTimer();
    }
    public void OnClickCancelPhotoHead()
    {
        if (this.m_CurPhotoItem.m_PhotoType == EPhotoType.Face)
        {
            this.m_CancelHeadPhotoCoroutine = base.StartCoroutine(this.CancelPhotoHead());
        }
    }
    private IEnumerator CancelPhotoHead()
    {
        this.m_ClickMask.SetActive(true);
        this.StartTimer();
        // RemoveHeadPhoto renames the passed item only on success, so comparing names afterwards
        // tells whether the cancel worked.
        string orgObjectName = this.m_CurPhotoItem.m_ObjectName;
        IEnumerator itor = this.RemoveHeadPhoto(this.m_CurPhotoItem);
        while (itor.MoveNext())
        {
            yield return null;
        }
        if (this.m_CurPhotoItem.m_ObjectName == orgObjectName)
        {
            this.m_ClickMask.SetActive(false);
            this.StopTimer();
            yield break;
        }
        this.m_CurPhotoItem.m_PhotoType = EPhotoType.PersonalPhotoWall;
        this.m_CurPhotoItem.RefreshHeadFlag();
        this.RefreshBtnStatus(this.m_CurPhotoItem);
        EventManager.BroadcastL2UEvent("U2U_Role_ChangeFaceImage", MessengerMode.DONT_REQUIRE_LISTENER);
        this.m_ClickMask.SetActive(false);
        this.StopTimer();
    }
    public void OnClickClose()
    {
        this.m_CurPhotoItem = null;
        this.m_PicGroup = null;
        this.m_RoleId = 0L;
        base.gameObject.SetActive(false);
        if (this.m_CancelHeadPhotoCoroutine != null)
        {
            base.StopCoroutine(this.m_CancelHeadPhotoCoroutine);
            this.m_CancelHeadPhotoCoroutine = null;
        }
        this.RelaseImage();
    }
    private IEnumerator SetHeadPhoto()
    {
        EPhotoType orgPhotoType = this.m_CurPhotoItem.m_PhotoType;
        // The copy source is the full roleId/type/name path of the wall object. The target is the
        // same photo renamed for Face.
        string sourceObjectName = this.m_RoleId + "/" + (int)this.m_CurPhotoItem.m_PhotoType + "/" + PhotoInfo.Rename(this.m_CurPhotoItem.m_ObjectName, this.m_CurPhotoItem.m_PhotoType);
        string desObjectName = PhotoInfo.Rename(this.m_CurPhotoItem.m_ObjectName, EPhotoType.Face);
        OSSPhotoLoader ossCopyObject = OSSPhotoLoader.UploadPhoto(desObjectName, LoginLogic.loginLogic.ServerZoneId);
        // Passes no bytes, only the source object path.
        IEnumerator itor = ossCopyObject.UploadPhoto(null, EPhotoType.Face, this.m_RoleId, sourceObjectName);
        while (itor.MoveNext())
        {
            yield return null;
        }
        if (ossCopyObject.m_Sucessed)
        {
            // After a successful copy, the wall object is deleted under its old type.
            OSSPhotoLoader removePhotoLoader = OSSPhotoLoader.RemovePhotoLoader(orgPhotoType, PhotoInfo.Rename(this.m_CurPhotoItem.m_ObjectName, orgPhotoType), this.m_RoleId, LoginLogic.loginLogic.ServerZoneId);
            itor = removePhotoLoader.RemovePhoto();
            while (itor.MoveNext())
            {
                yield return null;
            }
            removePhotoLoader.RelaseLoader();
            string orgObjectName = this.m_CurPhotoItem.m_ObjectName;
            // The shown item takes the Face name here, while its type is set later by
            // PicGroup.SetHeadPhoto in SetPhotoHead.
            this.m_CurPhotoItem.m_ObjectName = desObjectName;
            for (int i = 0; i < this.m_PicGroup.m_PhotoItemList.Count; i++)
            {
                if (this.m_PicGroup.m_PhotoItemList[i].m_ObjectName == orgObjectName)
                {
                    this.m_PicGroup.m_PhotoItemList[i].m_ObjectName = PhotoInfo.Rename(desObjectName, EPhotoType.Face);
                    this.m_PicGroup.m_PhotoItemList[i].m_PhotoType = EPhotoType.Face;
                }
            }
            // For the player's own role, the new head photo name is remembered so that a later
            // RemoveHeadPhoto finds it without asking the Face list.
            if (this.m_RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                this.m_HeadIcon = PhotoInfo.Rename(orgObjectName, EPhotoType.Face);
            }
        }
        // The copy loader is released whether or not the copy worked.
        ossCopyObject.RelaseLoader();
        yield break;
    }
    private IEnumerator RemoveHeadPhoto(PhotoWallItem wallItem = null)
    {
        string sourceObjectName = string.Empty;
        IEnumerator itor = null;
        // Uses m_HeadIcon unless it is empty or starts with "http". In those cases it falls back
        // to the first path in the role's Face list.
        if (!string.IsNullOrEmpty(this.m_HeadIcon))
        {
            sourceObjectName = this.m_HeadIcon;
        }
        sourceObjectName = (!sourceObjectName.StartsWith("http")) ? sourceObjectName : string.Empty;
        if (string.IsNullOrEmpty(sourceObjectName))
        {
            OSSPhotoLoader faceHttpLoader = OSSPhotoLoader.GetPhotoList(this.m_RoleId, EPhotoType.Face, LoginLogic.loginLogic.ServerZoneId);
            itor = faceHttpLoader.GetPhotoList();
            while (itor.MoveNext())
            {
                yield return null;
            }
            if (faceHttpLoader.m_Sucessed && faceHttpLoader.m_PhotoListResult.PictureCount > 0)
            {
                // picturePaths gives a full object path here, unlike the bare names PicGroup reads
                // from pictureNameList.
                sourceObjectName = faceHttpLoader.m_PhotoListResult.picturePaths[0];
            }
            faceHttpLoader.RelaseLoader();
        }
        if (!string.IsNullOrEmpty(sourceObjectName))
        {
            string sourceObjectPathName = sourceObjectName;
            // A bare name gets a roleId-based path built for the copy source. A full path is kept
            // as the source, and only its file name is used for renaming and deleting. For
            // example, "r/t/a.jpg" stays the source and sourceObjectName becomes "a.jpg".
            if (!sourceObjectName.Contains("/"))
            {
                sourceObjectPathName = this.m_RoleId + "/" + 0 + "/" + sourceObjectName;
            }
            else
            {
                sourceObjectName = System.IO.Path.GetFileName(sourceObjectName);
            }
            string desObjectName = PhotoInfo.Rename(sourceObjectName, EPhotoType.PersonalPhotoWall);
            OSSPhotoLoader ossCopyObject = OSSPhotoLoader.UploadPhoto(desObjectName, LoginLogic.loginLogic.ServerZoneId);
            itor = ossCopyObject.UploadPhoto(null, EPhotoType.PersonalPhotoWall, this.m_RoleId, sourceObjectPathName);
            while (itor.MoveNext())
            {
                yield return null;
            }
            // The item is renamed only when the copy succeeds.
            if (wallItem != null && ossCopyObject.m_Sucessed)
            {
                wallItem.m_ObjectName = desObjectName;
            }
            if (ossCopyObject.m_Sucessed)
            {
                // Deletes the Face object only after the wall copy exists.
                OSSPhotoLoader removePhotoLoader = OSSPhotoLoader.RemovePhotoLoader(EPhotoType.Face, sourceObjectName, this.m_RoleId, LoginLogic.loginLogic.ServerZoneId);
                itor = removePhotoLoader.RemovePhoto();
                while (itor.MoveNext())
                {
                    yield return null;
                }
                // Entries still carrying the Face name become wall photos again.
                for (int i = 0; i < this.m_PicGroup.m_PhotoItemList.Count; i++)
                {
                    if (this.m_PicGroup.m_PhotoItemList[i].m_ObjectName == sourceObjectName)
                    {
                        this.m_PicGroup.m_PhotoItemList[i].m_ObjectName = PhotoInfo.Rename(sourceObjectName, EPhotoType.PersonalPhotoWall);
                        this.m_PicGroup.m_PhotoItemList[i].m_PhotoType = EPhotoType.PersonalPhotoWall;
                    }
                }
                if (this.m_RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                {
                    // For the player's own role, the head icon falls back to the AttrData.Avatar
                    // value.
                    this.m_HeadIcon = GamePlayer.MainPlayer.PlayerAttr.AttrData.Avatar;
                }
                removePhotoLoader.RelaseLoader();
                yield break;
            }
        }
        yield break;
    }
    public void RelaseImage()
    {
        // Called before switching photos and on close, so the previous photo's loaders are
        // released and their texture is no longer shown.
        this.m_RawImage.gameObject.SetActive(false);
        this.m_RawImage.texture = null;
        if (this.m_PhotoFtpLoader != null)
        {
            this.m_PhotoFtpLoader.RelaseLoader();
            this.m_PhotoFtpLoader = null;
        }
        if (this.m_PhotoLoader != null)
        {
            this.m_PhotoLoader.RelaseLoader();
            this.m_PhotoLoader = null;
        }
    }
    private void StartTimer()
    {
        // Restarts the countdown so that overlapping head changes share one timer.
        if (this.m_Timer != null)
        {
            this.StopTimer();
        }
        this.m_Timer = base.StartCoroutine(this.Timer());
    }
    private void StopTimer()
    {
        if (this.m_Timer != null)
        {
            base.StopCoroutine(this.m_Timer);
            this.m_Timer = null;
        }
    }
    private IEnumerator Timer()
    {
        // Hides the mask after 3 seconds without stopping the steps still running.
        yield return new WaitForSeconds(3f);
        this.m_ClickMask.SetActive(false);
        this.m_Timer = null;
        yield break;
    }
}
