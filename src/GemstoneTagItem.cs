/*
 * Shows one gemstone entry with its icon, name and bag count, plus a buy button that forwards the
 * item id to a callback.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class GemstoneTagItem : MonoBehaviour {
    [SerializeField]
    ProduceStoneItem m_Icon;
    [SerializeField]
    Text m_NameTxt;
    [SerializeField]
    GameObject m_BuyBtn;
    [SerializeField]
    GemTagType m_TagType;
    [SerializeField]
    Text m_Quantity;

    int m_ItemId;
    Action<int> m_BuyClick;
	public void Init(int itemId,bool isDebris, Action<int> clickBuyAc){
        // The callback and id are stored before the static data check, so OnClickBuy still reports
        // the id when the item has no static data.
        m_BuyClick = clickBuyAc;
        m_ItemId = itemId;
        StaticData.ItemStaticData itemStaticData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(itemId);
        if (itemStaticData == null) {
            return;
        }
        m_Icon.Init(itemId, isDebris, false, null);
        m_Quantity.text = ItemBagLogic.Instance.GetItemCount(itemId).ToString();
        m_NameTxt.text = itemStaticData.Name;
        if (m_TagType == GemTagType.ForSynthetize) {
            m_BuyBtn.SetActive(false);
        } else {
            // The buy button appears only for tags not used for synthesis, and only when a drop
            // config of the mall type exists for the item and the mall also has a good for it.
            List<JewelDropConf> dropList = VipLogic.Instance.GetJewelDropConfByItemId(itemStaticData.Id);
            bool hasUnion = false;
            for (int i = 0; i < dropList.Count; i++) {
                if (dropList[i].Type == (int)EGetWayType.mall) {
                    hasUnion = true;
                    break;
                }
            }
            if (hasUnion && MomoMallData.Instance.GetMomoGoodByItemId(itemStaticData.Id) != null) {
                m_BuyBtn.SetActive(true);
            } else {
                m_BuyBtn.SetActive(false);
            }
        }
	}

    /// <summary>
    /// Re-reads the bag count for the stored id, so it reflects the bag after any change.
    /// </summary>
    public void RefreshQuantity() {
        m_Quantity.text = ItemBagLogic.Instance.GetItemCount(m_ItemId).ToString();
    }

    public void OnClickBuy() {
        if (m_BuyClick != null) {
            m_BuyClick(m_ItemId);
        }
    }
}
