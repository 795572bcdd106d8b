/*
 * Fills and sizes one row for a wish-star record from another player. RefreshUI writes the
 * message, places the VIP icon after the name and sizes the background to the text, then sets the
 * row's layout height, which PreferedHeight reports back to the list. The stored record lets a
 * head click open the operate panel for that player, and disabling the row releases its face
 * image.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using StaticData;
using Protocols;

public class WishRecordOther : MonoBehaviour
{
    [SerializeField]
    FaceItem m_FaceItem;
    [SerializeField]
    Text m_NameText;
    [SerializeField]
    Image m_VIP;
    [SerializeField]
    Text m_Text;
    [SerializeField]
    LayoutElement m_LayoutElement;
    [SerializeField]
    RectTransform m_Bg;
    float m_IntervalY = 10;
    /// <summary>
    /// Null until RefreshUI runs; OnClickHead reads the player id from it.
    /// </summary>
    Protocols.WishStarRecord m_WishStarRecord;

    public void RefreshUI(WishStarRecord record)
    {
        m_WishStarRecord = record;
        var itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(record.itemId);
        if (record.isGetWish)
        {
            m_Text.text = SystemTips.GetTipsContent("Wish_RecordComplete", itemData.Name.Trim(), record.wishStar.ToString(), itemData.Name.Trim());
        }
        else
        {
            m_Text.text = SystemTips.GetTipsContent("Wish_Record", itemData.Name.Trim(), record.wishStar.ToString());
        }
        m_NameText.text = record.playerInfo.name;
        var pos = m_VIP.GetComponent<RectTransform>().anchoredPosition;
        var namePos = m_NameText.GetComponent<RectTransform>().anchoredPosition;
        // The VIP icon starts 10 units past the end of the name text: a name at x 20 with a
        // preferred width of 80 puts the icon at x 110.
        pos.x = namePos.x + m_NameText.preferredWidth + 10;
        m_VIP.GetComponent<RectTransform>().anchoredPosition = pos;

        m_Bg.sizeDelta = new Vector2(m_Text.rectTransform.sizeDelta.x + 25, m_IntervalY * 2 + m_Text.preferredHeight - 4);
        // The row height is whichever is taller, the bubble's bottom edge or the face item: a
        // bubble 56 high at y -30 gives 86, which beats a face 80 high.
        m_LayoutElement.preferredHeight = Mathf.Max(m_Bg.sizeDelta.y - m_Bg.anchoredPosition.y, (m_FaceItem.GetComponent<RectTransform>().sizeDelta.y));

        m_VIP.sprite = CommonUI.Instance.GetVipSmallSprite(record.playerInfo.isVIP, record.playerInfo.vipLevel);
        m_VIP.SetNativeSize();
        m_VIP.gameObject.SetActive(record.playerInfo.isVIP);

        m_FaceItem.InitImageItem(record.playerInfo.id, record.playerInfo.sex, record.playerInfo.headIcon, record.playerInfo.headFrameID);
    }

    public float PreferedHeight
    {
        get
        {
            return m_LayoutElement.preferredHeight;
        }
    }
    public void OnClickHead()
    {
        CommonUI.Instance.OperatePanel.InitView(EOperateFromType.Wish, null, m_WishStarRecord.playerInfo.id);
    }

    void OnDisable()
    {
        m_FaceItem.RelaseImage();
    }
}
