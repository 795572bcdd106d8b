/*
 * Fills one row for a wish-star record from the local player and right-aligns it inside a given
 * total width. RefreshUI writes the message, lines the VIP icon up after the name and sizes m_Left
 * to span both, then sizes the background to the text. It places the face item at the right edge,
 * with the bubble and m_Left ending just before it. The resulting layout height is read back
 * through PreferedHeight, and disabling the row releases its face image.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using StaticData;
using Protocols;
public class WishRecordOwn : MonoBehaviour {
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
    [SerializeField]
    RectTransform m_Left;

    float m_IntervalY = 6;

    public void RefreshUI(WishStarRecord record, float totalWidth)
    {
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
        var vipTrans = m_VIP.GetComponent<RectTransform>();
        vipTrans.anchoredPosition = new Vector2(m_NameText.GetComponent<RectTransform>().anchoredPosition.x + m_NameText.preferredWidth + 10, vipTrans.anchoredPosition.y);
        // Uses the icon's size as it stands here, before the new sprite's SetNativeSize further
        // down.
        m_Left.sizeDelta = new Vector2(vipTrans.anchoredPosition.x + vipTrans.sizeDelta.x, m_Left.sizeDelta.y);

        m_Bg.sizeDelta = new Vector2(m_Text.rectTransform.sizeDelta.x + 30, m_IntervalY * 2 + m_Text.preferredHeight + 4);

        var size = m_Bg.GetComponent<RectTransform>().sizeDelta;
        var bgWidth = Mathf.Max(size.x, m_Left.sizeDelta.x);

        // Worked through with totalWidth 300, a face 60 wide, a bubble 230 wide and m_Left 140
        // wide: bgWidth is 230 and startX is 10, so m_Left lands at x 90, the bubble at 10 and the
        // face at 240.
        var startX = totalWidth - m_FaceItem.GetComponent<RectTransform>().sizeDelta.x - bgWidth;
        m_Left.anchoredPosition = new Vector2(startX + bgWidth - m_Left.sizeDelta.x - 10, m_Left.anchoredPosition.y);
        m_Bg.anchoredPosition = new Vector2(startX + bgWidth - m_Bg.sizeDelta.x, m_Bg.anchoredPosition.y);

        m_FaceItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(startX + bgWidth, m_FaceItem.GetComponent<RectTransform>().anchoredPosition.y);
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

    void OnDisable()
    {
        m_FaceItem.RelaseImage();
    }
}
