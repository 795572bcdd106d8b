/*
 * Fills a profile panel from an MMInfo response: name, age, city, signature, constellation icon, a
 * head photo and a wall of photo items. A lock toggle is shown only on the main player's own
 * profile. OnGetMoMoInfoRsp does all the population. Hiding through SetViewVisible releases every
 * photo item, and OnChangeLockState asks the server to flip the public-info flag without changing
 * the panel itself.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MomoInfoView : MonoBehaviour
{
    [SerializeField] private Text m_TxtMomoName = null;
    [SerializeField] private Text m_TxtLocation = null;
    [SerializeField] private Text m_TxtAge = null;
    [SerializeField] private Image m_ConstellationIcon = null;
    [SerializeField] private Sprite[] m_ConstellationSpriteArr = null;
    [SerializeField] private Text m_TxtSign = null;
    [SerializeField] private ScrollRect m_ScrollRect = null;
    [SerializeField] private MMPhotoItem m_ImgHead = null;
    [SerializeField] private MMPhotoItem[] m_ImgWall = null;
    [SerializeField] private Image m_LockImage = null;
    [SerializeField] private GameObject m_LockGO = null;

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        if (!visible)
        {
            // Releasing on hide stops pending loads and clears the stored names, so a later
            // response starts from empty items.
            m_ImgHead.RelaseImage();
            for (int i = 0; i < m_ImgWall.Length; i++)
            {
                m_ImgWall[i].RelaseImage();
            }
        }
    }

    public void RefreshLockInfo(bool isPuInfoVisible)
    {
        m_LockImage.gameObject.SetActive(!isPuInfoVisible);
    }

    public void OnGetMoMoInfoRsp(MMInfo mmInfo, PlayerAttrData attrData)
    {
        // For the player's own profile, the cache names of all current photos, each suffixed with
        // its size, are handed to ReleasePhotoDir for the profile photo directory.
        if (attrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            List<string> photoNameList = new List<string>();
            for (int i = 0; i < mmInfo.MMLargePhotos.Count; i++)
            {
                photoNameList.Add(PhotoInfo.CreatePhotoName(mmInfo.MMLargePhotos[i], attrData.RoleId, EPhotoType.MMProfile)
                                   + "_" + EPhotoSize.Big);
            }
            for (int i = 0; i < mmInfo.MMSmallPhotos.Count; i++)
            {
                photoNameList.Add(PhotoInfo.CreatePhotoName(mmInfo.MMSmallPhotos[i], attrData.RoleId, EPhotoType.MMProfile)
                                   + "_" + EPhotoSize.Small);
            }
            PhotoFtpLoader.ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PhotoProfileDir, photoNameList);
        }
        // Only indices with both a small and a large URL are shown: with 3 small and 2 large
        // photos, indices 0 and 1 are used. Index 0 also fills the head, and wall slots past that
        // count keep their previous state.
        for (int i = 0; i < mmInfo.MMSmallPhotos.Count && i < mmInfo.MMLargePhotos.Count; i++)
        {
            if (i == 0)
            {
                m_ImgHead.InitImageItem(mmInfo.MMSmallPhotos[i], mmInfo.MMLargePhotos[i], EPhotoType.MMProfile, attrData.RoleId);
            }
            if (m_ImgWall.Length > i)
            {
                m_ImgWall[i].InitImageItem(mmInfo.MMSmallPhotos[i], mmInfo.MMLargePhotos[i], EPhotoType.MMProfile, attrData.RoleId);
            }
        }
        m_TxtMomoName.text = mmInfo.MMName;

        if (attrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            // The lock image appears when the profile info is not public.
            RefreshLockInfo(attrData.IsPuInfoVisible);
            m_LockGO.gameObject.SetActive(true);
        }
        else
        {
            m_LockGO.gameObject.SetActive(false);
        }

        // A birthday whose sprite name matches no array entry hides the icon.
        Sprite sprite = GetConstellationSpriteByName(GlobalFunc.GetConstellationSprite(GlobalFunc.CalcConstellation(attrData.Birthday)));

        if (sprite != null)
        {
            m_ConstellationIcon.sprite = sprite;
            m_ConstellationIcon.gameObject.SetActive(true);
        }
        else
        {
            m_ConstellationIcon.gameObject.SetActive(false);
        }

        m_TxtAge.text = mmInfo.MMAge.ToString();

        m_TxtSign.text = mmInfo.MMSign;
        // Scrolling is enabled only when the signature is taller than the scroll area.
        if (m_TxtSign.preferredHeight > m_ScrollRect.GetComponent<RectTransform>().rect.height)
        {
            m_ScrollRect.enabled = true;
        }
        else
        {
            m_ScrollRect.enabled = false;
        }

        m_TxtLocation.text = mmInfo.City;
    }

    private Sprite GetConstellationSpriteByName(string spriteName)
    {
        for (int i = 0; i < m_ConstellationSpriteArr.Length; i++)
        {
            Sprite spr = m_ConstellationSpriteArr[i];
            // The match is exact and ordinal, and the first match wins.
            if (spr.name.Equals(spriteName))
            {
                return spr;
            }
        }
        return null;
    }

    public void OnChangeLockState()
    {

        bool currState = GamePlayer.MainPlayer.PlayerAttr.AttrData.IsPuInfoVisible;
        Dictionary<string, string> dictAttr = new Dictionary<string, string>();
        // Sends the inverse of the current flag: true sends "0", false sends "1".
        dictAttr.Add("IsPuInfoVisible", (currState ? 0 : 1).ToString());
        var packet = new PlayerChangeAttrReq { dictAttrs = dictAttr };
        ClientNet.SendMessage(packet);
    }
}
