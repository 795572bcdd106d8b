using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Protocols;
using UnityEngine;
using Xunit;
using static GameDriver;

/// <summary>
/// The photo wall and sharing: with the picture server stand-in beside the game, a picture of the device's gallery goes
/// to the role's wall, shows small on it and large in the viewer, is shared for its reward and deleted; a full wall takes
/// no more.
/// </summary>
[Collection("ClientNet")]
public class PhotoWallTests
{
    private const string Board = "m_PersonalBoardControl(Clone)";
    private const string Wall = Board + "/m_PhotoWallInfoView/m_PicGroups[0]";

    /// <summary>
    /// Serve, with the picture server stand-in in the test too, at the address the login answer gives; the folder it keeps
    /// the objects in is handed to the test.
    /// </summary>
    private static void ServePictures(Action<string> test)
    {
        Serve(server =>
        {
            string store = Path.Combine(Path.GetTempPath(), "picture-store-" + Guid.NewGuid().ToString("N"));
            PictureServer.Server pictures = new PictureServer.Server(0, store, "photos");
            pictures.Start();
            string url = GameServer.ShareHandlers.PictureServerUrl;
            GameServer.ShareHandlers.PictureServerUrl = pictures.Url;
            // a token fetch of an earlier test, cut off by its engine reset, leaves the fetch flag up
            StSToken.s_IsLoading = false;
            try
            {
                test(store);
            }
            finally
            {
                pictures.Stop();
                GameServer.ShareHandlers.PictureServerUrl = url;
                OSSPhotoLoader.stsToken = new StSToken();
            }
        });
    }

    private static byte[] Picture(int width, int height, Color color)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.SetPixel(0, 0, color);
        return texture.EncodeToPNG();
    }

    private static void EnterWorldWithToken(string account)
    {
        EnterWorld(account);
        FramesUntil(() => OSSPhotoLoader.stsToken.errorCode == ErrorCode.Succeed, "the storage token fetched after login");
    }

    /// <summary>
    /// The role button opens the personal board, its tab the wall.
    /// </summary>
    private static void OpenWall()
    {
        Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
        FramesUntil(() => ScreenConsole.Find(Board + "/m_PhotoWallBtn") != null, "the personal board");
        Click(Board + "/m_PhotoWallBtn");
        // the wall's own listing first, so that it doesn't list a photo added meanwhile once more
        Frames(1);
    }

    /// <summary>
    /// A picture put in the device's gallery, the add button and the picture panel's photo button take it to the wall.
    /// </summary>
    private static void AddFromGallery(int width, int height)
    {
        string gallery = Path.Combine(Application.persistentDataPath, "DCIM");
        Directory.CreateDirectory(gallery);
        File.WriteAllBytes(Path.Combine(gallery, "holiday.png"), Picture(width, height, Color.red));
        Click(Wall + "/m_BtnAddGo");
        Click(Board + "/m_PicAddView/m_BtnPhoto");
        FramesUntil(() => WallItems().Length == 1 && WallItems()[0].m_RawImage.texture != null, "the photo on the wall");
    }

    private static PhotoWallItem[] WallItems()
    {
        return At(Wall).GetComponentsInChildren<PhotoWallItem>(false);
    }

    [Fact]
    public void AGalleryPhotoIsAddedShownSharedForItsRewardAndDeleted()
    {
        ServePictures(store =>
        {
            EnterWorldWithToken("photo1");
            OpenWall();
            AddFromGallery(64, 48);
            Assert.Equal(32, WallItems()[0].m_RawImage.texture.width);

            Click(Wall + "/m_PicGroupTrans/m_PrePhotoWallItem(Clone)");
            FramesUntil(() => ScreenConsole.Find(Board + "/m_PicView/m_RawImage") != null, "the photo in the viewer");
            Assert.Equal(64, At(Board + "/m_PicView/m_RawImage").GetComponent<UnityEngine.UI.RawImage>().texture.width);

            List<ProtoBody> shares = Record(ProtoID.CMD_PLAYER_SHARE_REQ);
            Click(Board + "/m_PicView/m_BtnShare");
            FramesUntil(() => ScreenConsole.Find("UI_Common/m_ShareControl/m_SharePhotoCtrl/m_PhotoTexture") != null, "the screenshot to share");
            Click("UI_Common/m_ShareControl/m_SharePhotoCtrl/m_QQBtn");
            FramesUntil(() => !CommonUI.Instance.ShareControl.gameObject.activeSelf, "the share's answer");
            Assert.Equal(EPlayerShareType.Photo, ((PlayerShareReq)shares.Single()).shareType);
            Assert.Equal(20, GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG);

            Click(Board + "/m_PicView/m_BtnDelete");
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => Directory.GetFiles(store, "*", SearchOption.AllDirectories).Length == 0, "the photo deleted from the store");
            Assert.Empty(WallItems());
        });
    }

    [Fact]
    public void AWallPhotoBecomesTheRolesPortrait()
    {
        ServePictures(store =>
        {
            EnterWorldWithToken("photo3");
            OpenWall();
            AddFromGallery(64, 48);
            string photo = WallItems()[0].m_ObjectName;

            Click(Wall + "/m_PicGroupTrans/m_PrePhotoWallItem(Clone)");
            Click(Board + "/m_PicView/m_BtnSetHeadPhoto");
            FramesUntil(() => ScreenConsole.Find(Board + "/m_PicView/m_BtnCancelHeadPhoto") != null, "the photo made the head photo");
            Assert.Equal(PhotoInfo.Rename(photo, EPhotoType.Face), GamePlayer.MainPlayer.PlayerAttr.AttrData.Avatar);

            Click(Board + "/m_PicView/m_BtnClose");
            Click(Board + "/m_CloseBtn");
            FramesUntil(() => ScreenConsole.Find("UI_World/m_BrifeInfoUI/m_FaceItem/m_RawImage") != null, "the portrait showing the photo");
        });
    }

    [Fact]
    public void AFullWallTakesNoMorePhotos()
    {
        ServePictures(store =>
        {
            EnterWorldWithToken("photo2");
            ulong roleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            for (int i = 0; i < 18; i++)
            {
                byte[] picture = Picture(8, 8, new Color(i / 18f, 0, 0));
                Run(OSSPhotoLoader.UploadPhoto(PhotoInfo.CreatePhotoName(picture, roleId, EPhotoType.PersonalPhotoWall), LoginLogic.loginLogic.ServerZoneId)
                    .UploadPhoto(picture, EPhotoType.PersonalPhotoWall, roleId));
            }
            OpenWall();
            FramesUntil(() => WallItems().Length == 18, "the full wall");

            Click(Wall + "/m_BtnAddGo");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("PhotoWall_Ceiling")), "the full wall's tip");
            Assert.Null(ScreenConsole.Find(Board + "/m_PicAddView/m_BtnPhoto"));
        });
    }

    private static void Run(IEnumerator routine)
    {
        bool done = false;
        GameMain.maingame.StartCoroutine(Then(routine, () => done = true));
        FramesUntil(() => done, "the upload");
    }

    private static IEnumerator Then(IEnumerator routine, Action done)
    {
        while (routine.MoveNext())
        {
            yield return routine.Current;
        }
        done();
    }
}
