/*
 * Shows one room in the wedding hall list. InitTemplate places the row under a container,
 * normalizes its transform and keeps the hall control. RefreshData fills names, VIP and sex icons,
 * the state badge, blessing value, guest and audience counts, and both avatars from a
 * WeddingSceneInfoNtf, then shows the row. Clicking enter hands the stored info back to the hall
 * control's TryjoinWeddingRoom. ClearData blanks the text, hides the row and releases the avatar
 * images so the row can be filled again.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class WeddingRoomItem : MonoBehaviour 
{
    [SerializeField]
    private Text m_TxtRoomNum;

    [SerializeField]
    private GameObject m_RoomLock;

    [SerializeField]
    private Text m_TxtGroomName;

    [SerializeField]
    private Text m_TxtBrideName;

    [SerializeField]
    private GameObject m_RoomStarted;//进行中

    [SerializeField]
    private GameObject m_RoomWaiting;//等待中

    [SerializeField]
    private GameObject m_RoomGuests;

    [SerializeField]
    private Text m_TxtGuestNum;

    [SerializeField]
    private Text m_TxtAudienceNum;//里面还有个attend的参加(图标代替)

    [SerializeField]
    private FaceItem m_GroomFaceItem;

    [SerializeField]
    private FaceItem m_BrideFaceItem;

    [SerializeField]
    private Image m_GroomVipImg;

    [SerializeField]
    private Image m_BrideVipImg;

    [SerializeField]
    private Image m_GroomSexImg;

    [SerializeField]
    private Image m_BirdeSexImg;

    [SerializeField]
    private Text m_BlessText;

    private WeddingSceneInfoNtf m_WeddingRoomInfo;
    private WeddingHallControl m_WeddingHallConrol;

    public void InitTemplate(Transform pTrans, WeddingHallControl control)
    {
        // Rows start hidden; only RefreshData makes them visible.
        this.gameObject.SetActive(false);

        RectTransform itemRectTrans = this.GetComponent<RectTransform>();
        itemRectTrans.SetParent(pTrans);

        // After reparenting, z, rotation and scale are reset so the row sits flat and unscaled
        // under the new parent, while x and y keep their previous values.
        Vector3 anchoredPosition3Dvar = itemRectTrans.anchoredPosition3D;
        anchoredPosition3Dvar.z = 0.0f;
        itemRectTrans.anchoredPosition3D = anchoredPosition3Dvar;

        itemRectTrans.localRotation = Quaternion.identity;
        itemRectTrans.localScale = Vector3.one;

        m_WeddingHallConrol = control;
    }

    public void RefreshData(WeddingSceneInfoNtf weddingRoomInfo)
    {
        // Null info leaves the previous content and visibility untouched.
        if (weddingRoomInfo != null)
        {
            // Kept so OnClickEnterRoom can pass the same info to the hall control later.
            m_WeddingRoomInfo = weddingRoomInfo;

            m_TxtRoomNum.text = weddingRoomInfo.sceneIndex.ToString();
            m_RoomLock.SetActive(weddingRoomInfo.hasPassword);

            m_TxtGroomName.text = weddingRoomInfo.groomName;
            m_TxtBrideName.text = weddingRoomInfo.brideName;

            // The VIP flags are ints where 1 means VIP; the sprite is still fetched for non-VIP
            // players, but the image is then hidden.
            m_GroomVipImg.sprite = CommonUI.Instance.GetVipSmallSprite(weddingRoomInfo.maleIsVip == 1, weddingRoomInfo.maleVipLevel);
            m_GroomVipImg.SetNativeSize();
            m_GroomVipImg.gameObject.SetActive(weddingRoomInfo.maleIsVip == 1);

            m_BrideVipImg.sprite = CommonUI.Instance.GetVipSmallSprite(weddingRoomInfo.femaleIsVip == 1, weddingRoomInfo.femaleVipLevel);
            m_BrideVipImg.SetNativeSize();
            m_BrideVipImg.gameObject.SetActive(weddingRoomInfo.femaleIsVip == 1);

            m_GroomSexImg.sprite = CommonUI.Instance.GetSexSmallSprite(weddingRoomInfo.GroomSex);
            m_GroomSexImg.SetNativeSize();
            m_BirdeSexImg.sprite = CommonUI.Instance.GetSexSmallSprite(weddingRoomInfo.BrideSex);
            m_BirdeSexImg.SetNativeSize();
            m_BlessText.text = weddingRoomInfo.blessingValue.ToString();

            // Only the Idle state shows the waiting badge; any other state value shows the
            // in-progress badge.
            if (weddingRoomInfo.state == (int)EWeddingSceneState.Idle)
            {
                m_RoomStarted.SetActive(false);
                m_RoomWaiting.SetActive(true);
            }
            else
            {
                m_RoomStarted.SetActive(true);
                m_RoomWaiting.SetActive(false);
            }

            // Counts show as current/max, for example 3 guests of 10 becomes 3/10.
            m_TxtGuestNum.text = weddingRoomInfo.guestCount.ToString() + "/" + weddingRoomInfo.maxGuestCount;
            m_TxtAudienceNum.text = weddingRoomInfo.audianceCount.ToString() + "/" + weddingRoomInfo.maxAudianceCount;

            m_GroomFaceItem.InitImageItem(weddingRoomInfo.groomId, weddingRoomInfo.GroomSex, weddingRoomInfo.maleAvatar, weddingRoomInfo.maleHeadFrameID);
            m_BrideFaceItem.InitImageItem(weddingRoomInfo.brideId, weddingRoomInfo.BrideSex, weddingRoomInfo.femaleAvatar, weddingRoomInfo.femaleHeadFrameID);

            this.gameObject.SetActive(true);
        }
    }

    public void OnClickEnterRoom()
    {
        // Before InitTemplate the control is null and the click is ignored; before RefreshData the
        // info passed on is null.
        if (m_WeddingHallConrol != null)
            m_WeddingHallConrol.TryjoinWeddingRoom(m_WeddingRoomInfo);
    }

    /// <summary>
    /// Only text fields and avatars are reset here; VIP, sex and blessing widgets keep their old
    /// values until the next RefreshData overwrites them.
    /// </summary>
    public void ClearData()
    {
        m_TxtRoomNum.text = string.Empty;
        m_TxtGroomName.text = string.Empty;
        m_TxtBrideName.text = string.Empty;
        m_TxtGuestNum.text = string.Empty;
        m_TxtAudienceNum.text = string.Empty;

        this.gameObject.SetActive(false);

        m_GroomFaceItem.RelaseImage();
        m_BrideFaceItem.RelaseImage();
    }
}
