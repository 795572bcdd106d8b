/*
 * Drives one row of a MomoFriendInfo list. RefreshUI fills the row, starts a coroutine that
 * downloads the head photo through OSSPhotoLoader, and chooses between the apply and invite
 * buttons. The current loader is held in m_PhotoLoader and released both when the row is refreshed
 * and when it is disabled. OnApply requests base info by puid, OnInvite calls a platform method,
 * and OnClick passes taps to OnClickAction.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// 陌陌好友元件
/// </summary>
public class MomoFriendElem : MonoBehaviour
{
    public string MomoId { get; private set; }

    public bool Checked
    {
        set
        {
            m_CheckedImg.gameObject.SetActive(value);
        }
    }

    public Action<MomoFriendElem> OnClickAction { get; set;}

    public void RefreshUI(MomoFriendInfo info)
    {
        MomoId = info.momoId;
        m_SexImage.sprite = CommonUI.Instance.GetSexSmallSprite(info.sex);
        // The old photo is hidden and its loader released before the new download starts, so the
        // row does not show the previous entry's photo while the new one loads.
        m_HeadIcon.gameObject.SetActive(false);
        if (m_PhotoLoader != null)
        {
            m_PhotoLoader.RelaseLoader();
            m_PhotoLoader = null;
        }
        StartCoroutine(LoadHead(info.headUrl));
        bool isFriend = false;
        // Linear scan of FriendLogic.WrapFriends: a match means some game friend's puid equals
        // this MomoId. Entries with an empty puid are skipped.
        foreach (var v in FriendLogic.Instance.WrapFriends)
        {
            if (!string.IsNullOrEmpty(v.Value.friendInfo.puid) && v.Value.friendInfo.puid == MomoId)
            {
                isFriend = true;
                break;
            }
        }
        // Existing friends get neither button. Everyone else gets apply when isAuthorized is true
        // and invite otherwise, so exactly one of the two shows.
        if (isFriend)
        {
            HideBtn();
        }
        else
        {
            m_ApplyBtn.gameObject.SetActive(info.isAuthorized);
            m_InviteBtn.gameObject.SetActive(!info.isAuthorized);
        }
        m_UserName.text = info.name;
        // A negative distance shows the placeholder "--" instead of a number.
        if (info.distance < 0)
        {
            m_Distance.text = "--";
        }
        else
        {
            // Divides by 1000 and truncates rather than rounds to two decimals. For example, 12345
            // gives 12.345, (int)1234.5 gives 1234, and the text becomes 12.34km.
            float distance = info.distance / 1000f;
            float afterFormatData = ((int)(distance * 100)) / (float)100;
            m_Distance.text = afterFormatData+"km";
        }
        m_Time.text = info.distanceTimeString;
    }

    public void HideBtn()
    {
        m_ApplyBtn.gameObject.SetActive(false);
        m_InviteBtn.gameObject.SetActive(false);
    }

    private IEnumerator LoadHead(string SmallPhotoUrl)
    {
        m_PhotoLoader = OSSPhotoLoader.DownLoadPhoto(SmallPhotoUrl);
        IEnumerator itor = m_PhotoLoader.DownloadPhoto();
        // Steps the loader's enumerator by hand, one MoveNext per frame, so the download runs on
        // this component's coroutine.
        while (itor.MoveNext())
        {
            yield return null;
        }
        if (m_PhotoLoader.m_Sucessed)
        {
            m_HeadIcon.texture = m_PhotoLoader.GetTexture;
            m_HeadIcon.gameObject.SetActive(true);
        }
        else
        {
            m_HeadIcon.gameObject.SetActive(false);
        }
    }
    #region 协议回调
    //发送请求
    public void OnApply()
    {
        Protocols.GetPlayerBaseInfoReq req = new Protocols.GetPlayerBaseInfoReq();
        // Only puid identifies the target here, and playerId is left at 0. The wait spinner is
        // tied to the base-info response.
        req.playerId = 0;
        req.puid = MomoId;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_GET_BASEINFO_RSP);
    }
    //发送邀请
    public void OnInvite()
    {
        // Passes MomoId and a localized message to the platform's inviteGame method, then shows a
        // success bubble at once without waiting for any result.
        PCommonLogic.CallPlatformMethod("inviteGame", new string[] { MomoId, SystemTips.GetTipsContent("Momo_DanceToggerInSomeWhere") });
        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("InviteSceneSendSuccess"), false);
    }
    #endregion

    #region UI组件
    [SerializeField]
    private RawImage m_HeadIcon;
    [SerializeField]
    private Text m_UserName;
    [SerializeField]
    private Text m_Distance;
    [SerializeField]
    private Text m_Time;
    [SerializeField]
    private Image m_CheckedImg;
    [SerializeField]
    private RectTransform m_ApplyBtn;
    [SerializeField]
    private RectTransform m_InviteBtn;

    [SerializeField]
    private Image m_SexImage;

    private OSSPhotoLoader m_PhotoLoader = null;
    #endregion

    public void OnClick()
    {
        if(OnClickAction != null)
        {
            OnClickAction(this);
        }
    }

    /// <summary>
    /// Releases the loader whenever the row is disabled, matching the release RefreshUI does before
    /// it starts a new download.
    /// </summary>
    private void OnDisable()
    {
        if (m_PhotoLoader != null)
        {
            m_PhotoLoader.RelaseLoader();
            m_PhotoLoader = null;
        }
    }
}
