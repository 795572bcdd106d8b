/*
 * Builds and manages one role's photo wall of PhotoWallItem entries. InitPicGroup starts
 * LoadPhotoWall once, and LoadPhotoWall fetches object names from the photo service, puts the head
 * photo first on a personal wall and fills items up to 18. Later items arrive through
 * OnHandleAddPic, which PicAddView calls back, and leave through OnHandleRemovePic or
 * ReleaseAndHide. Removed items are recycled through a hidden pool rather than destroyed. PicView
 * reads and edits m_PhotoItemList directly for paging and head-photo changes, so list order is
 * display order and the add button is kept as the last sibling after the items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PicGroup : MonoBehaviour
{
    [SerializeField]
    private PhotoWallItem m_PrePhotoWallItem;
    [SerializeField]
    private Transform m_PicGroupTrans;
    [SerializeField]
    private GameObject m_BtnAddGo;
    /// <summary>
    /// Hidden items waiting for reuse. CreatePhotoWallItem takes from its front before it
    /// instantiates the prefab.
    /// </summary>
    private List<PhotoWallItem> m_PhotoItemPool = new List<PhotoWallItem>();
    /// <summary>
    /// Items currently shown, in display order. GetNextPhoto pages through this list and
    /// HaveThisPicture searches it.
    /// </summary>
    public List<PhotoWallItem> m_PhotoItemList = new List<PhotoWallItem>();
    public ulong m_RoleId { get; set; }
    public string m_HeadIcon { get; set; }
    public EPhotoType m_PhotoType;
    public PersonalBoardControl m_PersonalBoardControl { get; set; }
    private Coroutine m_Coroutine;
    private bool m_IsSelf;
    private bool m_Inited;
    /// <summary>
    /// Cap applied both when loading and when opening the add view.
    /// </summary>
    private static int m_PhotoWallMaxNum = 18;

    public void InitPicGroup(ulong roleId, PersonalBoardControl personalBoardControl, string headIcon)
    {
        this.m_RoleId = roleId;
        this.m_HeadIcon = headIcon;
        // Only the owner of the wall gets the add button and can add photos.
        this.m_IsSelf = roleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        this.m_BtnAddGo.SetActive(this.m_IsSelf);
        this.m_PersonalBoardControl = personalBoardControl;
        // A repeat call after loading only refreshes the fields. ReleaseAndHide clears the flag so
        // that the next call reloads.
        if (!this.m_Inited)
        {
            this.m_Inited = true;
            // Kept so that ReleaseAndHide can stop a load still in progress.
            this.m_Coroutine = GameMain.maingame.StartCoroutine(this.LoadPhotoWall());
        }
        base.gameObject.SetActive(true);
    }
    private IEnumerator LoadPhotoWall()
    {
        List<string> photoList = new List<string>();
        bool hasHeadPhoto = false;
        if (this.m_PhotoType == EPhotoType.PersonalPhotoWall)
        {
            string objectName = string.Empty;
            if (!string.IsNullOrEmpty(this.m_HeadIcon))
            {
                objectName = this.m_HeadIcon;
            }
            // A head icon starting with "http" is not used as an object name, so the Face list is
            // asked for instead.
            objectName = (!objectName.StartsWith("http")) ? objectName : string.Empty;
            if (string.IsNullOrEmpty(objectName))
            {
                OSSPhotoLoader faceHttpLoader = OSSPhotoLoader.GetPhotoList(this.m_RoleId, EPhotoType.Face, LoginLogic.loginLogic.ServerZoneId);
                IEnumerator itor = faceHttpLoader.GetPhotoList();
                while (itor.MoveNext())
                {
                    yield return null;
                }
                if (faceHttpLoader.m_Sucessed && faceHttpLoader.m_PhotoListResult.PictureCount > 0)
                {
                    // The first Face photo is taken as the head photo.
                    objectName = faceHttpLoader.m_PhotoListResult.pictureNameList[0];
                }
                faceHttpLoader.RelaseLoader();
            }
            if (!string.IsNullOrEmpty(objectName))
            {
                photoList.Add(objectName);
                // Marks index 0 of photoList as the head photo so that it is shown with the Face
                // type.
                hasHeadPhoto = true;
            }
        }
        OSSPhotoLoader photoHttpLoader = OSSPhotoLoader.GetPhotoList(this.m_RoleId, this.m_PhotoType, LoginLogic.loginLogic.ServerZoneId);
        IEnumerator enumerator = photoHttpLoader.GetPhotoList();
        while (enumerator.MoveNext())
        {
            yield return null;
        }
        photoList.AddRange(photoHttpLoader.m_PhotoListResult.pictureNameList);
        photoHttpLoader.RelaseLoader();
        if (photoList.Count > 0)
        {
            for (int i = 0; i < photoList.Count; i++)
            {
                // With a head photo and 20 wall photos, photoList holds 21 names. Items are made
                // for indices 0 to 17, and an error is logged for each of indices 18, 19 and 20.
                if (i < PicGroup.m_PhotoWallMaxNum)
                {
                    PhotoWallItem wallItem = this.CreatePhotoWallItem();
                    if (hasHeadPhoto && i == 0)
                    {
                        wallItem.RefreshImageItem(photoList[i], EPhotoType.Face, this.m_RoleId, this);
                    }
                    else
                    {
                        wallItem.RefreshImageItem(photoList[i], this.m_PhotoType, this.m_RoleId, this);
                    }
                }
                else
                {
                    GlobalFunc.LogError(this.m_PhotoType + " photo is too much! Num:" + photoList.Count);
                }
            }
            // Keeps the add button after the new items. On an empty result the button stays where
            // it is.
            if (this.m_IsSelf)
            {
                this.m_BtnAddGo.transform.SetAsLastSibling();
            }
        }
    }

    private PhotoWallItem CreatePhotoWallItem()
    {
        PhotoWallItem item = null;
        if (this.m_PhotoItemPool.Count > 0)
        {
            item = this.m_PhotoItemPool[0];
            this.m_PhotoItemPool.RemoveAt(0);
        }
        else
        {
            // A new item is set up under m_PicGroupTrans, while a pooled item keeps its earlier
            // setup.
            item = UnityEngine.Object.Instantiate(this.m_PrePhotoWallItem.gameObject).GetComponent<PhotoWallItem>();
            item.InitTempalte(this.m_PicGroupTrans);
        }
        // Appends the item to the shown list, so the caller must still fill it.
        this.m_PhotoItemList.Add(item);
        return item;
    }

    public void OnHandleAddPic(string objectName)
    {
        PhotoWallItem wallItem = this.CreatePhotoWallItem();
        wallItem.RefreshImageItem(objectName, this.m_PhotoType, this.m_RoleId, this);
        // Keeps the add button after the newly added photo.
        this.m_BtnAddGo.transform.SetAsLastSibling();
    }

    public void OnHandleRemovePic(PhotoWallItem wallItem)
    {
        if (!this.m_PhotoItemList.Contains(wallItem))
        {
            GlobalFunc.LogError("have not found the wallitem:" + wallItem.m_ObjectName + "  in weddingroomitemlist");
        }
        else
        {
            // The name is read before the item is released and pooled, and is then used for the
            // remote delete, which is started but not awaited.
            string objectName = wallItem.m_ObjectName;
            this.m_PhotoItemList.Remove(wallItem);
            wallItem.RelaseImage();
            wallItem.gameObject.SetActive(false);
            this.m_PhotoItemPool.Add(wallItem);
            OSSPhotoLoader removePhotoLoader = OSSPhotoLoader.RemovePhotoLoader(this.m_PhotoType, objectName, this.m_RoleId, LoginLogic.loginLogic.ServerZoneId);
            GameMain.maingame.StartCoroutine(removePhotoLoader.RemovePhoto());
        }
    }

    public PhotoWallItem GetNextPhoto(string objectName, bool next)
    {
        if (this.m_PhotoItemList.Count == 0)
        {
            return null;
        }
        // FindIndex gives -1 for an unknown name. Next then returns the first item, and previous
        // returns the last, since -1 - 1 = -2 wraps to Count - 1.
        int index = this.m_PhotoItemList.FindIndex((PhotoWallItem a) => {
            return objectName == a.m_ObjectName;
        });
        // Paging wraps around: with three items, next from index 2 goes to 0 and previous from 0
        // goes to 2. A single item returns itself, and only an empty list gives null.
        if (next)
        {
            index++;
            if (index >= this.m_PhotoItemList.Count)
            {
                index = 0;
            }
        }
        else
        {
            index--;
            if (index < 0)
            {
                index = this.m_PhotoItemList.Count - 1;
            }
        }
        return this.m_PhotoItemList[index];
    }

    public void OnClickShowPicAddView()
    {
        if (this.m_IsSelf)
        {
            if (this.m_PhotoItemList.Count < PicGroup.m_PhotoWallMaxNum)
            {
                // Passes this group for the duplicate check, and OnHandleAddPic as the callback
                // run after a successful upload.
                this.m_PersonalBoardControl.GetPicAddView().ShowPicAddView(this.m_RoleId, this.m_PhotoType, new PicAddEvent(this.OnHandleAddPic), this);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("PhotoWall_Ceiling"), string.Empty, null, false), null, false);
            }
        }
    }

    public void SetHeadPhoto(PhotoWallItem wallItem, bool toHeadPhoto)
    {
        // When toHeadPhoto is false this only clears the flag. When it is true, every other item
        // is set back to PersonalPhotoWall so that only this item carries Face.
        wallItem.m_PhotoType = ((!toHeadPhoto) ? EPhotoType.PersonalPhotoWall : EPhotoType.Face);
        wallItem.RefreshHeadFlag();
        if (toHeadPhoto)
        {
            for (int i = 0; i < this.m_PhotoItemList.Count; i++)
            {
                if (this.m_PhotoItemList[i] != wallItem)
                {
                    this.m_PhotoItemList[i].m_PhotoType = EPhotoType.PersonalPhotoWall;
                    this.m_PhotoItemList[i].RefreshHeadFlag();
                }
            }
        }
    }

    public bool HaveThisPicture(string objectName)
    {
        // Exact match on the object name, over shown items only.
        for (int i = 0; i < this.m_PhotoItemList.Count; i++)
        {
            if (this.m_PhotoItemList[i].m_ObjectName == objectName)
            {
                return true;
            }
        }
        return false;
    }

    public void ReleaseAndHide()
    {
        if (this.m_Coroutine != null)
        {
            GameMain.maingame.StopCoroutine(this.m_Coroutine);
        }
        while (this.m_PhotoItemList.Count > 0)
        {
            PhotoWallItem item = this.m_PhotoItemList[0];
            this.m_PhotoItemList.RemoveAt(0);
            item.RelaseImage();
            item.gameObject.SetActive(false);
            this.m_PhotoItemPool.Add(item);
            // Sends each returned item to the end of the parent's children, after the add button.
            // When the owner's wall reloads, LoadPhotoWall moves the button back behind them.
            item.transform.SetAsLastSibling();
        }
        // Lets the next InitPicGroup start a fresh load.
        this.m_Inited = false;
    }
}
